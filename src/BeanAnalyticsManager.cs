/*
 * Translates game moments into analytics calls. Each public method either builds a dictionary of
 * string-keyed parameters or sets a single string user property, then hands it to the shared
 * AnalyticsManager, so event names and parameter keys are fixed here rather than at the call
 * sites. Enum arguments become lowercase strings through the private Get...Name helpers before
 * they are added, and booleans in events go through GetBooleanName. The component makes itself a
 * static singleton in Awake, so other scripts reach it through Instance once the first one has
 * awoken. Apart from that singleton, the methods keep no state of their own and forward each call
 * at once.
 */
using System.Collections.Generic;
using UnityEngine;
using PriraRen.Skeleton.Analytics.Managers;
using PriraRen.Skeleton.Analytics;

public class BeanAnalyticsManager : MonoBehaviour
{
    /// <summary>
    /// Choices recorded by RatingsPromptUsed. GetProptActionName turns each one into the lowercase
    /// string sent as the choice parameter; for example, YesClose becomes yes_close.
    /// </summary>
    public enum ProptAction
    {
        Yes,
        No,
        Close,
        Rate,
        Email,
        YesClose,
        NoClose
    }

    /// <summary>
    /// Only Coins is declared, and GetCurrencyName maps it to coins. Any other value cast to this
    /// type would be sent as an empty name.
    /// </summary>
    public enum VirtualCurrency
    {
        Coins
    }

    /// <summary>
    /// Sources of earned currency for EarnVirtualCurrency. GetOriginName maps each one to a
    /// snake_case string; for example, MissionDouble becomes mission_doubled.
    /// </summary>
    public enum VirtualCurrencyOrigin
    {
        Gift,
        AdReward,
        Gameplay,
        Twitter,
        Facebook,
        Rate,
        Promo,
        MissionComplete,
        MissionDouble,
        MissionTripled,
    }

    /// <summary>
    /// Set by the first instance to run Awake, and nothing here clears it. It stays null until that
    /// Awake runs and keeps pointing at that first instance after later ones are created.
    /// </summary>
    static BeanAnalyticsManager m_instance;

    public static BeanAnalyticsManager Instance
    {
        get
        {
            return m_instance;
        }
    }

	// Use this for initialization
	void Awake ()
    {
        // A second instance leaves the singleton unchanged and only logs a warning. The extra
        // component itself stays in the scene.
        if(m_instance != null)
        {
            Debug.LogWarning("Attempting to create too many BeanAnalyticsManager instances");
            return;
        }

        m_instance = this;
	}

    /// <summary>
    /// Logs level_start with the chosen theme. GameOver later logs level_complete under the same
    /// theme_name key, so the two events can be matched by theme.
    /// </summary>
    public void StartSession(string a_themeName)
    {
        Dictionary<string, object> parameters = new Dictionary<string, object>();
        parameters.Add("theme_name", a_themeName);
        AnalyticsManager.Instance.LogEvent("level_start", parameters);
    }

    public void StartTutorial()
    {
        // The tutorial events use the library's predefined names and pass an empty parameter
        // dictionary rather than no dictionary.
        AnalyticsManager.Instance.LogEvent(PredefinedEvent.EventTutorialBegin, new Dictionary<string, object>());
    }

    public void CompleteTutorial()
    {
        AnalyticsManager.Instance.LogEvent(PredefinedEvent.EventTutorialComplete, new Dictionary<string, object>());
    }

    /// <summary>
    /// Records the end of a run. The values are echoed to the Unity console, then sent as
    /// level_complete with the high-score flag as the lowercase string from GetBooleanName rather
    /// than a bool. Dictionary.Add throws on a repeated key, so each key here must stay unique.
    /// </summary>
    public void GameOver(int a_score, bool a_highScore, int a_playDuration, string a_theme, string a_segment, string a_obstacle)
    {
        print("Analytics game over: " + a_score + " " + a_highScore + " " + a_playDuration + " " + a_theme + " " + a_segment + " " + a_obstacle);

        Dictionary<string, object> parameters = new Dictionary<string, object>();
        parameters.Add("score", a_score);
        parameters.Add("high_score", GetBooleanName(a_highScore));
        parameters.Add("play_duration", a_playDuration);
        parameters.Add("obstacle", a_obstacle);
        parameters.Add("segment_name", a_segment);
        parameters.Add("theme_name", a_theme);

        AnalyticsManager.Instance.LogEvent("level_complete", parameters);
    }

