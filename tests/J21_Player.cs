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
			MarkTutorialsSeen();
			PersistantData.Data.weapons["gatling"].unlocked = true;
			PersistantData.Data.weapons["gatling"].level = 1;
			PersistantData.Data.weapons["gatling"].ammo = 150;
			PersistantData.Data.selectedWeapons[1] = "gatling";
			PersistantData.Data.weapons["shotgun"].unlocked = true;
		}, holdBackSpawns: true);
		StartPlay();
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

		// The fire button held: the pistols hit what stands ahead; a clip of 12 ends in a reload.
		Weapon pistols = player.currentWeapon;
		Assert.Equal("dual_pistols", pistols.definition.id);
		int ammo = pistols.current_ammo_count;
		int reloads = 0;
		GlobalEventManager.Events.weaponReloading += w => reloads++;
		TestTarget target = TestTarget.Place(player.transform.position.x + 10f);
		EngineLoop.Step(2);
		Button("Button:Shoot").OnPointerDown(null);
		StepUntil(() => reloads == 1, 200);
		Button("Button:Shoot").OnPointerUp(null);
		EngineLoop.Step(2);
		Assert.Equal(ammo - 12, pistols.current_ammo_count);
		Assert.Equal(ammo - 12, PersistantData.Data.weapons["dual_pistols"].ammo);
		Assert.Equal(0, pistols.fired_since_last_reload);
		Assert.Equal(12, target.hits);
		Assert.Equal(12, PersistantData.Data.current.weaponUsed["dual_pistols"]);

		// The switch button takes the gatling; held fire heats it until it overheats and stops.
		Button("Button:ChangeWeapon").OnPointerDown(null);
		Button("Button:ChangeWeapon").OnPointerUp(null);
		Weapon gatling = player.currentWeapon;
		Assert.Equal("gatling", gatling.definition.id);
		int overheats = 0;
		GlobalEventManager.Events.weaponOverheated += () => overheats++;
		target.damageTaken = 0;
		target.hits = 0;
		Button("Button:Shoot").OnPointerDown(null);
		StepUntil(() => overheats == 1, 200);
		Button("Button:Shoot").OnPointerUp(null);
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

	/// <summary>A bat put beside the player flies to it and latches on.</summary>
	static Enemy Latch(float x)
	{
		Enemy bat = Level.current.instantiate_to_tray(Resources.Load<GameObject>("enemies/bat"), x).GetComponent<Enemy>();
		bat.inherit_definition(Definitions.enemy("bat"));
		StepUntil(() => PlayerController.Player.hasOccupiedAttachPoint, 60);
		return bat;
	}

	[Fact]
	public void J21_PlayerKicksShakesOffLatchersBleedsAndPicksUp()
	{
		PlayWithPistolsAndGatling();
		PlayerController player = PlayerController.Player;
		float x = player.transform.position.x;

		// The kick button: a target in reach takes the kick's damage and knockback after 0.2 s.
		TestTarget target = TestTarget.Place(x + 2f);
		EngineLoop.Step(2);
		Button("Button:Kick").OnPointerDown(null);
		Button("Button:Kick").OnPointerUp(null);
		EngineLoop.Step(10);
		Assert.Equal(1, target.hits);
		Assert.Equal(Definitions.game.kickDamage, (int)target.damageTaken);
		Assert.Equal(Definitions.game.kickKnockback, target.knockback);

		// A latched enemy is shaken off with the shake damage: the first time by Jane's hint (it
		// pauses until confirmed, then shakes), after that by the kick button, which kicks no more.
		Enemy first = Latch(x);
		JaneDialogView jane = Dialogs.janeDialogView;
		Assert.True(jane.gameObject.activeSelf);
		Assert.Equal(0f, Time.timeScale);
		jane.buttonConfirm.onClick.Invoke();
		EngineLoop.Step(10);
		Assert.True(first.died);
		Enemy second = Latch(x);
		Assert.False(jane.gameObject.activeSelf);
		Button("Button:Kick").OnPointerDown(null);
		Button("Button:Kick").OnPointerUp(null);
		EngineLoop.Step(10);
		Assert.True(second.died);
		Assert.Equal(1, target.hits);
		Assert.False(player.hasOccupiedAttachPoint);

		// A hit costs health, bleeds and bloodies the screen.
		int full = player.currentHealth;
		player.ReceiveDamage(new GenericDamage(player.transform.position, 4), 1f);
		Assert.InRange(player.currentHealth, full - 5, full - 2);
		Assert.True(ScreenEffects.instance.GetComponent<CustomOverlay>().intensity > 0f);

		// Pickups dropped at the player: health, gold and ammo for an owned weapon not carried.
		int hurt = player.currentHealth;
		int gold = PersistantData.Data.current.goldEarned;
		int shotgunAmmo = PersistantData.Data.weapons["shotgun"].ammo;
		foreach (string pickup in new[] { "pickups/health", "pickups/coin", "pickups/ammo_shotgun" })
		{
			// A drop scatters, then the player walks over it.
			GameObject drop = Level.current.instantiate_to_tray(Resources.Load<GameObject>(pickup), x);
			EngineLoop.Step(45);
			player.transform.position = new Vector3(drop.transform.position.x, 0f, 0f);
			EngineLoop.Step(3);
		}
		Assert.True(player.currentHealth > hurt);
		Assert.True(PersistantData.Data.current.goldEarned > gold);
		Assert.Equal(shotgunAmmo + 10, PersistantData.Data.weapons["shotgun"].ammo);

		// Each blow from an enemy on the right pushes the player back alike.
		player.transform.position = new Vector3(50f, 0f, 0f);
		float[] pushed = new float[2];
		for (int i = 0; i < 2; i++)
		{
			float before = player.transform.position.x;
			player.ReceiveKnockback(100f, player.transform.position + Vector3.right * 3f, false);
			EngineLoop.Step(20);
			pushed[i] = before - player.transform.position.x;
		}
		Assert.InRange(pushed[0], 1f, 2.5f);
		Assert.Equal(pushed[0], pushed[1], 1);
		// A blow from an enemy on the left pushes her back as far.
		float start = player.transform.position.x;
		player.ReceiveKnockback(100f, player.transform.position - Vector3.right * 3f, false);
		EngineLoop.Step(20);
		Assert.Equal(pushed[0], start - player.transform.position.x, 1);
	}

	[Fact]
	public void J21_SwitchingWhileFiringStopsTheOldWeapon()
	{
		PlayWithPistolsAndGatling();
		PlayerController player = PlayerController.Player;
		Button("Button:ChangeWeapon").OnPointerDown(null);
		Button("Button:ChangeWeapon").OnPointerUp(null);
		Weapon gatling = player.currentWeapon;
		Button("Button:Shoot").OnPointerDown(null);
		EngineLoop.Step(5);
		Assert.True(gatling.heat > 0f);

		// Switched with the fire button held: the gatling stops firing and cools down.
		Button("Button:ChangeWeapon").OnPointerDown(null);
		Button("Button:ChangeWeapon").OnPointerUp(null);
		Button("Button:Shoot").OnPointerUp(null);
		Assert.Equal("dual_pistols", player.currentWeapon.definition.id);
		float heat = gatling.heat;
		EngineLoop.Step(30);
		Assert.True(gatling.heat < heat);
	}
}
