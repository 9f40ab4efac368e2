/*
 * Drives ad requests from the game flow. Each game start requests an interstitial, tagging the
 * request with how many games have passed since one was last available. Once GameOver has been
 * called at least once, each game start also requests a bottom banner until one is showing. Owning
 * the remove-ads purchase skips both requests.
 */
using DalmeTor.OneTapUI;
using PriraRen.Skeleton;
using PriraRen.Skeleton.Analytics.Managers;
using UnityEngine;

public class BeanAppManager : MonoBehaviour 
{
    int m_gamesPlayed;
    /// <summary>
    /// Counted up on each game start and reset to zero whenever the ad manager reports that an
    /// interstitial is available.
    /// </summary>
    int m_gamesWithoutInterstitial;
    bool m_isShowingBanner;
    public int m_gamesPlayedUntilAd = 5;
    float m_delayToStartBanner = 6f;

	void Awake () 
    {
	}
	
	// Use this for initialization
	void Start () 
    {
        OneTapManager.Instance.OnGameStarted += OnGameStartPressed;
        AdManager.Instance.OnInterstitialAvailable += InterstitialAvailableEventHandler;
        AdManager.Instance.OnBannerAvailable += BannerAvailableEventHandler;

        PromotionManager.Instance.TryToShowCrossPromotion(CrossPromotionPlacementEnum.APP_LAUNCH, false);
	}

    public void ShowFyberTestSuite()
    {
        FyberPlugin.IntegrationAnalyzer.ShowTestSuite();
    }

    void OnGameStartPressed()
    {
        if (!OneTapManager.Instance.gameDataManager.HasRemovedAdsViaIAP)
        {
            AdManager.Instance.SetCustomUserSegmentationValue("GamesWithoutInterstitial", m_gamesWithoutInterstitial.ToString());
            AdManager.Instance.RequestInterstitialAd("Default");
        }

        if (!m_isShowingBanner && m_gamesPlayed > 0)
        {
            if (OneTapManager.Instance.gameDataManager.HasRemovedAdsViaIAP)
            {
                GCDebug.Log("Won't start intersitial ad - remove ads IAP has been purchased");
                // Returning here also skips the counter increment below, so the count stays
                // unchanged while ads are removed.
                return;
            }
            AdManager.Instance.RequestBannerAd("Bottom_Banner", FyberPlugin.AdMobNetworkBannerSizes.BANNER);
        }

        m_gamesWithoutInterstitial++;
    }

    public void GameOver()
    {
        AdManager.Instance.SetCustomUserSegmentationValue("GamesWithoutInterstitial", m_gamesWithoutInterstitial.ToString());

        m_gamesPlayed++;
    }

    void BannerAvailableEventHandler()
    {
        m_isShowingBanner = true;
        AdManager.Instance.StartBannerAdBottom();
    }

    void InterstitialAvailableEventHandler()
    {
        m_gamesWithoutInterstitial = 0;
    }
}
