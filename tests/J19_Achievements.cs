/*
 * Tests that shop purchases and power use move achievements forward, that achievement plates show
 * one at a time, and that the score screen clears them. Plates lists the plates in the scene by
 * achievement id, and Ach looks a definition up by id through AchievementsManager.instance. The
 * first test buys two unlocks and watches the second plate wait for the first, then checks that a
 * stampede on a train level counts. The second test checks that a stampede elsewhere counts
 * nothing, and that the score-screen event drops both a shown plate and a waiting one.
 */
using UnityEngine;
using Xunit;
using Object = UnityEngine.Object;

public class J19_Achievements : GameTest
{
	static string[] Plates()
	{
		// Plates are instantiated copies, so removing "(Clone)" turns "ach_shotgun_unlock(Clone)"
		// into the bare id.
		return Object.FindObjectsOfType<AchievementPlate>().Select(p => p.name.Replace("(Clone)", "")).ToArray();
	}

	static AchievementsManager.AchievementDefinition Ach(string id)
	{
		return AchievementsManager.instance.GetAchievementById(id);
	}

	[Fact]
	public void J19_AchievementsCountUnlockAndShowTheirPlatesOneAtATime()
	{
		// Shop unlocks on the first map, before any level: the second plate waits for the first.
		Boot();
		PersistantData.Data.gold = 5000;
		GlobalEventManager.Events.requestBuy(Definitions.shop.idToItem["unlock_shotgun"]);
		GlobalEventManager.Events.requestBuy(Definitions.shop.idToItem["unlock_powerup_frenzy"]);
		Assert.True(Ach("ach_shotgun_unlock").IsAchieved());
		Assert.True(Ach("ach_frenzy_unlock").IsAchieved());
		// The shotgun is the only weapon bought, so the all-weapons achievement counts 1 and stays
		// unachieved.
		Assert.Equal(1, Ach("ach_weapons_all_unlock").progress);
		Assert.False(Ach("ach_weapons_all_unlock").IsAchieved());
		Assert.Equal(new[] { "ach_shotgun_unlock" }, Plates());
		EngineLoop.Step(60);
		Assert.Equal(new[] { "ach_shotgun_unlock" }, Plates());
		// The frenzy plate replaces the shotgun plate only after that one's time is up; the bound
		// of 60 frames is added to the 60 already stepped.
		StepUntil(() => Plates().SequenceEqual(new[] { "ach_frenzy_unlock" }), 60);
		// The purchase saved the progress with the profile.
		string json = File.ReadAllText(PersistantData.ProfilePath(string.Empty));
		// Progress is stored as key/value pairs, so the exact JSON fragment must match.
		Assert.Contains("{\"key\":\"ach_shotgun_unlock\",\"value\":1}", json);
		// The plate queue must be empty first, so that the train plate is the only one shown.
		StepUntil(() => Plates().Length == 0, 120);

		// A stampede on a train level.
		OwnPower("stampede");
		StartLevelFromMap("lvl_train1_1");
		StartPlay();
		GlobalEventManager.Events.requestPowerUse(PersistantData.Data.powers["stampede"]);
		Assert.True(Ach("ach_cows_train").IsAchieved());
		Assert.Equal(new[] { "ach_cows_train" }, Plates());
		// Showing a plate leaves time running.
		Assert.Equal(1f, Time.timeScale);
		Assert.Empty(LoggedExceptions.Where(exception => exception.Contains("Achievement")));
	}

	[Fact]
	public void J19_OnlyATrainStampedeCountsAndTheEndScreenClearsThePlates()
	{
		LoadLevel("lvl_swamp_1", () => OwnPower("stampede"));
		StartPlay();
		GlobalEventManager.Events.requestPowerUse(PersistantData.Data.powers["stampede"]);
		// On a swamp level the stampede adds nothing, and no plate appears.
		Assert.Equal(0, Ach("ach_cows_train").progress);
		Assert.Empty(Plates());

		// A maxed weapon and an unlock: one plate shown, one waiting; the end screen drops both.
		Transitioner.load_campaign_screen();
		StepUntil(() => EngineLoop.LoadedScene == "campaign_screen");
		PersistantData.Data.gold = 5000;
		GlobalEventManager.Events.requestBuy(Definitions.shop.idToItem["upgrade_dual_pistols_2"]);
		GlobalEventManager.Events.requestBuy(Definitions.shop.idToItem["unlock_gatling"]);
		Assert.True(Ach("ach_dual_pistols_all").IsAchieved());
		Assert.Equal(1, Ach("ach_weapons_all").progress);
		Assert.True(Ach("ach_gatling_unlock").IsAchieved());
		// Two achievements unlock, but only the first plate is shown while the gatling plate
		// waits.
		Assert.Equal(new[] { "ach_dual_pistols_all" }, Plates());
		EventManager.PostEvent(EventManager.EType.SCORE_SCREEN_APPEAR);
		EngineLoop.Step(120);
		Assert.Empty(Plates());
		Assert.Empty(LoggedExceptions.Where(exception => exception.Contains("Achievement")));
	}
}
