/*
 * Checks the game mode toggles on the map. On a new profile only normal is open, and survival and
 * hard are covered by block buttons. Clicking survival's block button opens a confirm dialog;
 * clicking hard's opens a promotion card. The first test buys hard mode with gold and switches
 * modes, checking the levels listed for each. It then finishes the first location and reloads the
 * map, expecting survival open and hard still selected. The second test shows the purchase refused
 * when gold falls one short.
 */
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using Xunit;
using Object = UnityEngine.Object;

public class J07_GameModes : GameTest
{
	static GameModeToggle Toggle(GameMode mode)
	{
		return Object.FindObjectOfType<CampaignController>().toggles.First(t => t.mode == mode);
	}

	static string[] ListedLevels()
	{
		// The list builds its buttons over several frames, so 20 frames are stepped before they
		// are read.
		EngineLoop.Step(20);
		return Object.FindObjectOfType<CampaignController>().levelsScroll.content.GetComponentsInChildren<LevelButtonView>().Select(l => l.descriptor.levelID).ToArray();
	}

	[Fact]
	public void J07_LockedModesExplainHardModeIsBoughtAndSelectedModeListsItsLevels()
	{
		Boot();
		Assert.True(Toggle(GameMode.NORMAL).toggle.isOn);
		Assert.False(Toggle(GameMode.NORMAL).blockButton.gameObject.activeSelf);
		Assert.True(Toggle(GameMode.SURVIVAL).blockButton.gameObject.activeSelf);
		Assert.True(Toggle(GameMode.HARD).blockButton.gameObject.activeSelf);

		// Survival explains that the first location must be finished.
		Toggle(GameMode.SURVIVAL).blockButton.onClick.Invoke();
		var dialog = Dialogs.dialogView;
		Assert.True(dialog.gameObject.activeSelf);
		Assert.Equal(DialogView.Type.Confirm, dialog.type);
		Assert.Contains("complete first location", dialog.labelMessage.text);
		dialog.buttonConfirm.onClick.Invoke();

		// Hard offers its unlock; bought with gold it unblocks the toggle.
		PersistantData.Data.gold = 3500;
		Toggle(GameMode.HARD).blockButton.onClick.Invoke();
		// Two frames let the promotion view fill its scroll content before the card is looked up.
		EngineLoop.Step(2);
		var card = Dialogs.promotionView.scrollRect.content.GetComponentInChildren<ShopCard>();
		Assert.Equal("unlock_hard_mode", card.id);
		card.buttonBuy.onClick.Invoke();
		Assert.True(PersistantData.Data.hardModeUnlocked);
		// 3500 gold minus the unlock leaves 500, so hard mode costs 3000; the 2999 in the second
		// test is one short of that.
		Assert.Equal(500, PersistantData.Data.gold);
		Assert.False(Toggle(GameMode.HARD).blockButton.gameObject.activeSelf);

		// Selecting hard lists the location's hard levels.
		Toggle(GameMode.HARD).toggle.isOn = true;
		// Setting isOn alone is enough to store the mode in the profile, as this assert shows.
		Assert.Equal(GameMode.HARD, PersistantData.Data.gameMode);
		Assert.Equal(new[] { "lvl_train1_1_hard" }, ListedLevels());
		Assert.False(Toggle(GameMode.NORMAL).toggle.isOn);
		Toggle(GameMode.NORMAL).toggle.isOn = true;
		Assert.Equal(GameMode.NORMAL, PersistantData.Data.gameMode);
		// Hard is selected again, so the map reload below can show that the saved mode outlives
		// it.
		Toggle(GameMode.HARD).toggle.isOn = true;

		// The first location finished: back on the map survival is open, and hard still selected.
		PersistantData.Data.levels["lvl_train1_1"].completed = 1;
		PersistantData.Data.levels["lvl_train1_2"].completed = 1;
		// The old toggle is kept so the wait below only ends once a new CampaignController has
		// built new toggles, not while the old map is still found.
		var oldToggle = Toggle(GameMode.SURVIVAL);
		Transitioner.load_campaign_screen();
		StepUntil(() => Object.FindObjectOfType<CampaignController>() != null && Toggle(GameMode.SURVIVAL) != oldToggle);
		EngineLoop.Step(5);
		Assert.False(Toggle(GameMode.SURVIVAL).blockButton.gameObject.activeSelf);
		Assert.False(Toggle(GameMode.HARD).blockButton.gameObject.activeSelf);
		Assert.True(Toggle(GameMode.HARD).toggle.isOn);
		Toggle(GameMode.SURVIVAL).toggle.isOn = true;
		Assert.Equal(new[] { "lvl_train1_survival" }, ListedLevels());
	}

	[Fact]
	public void J07_HardModeUnlockRefusedWhenShortOfGold()
	{
		Boot();
		PersistantData.Data.gold = 2999;
		Toggle(GameMode.HARD).blockButton.onClick.Invoke();
		EngineLoop.Step(2);
		var card = Dialogs.promotionView.scrollRect.content.GetComponentInChildren<ShopCard>();
		// With one gold short of the 3000 price, the card is inactive. A tap on buy then changes
		// neither the unlock flag nor the gold, and the block button stays.
		Assert.Equal(ShopCard.State.Inactive, card.state);
		card.buttonBuy.onClick.Invoke();
		Assert.False(PersistantData.Data.hardModeUnlocked);
		Assert.Equal(2999, PersistantData.Data.gold);
		Assert.True(Toggle(GameMode.HARD).blockButton.gameObject.activeSelf);
	}
}
