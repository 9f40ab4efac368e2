using DalmeTor.OneTapUI;
using PriraRen.Skeleton;
using System.Collections;
using UnityEngine;
using UnityEngine.Purchasing;

namespace PriraRen.Skeleton
{
/// <summary>
/// Boot step that wraps UnityPurchaser. It forwards its events as its own events and raises a
/// per-product closed callback: true on success, false on abort.
/// </summary>
public class PurchaseManager : AbstractBootInstance
{
	private bool m_isInitComplete = false;

	//Singleton Instance
	private static PurchaseManager s_wrapperInstance = null;

	// IAP Delegates
	public delegate void IAPEventHandler(Product a_product);
	public event IAPEventHandler OnDispenseIAP = null;
	public event IAPEventHandler OnCompletedIAP = null;
	public event IAPEventHandler OnAbortedIAP = null;
	public event IAPEventHandler OnFailedIAP = null;

	//IAP Closed Events
	public event System.Action<bool> OnCoinTripleIAPClosed = null;
	public event System.Action<bool> OnFreeContinuesIAPClosed = null;
	public event System.Action<bool> OnIAPClosed = null;

	//Unity Purchaser takes care of wrapping the Unity In App Purchasing Lib into our code
	UnityPurchaser m_unityPurchaser =  null;

	//Class for dispensing products
	ProductDispenser m_productDispenser = null;

	//Metadata store
	private Product[] m_productMetadata;

	/// <summary>
	/// Null until the store reports product metadata.
	/// </summary>
	public Product[] ProductMetadata
	{
		get
		{
			if (m_productMetadata != null)
			{
				return m_productMetadata;
			}
			return null;
		}
	}

	public override bool IsBootFinished { get { return m_isInitComplete; } }

	public static PurchaseManager Instance
	{
		get
		{
			//If there is no instance create a wrapper
			if (s_wrapperInstance == null)
			{
				// Reading Instance before boot creates a new object whose Init has not run, so its
				// purchaser is null. Init later replaces s_wrapperInstance.
				s_wrapperInstance = new GameObject("PurchaseManager").AddComponent<PurchaseManager>();
			}

			return s_wrapperInstance;
		}
	}


	public override void Init ()
	{
		//Set instance
		s_wrapperInstance = this;

		//Setup all the necessary dependencies
		SetupDependencies ();

        // Reported finished as soon as UnityPurchaser.Init has been called, not when the store is
        // ready. RequestPurchase and RestorePurchases check IsInitialized themselves.
        m_isInitComplete = true;

        GCDebug.Log("PurchaseManager initialized");
	}


	/// <summary>
	/// ProductDispenser is given s_wrapperInstance, so Init must assign the instance before calling
	/// this.
	/// </summary>
	private void SetupDependencies()
	{
		//Define our product dispenser, overrides default dispenser class
		m_productDispenser = new ProductDispenser(s_wrapperInstance);

		//Register product dispenser class events
		m_productDispenser.AddPurchaseEventHandlers ();
		
		//Setup Unity Purchaser, our wrapper for the Unity In App Purchase system
		m_unityPurchaser = new UnityPurchaser();

		//Register Unity Purchaser class events
		m_unityPurchaser.OnPurchaseAborted += PurchaseAbortedEventHandler;
		// Handlers are attached before m_unityPurchaser.Init, so nothing raised during
		// initialisation is missed.
		m_unityPurchaser.OnDispensePurchase += DispenseProductEventHandler;
		m_unityPurchaser.OnPurchaseCompleted += PurchaseSuccessEventHandler;
        m_unityPurchaser.OnProductMetadataReady += ProductMetadataAvailableEventHandler;

        //Initialise Unity Purchaser 
        m_unityPurchaser.Init ();

        Debug.Log("m_unityPurchaser = " + m_unityPurchaser);
	}

	/// <summary>
	/// A wrapper for interface elements to request product, pass in a product ID, has to match the in app purchase ID exactly.
	/// </summary>
	/// <param name="a_productID">Product ID.</param>
	public void RequestPurchase(string a_productID)
	{
        // Does nothing when the purchaser is missing or not yet initialised. No closed callback is
        // raised in that case.
        Debug.Log("RequestPurchase " + a_productID);
        Debug.Log("m_unityPurchaser " + m_unityPurchaser);
        //If our unityPurchaser is here and ready then try buying
        if (m_unityPurchaser != null && m_unityPurchaser.IsInitialized)
		{
            Debug.Log("All good");
            //Call buy product on unity purchaser, this will handle the interaction with the store
            m_unityPurchaser.BuyProduct (a_productID);
		}
	}

	public string GetLocalizedPrice(string a_id)
	{
		// Needs Init to have run; m_unityPurchaser is null before that, as it is in the HasBought
		// methods.
		return m_unityPurchaser.GetLocalizedPrice(a_id);
	}