    public void StartMission(string a_missionName)
    {
        Dictionary<string, object> parameters = new Dictionary<string, object>();
        parameters.Add("mission_name", a_missionName);
        AnalyticsManager.Instance.LogEvent("mission_started", parameters);
    }

    public void SkipMission(string a_missionName)
    {
        Dictionary<string, object> parameters = new Dictionary<string, object>();
        parameters.Add("mission_name", a_missionName);
        AnalyticsManager.Instance.LogEvent("mission_skipped", parameters);
    }

    public void CompleteMission(string a_missionName)
    {
        Dictionary<string, object> parameters = new Dictionary<string, object>();
        parameters.Add("mission_name", a_missionName);
        AnalyticsManager.Instance.LogEvent("mission_complete", parameters);
    }

    public void ClaimMissionReward(string a_missionName, int a_multiplier)
    {
        Dictionary<string, object> parameters = new Dictionary<string, object>();
        parameters.Add("mission_name", a_missionName);
        // The multiplier is sent as text with an x prefix, so a multiplier of 3 is logged as x3.
        parameters.Add("multiplier", "x" + a_multiplier);
        AnalyticsManager.Instance.LogEvent("claim_mission_reward", parameters);
    }

    public void FreeGiftCollected()
    {
        // Uses the overload without parameters, unlike the empty dictionary passed for the
        // tutorial events.
        AnalyticsManager.Instance.LogEvent("gift_collected");
    }

    /// <summary>
    /// The tapped and completed rewarded-ad events share the ingame_ad_zone key, so their counts
    /// can be compared per placement.
    /// </summary>
    public void RewardAdPressed(string a_adLocation)
    {
        Dictionary<string, object> parameters = new Dictionary<string, object>();
        parameters.Add("ingame_ad_zone", a_adLocation);
        AnalyticsManager.Instance.LogEvent("rewarded_ad_tapped", parameters);
    }

    public void RewardAdWatched(string a_adLocation)
    {
        Dictionary<string, object> parameters = new Dictionary<string, object>();
        parameters.Add("ingame_ad_zone", a_adLocation);
        AnalyticsManager.Instance.LogEvent("rewarded_ad_completed", parameters);
    }

    public void SpendVirtualCurrency(string a_itemPurchased, VirtualCurrency a_currency, int a_value)
    {
        Dictionary<string, object> parameters = new Dictionary<string, object>();
        parameters.Add("item_name", a_itemPurchased);
        parameters.Add("virtual_currency_name", GetCurrencyName(a_currency));
        parameters.Add("value", a_value);

        // Sent under the predefined spend event with the item, currency name and amount.
        // EarnVirtualCurrency below reuses the same currency and value keys.
        AnalyticsManager.Instance.LogEvent(PredefinedEvent.EventSpendVirtualCurrency,parameters);
    }

    public void UnlockAchievement(string a_achievementID, string a_achievementName)
    {
        Dictionary<string, object> parameters = new Dictionary<string, object>();
        parameters.Add("achievement_id", a_achievementID);
        parameters.Add("achievement_name", a_achievementName);

        AnalyticsManager.Instance.LogEvent(PredefinedEvent.EventUnlockAchievement, parameters);
    }

    public void EarnVirtualCurrency(VirtualCurrencyOrigin a_origin, VirtualCurrency a_currency, int a_value)
    {
        Dictionary<string, object> parameters = new Dictionary<string, object>();
        // Here origin takes the place of item_name and holds the string that GetOriginName
        // produces.
        parameters.Add("origin", GetOriginName(a_origin));
        parameters.Add("virtual_currency_name", GetCurrencyName(a_currency));
        parameters.Add("value", a_value);

        AnalyticsManager.Instance.LogEvent(PredefinedEvent.EventEarnVirtualCurrency, parameters);
    }

