using UnityEngine.EventSystems;

/// <summary>
/// The HUD's fire button: a press, and every frame while it is held, asks the player to attack with
/// the current weapon (an automatic weapon keeps firing while the requests come); its fill shows
/// the weapon's cooldown.
/// </summary>
public class WeaponButtonView : HUDCooldownButtonView
{
    public override void OnPointerDown(BaseEventData eventData)
    {
        base.OnPointerDown(eventData);

        GlobalEventManager.Events.requestCurrentWeaponAttack();
    }

    protected override void Update()
    {
        base.Update();

        if (_isClicked)
            GlobalEventManager.Events.requestCurrentWeaponAttack();
    }

    protected void OnWeaponCooldownChanged(float cooldown)
    {
        this.cooldown = cooldown;
    }

    public override bool Subscribe()
    {
        if (base.Subscribe())
        {
            GlobalEventManager.Events.weaponCooldownChanged += OnWeaponCooldownChanged;
            return true;
        }
        return false;
    }

    public override bool Unsubscribe()
    {
        if (base.Unsubscribe())
        {
            GlobalEventManager.Events.weaponCooldownChanged -= OnWeaponCooldownChanged;
            return true;
        }
        return false;
    }
}
