using System.IO;
using UnityEngine;
using Xunit;

public class J29_Win : GameTest
{
	/// <summary>The player walks onto the victory trigger; the end story is read to its end; the End screen waits for its tap.</summary>
	static ObjectiveScreenView ReachTheEnd()
	{
		var hud = HUDController.HUD;
		var player = PlayerController.Player.transform;
		player.position = new Vector3(Level.current.levelDescriptor.length - 50f, player.position.y, player.position.z);
		EngineLoop.Step(3);
		Assert.True(hud.storyReader.gameObject.activeSelf);
		for (int i = 0; i < 3; i++)
			hud.storyReader.buttonNext.onClick.Invoke();
		EngineLoop.Step(30);
		Assert.False(hud.storyReader.gameObject.activeSelf);
		Assert.True(hud.objectiveScreen.gameObject.activeSelf);
		return hud.objectiveScreen;
	}

	static RewardView RewardView()
	{
		return Dialogs.rewardView;
	}

	[Fact]
	public void J29_VictoryEndStoryStarsRewardSavedAndBackToMap()
	{
		Boot();
		int gold = PersistantData.Data.gold;
		int ammo = PersistantData.Data.weapons["dual_pistols"].ammo;
		StartLevelFromMap("lvl_train1_1", holdBackSpawns: true);
		StartPlay();
		var end = ReachTheEnd();

		// Complete the level and take no more than 3 damage: two stars of three.
		Assert.Equal("Kill 10 enemies", end.objective2.text);
		Assert.True(end.star1.enabled);
		Assert.Equal(UIResourceManager.Resources.ui["star"], end.star1.sprite);
		Assert.NotEqual(UIResourceManager.Resources.ui["star"], end.star2.sprite);
		Assert.Equal(new[] { 1, 0, 1 }, PersistantData.Data.levels["lvl_train1_1"].stars);

		// The tap offers the level reward times the tier (stars + 1); claiming it ends the level.
		end.maskTrigger.OnPointerDown(null);
		Assert.Equal(global::RewardView.State.Claim, RewardView().state);
		RewardView().buttonClose.onClick.Invoke();
		StepUntil(() => EngineLoop.LoadedScene == Scenes.FirstScreen);
		Assert.Equal(gold + 300, PersistantData.Data.gold);
		Assert.Equal(ammo + 60, PersistantData.Data.weapons["dual_pistols"].ammo);
		Assert.Equal(1, PersistantData.Data.levels["lvl_train1_1"].completed);
		Assert.Equal(2, PersistantData.Data.allStars);

		PersistantData.LoadProfile(string.Empty);
		Assert.Equal(1, PersistantData.Data.levelsCompleted);
		Assert.Equal(gold + 300, PersistantData.Data.gold);
	}

	[Fact]
	public void J29_AReplayAddsNoStarsAlreadyWonAndABossOnDeckHoldsTheVictory()
	{
		Boot();
		for (int run = 1; run <= 2; run++)
		{
			StartLevelFromMap("lvl_train1_1", holdBackSpawns: true);
			StartPlay();
			if (run == 2)
			{
				// While a boss is on deck the victory trigger does nothing.
				Level.current.bossOnDeck = true;
				LevelLogic.instance.start_victory();
				Assert.False(HUDController.HUD.storyReader.gameObject.activeSelf);
				Level.current.bossOnDeck = false;
			}
			ReachTheEnd().maskTrigger.OnPointerDown(null);
			RewardView().buttonClose.onClick.Invoke();
			StepUntil(() => EngineLoop.LoadedScene == Scenes.FirstScreen);
			Assert.Equal(run, PersistantData.Data.levels["lvl_train1_1"].completed);
			Assert.Equal(2, PersistantData.Data.allStars);
		}
	}
}