    public void RatingsPromptUsed(ProptAction a_action)
    {
        Dictionary<string, object> parameters = new Dictionary<string, object>();
        parameters.Add("choice", GetProptActionName(a_action));

        // Logged under love_prompt. An action with no mapping is sent as an empty choice.
        AnalyticsManager.Instance.LogEvent("love_prompt", parameters);
    }

    public void InAppPurchaseTapped(string a_productID, string a_productName)
    {
        Dictionary<string, object> parameters = new Dictionary<string, object>();
        parameters.Add("product_id", a_productID);
        parameters.Add("product_name", a_productName);

        // Paired with InAppPurchaseComplete below, which logs the same two keys as
        // in_app_purchase_verified.
        AnalyticsManager.Instance.LogEvent("in_app_purchase_tapped", parameters);
    }

    public void InAppPurchaseComplete(string a_productID, string a_productName)
    {
        Dictionary<string, object> parameters = new Dictionary<string, object>();
        parameters.Add("product_id", a_productID);
        parameters.Add("product_name", a_productName);

        AnalyticsManager.Instance.LogEvent("in_app_purchase_verified", parameters);
    }

    public void Share()
    {
        Dictionary<string, object> parameters = new Dictionary<string, object>();
        // Every share is reported with the same fixed content type and item id, whatever was
        // actually shared.
        parameters.Add("content_type", "image");
        parameters.Add("item_id", "001");

        AnalyticsManager.Instance.LogEvent(PredefinedEvent.EventShare, parameters);
    }

    public void ViewLeaderboard()
    {
        AnalyticsManager.Instance.LogEvent("leaderboard_viewed");
    }

    public void ViewAchievements()
    {
        AnalyticsManager.Instance.LogEvent("achievements_viewed");
    }

    public void ViewInterstitial()
    {
        AnalyticsManager.Instance.LogEvent("interstitial_ad_viewed");
    }

    public void SetLevel(int a_level)
    {
        // Events keep numeric values as objects, but user properties are set as strings, so each
        // count in these setters goes through ToString.
        AnalyticsManager.Instance.SetUserProperty("level", a_level.ToString());
    }

    public void SetCoins(int a_coins)
    {
        AnalyticsManager.Instance.SetUserProperty("coins_count", a_coins.ToString());
    }

    public void SetThemeCount(int a_themeCount)
    {
        AnalyticsManager.Instance.SetUserProperty("theme_count", a_themeCount.ToString());
    }

    public void SetCostumeCount(int a_costumeCount)
    {
        AnalyticsManager.Instance.SetUserProperty("costume_count", a_costumeCount.ToString());
    }

    public void SetShareCount(int a_shares)
    {
        AnalyticsManager.Instance.SetUserProperty("share_count", a_shares.ToString());
    }

    public void SetSessionCount(int a_sessions)
    {
        AnalyticsManager.Instance.SetUserProperty("session_count", a_sessions.ToString());
    }

    public void SetMissionCount(int a_missions)
    {
        AnalyticsManager.Instance.SetUserProperty("mission_count", a_missions.ToString());
    }

    public void SetPlayCount(int a_plays)
    {
        AnalyticsManager.Instance.SetUserProperty("play_count", a_plays.ToString());
    }

    public void SetLaunchCount(int a_launches)
    {
        AnalyticsManager.Instance.SetUserProperty("launch_count", a_launches.ToString());
    }

    public void SetRewardedAdViewCount(int a_views)
    {
        AnalyticsManager.Instance.SetUserProperty("rewarded_ads_viewed", a_views.ToString());
    }

    public void SetInterstitialAdViewCount(int a_views)
    {
        AnalyticsManager.Instance.SetUserProperty("interstitial_ads_viewed", a_views.ToString());
    }

    public void SetAdsRemoved(bool a_removed)
    {
        // bool.ToString yields True or False with a capital letter, unlike the lowercase strings
        // that GetBooleanName puts into events.
        AnalyticsManager.Instance.SetUserProperty("no_ads", a_removed.ToString());
    }

