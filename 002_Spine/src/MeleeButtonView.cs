/*
 * HUD button that requests a melee attack on press, but only when the melee cooldown is low
 * enough. It tracks that cooldown through meleeCooldownChanged. While the button is held, each
 * cooldown change retries the press, so holding it repeats attacks as they become ready.
 */
using UnityEngine.EventSystems;

public class MeleeButtonView : HUDCooldownButtonView
{
    public override void OnPointerDown(BaseEventData eventData)
    {
        // A press while still cooling down is ignored entirely, including the base press handling.
        if (cooldown <= activationRequirements)
        {
            base.OnPointerDown(eventData);

            GlobalEventManager.Events.requestMeleeAttack();
        }
    }
    
    public override void OnCooldownChanged(float cooldown)
    {
        // Passes null event data, so the base press handling receives no pointer information on
        // these retries.
        if (_isClicked)
            OnPointerDown(null);
    }

    protected void OnMeleeCooldownChanged(float cooldown)
    {
        this.cooldown = cooldown;
    }
    
    public override bool Subscribe()
    {
        if (base.Subscribe())
        {
            GlobalEventManager.Events.meleeCooldownChanged += OnMeleeCooldownChanged;
            return true;
        }
        return false;
    }

    public override bool Unsubscribe()
    {
        if (base.Unsubscribe())
        {
            GlobalEventManager.Events.meleeCooldownChanged -= OnMeleeCooldownChanged;
            return true;
        }
        return false;
    }
}
