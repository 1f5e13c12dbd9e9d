/*
 * Tests for the Facebook share offered after a costume upgrade: a completed share goes to the
 * reward view, which pays 100 gold on close; a cancelled share only notifies and keeps the panel
 * open; and the like-page card in the gold category pays once and then leaves the shop. ShopTab
 * and UpgradeJane drive the shop UI to reach the share panel, and Dispose resets the static cancel
 * flag after each test.
 */
using Facebook.Unity;
using UnityEngine;
using Xunit;
using Object = UnityEngine.Object;

public class J16_FacebookShare : GameTest
{
	public override void Dispose()
	{
		// The flag is static, so clearing it here keeps one test's cancelled share from failing
		// the next test's share.
		FB.cancelNextShareForTest = false;
		base.Dispose();
	}

	/// <summary>Opens the shop on a category's tab and waits for its cards.</summary>
	static void ShopTab(ShopCategory category)
	{
		GlobalEventManager.Events.requestShopCategory(category);
		// Only the requested category's toggle is left on, and every other tab is switched off.
		foreach (var tab in Object.FindObjectOfType<CampaignController>().shopView.toggles)
			tab.Value.isOn = tab.Key == category;
		EngineLoop.Step(60);
	}

	/// <summary>Upgrades Jane's costume from the shop's costume card.</summary>
	static FacebookShareView UpgradeJane()
	{
		// The scraps are added before the tab opens, so the card shown next can be bought; callers
		// then expect the costume at level 1.
		PersistantData.Data.costumes["Jane"].scraps += 10;
		ShopTab(ShopCategory.Costumes);
		// Single fails unless exactly one card has the id "Jane".
		var card = Object.FindObjectsOfType<CostumeCard>().Single(c => c.id == "Jane");
		card.buttonBuy.onClick.Invoke();
		return Dialogs.facebookShareView;
	}

	[Fact]
	public void J16_CostumeUpgradeIsSharedForItsGoldReward()
	{
		Boot();
		// Gold is read before the upgrade, so the last check counts only the share reward:
		// starting at 250, 350 is expected.
		int gold = PersistantData.Data.gold;
		FacebookShareView share = UpgradeJane();
		Assert.Equal(1, PersistantData.Data.costumes["Jane"].level);
		Assert.True(share.gameObject.activeSelf);

		share.buttonShare.onClick.Invoke();
		Assert.Contains(LoggedMessages, l => l.StartsWith("Facebook stand-in: share link") && l.EndsWith("shared"));
		Assert.False(share.gameObject.activeSelf);
		Assert.False(Dialogs.dialogView.gameObject.activeSelf);
		RewardView rewards = Dialogs.rewardView;
		// Claim means the reward is paid when the view is closed, which the next two lines check.
		Assert.Equal(RewardView.State.Claim, rewards.state);
		rewards.buttonClose.onClick.Invoke();
		Assert.Equal(gold + 100, PersistantData.Data.gold);
		Assert.Empty(LoggedExceptions);
	}

	[Fact]
	public void J16_FailedShareNotifiesAndKeepsTheOfferAndTheLikePagePaysOnce()
	{
		Boot();
		int gold = PersistantData.Data.gold;
		string notified = null;
		// Only the last message is kept, so the assertion sees what the failed share raised.
		GlobalEventManager.Events.requestNotification += (m, i, p) => notified = m;
		FacebookShareView share = UpgradeJane();

		// The info button shows the reward without claiming it.
		share.buttonView.onClick.Invoke();
		Assert.Equal(RewardView.State.Display, Dialogs.rewardView.state);
		Dialogs.rewardView.buttonClose.onClick.Invoke();

		// A cancelled share: a notification, no reward, the panel stays for another try.
		FB.cancelNextShareForTest = true;
		share.buttonShare.onClick.Invoke();
		Assert.Equal("Failed to share on Facebook...", notified);
		Assert.True(share.gameObject.activeSelf);
		Assert.False(Dialogs.dialogView.gameObject.activeSelf);
		Assert.False(Dialogs.rewardView.gameObject.activeSelf);
		share.buttonCancel.onClick.Invoke();
		Assert.False(share.gameObject.activeSelf);
		// Unchanged gold shows that neither the info view nor the cancelled share paid anything.
		Assert.Equal(gold, PersistantData.Data.gold);

		// Like page: the gold category's card opens the page and pays its gold once.
		ShopTab(ShopCategory.Gold);
		Object.FindObjectsOfType<ShopCard>().Single(c => c.id == "fb_like").buttonBuy.onClick.Invoke();
		Assert.Contains("Application.OpenURL: https://m.facebook.com/ExampleGamePage/", LoggedMessages);
		Assert.Equal(gold + 100, PersistantData.Data.gold);
		Assert.Equal("You won 100 gold!", Dialogs.dialogView.labelMessage.text);
		EngineLoop.Step(60);
		// After the shop rebuilds its cards, fb_like is gone, so its gold cannot be taken twice.
		Assert.DoesNotContain(Object.FindObjectsOfType<ShopCard>(), c => c.id == "fb_like");
	}
}
