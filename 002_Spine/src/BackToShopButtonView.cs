/*
 * Raises the global back-to-shop request when the HUD button is pressed, after the base press
 * handling.
 */
using UnityEngine;
using UnityEngine.EventSystems;

public class BackToShopButtonView : HUDButtonView
{
    public override void OnPointerDown(BaseEventData eventData)
    {
        base.OnPointerDown(eventData);
        GlobalEventManager.Events.requestBackToShop.Invoke();
    }
}
