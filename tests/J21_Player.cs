using System.Linq;
using UnityEngine;
using UnityEngine.EventSystems;
using Xunit;
using Object = UnityEngine.Object;

public class J21_Player : GameTest
{
	static EventTrigger Button(string name)
	{
		return GameObject.Find(name).GetComponent<EventTrigger>();
	}

	static void Hold(KeyCode key, int frames)
	{
		Input.SetKey(key, true);
		EngineLoop.Step(frames);
		Input.SetKey(key, false);
		EngineLoop.Step(1);
	}

	void PlayWithPistolsAndGatling()
	{
		LoadLevel("lvl_train1_1_hard", () =>
		{
			J20_Level.TutorialsSeen();
			PersistantData.Data.weapons["gatling"].unlocked = true;
			PersistantData.Data.weapons["gatling"].level = 1;
			PersistantData.Data.weapons["gatling"].ammo = 150;
			PersistantData.Data.selectedWeapons[1] = "gatling";
		});
		J20_Level.StartPlay();
		Level.current.disable_spawns = true;
	}

	[Fact]
	public void J21_PlayerWalksShootsReloadsSwitchesAndOverheats()
	{
		PlayWithPistolsAndGatling();
		PlayerController player = PlayerController.Player;

		// The right button held walks the player at janeSpeed (1 unit a second).
		EventTrigger right = Button("Button:Right");
		right.OnPointerDown(null);
		EngineLoop.Step(30);
		right.OnPointerUp(null);
		Assert.InRange(player.transform.position.x, 0.9f, 1.1f);

		// Fire held: the pistols hit what stands ahead; a clip of 12 ends in a reload.
		Weapon pistols = player.currentWeapon;
		Assert.Equal("dual_pistols", pistols.definition.id);
		int ammo = pistols.current_ammo_count;
		int reloads = 0;
		GlobalEventManager.Events.weaponReloading += w => reloads++;
		TestTarget target = TestTarget.Place(player.transform.position.x + 10f);
		EngineLoop.Step(2);
		Input.SetKey(KeyCode.Z, true);
		StepUntil(() => reloads == 1, 200);
		Input.SetKey(KeyCode.Z, false);
		EngineLoop.Step(2);
		Assert.Equal(ammo - 12, pistols.current_ammo_count);
		Assert.Equal(ammo - 12, PersistantData.Data.weapons["dual_pistols"].ammo);
		Assert.Equal(0, pistols.fired_since_last_reload);
		Assert.Equal(12, target.hits);
		Assert.Equal(12, PersistantData.Data.current.weaponUsed["dual_pistols"]);

		// Switch to the gatling; held fire heats it until it overheats and stops.
		Hold(KeyCode.Q, 1);
		Weapon gatling = player.currentWeapon;
		Assert.Equal("gatling", gatling.definition.id);
		int overheats = 0;
		GlobalEventManager.Events.weaponOverheated += () => overheats++;
		target.damageTaken = 0;
		target.hits = 0;
		Input.SetKey(KeyCode.Z, true);
		StepUntil(() => overheats == 1, 200);
		Input.SetKey(KeyCode.Z, false);
		EngineLoop.Step(2);
		Assert.True(gatling.overheated);
		Assert.False(gatling.is_firing);
		// Heat adds its bonus damage at every level: a hot shot hits harder than a cold one.
		Assert.Equal(10, gatling.level_def.heat_bonus_damage);
		Assert.True(target.damageTaken > target.hits * gatling.level_def.damage);
		int shots = target.hits;
		EngineLoop.Step(10);
		Hold(KeyCode.Z, 10);
		Assert.Equal(shots, target.hits);
		// It cools down to half heat before it fires again.
		StepUntil(() => !gatling.overheated, 200);
		Assert.InRange(gatling.heat, 0.4f, 0.5f);
	}
}
