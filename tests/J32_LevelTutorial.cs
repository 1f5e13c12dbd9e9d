using System.Linq;
using UnityEngine;
using Xunit;
using Object = UnityEngine.Object;

public class J32_LevelTutorial : GameTest
{
	/// <summary>From the map, the level as the loadout starts it; its own spawns off; objectives closed.</summary>
	static void PlayLevel(string id)
	{
		Campaign.LoadLevel(Campaign.instance.levels.Find(l => l.levelID == id));
		StepUntil(() => Level.current != null && Level.current.initialized);
		Level.current.disable_spawns = true;
		EngineLoop.Step(2);
		HUDController.HUD.objectiveScreen.maskTrigger.OnPointerDown(null);
	}

	static Enemy Spawn(string enemyId)
	{
		var def = Definitions.enemy(enemyId);
		var enemy = Level.current.instantiate_to_tray(Resources.Load<GameObject>(def.prefab_id), 30f).GetComponent<Enemy>();
		enemy.inherit_definition(def);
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
		PlayLevel("lvl_train1_1_hard");

		// The first three coyotes each get the kick hint above them; the fourth none.
		var coyote = Spawn("coyote");
		for (int i = 0; i < 3; i++)
			Spawn("coyote");
		Assert.Equal(3, Hints("tut_kick_dog").Length);
		Assert.Contains(Hints("tut_kick_dog"), h => h.theParent == coyote.gameObject);
		Assert.Equal(3, PersistantData.Data.tutorial.dogsKicked);
		Object.Destroy(coyote.gameObject);
		EngineLoop.Step(2);
		Assert.Equal(2, Hints("tut_kick_dog").Length);

		// A latched enemy (posted as SwarmAI posts it) points at the kick button, once.
		var bat = Spawn("bat");
		EventManager.PostEvent(EventManager.EType.ENEMY_ATTACHED_TO_PLAYER, bat);
		EventManager.PostEvent(EventManager.EType.ENEMY_ATTACHED_TO_PLAYER, bat);
		Assert.Equal(GameObject.Find("Button:Kick"), Hints("tut_use_kick").Single().theParent);

		// Recorded in the saved profile: the next level shows neither again.
		LevelLogic.instance.level_failed();
		StepUntil(() => EngineLoop.LoadedScene == Scenes.FirstScreen);
		PersistantData.LoadProfile(string.Empty);
		Assert.True(PersistantData.Data.tutorial.useKick);
		Assert.Equal(3, PersistantData.Data.tutorial.dogsKicked);
		PlayLevel("lvl_train1_1_hard");
		EventManager.PostEvent(EventManager.EType.ENEMY_ATTACHED_TO_PLAYER, Spawn("coyote"));
		Assert.Empty(Object.FindObjectsOfType<TutorialAboveObject>());
	}
}
