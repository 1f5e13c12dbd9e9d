using UnityEngine;
using System.Collections.Generic;


/// <summary>
/// Main class governing campaign map screen.
/// </summary>
public class CampaignScreen : MonoBehaviour {
	public Camera 	mapCamera;

	private Campaign.LevelData[] level_defs;
	/// <summary>
	/// Indicator for currently selected location. Read by location selection panel.
	/// </summary>
	[HideInInspector]
	public LocationIcon selected_location;

	public GameObject location_screen_object;

	/// <summary>
	/// Suffix appended to every icon identity when keying _locations: mode 1 gives "_SURVIVAL",
	/// mode 2 gives "_HARD", and any other mode leaves keys equal to identity.
	/// </summary>
	string survival = string.Empty;

	/// <summary>
	/// Keys are icon identity plus the mode suffix, so a level's location_id must carry the same
	/// suffix to find its icon.
	/// </summary>
	private Dictionary<string, LocationIcon> _locations = new Dictionary<string, LocationIcon>();

	/// <summary>
	/// single instance of the campaign screen (there has to be one, so this is singleton behaviour)
	/// </summary>
	public static CampaignScreen instance {
		get;
		private set;
	}

	/// <summary>
	/// Starts the map music and registers the singleton instance.
	/// </summary>
	void Awake(){ 
		Audio.play("dummy");
		Audio.transit_music(2, false, 1.0f);
		instance = this;
	}

	void Start() {

		// The suffix has to be set before initialize_screen builds the keys below.
		if(Persistence.vars["gameMode"] == 1)
		{
			survival = "_SURVIVAL";
		}
		else if(Persistence.vars["gameMode"] == 2)
		{
			survival = "_HARD";
		}
	

		if(Level.do_restart){
			// restart the level saved in Campaign prefs
			HUDManager.active_instance.gameObject.SetActiveRecursively(false);
			// Relies on Awake having already set the static instance, which Unity guarantees
			// before Start.
			CampaignScreen.instance.gameObject.SetActiveRecursively(false);
			// turn off the restart toggle so we don't re-launch this every time we visit the map screen
			Level.do_restart = false;
			Level.current.paused = false;
			Campaign.load_level(Campaign.current_level);
		} else {
			Definitions.make_sure_defs_are_loaded();
			var campaign = Campaign.instance;
			level_defs = campaign.level_data.ToArray();
			initialize_screen();
			selected_location = null;

			// open the shop screen automatically when we arrive from boss dialog
			if(Persistence.vars["straight_to_shop"] > 0){
				// Cleared before sending so later visits to the map do not reopen the shop.
				Persistence.vars["straight_to_shop"] = 0;
				GameObject.Find("Shop").SendMessage("activate");
			}

			Platform.AllowChartboostAds();
			Platform.ShowAdsAtLocation("Map");
			Debug.Log("ShowAdsAtLocation(>Map<)");
		}
	}

	/// <summary>
	/// Launch the level which has been chosen by location selection window.
	/// </summary>
	private void launch_level(Campaign.LevelData d){
		if(d == null) return;
		Campaign.load_level(d);
	}

	/// <summary>
	/// Collect the icons and initialize them according to level definitions.
	/// </summary>
	private void initialize_screen(){
		_locations.Clear();
		var icons = base.gameObject.GetComponentsInChildren<LocationIcon>();
		foreach(var icon in icons) {
			// Dictionary.Add throws if two child icons share an identity.
			_locations.Add(icon.identity + survival, icon);
			icon.set_parent(this);
		}
		// In mode 1 an icon "forest" is keyed "forest_SURVIVAL", so a level with location_id
		// "forest" finds no icon and is skipped.
		foreach(var lvl in level_defs){
			var icon = get_icon_by_definition(lvl.location_id);
			// skip levels whose location has no icon on this map
			if(icon == null) continue;
			icon.add_level_def(lvl);
		}
		// Runs only after every level is attached, because unlock state is computed from
		// levels_here.
		foreach(var icon in icons) {
			icon.creation_complete();
		}
	}

	private LocationIcon get_icon_by_definition(string def){
		LocationIcon loc;
		// TryGetValue leaves loc null when the key is absent.
		_locations.TryGetValue(def, out loc);
		return loc;
	}	

	public void Hide()
	{
		mapCamera.enabled = false;
	}
	
	public void Show()
	{
		mapCamera.enabled = true;
	}

	/// <summary>
	/// Open location selection window and ask it to display specified location
	/// </summary>
	public void select_location(LocationIcon loc){
		location_screen_object.SendMessage("activate", loc);
	}


	/// <summary>
	/// Reset all the locations on request
	/// </summary>
	internal void do_reset() {
		var icons = base.gameObject.GetComponentsInChildren<LocationIcon>();
		foreach(var icon in icons) {
			icon.reset();
		}
	}	

	/// <summary>
	/// Return to the main menu scene.
	/// </summary>
	public void to_main_menu(){
		Transitioner.load_scene("menu_screen");
	}

}
