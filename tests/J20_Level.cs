/*
 * Tests that a level is built from its descriptor and then played. The checks cover spawn points,
 * triggers, the background, the right edge, the start count, the timer starting at the start
 * trigger, a text trigger, and pause and resume. A second test covers stragglers despawning, and
 * the finalize and victory triggers ending the level. Press fires a button's EventTrigger
 * directly, and MovePlayerTo moves the player along x and steps three frames so that triggers can
 * react.
 */
using System.Linq;
using UnityEngine;
using UnityEngine.EventSystems;
using Xunit;
using Object = UnityEngine.Object;

public class J20_Level : GameTest
{
	static void Press(string button)
	{
		// The pointer-down entries run with null event data, as if the button had been touched.
		GameObject.Find(button).GetComponent<EventTrigger>().OnPointerDown(null);
	}

	static void MovePlayerTo(float x)
	{
		Transform player = PlayerController.Player.transform;
		player.position = new Vector3(x, player.position.y, player.position.z);
		EngineLoop.Step(3);
	}

	[Fact]
	public void J20_LevelBuildsFromItsDescriptorTimesThePlayAndPauses()
	{
		var errors = new System.Collections.Generic.List<string>();
		// Errors and exceptions are collected for the whole test and must be empty at its end.
		Application.logMessageReceived += (m, st, t) => { if (t == LogType.Exception || t == LogType.Error) errors.Add(m); };
		LoadLevel("lvl_train1_1", MarkTutorialsSeen);
		Level level = Level.current;
		LevelDescriptor descriptor = Definitions.allLevels["lvl_train1_1"];
		Assert.Same(descriptor, level.levelDescriptor);
		Assert.NotNull(HUDController.HUD);
		Assert.NotNull(PlayerController.Player);
		Assert.Equal(descriptor.unitSpawnerDescriptors.Count, Object.FindObjectsOfType<SpawnPoint>().Length);
		// The names are sorted, so the order FindObjectsOfType returns does not matter.
		Assert.Equal(new[] { "End trigger : Start Victory", "Finalize trigger", "Generated Trigger" }, Object.FindObjectsOfType<Trigger>().Select(t => t.name).OrderBy(n => n));
		Assert.NotNull(GameObject.Find("Background"));
		// The right edge is the level length less 45: a 500-unit level puts it at x = 455.
		Assert.Equal(descriptor.length - 45f, level.right_delimiter.transform.position.x);
		Assert.Equal(1, PersistantData.Data.levels["lvl_train1_1"].started);

		// The timer runs once the player passes the start trigger.
		level.disable_spawns = true;
		StartPlay();
		EngineLoop.Step(30);
		// The player has not passed the start trigger yet, so 30 frames add no time.
		Assert.Equal(0f, level.levelTimer);
		MovePlayerTo(10f);
		EngineLoop.Step(60);
		// 60 frames come to about two seconds; the range allows for the frames stepped inside
		// MovePlayerTo.
		Assert.InRange(level.levelTimer, 1.9f, 2.2f);
		Assert.Equal("0:02", HUDController.HUD.timer.text);

		// The descriptor's text trigger shows its message.
		MovePlayerTo(descriptor.triggerDescriptors[0].position.x);
		Assert.True(HUDController.HUD.levelMessage.gameObject.activeSelf);
		Assert.Equal(Locales.get("TRAIN1_INTRO"), HUDController.HUD.levelMessage.text);

		// Pause stops time and shows the pause panel; resume goes on.
		Press("Button:Pause");
		Assert.True(level.paused);
		Assert.Equal(0f, Time.timeScale);
		Assert.True(HUDController.HUD.pausePanel.activeSelf);
		float timer = level.levelTimer;
		EngineLoop.Step(30);
		// While the level is paused, the timer does not move at all.
		Assert.Equal(timer, level.levelTimer);
		Press("Button:Resume");
		EngineLoop.Step(30);
		Assert.False(level.paused);
		Assert.True(level.levelTimer > timer);
		Assert.Empty(errors);
	}

	[Fact]
	public void J20_FinalizeAndVictoryTriggersEndTheLevelAndStragglersDespawn()
	{
		LoadLevel("lvl_train1_1_hard", MarkTutorialsSeen);
		Level level = Level.current;
		StartPlay();
		MovePlayerTo(10f);

		// An enemy left far behind the player is despawned by the straggler check.
		MovePlayerTo(100f);
		// Spawned at x = 20 while the player stands at 100, the enemy is 80 units behind.
		Enemy straggler = Spawn("skeleton_enemy", 20f);
		EngineLoop.Step(70);
		// A despawned enemy compares equal to null once destroyed, or else it is marked died.
		Assert.True(straggler == null || straggler.died);

		// Finalize locks the way back and stops spawns; victory stops the timer and shows the End screen.
		float length = level.levelDescriptor.length;
		int ends = 0;
		GlobalEventManager.Events.requestObjectiveScreen += s => { if (s == ObjectiveScreenView.State.End) ends++; };
		// At length − 53 finalize fires: for a length of 500 the player is at 447, and the left
		// edge moves to 437.
		MovePlayerTo(length - 53f);
		Assert.True(level.disable_spawns);
		Assert.Equal(length - 63f, level.left_delimiter.transform.position.x, 1);
		MovePlayerTo(length - 50f);
		// Exactly one End screen request shows that victory fired once.
		Assert.Equal(1, ends);
		float timer = level.levelTimer;
		EngineLoop.Step(30);
		Assert.Equal(timer, level.levelTimer);
		Assert.True(level.isFinshed);
	}
}
