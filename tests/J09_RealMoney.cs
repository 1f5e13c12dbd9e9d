/*
 * Tests real-money purchases from the gold tab. Each test boots to that tab, records the message
 * of every dialog requested from then on, and buys by first choosing whether the next purchase is
 * answered as paid and then pressing the card's buy button. The constructor marks the network as
 * reachable and clears the restore list. Dispose puts back no network, unpaid answers and an empty
 * restore list. The restore test also deletes the persistent folder and boots again to act as a
 * new install.
 */
using UnityEngine;
using Xunit;

public class J09_RealMoney : GameTest
{
	/// <summary>
	/// Messages of the dialogs requested after BootToGoldTab, in order; cleared by hand before the
	/// second boot so only the new run's dialogs are compared.
	/// </summary>
	readonly List<string> _dialogs = new List<string>();

	public J09_RealMoney()
	{
		// Cleared so a restore list left by an earlier test cannot feed this test's restore.
		GoogleIABEventListener.RestoreList = null;
		Application.internetReachability = NetworkReachability.ReachableViaLocalAreaNetwork;
	}

	public override void Dispose()
	{
		Application.internetReachability = NetworkReachability.NotReachable;
		GoogleIAB.answerNextPurchasePaidForTest = false;
		GoogleIABEventListener.RestoreList = null;
		base.Dispose();
	}

	void BootToGoldTab()
	{
		Boot();
		// Subscribed after Boot, so dialogs raised while booting are not recorded.
		GlobalEventManager.Events.requestDialog += (m, t, c) => _dialogs.Add(m);
		GlobalEventManager.Events.requestShopCategory(ShopCategory.Gold);
	}

	void Buy(string id, bool paid)
	{
		// Set before the card is pressed, so it decides the answer to this purchase.
		GoogleIAB.answerNextPurchasePaidForTest = paid;
		J08_Shop.Card(id).buttonBuy.onClick.Invoke();
		// Ten frames let the store answer and its dialogs arrive before the asserts run.
		EngineLoop.Step(10);
	}

	[Fact]
	public void J09_BuyGoldWithRealMoney()
	{
		BootToGoldTab();
		// The billing stand-in answers unpaid: the purchase fails cleanly and grants nothing.
		Buy("gold_coins", false);
		Assert.Equal(new[] { "Contacting Store", "Purchase Failed" }, _dialogs);
		var dialog = Dialogs.dialogView;
		Assert.Equal(DialogView.Type.Confirm, dialog.type);
		Assert.Equal("Purchase Failed", dialog.labelMessage.text);
		Assert.Equal(0, PersistantData.Data.gold);

		Buy("gold_coins", true);
		Assert.Equal("Purchase Successful", _dialogs.Last());
		Assert.Equal(1000, PersistantData.Data.gold);
		Assert.Equal("1000", J08_Shop.Shop().currencyCount.text);
	}

	[Fact]
	public void J09_OfflinePurchaseIsRefusedWithoutContactingTheStore()
	{
		BootToGoldTab();
		var notes = new List<string>();
		GlobalEventManager.Events.requestNotification += (m, s, p) => notes.Add(m);
		// Set after boot, so the shop was built online and only the purchase itself finds no
		// connection.
		Application.internetReachability = NetworkReachability.NotReachable;
		Buy("remove_ads", true);
		Assert.Equal(new[] { "Check Internet connection and try again!" }, notes);
		Assert.Empty(_dialogs);
		Assert.True(GameDefinitions.AdsAllowed());
	}

	[Fact]
	public void J09_RestorePurchasesOnANewInstall()
	{
		BootToGoldTab();
		// The health insurance: 2,000 gold, the Nurse outfit and no more ads (what AdsProvider reads).
		Buy("health_insurance", true);
		Assert.Equal(0, PersistantData.Data.costumes["Nurse"].level);
		Assert.Equal(2000, PersistantData.Data.gold);
		Assert.Equal(256, PersistantData.Data.ads);
		Buy("remove_ads", true);
		Assert.False(GameDefinitions.AdsAllowed());

		// A new install: no profile, a fresh start; the first press of Restore restores.
		EngineLoop.Reset();
		// Removing the folder drops the saved profile, so the next boot starts from a fresh one.
		Directory.Delete(PersistentPath, true);
		ResetStatics();
		GoogleIABEventListener.RestoreList = null;
		Scenes.Register();
		_dialogs.Clear();
		BootToGoldTab();
		Assert.True(GameDefinitions.AdsAllowed());
		// Steps until the remove_ads card is started; the card itself is not used.
		J08_Shop.Card("remove_ads");
		J08_Shop.Shop().buttonRestorePurchases.onClick.Invoke();
		EngineLoop.Step(10);

		Assert.Equal(new[] { "Restoring Purchases...", "Purchases restored" }, _dialogs);
		Assert.Equal(1, PersistantData.Data.shop["velvenia.removeads"]);
		Assert.False(GameDefinitions.AdsAllowed());
		Assert.Equal(0, PersistantData.Data.costumes["Nurse"].level);
		// Gives the shop time to rebuild its list without the remove_ads card.
		EngineLoop.Step(60);
		Assert.DoesNotContain(J08_Shop.Shop().content.GetComponentsInChildren<ShopCard>(), c => c.id == "remove_ads");
		// A second restore pays the insurance's gold no more.
		J08_Shop.Shop().buttonRestorePurchases.onClick.Invoke();
		EngineLoop.Step(10);
		Assert.Equal(2000, PersistantData.Data.gold);
	}
}
