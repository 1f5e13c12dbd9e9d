/*
 * Relays Google Play billing callbacks from GoogleIABManager to the AppStore singleton and its
 * store listener. Handlers are attached in OnEnable and detached in OnDisable, so events arrive
 * only while the component is enabled. A successful inventory query reports each SKU's price, then
 * calls ProductAcquir and keeps the purchases in RestoreList. A purchased product whose id is in a
 * fixed set of five is reported as a success at once. Any other purchased id is consumed first and
 * reported when consumption succeeds. Both failure paths pass the stored product id and an error
 * message cut to 15 characters.
 */
using UnityEngine;
using System.Collections.Generic;

public class GoogleIABEventListener : MonoBehaviour
{
	
	public static List<GooglePurchase> RestoreList;


	/// <summary>
	/// Set only when a purchase comes back canceled; both failure handlers pass this value as the
	/// product id.
	/// </summary>
	string itam = string.Empty;
	
	static GoogleIABEventListener instance = null;
	
	
	void Awake()
	{
		// The first instance wins; any later copy destroys its own GameObject.
		if (instance != null) {
			Destroy (gameObject);
			return;
		}
		
		instance = this;
	}
	
	
	void OnEnable()
	{
		// Listen to all events
		GoogleIABManager.billingSupportedEvent += billingSupportedEvent;
		GoogleIABManager.billingNotSupportedEvent += billingNotSupportedEvent;
		GoogleIABManager.queryInventorySucceededEvent += queryInventorySucceededEvent;
		GoogleIABManager.queryInventoryFailedEvent += queryInventoryFailedEvent;
		GoogleIABManager.purchaseCompleteAwaitingVerificationEvent += purchaseCompleteAwaitingVerificationEvent;
		GoogleIABManager.purchaseSucceededEvent += purchaseSucceededEvent;
		GoogleIABManager.purchaseFailedEvent += purchaseFailedEvent;
		GoogleIABManager.consumePurchaseSucceededEvent += consumePurchaseSucceededEvent;
		GoogleIABManager.consumePurchaseFailedEvent += consumePurchaseFailedEvent;
	}
	
	
	void OnDisable()
	{
		// Remove all event handlers
		GoogleIABManager.billingSupportedEvent -= billingSupportedEvent;
		GoogleIABManager.billingNotSupportedEvent -= billingNotSupportedEvent;
		GoogleIABManager.queryInventorySucceededEvent -= queryInventorySucceededEvent;
		GoogleIABManager.queryInventoryFailedEvent -= queryInventoryFailedEvent;
		GoogleIABManager.purchaseCompleteAwaitingVerificationEvent -= purchaseCompleteAwaitingVerificationEvent;
		GoogleIABManager.purchaseSucceededEvent -= purchaseSucceededEvent;
		GoogleIABManager.purchaseFailedEvent -= purchaseFailedEvent;
		GoogleIABManager.consumePurchaseSucceededEvent -= consumePurchaseSucceededEvent;
		GoogleIABManager.consumePurchaseFailedEvent -= consumePurchaseFailedEvent;
	}
	
	
	void billingSupportedEvent()
	{
		AppStore.instance.GetProductList ();
	}
	
	
	void billingNotSupportedEvent( string error )
	{
		// Without billing support, ProductAcquir is still called, but no prices have been
		// reported.
		AppStore.instance.ProductAcquir ();
	}
	
	
	void queryInventorySucceededEvent( List<GooglePurchase> purchases, List<GoogleSkuInfo> skus )
	{
		Prime31.Utils.logObject(purchases);
		Prime31.Utils.logObject(skus);
		foreach(GoogleSkuInfo gameobj in skus)
		{
			AppStore.instance.ItamCost(gameobj.productId,gameobj.price);

		}
		AppStore.instance.ProductAcquir ();
		
		// Replaced on each successful query; stays null until the first one.
		RestoreList =purchases;
	}
	
	
	void queryInventoryFailedEvent( string error )
	{
		AppStore.instance.Nointernet ();
	}

	void purchaseCompleteAwaitingVerificationEvent( string purchaseData, string signature )
	{
	}
	
	
	void purchaseSucceededEvent( GooglePurchase purchase )
	{
		if (purchase.purchaseState ==GooglePurchase.GooglePurchaseState.Purchased) {
			// These five ids are reported without being consumed, while any other id goes through
			// consumeProduct and is reported from consumePurchaseSucceededEvent.
			if(purchase.productId == "velvenia.removeads" || purchase.productId == "velvenia.healthinsurance" || purchase.productId == "velvenia.costume1" || purchase.productId == "velvenia.costume2" || purchase.productId == "velvenia.costume3")
			{
				AppStore.instance.storeListener.PurchaseSucces(purchase.productId,false,false);
			}
			else{
				GoogleIAB.consumeProduct (purchase.productId);
			}
		} else if(purchase.purchaseState == GooglePurchase.GooglePurchaseState.Canceled){
			itam = purchase.productId;
			// A cancel takes the failure path with the state name, such as "Canceled", as the
			// error text.
			purchaseFailedEvent(purchase.purchaseState.ToString());
		}
		else if(purchase.purchaseState == GooglePurchase.GooglePurchaseState.Refunded){
		}
	}
	
	
	void purchaseFailedEvent( string error )
	{
		// Remove(15) keeps the first 15 characters, so a 40-character message becomes 15; null or
		// shorter text passes unchanged.
		AppStore.instance.storeListener.PurchaseFailed (itam,(error != null && error.Length > 15) ? error.Remove (15) : error);
	}
	
	
	void consumePurchaseSucceededEvent( GooglePurchase purchase )
	{
		if (purchase.purchaseState ==GooglePurchase.GooglePurchaseState.Purchased) {
			AppStore.instance.storeListener.PurchaseSucces(purchase.productId,false,false);
		} else if(purchase.purchaseState == GooglePurchase.GooglePurchaseState.Canceled){
			consumePurchaseFailedEvent(purchase.purchaseState.ToString());
		}
		else if(purchase.purchaseState == GooglePurchase.GooglePurchaseState.Refunded){
		}
	}
	
	
	void consumePurchaseFailedEvent( string error )
	{
		AppStore.instance.storeListener.PurchaseFailed (itam,(error != null && error.Length > 15) ? error.Remove (15) : error);
	}
	
	
}
