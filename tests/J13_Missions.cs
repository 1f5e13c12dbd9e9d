/*
 * Tests mission progress. Gameplay events are raised straight through GlobalEventManager
 * (enemyKilled, levelCompleted, bossKilled) and advance the counts kept in
 * PersistantData.Data.missions, while MissionController decides which missions count and pays out
 * rewards. The first test follows one mission from progress to the menu badge, the mission view's
 * cards, a claim through the reward panel and a repeated collect. The second test shows that game
 * mode, enemy type, inactive missions and unfinished missions are ignored.
 */
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using Xunit;
using Object = UnityEngine.Object;

public class J13_Missions : GameTest
{
	/// <summary>
	/// Reads the saved mission state straight from the profile's dictionary; an unknown id throws
	/// KeyNotFoundException.
	/// </summary>
	static PersistantData.MissionData Mission(string id)
	{
		return PersistantData.Data.missions[id];
	}

	static MissionView MissionView()
	{
		return Object.FindObjectOfType<CampaignController>().missionView;
	}

	[Fact]
	public void J13_MissionCountsFromPlayAndItsRewardIsClaimedOnce()
	{
		Boot();
		int offers = 0;
		// Counts reward offers, so the repeated collect can be shown to offer nothing.
		GlobalEventManager.Events.requestRewardOffer += (r, t) => offers++;
		var skeleton = Definitions.enemy("skeleton_enemy");

		// Enemy deaths raise enemyKilled with their definition.
		for (int i = 0; i < 10; i++)
			GlobalEventManager.Events.enemyKilled(skeleton);
		Assert.True(Mission("kill_skeletons_10").readyToCollect);
		var missionsButton = Object.FindObjectOfType<RequestMissionScreenButtonView>();
		Assert.Equal("1", missionsButton.labelNotification.text);

		missionsButton.GetComponent<Button>().onClick.Invoke();
		// Thirty frames for the mission view to open and build its cards.
		EngineLoop.Step(30);
		var view = MissionView();
		Assert.True(view.gameObject.activeSelf);
		var cards = view.scrollRect.content.GetComponentsInChildren<MissionCard>();
		Assert.Equal(new[] { "kill_skeletons_10", "complete_train1_1", "earn_gold_500" }, cards.Select(c => c._data.id));
		Assert.Equal("10 / 10", cards[0].labelProgress.text);

		int gold = PersistantData.Data.gold;
		cards[0].buttonClaim.onClick.Invoke();
		var rewardView = Dialogs.rewardView;
		Assert.Equal(RewardView.State.Claim, rewardView.state);
		rewardView.buttonClose.onClick.Invoke();

		Assert.Equal(gold + 100, PersistantData.Data.gold);
		Assert.True(Mission("kill_skeletons_10").collected);
		// The collected mission leaves the active list and use_stampede_3 joins at its end.
		Assert.Equal(new[] { "complete_train1_1", "earn_gold_500", "use_stampede_3" }, MissionController.instance.allMissions.Select(m => m.id));

		// The same mission collected again offers nothing more.
		MissionController.instance.CollectRewardForMission(Mission("kill_skeletons_10"));
		Assert.Equal(1, offers);
		Assert.Equal(gold + 100, PersistantData.Data.gold);

		// The list shows the next mission once it is rebuilt.
		EngineLoop.Step(30);
		cards = view.scrollRect.content.GetComponentsInChildren<MissionCard>();
		Assert.Equal("use_stampede_3", cards.Last()._data.id);
	}

	[Fact]
	public void J13_OnlyActiveMissionsInTheirModeAndLocationCount()
	{
		Boot();
		var trainLevel = Campaign.instance.levels.Find(l => l.levelID == "lvl_train1_1");
		// levelCompleted is checked against this current level.
		Campaign.instance.currentLevel = trainLevel;

		// complete_train1_1 is a normal-mode mission: a survival run does not count.
		PersistantData.Data.gameMode = GameMode.SURVIVAL;
		// The game mode is read when the level completes, so changing it between calls changes
		// what counts.
		GlobalEventManager.Events.levelCompleted(trainLevel);
		Assert.Equal(0, Mission("complete_train1_1").count);

		PersistantData.Data.gameMode = GameMode.NORMAL;
		GlobalEventManager.Events.levelCompleted(trainLevel);
		Assert.True(Mission("complete_train1_1").readyToCollect);

		// Another enemy or a mission not yet active (kill_boss_1 is the eighth) does not count.
		GlobalEventManager.Events.enemyKilled(Definitions.enemy("bat"));
		// Called with null: only the boss mission's count is checked afterwards.
		GlobalEventManager.Events.bossKilled(null);
		Assert.Equal(0, Mission("kill_skeletons_10").count);
		Assert.Equal(0, Mission("kill_boss_1").count);

		// A not finished mission cannot be collected.
		MissionController.instance.CollectRewardForMission(Mission("earn_gold_500"));
		Assert.False(Mission("earn_gold_500").collected);
	}
}
