// Stand-in for the Prime31 Google Play billing plugin: GoogleIAB (answers unpaid; no network).
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Billing that answers unpaid. Answers arrive through GoogleIABManager's events on the next frame,
/// like the plugin's messages: init reports billing supported; queryInventory succeeds with the
/// skus asked, each with a price text, and the products owned; a purchase fails as cancelled by
/// the user, unless a test set answerNextPurchasePaidForTest; consumeProduct succeeds for an owned
/// product and fails otherwise.
/// </summary>
public static class GoogleIAB
{
	/// <summary>
	/// For tests only: the next purchaseProduct answers paid (the product becomes owned and
	/// purchaseSucceededEvent is raised); the switch then goes back to false.
	/// </summary>
	public static bool answerNextPurchasePaidForTest;

	/// <summary>Billing response code sent with a purchase the user cancelled.</summary>
	public const int responseUserCancelled = 1;

	private static readonly List<GooglePurchase> owned = new List<GooglePurchase>();

	public static void init(string publicKey)
	{
		Debug.Log("GoogleIAB stand-in: init, billing supported");
		GoogleIABManager.Post(delegate { GoogleIABManager.RaiseBillingSupported(); });
	}

	public static void queryInventory(string[] skus)
	{
		Debug.Log("GoogleIAB stand-in: queryInventory of " + skus.Length + " skus");
		List<GoogleSkuInfo> infos = new List<GoogleSkuInfo>();
		foreach (string sku in skus)
		{
			infos.Add(new GoogleSkuInfo(sku, "$0.99"));
		}
		List<GooglePurchase> purchases = new List<GooglePurchase>(owned);
		GoogleIABManager.Post(delegate { GoogleIABManager.RaiseQueryInventorySucceeded(purchases, infos); });
	}

	public static void purchaseProduct(string sku)
	{
		bool paid = answerNextPurchasePaidForTest;
		answerNextPurchasePaidForTest = false;
		if (!paid)
		{
			Debug.Log("GoogleIAB stand-in: purchase of " + sku + " not paid (cancelled by the user)");
			string message = "User canceled. (response: " + responseUserCancelled + ":User Canceled)";
			GoogleIABManager.Post(delegate { GoogleIABManager.RaisePurchaseFailed(message); });
			return;
		}
		Debug.Log("GoogleIAB stand-in: purchase of " + sku + " paid (test switch)");
		GooglePurchase purchase = new GooglePurchase(sku, GooglePurchase.GooglePurchaseState.Purchased);
		owned.Add(purchase);
		GoogleIABManager.Post(delegate
		{
			GoogleIABManager.RaisePurchaseCompleteAwaitingVerification("{\"productId\":\"" + sku + "\"}", string.Empty);
			GoogleIABManager.RaisePurchaseSucceeded(purchase);
		});
	}

	public static void consumeProduct(string sku)
	{
		GooglePurchase purchase = owned.Find(p => p.productId == sku);
		if (purchase == null)
		{
			Debug.Log("GoogleIAB stand-in: consume of " + sku + " failed, not owned");
			GoogleIABManager.Post(delegate { GoogleIABManager.RaiseConsumePurchaseFailed("Item not owned: " + sku); });
			return;
		}
		Debug.Log("GoogleIAB stand-in: consumed " + sku);
		owned.Remove(purchase);
		GoogleIABManager.Post(delegate { GoogleIABManager.RaiseConsumePurchaseSucceeded(purchase); });
	}
}
