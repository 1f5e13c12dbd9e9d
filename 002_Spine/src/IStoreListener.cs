/*
 * Defines the callbacks a store client receives for errors, status reports, product lists,
 * purchases and restores.
 */
using System.Collections.Generic;

public interface IStoreListener
{
	void ErrorOccured(AppStore.Message errorKey);
	void PurchaseSucces(string itemId, bool restored, bool restoringAll);
	void PurchaseFailed(string itemId, string error);
	void ProductListAcquired(List<AppStore.StoreItem> items);
	void StatusReport(AppStore.Message status);
	void RestoreFinished(string error);
}
