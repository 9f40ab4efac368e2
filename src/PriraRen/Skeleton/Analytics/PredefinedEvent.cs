/*
 * Enumerates 28 named analytics event kinds covering shopping and checkout, virtual currency,
 * progress, sharing, search and tutorial steps.
 */
using UnityEngine;

namespace PriraRen.Skeleton.Analytics
{
    public enum PredefinedEvent {
        /// <summary>
        /// Implicit values run from 0 to 27 in declaration order, so inserting or reordering
        /// members shifts every later value.
        /// </summary>
        EventAddPaymentInfo,
        EventAddToCart,
        EventAddToWishlist,
        EventAppOpen,
        EventBeginCheckout,
        EventCampaignDetails,
        EventChangeScreen,
        EventCheckoutProgress,
        EventEarnVirtualCurrency,
        EventEcommercePurchase,
        EventGenerateLead,
        EventJoinGroup,
        EventLevelUp,
        EventPostScore,
        EventPresentOffer,
        EventPurchaseRefund,
        EventRemoveFromCart,
        EventSearch,
        EventSelectContent,
        EventSetCheckoutOption,
        EventShare,
        EventSpendVirtualCurrency,
        EventTutorialBegin,
        EventTutorialComplete,
        EventUnlockAchievement,
        EventViewItem,
        EventViewItemList,
        EventViewSearchResults
    }
}
