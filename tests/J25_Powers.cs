using System.Linq;
using UnityEngine;
using UnityEngine.EventSystems;
using Xunit;
using Object = UnityEngine.Object;

public class J25_Powers : GameTest
{
	static void Press(PowerButtonView button)
	{
		button.GetComponent<EventTrigger>().OnPointerDown(null);
		button.GetComponent<EventTrigger>().OnPointerUp(null);
	}

	[Fact]
	public void J25_PowerButtonsUseTheSelectedPowersWithCooldown()
	{
		Boot();
		string[] powers = { "stampede", "raining_bulls", "frenzy" };
		foreach (var id in powers)
		{
			// Owned as the shop's unlock leaves a power (a locked one is at level -1).
			PersistantData.Data.powers[id].unlocked = true;
			PersistantData.Data.powers[id].level = 0;
		}
		PersistantData.Data.selectedPowers = powers.ToList();
		StartLevelFromMap("lvl_swamp_1", holdBackSpawns: true);
		StartPlay();
		var hud = HUDController.HUD;
		var enemy = Spawn("skeleton_enemy", 12f);

		// Stampede: the herd runs over the enemy ahead; the button counts down its cooldown.
		Press(hud.powerButton1);
		Assert.Equal(1, PersistantData.Data.powers["stampede"].used);
		EngineLoop.Step(45);
		Assert.Single(Object.FindObjectsOfType<Special_Stampede>());
		Assert.NotEmpty(Object.FindObjectsOfType<Stampeder>());
		Assert.True(enemy.died);
		Assert.True(hud.powerButton1.count.gameObject.activeSelf);
		Press(hud.powerButton1);
		Assert.Equal(1, PersistantData.Data.powers["stampede"].used);

		// Raining bulls fall around the player; frenzy doubles the player's damage for a while.
		Press(hud.powerButton2);
		EngineLoop.Step(2);
		Assert.NotEmpty(Object.FindObjectsOfType<RainingBull>());
		Press(hud.powerButton3);
		Assert.Equal(200, PlayerController.Player.status[ModifierType.inflicted_damage]);

		// After the 20 s cooldown the stampede fires again; frenzy (8 s) has worn off.
		EngineLoop.Step(20 * 30);
		Assert.False(hud.powerButton1.count.gameObject.activeSelf);
		Assert.Equal(100, PlayerController.Player.status[ModifierType.inflicted_damage]);
		Press(hud.powerButton1);
		Assert.Equal(2, PersistantData.Data.powers["stampede"].used);
		Assert.Equal(2, PersistantData.Data.current.powerUsed["stampede"]);
	}

	[Fact]
	public void J25_APowerLevelWithNoCooldownCanBeUsedAgain()
	{
		Boot();
		OwnPower("frenzy");
		Definitions.power("frenzy").levels[0].cooldown = 0;
		StartLevelFromMap("lvl_swamp_1", holdBackSpawns: true);
		StartPlay();

		// A zero cooldown leaves the button ready at once, not stuck.
		Press(HUDController.HUD.powerButton1);
		EngineLoop.Step(2);
		Press(HUDController.HUD.powerButton1);
		Assert.Equal(2, PersistantData.Data.powers["frenzy"].used);
	}
}
