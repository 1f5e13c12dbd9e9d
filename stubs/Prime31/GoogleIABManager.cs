// Stand-in for the Prime31 Google Play billing plugin: GoogleIABManager (its events, delivered on the next frame).
using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Relays GoogleIAB's answers as static events: Post queues each answer and, when no manager object
/// exists, creates one that is kept across scene loads. Each Update runs the answers queued so far,
/// so an answer posted during delivery waits for the next frame. Destroying the manager drops any
/// answers still queued.
/// </summary>
public class GoogleIABManager : MonoBehaviour
{
	public static event Action billingSupportedEvent;
	public static event Action<string> billingNotSupportedEvent;
	public static event Action<List<GooglePurchase>, List<GoogleSkuInfo>> queryInventorySucceededEvent;
	public static event Action<string> queryInventoryFailedEvent;
	public static event Action<string, string> purchaseCompleteAwaitingVerificationEvent;
	public static event Action<GooglePurchase> purchaseSucceededEvent;
	public static event Action<string> purchaseFailedEvent;
	public static event Action<GooglePurchase> consumePurchaseSucceededEvent;
	public static event Action<string> consumePurchaseFailedEvent;

	private static GoogleIABManager instance;
	private static readonly List<Action> pending = new List<Action>();

	/// <summary>Queues an answer; the manager object (created when needed) delivers it in its next Update.</summary>
	internal static void Post(Action answer)
	{
		pending.Add(answer);
		if (instance == null)
		{
			GameObject go = new GameObject("GoogleIABManager");
			DontDestroyOnLoad(go);
			instance = go.AddComponent<GoogleIABManager>();
		}
	}

	void OnDestroy()
	{
		if (ReferenceEquals(instance, this))
		{
			instance = null;
			pending.Clear();
		}
	}

	void Update()
	{
		List<Action> answers = new List<Action>(pending);
		pending.Clear();
		foreach (Action answer in answers)
		{
			answer();
		}
	}

	internal static void RaiseBillingSupported()
	{
		if (billingSupportedEvent != null)
		{
			billingSupportedEvent();
		}
	}

	internal static void RaiseQueryInventorySucceeded(List<GooglePurchase> purchases, List<GoogleSkuInfo> skus)
	{
		if (queryInventorySucceededEvent != null)
		{
			queryInventorySucceededEvent(purchases, skus);
		}
	}

	internal static void RaisePurchaseCompleteAwaitingVerification(string purchaseData, string signature)
	{
		if (purchaseCompleteAwaitingVerificationEvent != null)
		{
			purchaseCompleteAwaitingVerificationEvent(purchaseData, signature);
		}
	}

	internal static void RaisePurchaseSucceeded(GooglePurchase purchase)
	{
		if (purchaseSucceededEvent != null)
		{
			purchaseSucceededEvent(purchase);
		}
	}

	internal static void RaisePurchaseFailed(string error)
	{
		if (purchaseFailedEvent != null)
		{
			purchaseFailedEvent(error);
		}
	}

	internal static void RaiseConsumePurchaseSucceeded(GooglePurchase purchase)
	{
		if (consumePurchaseSucceededEvent != null)
		{
			consumePurchaseSucceededEvent(purchase);
		}
	}

	internal static void RaiseConsumePurchaseFailed(string error)
	{
		if (consumePurchaseFailedEvent != null)
		{
			consumePurchaseFailedEvent(error);
		}
	}
}
