/*
 * A HUD button that asks for a game pause when pressed, after its base press handling.
 */
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

public class PauseButtonView : HUDButtonView {

	public override void OnPointerDown(BaseEventData eventData){
        base.OnPointerDown(eventData);
		GlobalEventManager.Events.requestGamePause();
	}

}
