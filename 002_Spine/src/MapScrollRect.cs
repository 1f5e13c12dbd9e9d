/*
 * Unity scroll view that also raises a global mapDragStarted event each time the player begins
 * dragging the map.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;
using UnityEngine.Assertions;

public class MapScrollRect : ScrollRect
{
    public override void OnBeginDrag(PointerEventData eventData)
    {
        base.OnBeginDrag(eventData);
        
        GlobalEventManager.Events.mapDragStarted();
    }
}
