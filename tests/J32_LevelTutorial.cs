using System.Linq;
using UnityEngine;
using Xunit;
using Object = UnityEngine.Object;

public class J32_LevelTutorial : GameTest
{
	/// <summary>An enemy spawned ahead of the player, a couple of frames on.</summary>
	static Enemy SpawnAhead(string enemyId)
	{
		Enemy enemy = Spawn(enemyId, 30f);
		EngineLoop.Step(2);
		return enemy;
	}

	static TutorialAboveObject[] Hints(string name)
	{
		return Object.FindObjectsOfType<TutorialAboveObject>().Where(h => h.name.StartsWith(name)).ToArray();
	}

	[Fact]
	public void J32_HintsShowOnGameEventsOnlyAsOftenAsRecorded()
	{
		Boot();
		StartLevelFromMap("lvl_train1_1_hard", holdBackSpawns: true);
		StartPlay();

		// The first three coyotes each get the kick hint above them; the fourth none.
		var coyote = SpawnAhead("coyote");
		for (int i = 0; i < 3; i++)
			SpawnAhead("coyote");
		Assert.Equal(3, Hints("tut_kick_dog").Length);
		Assert.Contains(Hints("tut_kick_dog"), h => h.theParent == coyote.gameObject);
		Assert.Equal(3, PersistantData.Data.tutorial.dogsKicked);
		Object.Destroy(coyote.gameObject);
		EngineLoop.Step(2);
		Assert.Equal(2, Hints("tut_kick_dog").Length);

		// A skeleton killed comes apart: its head drops, kickable, with the kick-head hint above it.
		var skeleton = SpawnAhead("skeleton_enemy");
		skeleton.ReceiveDamage(new GenericDamage(PlayerController.Player.transform.position, 1000));
		StepUntil(() => skeleton.died);
		EngineLoop.Step(3);
		var head = Object.FindObjectsOfType<ProjectileChunk>().Single(c => c.gameObject.layer == 26);
		Assert.Equal(head.gameObject, Hints("tut_kick_head").Single().theParent);

		// A latched enemy (posted as SwarmAI posts it) points at the kick button, once.
		var bat = SpawnAhead("bat");
		EventManager.PostEvent(EventManager.EType.ENEMY_ATTACHED_TO_PLAYER, bat);
		EventManager.PostEvent(EventManager.EType.ENEMY_ATTACHED_TO_PLAYER, bat);
		Assert.Equal(GameObject.Find("Button:Kick"), Hints("tut_use_kick").Single().theParent);

		// Recorded in the saved profile: the next level shows neither again.
		LevelLogic.instance.level_failed();
		StepUntil(() => EngineLoop.LoadedScene == Scenes.FirstScreen);
		PersistantData.LoadProfile(string.Empty);
		Assert.True(PersistantData.Data.tutorial.useKick);
		Assert.Equal(3, PersistantData.Data.tutorial.dogsKicked);
		Assert.Equal(1, PersistantData.Data.tutorial.headsKicked);
		StartLevelFromMap("lvl_train1_1_hard", holdBackSpawns: true);
		StartPlay();
		EventManager.PostEvent(EventManager.EType.ENEMY_ATTACHED_TO_PLAYER, SpawnAhead("coyote"));
		Assert.Empty(Object.FindObjectsOfType<TutorialAboveObject>());
	}
}
