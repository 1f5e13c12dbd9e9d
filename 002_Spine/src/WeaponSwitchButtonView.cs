using UnityEngine.EventSystems;

/// <summary>
/// The HUD's weapon switch button: a press asks the player for the next weapon.
/// </summary>
public class WeaponSwitchButtonView : HUDButtonView
{
    public override void OnPointerDown(BaseEventData eventData)
    {
        base.OnPointerDown(eventData);

        GlobalEventManager.Events.requestWeaponSwitch();
    }
}
