using System.Collections;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Real-money purchases through the billing wrapper (AppStore with its IStoreListener, fed by
/// GoogleIABEventListener). Only the store's answer grants anything: a purchase raises
/// InAppPurchaseSuceeded with the shop item id, a restored one InAppPurchaseTryAutoRestoreItem
/// with the store id; every failure raises InAppPurchaseFailed.
/// </summary>
public static class InAppPurchaser
{
	private class Listener : IStoreListener
	{
		public void ErrorOccured(AppStore.Message errorKey)
		{
			if (_pendingStoreId != null)
				Fail("error " + errorKey);
		}

		public void PurchaseSucces(string itemId, bool restored, bool restoringAll)
		{
			_pendingStoreId = null;
			if (restored)
			{
				GlobalEventManager.Events.InAppPurchaseTryAutoRestoreItem(itemId);
				return;
			}

			ShopItemDefinition item;
			if (Definitions.shop != null && Definitions.shop.storeIdToItem.TryGetValue(itemId, out item))
				GlobalEventManager.Events.InAppPurchaseSuceeded(item.id);
			else
				Fail("unknown product " + itemId);
		}

		public void PurchaseFailed(string itemId, string error)
		{
			Fail(error);
		}

		public void ProductListAcquired(List<AppStore.StoreItem> items)
		{
			// The store's prices are what the real-money cards show.
			ShopItemDefinition item;
			foreach (var storeItem in items)
			{
				if (Definitions.shop != null && Definitions.shop.storeIdToItem.TryGetValue(storeItem.id, out item))
					item.localizedPrice = storeItem.price;
			}
			// The inventory is kept just after the product list is reported: the restore runs a frame later.
			if (_restorePending)
			{
				_restorePending = false;
				AppStore.instance.StartCoroutine(RestoreNextFrame());
			}
		}

		public void StatusReport(AppStore.Message status)
		{
			if (_restorePending)
			{
				_restorePending = false;
				RestoreFinished("status " + status);
			}
			// Statuses only matter while a purchase waits for its answer.
			if (_pendingStoreId != null)
				Fail("status " + status);
		}

		public void RestoreFinished(string error)
		{
			GlobalEventManager.Events.restorePurchasesCompleted(string.IsNullOrEmpty(error) ? "Purchases restored" : "Restore failed: " + error);
		}
	}

	private static readonly Listener _listener = new Listener();
	private static AppStore _preparedStore;
	private static string _pendingStoreId;
	private static bool _restorePending;

	/// <summary>
	/// Registers the shop's real-money products with the store once per AppStore and starts it.
	/// </summary>
	private static bool PrepareStore()
	{
		AppStore store = AppStore.instance;
		if (store == null)
			return false;

		store.storeListener = _listener;
		if (!ReferenceEquals(store, _preparedStore))
		{
			_preparedStore = store;
			if (Definitions.shop != null)
			{
				foreach (var item in Definitions.shop.items)
				{
					if (item.currencyType == CurrencyType.Real && !string.IsNullOrEmpty(item.storeID))
						store.AddProductId(item.storeID);
				}
			}
			store.SetupStore();
		}
		return true;
	}

	private static void Fail(string reason)
	{
		Debug.Log("InAppPurchaser: purchase " + (_pendingStoreId ?? string.Empty) + " failed: " + reason);
		_pendingStoreId = null;
		GlobalEventManager.Events.InAppPurchaseFailed();
	}

	public static void BuyProductID(string storeId)
	{
		_pendingStoreId = storeId;
		if (string.IsNullOrEmpty(storeId) || !PrepareStore())
		{
			Fail("store not available");
			return;
		}
		AppStore.instance.Buy(storeId);
	}

	private static IEnumerator RestoreNextFrame()
	{
		yield return null;
		RestorePurchases();
	}

	/// <summary>
	/// Restores owned products (each comes back as InAppPurchaseTryAutoRestoreItem), then raises
	/// restorePurchasesCompleted.
	/// </summary>
	public static void RestorePurchases()
	{
		bool starting = AppStore.instance != null && !ReferenceEquals(AppStore.instance, _preparedStore);
		if (!PrepareStore())
		{
			GlobalEventManager.Events.restorePurchasesCompleted("Restore failed: store not available");
			return;
		}
		// A store started just now restores once its product list and inventory have arrived.
		if (starting)
		{
			_restorePending = true;
			return;
		}
		// The inventory arrives from the billing service; without it there is nothing to restore.
		if (GoogleIABEventListener.RestoreList == null)
		{
			GlobalEventManager.Events.restorePurchasesCompleted("Restore failed: no purchases found");
			return;
		}
		AppStore.instance.RestorePurchases();
		_listener.RestoreFinished(string.Empty);
	}
}
