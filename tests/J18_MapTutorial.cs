using EnumExtensions;
using UnityEngine;
using Xunit;
using Object = UnityEngine.Object;

public class J18_MapTutorial : GameTest
{
	static JaneDialogView Jane
	{
		get { return Dialogs.janeDialogView; }
	}

	static CampaignController Map
	{
		get { return Object.FindObjectOfType<CampaignController>(); }
	}

	static bool Done(TutorialStep step)
	{
		return PersistantData.Data.tutorialSteps.Has(step);
	}

	static bool Saved(TutorialStep step)
	{
		string json = File.ReadAllText(PersistantData.ProfilePath(string.Empty));
		int steps = int.Parse(System.Text.RegularExpressions.Regex.Match(json, "\"tutorialSteps\":(\\d+)").Groups[1].Value);
		return ((TutorialStep)steps).Has(step);
	}

	[Fact]
	public void J18_FirstRunHintShowsOnTheFirstMapAndIsSaved()
	{
		Boot();
		Assert.True(Jane.gameObject.activeSelf);
		Assert.False(Map.dailyRewardView.gameObject.activeSelf);
		Assert.False(Done(TutorialStep.FirstRun));
		Jane.buttonConfirm.onClick.Invoke();
		Assert.False(Jane.gameObject.activeSelf);
		Assert.Equal(1f, Time.timeScale);
		Assert.True(Saved(TutorialStep.FirstRun));

		// Shown once: the next map loads show no first-run hint.
		ReloadMap();
		Assert.False(Jane.gameObject.activeSelf);
	}

	[Fact]
	public void J18_LaterHintsWaitTheirTurnAndLeadToTheirScreens()
	{
		Boot();
		// A mission finished while the first-run hint is up queues its hint.
		for (int i = 0; i < 10; i++)
			GlobalEventManager.Events.enemyKilled(Definitions.enemy("skeleton_enemy"));
		Assert.Equal(new[] { TutorialStep.Mission }, PersistantData.Data._stepQueue);
		// Gold for the shotgun, earned while the hint is up; today's reward taken: the next map suggests a weapon upgrade first.
		PersistantData.Data.gold = 500;
		Jane.buttonConfirm.onClick.Invoke();
		PersistantData.Data.dailyRewardDay = (int)(DateTime.Today.Ticks / TimeSpan.TicksPerDay);
		ReloadMap();
		Assert.True(Jane.gameObject.activeSelf);
		Assert.StartsWith("let's make you bang harder", Jane.dialogMessage.text);
		Jane.buttonConfirm.onClick.Invoke();
		Assert.True(Map.shopView.gameObject.activeSelf);
		Assert.True(Saved(TutorialStep.UpgradeWeapon));

		// Then, with no power owned (a new profile has none), the power hint, which opens the shop's powers.
		ReloadMap();
		Assert.StartsWith("no shame in using enhancements", Jane.dialogMessage.text);
		Jane.buttonConfirm.onClick.Invoke();
		Assert.True(Map.shopView.gameObject.activeSelf && Map.shopView.togglePowers.isOn);
		Assert.True(Saved(TutorialStep.UpgradePower));

		// Then the queued mission hint, which opens the missions.
		ReloadMap();
		Assert.StartsWith("hard working deputies", Jane.dialogMessage.text);
		Jane.buttonConfirm.onClick.Invoke();
		Assert.True(Map.missionView.gameObject.activeSelf);
		Assert.True(Saved(TutorialStep.Mission));

		// A costume scrap gained while a view is up waits for the next map.
		RewardController.Claim(new[] { new LevelReward { rewardType = LevelReward.Type.COSTUME_SCRAPS, rewardItemId = "Jane", amount = 1 } });
		Assert.False(Jane.gameObject.activeSelf);
		Assert.Contains(TutorialStep.UpgradeCostume, PersistantData.Data._stepQueue);
		// One queued step per map load; the mission step, queued again by the button while its hint was up, is dropped first.
		ReloadMap();
		Assert.False(Jane.gameObject.activeSelf);
		Assert.Equal(new[] { TutorialStep.UpgradeCostume }, PersistantData.Data._stepQueue);
		ReloadMap();
		Assert.True(Jane.gameObject.activeSelf);
		Assert.StartsWith("you have just collected a costume scrap", Jane.dialogMessage.text);
		Jane.buttonConfirm.onClick.Invoke();
		Assert.True(Saved(TutorialStep.UpgradeCostume));
		Assert.Equal(1f, Time.timeScale);
	}
}
