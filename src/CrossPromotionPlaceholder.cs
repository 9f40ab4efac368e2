/*
 * A UI slot that registers itself with PromotionManager on Awake and stretches its RectTransform
 * to fill its parent. Later it hosts one instantiated CrossPromotionUI. CreateUI must run before
 * Show: it builds the UI hidden, and Show then activates the UI and refreshes it with data. Hide
 * deactivates the UI and also clears the AdManager lock.
 */
using UnityEngine;
using PriraRen.Skeleton;

public class CrossPromotionPlaceholder : MonoBehaviour 
{
    [SerializeField]
    CrossPromotionUI m_uiPrefabOverride = null;

    [SerializeField]
    CrossPromotionPlacementEnum m_supportedPlacements;

    CrossPromotionUI m_promotionUI;

    public CrossPromotionPlacementEnum SupportedPlacements
    {
        get { return m_supportedPlacements; }
    }

    private void Awake()
    {
        PromotionManager.Instance.RegisterPlaceholder(this);

        RectTransform tempRT = GetComponent<RectTransform>();

        tempRT.anchorMin = Vector2.zero;
        tempRT.anchorMax = Vector2.one;
        // With anchors spanning 0 to 1 on both axes, zero offsets make this rect match the
        // parent's size exactly.
        tempRT.offsetMin = tempRT.offsetMax = Vector2.zero;
    }

    public void CreateUI(CrossPromotionUI a_uiPrefab)
    {
        if (a_uiPrefab == null)
        {
            GCDebug.LogError("[CrossPromotionPlaceholder] - The provided default 'CrossPromotionUI' prefab is null. Please set this in the 'PromotionManager'");
            return;
        }


        // A placeholder holds only one UI, so repeated calls keep the existing instance.
        if (m_promotionUI != null)
        {
            GCDebug.LogWarning("[CrossPromotionPlaceholder] - Already have a 'CrossPromotionUI', skipping creation...");
            return;
        }

        // A prefab set on this placeholder takes priority over the default passed in.
        CrossPromotionUI prefab = m_uiPrefabOverride;
        if (prefab == null)
        {
            prefab = a_uiPrefab;
        }

        m_promotionUI = Instantiate<CrossPromotionUI>(prefab);
        // Passing false keeps the prefab's local layout relative to the stretched parent instead
        // of its world position.
        m_promotionUI.transform.SetParent(this.transform, false);

        Hide();
    }

    public void Show(CrossPromotionData a_data)
    {
        if (m_promotionUI == null)
        {
            GCDebug.LogError("[CrossPromotionPlaceholder] - Can't show UI as it doesn't exist...");
            return;
        }

        m_promotionUI.gameObject.SetActive(true);

        m_promotionUI.Refresh(a_data);
    }

    public void Hide()
    {
        if (m_promotionUI != null)
        {
            m_promotionUI.gameObject.SetActive(false);
        }

		// The lock is cleared even when no UI exists, so the Hide call inside CreateUI also
		// unlocks AdManager.
		AdManager.Instance.Locked = false;
    }

    public bool HasVisibleUI
    {
        get 
        {
            if (m_promotionUI != null)
            {
                // activeSelf ignores parent objects, so this can be true while the placeholder
                // itself is inactive.
                return m_promotionUI.gameObject.activeSelf;
            }

            return false;   
        }
    }
}
