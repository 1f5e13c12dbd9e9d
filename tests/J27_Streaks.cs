using UnityEngine;
using Xunit;

public class J27_Streaks : GameTest
{
	StreakManager.Counter _counter;
	int _milestones;
	string _notification;

	/// <summary>From the map, the level as the loadout starts it; its own spawns off; objectives closed.</summary>
	void PlayLevel(string id)
	{
		StartLevelFromMap(id, holdBackSpawns: true);
		StartPlay();
		GlobalEventManager.Events.streakChanged += c => _counter = c;
		GlobalEventManager.Events.streakMilestoneEntered += m => _milestones++;
		GlobalEventManager.Events.requestNotification += (m, i, p) => _notification = m;
	}

	/// <summary>An enemy spawned ahead of the player, beyond reach of its drops, and shot dead.</summary>
	static void Kill(string enemyId)
	{
		Enemy enemy = Spawn(enemyId, 40f);
		EngineLoop.Step(2);
		enemy.ReceiveDamage(new GenericDamage(enemy.transform.position, 10000, string.Empty), 1f);
		Assert.True(enemy.died);
	}

	[Fact]
	public void J27_KillsMakeAStreakThatReachesAMilestoneAndCashesInGold()
	{
		Boot();
		PlayLevel("lvl_train1_1_hard");
		var view = HUDController.HUD.streakView;
		for (int i = 0; i < 5; i++)
			Kill("skeleton_enemy");

		Assert.Equal(5, _counter.currentStreak);
		Assert.Equal("Killing Spree!", _counter.currentMilestone.title);
		Assert.Equal(1, _milestones);
		Assert.True(view.wrapper.gameObject.activeSelf);
		Assert.Equal("5", view.count.text);
		Assert.True(view.streakBar.fillAmount > 0.9f);

		// The streak decays in 4 s; its milestone's gold is cashed in.
		int gold = PersistantData.Data.gold;
		EngineLoop.Step(60);
		Assert.InRange(view.streakBar.fillAmount, 0.1f, 0.9f);
		EngineLoop.Step(90);
		Assert.Equal(0, _counter.currentStreak);
		Assert.Equal(gold + 50, PersistantData.Data.gold);
		Assert.Equal("Killing Spree!\n+50 gold", _notification);
		Assert.Equal(5, PersistantData.Data.highestStreak);
		Assert.True(view.animator.GetBool("Hide"));
	}

	[Fact]
	public void J27_SwarmKillsDoNotCountAndLeavingTheLevelCashesInTheStreak()
	{
		Boot();
		PlayLevel("lvl_train1_1_hard");
		for (int i = 0; i < 4; i++)
			Kill("skeleton_enemy");
		Kill("bat");
		Assert.Equal(4, _counter.currentStreak);
		Assert.Null(_counter.currentMilestone);
		Kill("skeleton_enemy");
		Assert.Equal(1, _milestones);

		// Quitting to the map cashes the running streak in before the level is left.
		int gold = PersistantData.Data.gold;
		LevelLogic.instance.level_failed();
		Assert.Equal(gold + 50, PersistantData.Data.gold);
		Assert.Equal(5, PersistantData.Data.highestStreak);
		StepUntil(() => EngineLoop.LoadedScene == Scenes.FirstScreen);
	}
}
