/*
 * Raises the global back-to-menu request when the HUD button is pressed, after the base press
 * handling.
 */
using UnityEngine;
using UnityEngine.EventSystems;

public class BackToMenuButtonView : HUDButtonView
{
    public override void OnPointerDown(BaseEventData eventData)
    {
        base.OnPointerDown(eventData);
        GlobalEventManager.Events.requestBackToMenu.Invoke();
    }
}