    public void SetCoinTripler(bool a_value)
    {
        AnalyticsManager.Instance.SetUserProperty("coin_trippler", a_value.ToString());
    }

    public void SetQuickContinues(bool a_value)
    {
        AnalyticsManager.Instance.SetUserProperty("quick_continue", a_value.ToString());
    }

    public void SetCurrentTheme(string a_theme)
    {
        // Theme and costume names are passed through unchanged.
        AnalyticsManager.Instance.SetUserProperty("theme_name", a_theme);
    }

    public void SetCurrentCostume(string a_costume)
    {
        AnalyticsManager.Instance.SetUserProperty("costume_name", a_costume);
    }

    public void SetGiftCount(int a_giftCount)
    {
        AnalyticsManager.Instance.SetUserProperty("gifts_collected", a_giftCount.ToString());
    }

    /// <summary>
    /// Gives lowercase text for booleans in event parameters. The initial empty value is always
    /// overwritten by one of the two branches.
    /// </summary>
    string GetBooleanName(bool a_boolean)
    {
        string nameString = string.Empty;

        if(a_boolean)
        {
            nameString = "true";
        }
        else
        {
            nameString = "false";
        }

        return nameString;
    }

    /// <summary>
    /// Returns coins for Coins and an empty string for any other value.
    /// </summary>
    string GetCurrencyName(VirtualCurrency a_currency)
    {
        string nameString = string.Empty;

        if(a_currency == VirtualCurrency.Coins)
        {
            nameString = "coins";
        }

        return nameString;
    }

    /// <summary>
    /// Two separate if-chains: the first covers Close, No and Yes, the second covers Rate, Email,
    /// YesClose and NoClose. Because the two sets don't overlap, each action is set by at most one
    /// branch, and any other value stays empty.
    /// </summary>
    string GetProptActionName(ProptAction a_proptAction)
    {
        string nameString = string.Empty;

        if(a_proptAction == ProptAction.Close)
        {
            nameString = "close";
        }
        else if (a_proptAction == ProptAction.No)
        {
            nameString = "no";
        }
        else if(a_proptAction == ProptAction.Yes)
        {
            nameString = "yes";
        }

        if(a_proptAction == ProptAction.Rate)
        {
            nameString = "rate";
        }
        else if(a_proptAction == ProptAction.Email)
        {
            nameString = "email";
        }
        else if(a_proptAction == ProptAction.YesClose)
        {
            nameString = "yes_close";
        }
        else if(a_proptAction == ProptAction.NoClose)
        {
            nameString = "no_close";
        }

        return nameString;
    }

    /// <summary>
    /// Every declared origin has a branch. An undeclared value cast to the enum matches none of
    /// them and returns an empty string.
    /// </summary>
    string GetOriginName(VirtualCurrencyOrigin a_origin)
    {
        string nameString = string.Empty;

        if(a_origin == VirtualCurrencyOrigin.AdReward)
        {
            nameString = "ad_reward";
        }
        else if(a_origin == VirtualCurrencyOrigin.Facebook)
        {
            nameString = "facebook";
        }
        else if(a_origin == VirtualCurrencyOrigin.Gameplay)
        {
            nameString = "gameplay";
        }
        else if (a_origin == VirtualCurrencyOrigin.Gift)
        {
            nameString = "gift";
        }
        else if (a_origin == VirtualCurrencyOrigin.Rate)
        {
            nameString = "rate";
        }
        else if (a_origin == VirtualCurrencyOrigin.Twitter)
        {
            nameString = "twitter";
        }
        else if (a_origin == VirtualCurrencyOrigin.Promo)
        {
            nameString = "promo";
        }
        else if(a_origin == VirtualCurrencyOrigin.MissionComplete)
        {
            nameString = "mission_complete";
        }
        else if(a_origin == VirtualCurrencyOrigin.MissionDouble)
        {
            nameString = "mission_doubled";
        }
        else if (a_origin == VirtualCurrencyOrigin.MissionTripled)
        {
            nameString = "mission_tripled";
        }

        return nameString;
    }
}
