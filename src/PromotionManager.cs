using System;
using System.Collections;
using System.Collections.Generic;
using PriraRen.Skeleton;
using PriraRen.Skeleton.Analytics.Managers;
using UnityEngine;

/// <summary>
/// Shows the cross promotion that remote config describes, in the placeholder of its placement,
/// and locks ads while it is on screen.
/// </summary>
public class PromotionManager : MonoBehaviour
{
    private static PromotionManager s_instance = null;

    [SerializeField]
    private CrossPromotionUI m_defaultUIPrefab = null;

    private List<CrossPromotionPlaceholder> m_placeholders = new List<CrossPromotionPlaceholder>();

    public static PromotionManager Instance
    {
        get { return s_instance; }
    }

    private void Awake()
    {
        s_instance = this;
    }

    public void RegisterPlaceholder(CrossPromotionPlaceholder a_placeholder)
    {
        m_placeholders.Add(a_placeholder);
        a_placeholder.CreateUI(m_defaultUIPrefab);
    }

    /// <summary>
    /// Shows the promotion when it is enabled, now lies between its start and expiry dates (unix
    /// seconds) and this session is due: from DisplayFromSession on, every SessionDisplayInterval
    /// sessions. a_ignoreSessionRules skips the session rule.
    /// </summary>
    public void TryToShowCrossPromotion(CrossPromotionPlacementEnum a_placement, bool a_ignoreSessionRules)
    {
        CrossPromotionData data = GetPromotionData();

        long now = DateTimeOffset.UtcNow.ToUnixTimeSeconds();
        if (!data.Enabled || now < data.StartDate || now > data.ExpiryDate)
        {
            GCDebug.Log("[PromotionManager] No cross promotion running");
            return;
        }

        long session = SessionManager.Instance.SessionCount;
        bool isDue = session >= data.DisplayFromSession
            && (data.SessionDisplayInterval <= 0 || (session - data.DisplayFromSession) % data.SessionDisplayInterval == 0);
        if (!a_ignoreSessionRules && !isDue)
        {
            GCDebug.Log("[PromotionManager] Cross promotion not due in session " + session);
            return;
        }

        CrossPromotionPlaceholder placeholder = m_placeholders.Find(p => p.SupportedPlacements == a_placement);
        if (placeholder == null)
        {
            GCDebug.LogWarning("[PromotionManager] No placeholder for " + a_placement);
            return;
        }

        StartCoroutine(LoadAndShow(data, placeholder));
    }

    private CrossPromotionData GetPromotionData()
    {
        RemoteConfigManager config = RemoteConfigManager.Instance;
        CrossPromotionData data = new CrossPromotionData();

        config.GetConfigValue("cross_promo_enabled", ref data.Enabled);
        config.GetConfigValue("cross_promo_timeout", ref data.Timeout);
        config.GetConfigValue("cross_promo_start_date", ref data.StartDate);
        config.GetConfigValue("cross_promo_expiry_date", ref data.ExpiryDate);
        config.GetConfigValue("cross_promo_image_url", ref data.ImageUrl);
        config.GetConfigValue("cross_promo_affirmative_action", ref data.AffirmativeAction);
        config.GetConfigValue("cross_promo_session_display_interval", ref data.SessionDisplayInterval);
        config.GetConfigValue("cross_promo_display_from_session", ref data.DisplayFromSession);

        // Left unset unless the text is an html colour such as "#1E90FF".
        string colour = string.Empty;
        config.GetConfigValue("cross_promo_background_color", ref colour);
        Color backgroundColor;
        if (ColorUtility.TryParseHtmlString(colour, out backgroundColor))
        {
            data.BackgroundColor = backgroundColor;
        }

        return data;
    }

    /// <summary>
    /// Shows nothing when the image doesn't arrive within the promotion's Timeout (seconds).
    /// </summary>
    private IEnumerator LoadAndShow(CrossPromotionData a_data, CrossPromotionPlaceholder a_placeholder)
    {
        WWW imageRequest = new WWW(a_data.ImageUrl);

        float waited = 0;
        while (!imageRequest.isDone && waited < a_data.Timeout)
        {
            waited += Time.deltaTime;
            yield return null;
        }

        if (!imageRequest.isDone || !string.IsNullOrEmpty(imageRequest.error))
        {
            GCDebug.LogWarning("[PromotionManager] Cross promotion image not loaded: " + imageRequest.error);
            yield break;
        }

        a_data.Texture2d = imageRequest.texture;

        AdManager.Instance.Locked = true;
        a_placeholder.Show(a_data);
    }
}
