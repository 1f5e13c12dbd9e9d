/*
 * Lets the player choose weapons and powers before a mission and controls whether the mission can
 * start. The screen opens on request only when more than three weapons or more than three powers
 * are unlocked. Each Open rebuilds the buttons from PersistantData. Selection events and
 * slot-emptied events toggle _startEnabled and grey out the start button. The play button checks
 * that flag first, then the ammo of the first three selected weapons.
 */
using UnityEngine;
using UnityEngine.UI;
using SolmeLin;
using System;
using System.Collections.Generic;

public class EquipmentSelectionScreen : Panel
{
    [Header("Resources")]
    public WeaponSelectButton weaponSelectButtonPrefab;
    public PowerSelectButton powerSelectButtonPrefab;

    [Header("Buttons")]
    public Dictionary<string, WeaponSelectButton> selectButtonsWeapons;
    public Dictionary<string, PowerSelectButton> selectButtonsPowers;

    [Header("Labels")]
    public Text labelSelectWeapons;
    public Text labelSelectPowers;

    [Header("Containers")]
    public RectTransform containerWeapons;
    public RectTransform containerPowers;

    public Button buttonStartMission;

    /// <summary>
    /// Gate read by OnPlayButton. OnSlotEmptied clears it and each selection recomputes it.
    /// </summary>
    private bool _startEnabled = true;
	#region Initialization

    public override bool Initialize()
    {
        if (base.Initialize())
        {
            selectButtonsWeapons = new Dictionary<string, WeaponSelectButton>();
            selectButtonsPowers = new Dictionary<string, PowerSelectButton>();
            // The label's current text serves as the locale key and is replaced by its
            // translation.
            labelSelectWeapons.text = Locales.get(labelSelectWeapons.text);
            labelSelectPowers.text = Locales.get(labelSelectPowers.text);
            return true;
        }
        return false;
    }
    #endregion

    #region Event subscription

    public override bool Subscribe()
    {
        if (base.Subscribe())
        {
            GlobalEventManager.Events.requestEquipmentSelectionScreen += OnEquipmentSelectionScreenRequest;
            GlobalEventManager.Events.weaponSelected += OnItemSelected;
            GlobalEventManager.Events.powerSelected += OnItemSelected;
            GlobalEventManager.Events.weaponSlotEmptied += OnSlotEmptied;
            GlobalEventManager.Events.powerSlotEmptied += OnSlotEmptied;
            buttonStartMission.onClick.AddListener(OnPlayButton);

            return true;
        }
        return false;
    }

    public override bool Unsubscribe()
    {
        if (base.Unsubscribe())
        {
            GlobalEventManager.Events.requestEquipmentSelectionScreen -= OnEquipmentSelectionScreenRequest;
            GlobalEventManager.Events.weaponSelected -= OnItemSelected;
            GlobalEventManager.Events.powerSelected -= OnItemSelected;
            GlobalEventManager.Events.weaponSlotEmptied -= OnSlotEmptied;
            GlobalEventManager.Events.powerSlotEmptied -= OnSlotEmptied;
            buttonStartMission.onClick.RemoveListener(OnPlayButton);

            return true;
        }
        return false;
    }
    #endregion

    #region Callbacks

    public override void Open()
    {
        base.Open();
        Refresh();
    }

