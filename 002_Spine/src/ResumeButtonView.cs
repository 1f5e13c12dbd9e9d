/*
 * A HUD button that raises the game-resume request on pointer down, after the base press handling.
 */
using UnityEngine;
using UnityEngine.EventSystems;


public class ResumeButtonView : HUDButtonView
{
    public override void OnPointerDown(BaseEventData eventData)
    {
        base.OnPointerDown(eventData);
        GlobalEventManager.Events.requestGameResume.Invoke();
    }
}
