/*
 * A HUD button that raises the level-restart request on pointer down, after the base press
 * handling.
 */
using UnityEngine.EventSystems;

public class RetryLevelButtonView : HUDButtonView
{
    public override void OnPointerDown(BaseEventData eventData)
    {
        base.OnPointerDown(eventData);
        GlobalEventManager.Events.requestLevelRestart.Invoke();
    }
}
