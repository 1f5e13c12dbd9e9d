using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using Xunit;
using Object = UnityEngine.Object;

public class J14_Loadout : GameTest
{
	int _levelStarts;

	/// <summary>
	/// Map up with four weapons owned, with ammo but the shotgun, and the stampede, TRAIN1 open and its
	/// first level clicked: the loadout screen opens instead of the level.
	/// </summary>
	EquipmentSelectionScreen OpenLoadout()
	{
		Boot();
		var data = PersistantData.Data;
		foreach (var id in new[] { "dual_pistols", "shotgun", "gatling", "bone_bow" })
		{
			// As the shop's unlock does, with ammo.
			data.weapons[id].unlocked = true;
			data.weapons[id].ammo = 10;
		}
		data.weapons["shotgun"].ammo = 0;
		OwnPower("stampede");
		data.selectedWeapons[0] = "dual_pistols";
		data.selectedWeapons[1] = null;
		data.selectedWeapons[2] = null;
		GlobalEventManager.Events.requestLevelStart += l => _levelStarts++;

		Object.FindObjectsOfType<LocationButtonView>().First(b => b.locationId == "TRAIN1").GetComponent<Button>().onClick.Invoke();
		StepUntil(() => Object.FindObjectOfType<LevelButtonView>() != null);
		Object.FindObjectOfType<LevelButtonView>().GetComponent<Button>().onClick.Invoke();
		EngineLoop.Step(2);

		var screen = Object.FindObjectOfType<CampaignController>().equipmentSelectionScreen;
		Assert.True(screen.gameObject.activeSelf);
		Assert.Equal(0, _levelStarts);
		return screen;
	}

	static void Click(EquipmentSelectButton button)
	{
		button.GetComponent<Button>().onClick.Invoke();
	}

	static DialogView Dialog()
	{
		return Dialogs.dialogView;
	}

	[Fact]
	public void J14_PickWeaponsConfirmEmptyAmmoAndStartTheLevel()
	{
		var screen = OpenLoadout();
		var weapons = screen.selectButtonsWeapons;
		Assert.Equal(EquipmentSelectButton.State.Selected, weapons["dual_pistols"].state);
		Assert.Equal(EquipmentSelectButton.State.Unlocked, weapons["shotgun"].state);
		Assert.Equal(EquipmentSelectButton.State.Locked, weapons["launcher"].state);

		// One slot left empty while a weapon could fill it: start refused.
		Click(weapons["shotgun"]);
		Assert.Equal(new[] { "dual_pistols", "shotgun", null }, PersistantData.Data.selectedWeapons);
		screen.buttonStartMission.onClick.Invoke();
		Assert.Equal(0, _levelStarts);

		Click(weapons["gatling"]);
		Assert.Equal(EquipmentSelectButton.State.Inactive, weapons["bone_bow"].state);

		// The shotgun has no ammo: a cancel dialog first, then the level starts on confirm.
		screen.buttonStartMission.onClick.Invoke();
		Assert.True(Dialog().gameObject.activeSelf);
		Assert.Equal(DialogView.Type.Cancel, Dialog().type);
		Dialog().buttonCancel.onClick.Invoke();
		Assert.Equal(0, _levelStarts);
		screen.buttonStartMission.onClick.Invoke();
		Dialog().buttonConfirm.onClick.Invoke();
		Assert.Equal(1, _levelStarts);
		Assert.Equal("lvl_train1_1", Campaign.instance.currentLevel.levelID);
	}

	[Fact]
	public void J14_SlotsAndPowersAndMoreThanThreeSelected()
	{
		var screen = OpenLoadout();
		var weapons = screen.selectButtonsWeapons;

		// A selected weapon leaves its slot; a locked one is offered in the promotion panel.
		Click(weapons["dual_pistols"]);
		Assert.Equal(new string[] { null, null, null }, PersistantData.Data.selectedWeapons);
		Click(weapons["launcher"]);
		var promotion = Dialogs.promotionView;
		Assert.True(promotion.gameObject.activeSelf);
		Assert.Equal("launcher", promotion.scrollRect.content.GetComponentInChildren<ShopCard>().definition.itemContents[0].target);

		// Powers fill their own slots: the owned stampede comes equipped; a tap clears it, the next refills it.
		var power = screen.selectButtonsPowers["stampede"];
		Assert.Equal(EquipmentSelectButton.State.Selected, power.state);
		Click(power);
		Assert.Equal(EquipmentSelectButton.State.Unlocked, power.state);
		Click(power);
		Assert.Contains("stampede", PersistantData.Data.selectedPowers);

		// A list longer than the three slots (only the first three are checked) still starts.
		PersistantData.Data.selectedWeapons = new System.Collections.Generic.List<string> { "dual_pistols", "gatling", "bone_bow", "shotgun" };
		GlobalEventManager.Events.weaponSelected("gatling");
		screen.buttonStartMission.onClick.Invoke();
		Assert.False(Dialog().gameObject.activeSelf);
		Assert.Equal(1, _levelStarts);
	}
}