	/// <summary>
	/// A wrapper for checking if we have bought the remove ads item.
	/// </summary>
	/// <returns><c>true</c>, if has bought remove ads was hased, <c>false</c> otherwise.</returns>
	public bool HasBoughtRemoveAds()
	{
		Debug.Log("LATER... HasBoughtRemoveAds? " + m_unityPurchaser.HasBoughtRemoveAds()); 
		return m_unityPurchaser.HasBoughtRemoveAds();
	}

	public bool HasBoughtCoinTriple()
	{
		Debug.Log("LATER... HasBoughtCoinTriple? " + m_unityPurchaser.HasBoughtCoinTriple());
		return m_unityPurchaser.HasBoughtCoinTriple();
	}

	public bool HasBoughtQuickContinues()
	{
		Debug.Log("LATER... HasBoughtQuickContinues? " + m_unityPurchaser.HasBoughtQuickContinues());
		return m_unityPurchaser.HasBoughtQuickContinues();
	}

	/// <summary>
	/// A wrapper for the purchaser restore purchases.
	/// </summary>
	public void RestorePurchases()
	{
		if (m_unityPurchaser.IsInitialized) 
		{
			m_unityPurchaser.RestorePurchases ();
		}
	}

	/// <summary>
	/// Confirm that the product was dispensed, called after the product has been granted.
	/// This allows the App Store/Play Console to mark the item as accquired, ensuring that it is not granted 
	/// to the player repeatedly in the future.
	/// </summary>
	/// <param name="a_product">A product.</param>
	public void ConfirmProductDispensed (Product a_product)
	{
		GCDebug.Log ("Purchase Manager - product was dispensed in game");

		m_unityPurchaser.ConfirmUserRecievedPurchase (a_product);
	}

	//----------------------------------- PRIVATE INTERNAL METHODS ---------

	//Counter measure for OneTapManager not being setup yet when purchases restored on startup.
	private IEnumerator DispenseWhenReady(Product a_product)
	{
		GCDebug.Log("DispenseWhenReady called for: " + a_product.definition.id + " -  OneTapManager:" + ((OneTapManager.Instance==null)? "Not Ready":"Ready"));

		// Uses Unity's object truth test and polls once per frame, with no time limit.
		while(!OneTapManager.Instance)
		{
			yield return null;
		}

		//Dispense the product
		if (OnDispenseIAP != null)
			OnDispenseIAP (a_product);
	}

	/// <summary>
	/// Dispenses the product event handler when called by Unity Purchaser.
	/// </summary>
	/// <param name="product">Product ID corresponding to the dispensed IAP</param>
	private void DispenseProductEventHandler(Product a_product)
	{
		GCDebug.Log ("Purchase Manager - Requesting dispense of: " + a_product.definition.id); 
		StartCoroutine(DispenseWhenReady(a_product));
	}

	/// <summary>
	/// Purchase success event handler when called by Unity Purchaser.
	/// </summary>
	/// <param name="product">ID of purchased product</param>
	private void PurchaseSuccessEventHandler(Product a_product)
	{
		// OnCompletedIAP fires for every product. Only the three ids below, matched exactly, also
		// raise their closed callback with true.
		Debug.Log ("PurchaseManager::PurchaseSuccessEventHandler( + " + a_product.definition.id + ")");

		//Dispatch event
		if (OnCompletedIAP != null)
			OnCompletedIAP (a_product);

		//Handle product callbacks
		if (a_product.definition.id == "coin_tripler_abseil")
		{
			if (OnCoinTripleIAPClosed != null)
			{
				OnCoinTripleIAPClosed(true);
			}
		}
		else if (a_product.definition.id == "free_continues_abseil")
		{
            if (OnFreeContinuesIAPClosed != null)
            {
                OnFreeContinuesIAPClosed(true);
            }
		}
		else if (a_product.definition.id == "remove_adverts_abseil")
		{
            if (OnIAPClosed != null)
            {
                OnIAPClosed(true);
            }
        }
	}

	/// <summary>
	/// Purchase aborted event handler when called by Unity Puchaser.
	/// </summary>
	/// <param name="product">ID of the product that was aborted.</param>
	private void PurchaseAbortedEventHandler(Product a_product)
	{
		//Dispatch aborted IAP event
		if (OnAbortedIAP != null)
			OnAbortedIAP (a_product);

        //Handle product callbacks
        if (a_product.definition.id == "coin_tripler_abseil")
        {
            // Mirrors the success handler with false, for the same three ids.
            if (OnCoinTripleIAPClosed != null)
            {
                OnCoinTripleIAPClosed(false);
            }
        }
        else if (a_product.definition.id == "free_continues_abseil")
        {
            if (OnFreeContinuesIAPClosed != null)
            {
                OnFreeContinuesIAPClosed(false);
            }
        }
        else if (a_product.definition.id == "remove_adverts_abseil")
        {
            if (OnIAPClosed != null)
            {
                OnIAPClosed(false);
            }
        }
    }

    /// <summary>
    /// Used when metadata about purchases is pulled from the store.
    /// </summary>
    private void ProductMetadataAvailableEventHandler()
    {
        // Keeps the purchaser's array as it stands; this is not a copy.
        m_productMetadata = m_unityPurchaser.Products;
    }
}
}
