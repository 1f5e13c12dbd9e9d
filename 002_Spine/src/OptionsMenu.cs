/*
 * Runs the options panel over the main menu. Awake finds the panel's main and modal layers under
 * the "HUD:Pad" child and hides them, which also turns the main menu UI back on. Start fills the
 * sliders and the notification toggle from persisted values. show and hide swap the panel with the
 * main menu. Reset goes through a yes/no prompt before resetting the game, and the volume and
 * notification handlers write back to the persisted values.
 */
using UnityEngine;

public class OptionsMenu : MonoBehaviour
{
	// this is for main menu
	public GameObject mainMenuUI;
	public GameObject optionsUI;
	
	GameObject _hud;
	
	GameObject _dropLayer;
	GameObject _promptLayer;
		
	GameObject _notificationStatus;

	void Awake()
	{
		// These lookups must come before hide(), which uses both layers.
		_hud = _getHUD(optionsUI.transform, "Pad");

		_dropLayer = _getLayer(_hud, "MainLayer");
		_promptLayer = _getLayer(_hud, "ModalLayer");
	
		_notificationStatus = Utility.FindChildRecursively(_dropLayer.transform, "NotificationToggleStatus").gameObject;
		
		// hide also turns mainMenuUI on, so the menu starts visible with the panel closed.
		hide();
	}

	void Start()
	{
		// init audio settings
		float vol = (float)Persistence.vars["AUDIO:sfx_volume"] / 1000.0f;
		Utility.FindChildRecursively(_dropLayer.transform, "Slider:Sound").gameObject.GetComponent<HUDSlider>().setValue(vol);

		vol = (float)Persistence.vars["AUDIO:music_volume"] / 1000.0f;
		Utility.FindChildRecursively(_dropLayer.transform, "Slider:Music").gameObject.GetComponent<HUDSlider>().setValue(vol);
		
		// init on/off
		bool toggleValue = (Persistence.vars["SYSTEM:notifications"] != 0);		
		Utility.FindChildRecursively(_dropLayer.transform, "Button:Notifications").gameObject.GetComponent<HUDToggleButton>().setState(toggleValue);
	}
	
	public void show()
	{
		// The main menu objects are disabled while the panel is open, so their handlers do not
		// react underneath it.
		_activateMainMenuHandlers(false);
	
		_promptLayer.SetActiveRecursively(false);
		
		_dropLayer.SetActiveRecursively(true);
	}
	
	public void hide()
	{
		_promptLayer.SetActiveRecursively(false);
		
		_dropLayer.SetActiveRecursively(false);
		
		_activateMainMenuHandlers(true);
	}
	
	void _activateMainMenuHandlers(bool active)
	{
		mainMenuUI.SetActiveRecursively(active);
	}
	
	public void showPrompt()
	{
		_promptLayer.SetActiveRecursively(true);
	}
	
	public void hidePrompt()
	{
		_promptLayer.SetActiveRecursively(false);
	}
	
	public void back()
	{
		hide();		
	}
	
	public void reset()
	{
		showPrompt();
	}
	
	/// <summary>
	/// Both answers close the prompt, but only yes resets the game.
	/// </summary>
	public void userPromptYes()
	{
		hidePrompt();
		
		_confirmReset();
	}
	
	public void userPromptNo()
	{
		hidePrompt();
	}
	
	void _confirmReset()
	{
		GameDefinitions.ResetGame();
	}

	public void notificationToggle(bool state)
	{
		// set the sytem notify flag
		Persistence.vars["SYSTEM:notifications"] = (state==true) ? 1 : 0;
		
		// update status text
		_toggleStatusText(state);
	}
	
	void _toggleStatusText(bool state)
	{
		InterfaceText ifText = _notificationStatus.GetComponent<InterfaceText>();

		ifText.SetText( (state==true) ? "ON" : "OFF" );
	}
	
	public void unlockAll()
	{
		// Unlocks every weapon and power (at level 0 at least) and hard mode in the current profile.
		foreach (PersistantData.WeaponData w in PersistantData.Data.weapons.Values) { w.unlocked = true; w.level = Mathf.Max(w.level, 0); }
		foreach (PersistantData.PowerData p in PersistantData.Data.powers.Values) { p.unlocked = true; p.level = Mathf.Max(p.level, 0); }
		PersistantData.Data.hardModeUnlocked = true;
		PersistantData.Data.Save();
	}

	// Audio control
	public void changeSoundVol(float percentage)
	{
		// Floors the slider fraction to thousandths: 0.4567 becomes 456.7, which is stored as 456.
		Persistence.vars["AUDIO:sfx_volume"] = Mathf.FloorToInt((percentage * 1000));
		Audio.update_sound_volume();		
	}
	
	public void changeMusicVol(float percentage)
	{		
		Persistence.vars["AUDIO:music_volume"] = Mathf.FloorToInt((percentage * 1000));		
		Audio.update_music_volume();		
	}
	
	GameObject _getHUD(Transform xform, string type)
	{
		// Looks up a descendant named "HUD:" plus type, while _getLayer searches only by name
		// among the HUD object's direct children.
		return Utility.FindChildRecursively(xform, "HUD:"+type).gameObject;
	}
	
	
	GameObject _getCamera(Transform xform, string type)
	{		
		return xform.gameObject.transform.FindChild("HUD Camera").gameObject;
	}
	
	GameObject _getLayer(GameObject HUD, string name)
	{
		return HUD.transform.FindChild(name).gameObject;
	}
	
}
