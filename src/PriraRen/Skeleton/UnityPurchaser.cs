using System;
using UnityEngine.Purchasing;

namespace PriraRen.Skeleton
{
	/// <summary>
	/// Wraps the store for the game's three products. A paid product is handed out through
	/// OnDispensePurchase and reported completed once the game confirms it has granted it; a
	/// failed purchase is reported aborted.
	/// </summary>
	public class UnityPurchaser : IStoreListener
	{
		public const string REMOVE_ADS_ID = "remove_adverts_abseil";
		public const string COIN_TRIPLE_ID = "coin_tripler_abseil";
		public const string QUICK_CONTINUES_ID = "free_continues_abseil";

		public event Action<Product> OnPurchaseAborted;
		public event Action<Product> OnDispensePurchase;
		public event Action<Product> OnPurchaseCompleted;
		public event Action OnProductMetadataReady;

		private StoreController m_storeController = null;

		public bool IsInitialized { get { return m_storeController != null; } }

		/// <summary>
		/// Null until the store has initialised.
		/// </summary>
		public Product[] Products { get { return IsInitialized ? m_storeController.products : null; } }

		public void Init()
		{
			StoreController.Initialize(this, REMOVE_ADS_ID, COIN_TRIPLE_ID, QUICK_CONTINUES_ID);
		}

		public void OnInitialized(StoreController a_controller)
		{
			m_storeController = a_controller;

			if (OnProductMetadataReady != null)
			{
				OnProductMetadataReady();
			}
		}

		public void BuyProduct(string a_productID)
		{
			Product product = GetProduct(a_productID);
			if (product == null)
			{
				GCDebug.LogError("UnityPurchaser - unknown product: " + a_productID);
				return;
			}

			m_storeController.InitiatePurchase(product);
		}

		/// <summary>
		/// Empty until the store has initialised.
		/// </summary>
		public string GetLocalizedPrice(string a_productID)
		{
			Product product = GetProduct(a_productID);
			return product == null ? string.Empty : product.metadata.localizedPriceString;
		}

		public bool HasBoughtRemoveAds()
		{
			return HasReceipt(REMOVE_ADS_ID);
		}

		public bool HasBoughtCoinTriple()
		{
			return HasReceipt(COIN_TRIPLE_ID);
		}

		public bool HasBoughtQuickContinues()
		{
			return HasReceipt(QUICK_CONTINUES_ID);
		}

		private bool HasReceipt(string a_productID)
		{
			Product product = GetProduct(a_productID);
			return product != null && product.hasReceipt;
		}

		/// <summary>
		/// Null before the store has initialised, or for an id it doesn't sell.
		/// </summary>
		private Product GetProduct(string a_productID)
		{
			return IsInitialized ? m_storeController.WithID(a_productID) : null;
		}

		/// <summary>
		/// Each owned product comes back through ProcessPurchase and is dispensed again.
		/// </summary>
		public void RestorePurchases()
		{
			m_storeController.RestoreTransactions();
		}

		public void ConfirmUserRecievedPurchase(Product a_product)
		{
			m_storeController.ConfirmPendingPurchase(a_product);

			if (OnPurchaseCompleted != null)
			{
				OnPurchaseCompleted(a_product);
			}
		}

		/// <summary>
		/// Left pending until the game confirms the product was granted.
		/// </summary>
		public PurchaseProcessingResult ProcessPurchase(Product a_product)
		{
			if (OnDispensePurchase != null)
			{
				OnDispensePurchase(a_product);
			}

			return PurchaseProcessingResult.Pending;
		}

		public void OnPurchaseFailed(Product a_product, PurchaseFailureReason a_reason)
		{
			GCDebug.LogWarning("UnityPurchaser - purchase of " + a_product.definition.id + " failed: " + a_reason);

			if (OnPurchaseAborted != null)
			{
				OnPurchaseAborted(a_product);
			}
		}
	}
}
