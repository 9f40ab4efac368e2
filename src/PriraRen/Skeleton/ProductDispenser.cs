using DalmeTor.OneTapUI;
using UnityEngine.Purchasing;

namespace PriraRen.Skeleton
{
	/// <summary>
	/// Grants each product PurchaseManager dispenses in the game's data, then confirms it.
	/// </summary>
	public class ProductDispenser
	{
		private PurchaseManager m_purchaseManager;

		public ProductDispenser(PurchaseManager a_purchaseManager)
		{
			m_purchaseManager = a_purchaseManager;
		}

		public void AddPurchaseEventHandlers()
		{
			m_purchaseManager.OnDispenseIAP += DispenseProduct;
		}

		private void DispenseProduct(Product a_product)
		{
			GameDataManager gameData = OneTapManager.Instance.gameDataManager;

			if (a_product.definition.id == UnityPurchaser.REMOVE_ADS_ID)
			{
				gameData.HasRemovedAdsViaIAP = true;
			}
			else if (a_product.definition.id == UnityPurchaser.QUICK_CONTINUES_ID)
			{
				gameData.HasPurchasedFreeContinuesIAP = true;
			}
			// The coin tripler has no flag here: HasBoughtCoinTriple reads the store's receipt.

			GCDebug.Log("ProductDispenser - granted " + a_product.definition.id);

			m_purchaseManager.ConfirmProductDispensed(a_product);
		}
	}
}
