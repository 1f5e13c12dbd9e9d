/*
 * Offers hard mode for a gold price taken from Definitions and, when the player confirms, charges
 * Persistence gold and sets hardModeUnlocked. Awake registers the instance as sharedDialog and
 * hides it. Show chooses the text and buttons by whether gold covers the price, then moves the
 * dialog to visiblePos. yes and no both end by hiding it.
 */
using UnityEngine;

public class HardModeUnlockDialog : MonoBehaviour {
	public InterfaceText mainText;
	public Vector3 visiblePos;
	public GameObject yesButton;
	public GameObject noButton;
	public InterfaceText noButtonText;
	
	public static HardModeUnlockDialog sharedDialog = null;
		
	void Awake() {
		HardModeUnlockDialog.sharedDialog = this;
		Hide();
	}
	
	void yes() {	
		// Gold is checked again on confirm; when the player is short, nothing is charged and the
		// dialog only closes.
		if(Persistence.vars["gold"] >= Definitions.game.hard_mode_price) {
			Persistence.vars["gold"] -= Definitions.game.hard_mode_price;
			Persistence.vars["hardModeUnlocked"] = 1;
			Persistence.serialize_now();
			Flurry.sharedFlurry.PostEvent("HARD_MODE_Unlocked");
		}
		
		Hide();
	}
	
	void no() {
		Hide();
	}
	
	void Hide() {
		Vector3 newPos = gameObject.transform.position;
		// Hides by moving to y = 10000 while keeping x and z, instead of deactivating the object.
		gameObject.transform.position = new Vector3(newPos.x, 10000, newPos.z);
	}
	
	public void Show() {
		if(Persistence.vars["gold"] >= Definitions.game.hard_mode_price) {
			// The player has enough gold
			string purchaseText = Locales.get("UNLOCK_HARD");
			mainText.SetTextNoLocalisation(purchaseText.Replace("#X", Definitions.game.hard_mode_price.ToString()));
			yesButton.SetActive(true);
			noButtonText.SetText("NO");	
		} else {
			// Not enough gold
			string purchaseText = Locales.get("UNLOCK_HARD_NO_MONEY");
			mainText.SetTextNoLocalisation(purchaseText.Replace("#X", Definitions.game.hard_mode_price.ToString()));
			yesButton.SetActive(false);
			noButtonText.SetText("OK");	
		}
		
		Vector3 newPos = gameObject.transform.position;
		gameObject.transform.position = this.visiblePos;
	}
}
