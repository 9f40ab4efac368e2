/*
 * Tests PurchaseManager against the store controller, which GameTest clears before each test. A
 * purchase only succeeds for a product id approved with StoreController.ApprovePurchase
 * beforehand. The outcome is reported as a bool through the closed events and recorded as flags on
 * gameDataManager. Those flags are checked after restore, after a relaunch, and against ad
 * requests.
 */
using System.Collections.Generic;
using PriraRen.Skeleton;
using UnityEngine;
using UnityEngine.Purchasing;
using Xunit;

public class PurchaseTests : GameTest
{
    [Fact]
    public void UnpaidPurchase_AbortsWithClosedFalseAndGrantsNothing()
    {
        GameScene s = Launch();
        List<bool> closed = new List<bool>();
        // Every bool the event reports is appended to the list, so both the count and the value
        // are checked.
        PurchaseManager.Instance.OnIAPClosed += closed.Add;

        PurchaseManager.Instance.RequestPurchase(UnityPurchaser.REMOVE_ADS_ID);

        // Exactly one close, with false, because the product was never approved.
        Assert.Equal(new[] { false }, closed);
        Assert.False(s.OneTap.gameDataManager.HasRemovedAdsViaIAP);
        Assert.False(PurchaseManager.Instance.HasBoughtRemoveAds());
    }

    [Fact]
    public void ApprovedPurchase_DispensesConfirmsCompletesAndRestoresAgain()
    {
        GameScene s = Launch();
        List<bool> closed = new List<bool>();
        PurchaseManager.Instance.OnFreeContinuesIAPClosed += closed.Add;
        // Approval must come before the request, or it fails like the unpaid case.
        StoreController.ApprovePurchase(UnityPurchaser.QUICK_CONTINUES_ID);

        PurchaseManager.Instance.RequestPurchase(UnityPurchaser.QUICK_CONTINUES_ID);

        Assert.Equal(new[] { true }, closed);
        Assert.True(s.OneTap.gameDataManager.HasPurchasedFreeContinuesIAP);
        Assert.True(Logged("Store: purchase confirmed free_continues_abseil"));
        Assert.True(PurchaseManager.Instance.HasBoughtQuickContinues());

        // Clearing the flag by hand shows RestorePurchases sets it again from the store's record.
        s.OneTap.gameDataManager.HasPurchasedFreeContinuesIAP = false;
        PurchaseManager.Instance.RestorePurchases();
        Assert.True(s.OneTap.gameDataManager.HasPurchasedFreeContinuesIAP);
    }

    [Fact]
    public void BoughtRemoveAds_IsGrantedAgainOnTheNextLaunch()
    {
        Launch();
        StoreController.ApprovePurchase(UnityPurchaser.REMOVE_ADS_ID);
        PurchaseManager.Instance.RequestPurchase(UnityPurchaser.REMOVE_ADS_ID);

        // After the relaunch, remove-ads is granted at boot, so pressing play requests no
        // interstitial.
        Host.Reset();
        GameScene s = Launch();
        Assert.True(s.OneTap.gameDataManager.HasRemovedAdsViaIAP);

        s.OneTap.PlayPressed();
        Assert.False(Logged("Interstitial requested"));
    }

    [Fact]
    public void PurchasePopUps_ShowTheStoresLocalizedPrice()
    {
        GameScene s = Launch();

        // Each pop-up shows the price string exactly as the store returns it for that product.
        s.AutoContinuePopUp.SetPrice(PurchaseManager.Instance.GetLocalizedPrice(UnityPurchaser.QUICK_CONTINUES_ID));
        s.CoinTriplerPopUp.SetPrice(PurchaseManager.Instance.GetLocalizedPrice(UnityPurchaser.COIN_TRIPLE_ID));

        Assert.Equal("£0.99", s.AutoContinuePrice.text);
        Assert.Equal("£2.99", s.CoinTriplerPrice.text);
    }
}
