using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Selects weapons into the player's slots; a null or empty entry in selectedWeapons marks a free
/// slot. The weapon twin of PowerSelectButton.
/// </summary>
public class WeaponSelectButton : EquipmentSelectButton
{
	public override bool unlocked { get { return PersistantData.Data.weapons[itemId].unlocked; } }
	public override bool inUse { get { return PersistantData.Data.selectedWeapons.Contains(itemId); } }
	public override bool slotAvailable { get { return PersistantData.Data.weaponEmptySlotCount > 0; } }
	public override int level { get { return PersistantData.Data.weapons[itemId].level; } }

	/// <summary>
	/// A tap on a selected weapon clears its slot, a tap on an unlocked one fills a free slot, and
	/// a tap on a locked one opens the shop offer; any other state plays the cancel sound.
	/// </summary>
	protected override void OnClick()
	{
		if (state == State.Selected)
		{
			if (ClearWeaponSlot())
			{
				GlobalEventManager.Events.weaponSlotEmptied.Invoke();
			}
		}
		else if (state == State.Unlocked)
		{
			if (FillWeaponSlot())
			{
				GlobalEventManager.Events.weaponSelected.Invoke(itemId);
			}
		}
		else if (state == State.Locked)
		{
			ShopController.OfferItem(itemId, ShopCategory.Weapons);
		}
		else
		{
			Audio.play("Cancel");
		}
	}

	public override bool Subscribe()
	{
		if (base.Subscribe())
		{
			GlobalEventManager.Events.weaponSlotEmptied += UpdateState;
			GlobalEventManager.Events.weaponSelected += OnWeaponSelected;
			return true;
		}
		return false;
	}

	public override bool Unsubscribe()
	{
		if (base.Unsubscribe())
		{
			GlobalEventManager.Events.weaponSlotEmptied -= UpdateState;
			GlobalEventManager.Events.weaponSelected -= OnWeaponSelected;
			return true;
		}
		return false;
	}

	void OnWeaponSelected(string weaponId)
	{
		UpdateState();
	}

	private bool ClearWeaponSlot()
	{
		List<string> selected = PersistantData.Data.selectedWeapons;
		int index = selected.IndexOf(itemId);
		if (index < 0)
		{
			return false;
		}
		selected[index] = null;
		return true;
	}

	private bool FillWeaponSlot()
	{
		List<string> selected = PersistantData.Data.selectedWeapons;
		if (selected.Contains(itemId))
		{
			return false;
		}
		for (int i = 0; i < selected.Count; i++)
		{
			if (string.IsNullOrEmpty(selected[i]))
			{
				selected[i] = itemId;
				return true;
			}
		}
		return false;
	}
}
