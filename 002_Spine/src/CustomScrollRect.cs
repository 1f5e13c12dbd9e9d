/*
 * Scroll rect that returns its movement type to Elastic whenever a drag ends.
 */
using UnityEngine.EventSystems;
using UnityEngine.UI;

public class CustomScrollRect : ScrollRect
{
    public override void OnEndDrag(PointerEventData eventData)
    {
        base.OnEndDrag(eventData);
        movementType = MovementType.Elastic;
    }
}
