/*
 * An equipment-select button for powers. It reads the unlocked flag and level from the persisted
 * power data, and treats a null entry in selectedPowers as a free slot. A click clears the power
 * if it is selected, adds it if it is unlocked, and offers it in the shop if it is locked. Any
 * other state plays a cancel sound. The button re-evaluates its state whenever any slot empties or
 * any power is selected.
 */
using UnityEngine;

public class PowerSelectButton : EquipmentSelectButton
{
    public override bool unlocked { get { return PersistantData.Data.powers[itemId].unlocked; } }
    public override bool inUse { get { return PersistantData.Data.selectedPowers.Contains(itemId); } }
    /// <summary>
    /// A slot counts as free when selectedPowers holds at least one null entry.
    /// </summary>
    public override bool slotAvailable { get { return PersistantData.Data.selectedPowers.Contains(null); } }
    public override int level { get { return PersistantData.Data.powers[itemId].level; } }

    protected override void OnClick()
    {
        if (state == State.Selected)
        {
            // The slot-emptied event is raised only when ClearPowerId reports success, and
            // likewise for AddPowerId below.
            if(PersistantData.Data.ClearPowerId(itemId))
            {
                GlobalEventManager.Events.powerSlotEmptied.Invoke();
            }
        }
        else if (state == State.Unlocked)
        {
            if (PersistantData.Data.AddPowerId(itemId))
            {
                GlobalEventManager.Events.powerSelected.Invoke(itemId);
            }
        }
        else if(state == State.Locked)
        {
            ShopController.OfferItem(itemId, ShopCategory.Powers);
        }
        else
        {
            Audio.play("Cancel");
            return;
        }
    }

    public override bool Subscribe()
    {
        if(base.Subscribe())
        {
            // These handlers are added only when the base subscription succeeds, and Unsubscribe
            // removes them under the same condition, so the two stay paired.
            GlobalEventManager.Events.powerSlotEmptied += UpdateState;
            GlobalEventManager.Events.powerSelected += OnPowerSelected;
            return true;
        }
        return false;
    }

    public override bool Unsubscribe()
    {
        if (base.Unsubscribe())
        {
            GlobalEventManager.Events.powerSlotEmptied -= UpdateState;
            GlobalEventManager.Events.powerSelected -= OnPowerSelected;
            return true;
        }
        return false;
    }

    /// <summary>
    /// The power id is ignored; any selection triggers a full state refresh.
    /// </summary>
    void OnPowerSelected(string powerId)
    { 
        UpdateState();
    }
}
