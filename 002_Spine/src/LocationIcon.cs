using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// Represents map location. Instance of this class is a child of the campaign screen.
/// </summary>
[AddComponentMenu("Campaign/Location Icon")]
public class LocationIcon : MonoBehaviour {

	/// <summary>
	/// "Locked location" frame.
	/// </summary>
	public GameObject lockedView;

	public GameObject blood;
	
	public GameObject chain;



	/// <summary>
	/// value which links this location view component to corresponding definitions.
	/// </summary>
	public string identity;
	/// <summary>
	/// Short usefull description of the location
	/// </summary>
	public string description;

	/// <summary>
	/// Filled by CampaignScreen through add_level_def, in the order of the level definitions.
	/// </summary>
	internal List<Campaign.LevelData> levels_here = new List<Campaign.LevelData>();
	/// <summary>
	/// Current parent view.
	/// </summary>
	private CampaignScreen parent;
	
	
	void Start () {	}

	/// <summary>
	/// Add level definition to this location.
	/// </summary>
	public void add_level_def(Campaign.LevelData def){
		levels_here.Add(def);
	}

	/// <summary>
	/// set parent view
	/// </summary>
	public void set_parent(CampaignScreen parent){
		this.parent = parent;
	}
	
	/// <summary>
	/// Raises the select event.
	/// </summary>
	public void on_select() {
		// The lock check comes first, so a locked location plays Cancel even while the cursor is
		// captured.
		if(!is_any_level_unlocked){
			Audio.play("Cancel");
			return;
		}
		if(HUDManager.active_instance.cursor_captured){
			return;
		}
		
		Audio.play("ButtonClick");
		// Needs set_parent to have been called, otherwise parent is null.
		parent.select_location(this);
	}

	/// <summary>
	/// Complete location initialization
	/// </summary>
	internal void creation_complete() {
		// lockedView is shown exactly when no level here is unlocked.
		if(is_any_level_unlocked) {
			if(lockedView != null){
				lockedView.SetActiveRecursively(false);
			}
		} else {
			if(lockedView != null) lockedView.SetActiveRecursively(true);
		}

		// Blood stays only in mode 1 and chain only in mode 2; neither is ever reactivated here.
		if(Persistence.vars["gameMode"] != 1 && blood != null){
			blood.SetActiveRecursively(false);
		}
		if(Persistence.vars["gameMode"] != 2 && chain != null){
			chain.SetActive(false);
		}
	}

	/// <summary>
	/// Reset location appearance.
	/// </summary>
	public void reset(){
		Debug.Log(name + " location icon resetting");
	}

	/// <summary>
	/// Selects a level which is a target of currently selected location.
	/// </summary>
	/// <returns>
	/// The selected level.
	/// </returns>
	private Campaign.LevelData resolve_selected_level(){
		// An empty location yields null; otherwise the first level added is chosen.
		if(levels_here.Count == 0) return null;
		return levels_here[0];
	}

	/// <summary>
	/// checks if any level is unlocked
	/// </summary>
	public bool is_any_level_unlocked {
		get {
			foreach(var level in levels_here) {
				// Re-evaluated on every access by checking each level in turn.
				if(Campaign.instance.check_unlock_conditions(level)) {
					return true;
				}
			}
			return false;
		}
	}


	/// <summary>
	/// x and z coordinate of this location on the map, in its parent's coordinate space.
	/// </summary>
	public Vector2 map_position { get { 
			return new Vector2(transform.localPosition.x, transform.localPosition.z);
		}
	}
	
	
}