    private void OnPlayButton()
    {
        if (!_startEnabled)
        {
            Audio.play("Cancel");
            GlobalEventManager.Events.requestNotification("You must equip more!");
            return;
        }
        // Only the first three selected entries are examined, and empty ids are skipped for the
        // ammo test. Example: selections a, empty, b, where b has zero ammo, give zeroAmmoCount 1
        // and lead to a confirmation dialog.
        int emptySlots = 0, zeroAmmoCount = 0;
        for (int i = 0; i < PersistantData.Data.selectedWeapons.Count; i++)
        {
            if (i <= 2)
            {
                var weaponId = PersistantData.Data.selectedWeapons[i];
                if (string.IsNullOrEmpty(weaponId))
                {
                    emptySlots++;
                }
                else
                {
                    if (PersistantData.Data.weapons[weaponId].ammo == 0)
                    {
                        zeroAmmoCount++;
                    }
                }
            }
            else
            {
                break;
            }
        }
        if (zeroAmmoCount == 0)
        {
            GlobalEventManager.Events.requestLevelStart(Campaign.instance.currentLevel);
        }
        else
        {
            // Confirming the dialog runs OnPlayConfirm, which requests the same level start.
            GlobalEventManager.Events.requestDialog("Selected weapon has no ammo! Continue anyway?", DialogView.Type.Cancel, OnPlayConfirm);
        }
    }

    private void OnPlayConfirm()
    {
        GlobalEventManager.Events.requestLevelStart(Campaign.instance.currentLevel);
    }

    private void OnEquipmentSelectionScreenRequest()
    {
        int weaponCount = 0, powerCount = 0;
        foreach (var data in PersistantData.Data.allWeapons)
        {
            if (data.unlocked)
            {
                weaponCount++;
            }
        }
        foreach (var data in PersistantData.Data.allPowers)
        {
            if (data.unlocked)
            {
                powerCount++;
            }
        }
        // With three or fewer of each unlocked, the screen stays closed. Three matches the slot
        // count assumed in OnItemSelected.
        if (weaponCount > 3 || powerCount > 3)
        {
            Open();
        }
    }

    private void OnSlotEmptied()
    {
        // Any emptied slot blocks starting until the next selection recomputes the gate.
        buttonStartMission.image.material = UIResourceManager.Resources.inactiveMaterial;
        _startEnabled = false;
    }

    private void OnItemSelected(string itemId)
    {
        buttonStartMission.image.material = null;
        _startEnabled = true;
        int weaponEmptyslotCount = PersistantData.Data.weaponEmptySlotCount;
        int powerEmptySlotCount = PersistantData.Data.powerEmptySlotCount;
        // Assumes three slots per category. Starting is blocked when a slot is empty while more
        // items are unlocked than slots are filled. For example, 1 empty with 4 unlocked gives 2 <
        // 4, so starting is blocked; 1 empty with 2 unlocked gives 2 < 2, so it is allowed. Powers
        // are checked only when the weapons pass.
        if (weaponEmptyslotCount > 0 && (3 - weaponEmptyslotCount) < PersistantData.Data.unlockedWeaponCount)
        {
            buttonStartMission.image.material = UIResourceManager.Resources.inactiveMaterial;
            _startEnabled = false;
        }
        else
        {
            if (powerEmptySlotCount > 0 && (3 - powerEmptySlotCount) < PersistantData.Data.unlockedPowerCount)
            {
                buttonStartMission.image.material = UIResourceManager.Resources.inactiveMaterial;
                _startEnabled = false;
            }
        }
    }
    #endregion

    public void Refresh()
    {
        // Both containers are cleared before rebuilding, so each Open shows the current unlocks
        // and ammo.
        containerWeapons.ClearChildren();
        containerPowers.ClearChildren();
        AddButtons();
    }

    private void AddButtons()
    {
        foreach (var pair in PersistantData.Data.weapons)
        {
            var button = Instantiate(weaponSelectButtonPrefab);
            // Entries are keyed by item id and overwritten on every rebuild. itemId is set before
            // Initialize and before the button's Start, which loads the icon from it.
            selectButtonsWeapons[pair.Key] = button;
            button.itemId = pair.Key;
            button.Initialize();
            button.selfTransform.SetParent(containerWeapons);
        }

        foreach (var pair in PersistantData.Data.powers)
        {
            var button = Instantiate(powerSelectButtonPrefab);
            selectButtonsPowers[pair.Key] = button;
            button.itemId = pair.Key;
            button.Initialize();
            button.selfTransform.SetParent(containerPowers);
        }
    }
}
