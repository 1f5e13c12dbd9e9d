/*
 * Shows the levels at a selected map location as up to ten numbered day buttons. If the location
 * has a single level, activate loads it directly. Otherwise activate turns on this object's
 * children, fills each button with its star count and its lock or new state from persisted values,
 * and hides the unused buttons. day_selected loads the chosen level only if its unlock conditions
 * are met. The Outfits dialog's sub-navigation buttons are hidden while this screen is open, and
 * deactivate shows them again.
 */
using UnityEngine;

public class LocationScreen : MonoBehaviour 
{
	const int NUM_DAYS = 10;

	public GameObject button_prefab;
	public Texture2D texture_enabled;
	public Texture2D texture_hilit;
	public Texture2D texture_disabled;

	public Texture2D star_full;
	public Texture2D star_empty;

	public GameObject[] buttons;
	public InterfaceText levelDescription;
	
	Campaign.LevelData[] level_list;

	/// <summary>
	/// Set in Start to the most recently started instance and exposed through active_instance.
	/// </summary>
	private static LocationScreen _last = null;

	public CampaignScreen campaignScreen;

	public static LocationScreen active_instance
	{
		get { return _last; }
	}

	void Start()
	{
		_last = this;
	}
	
	void HideSubNavButtons()
	{
		GameObject go = GameObject.Find ("Outfits");
		
		if(go)
		{
			OutfitsDialog od = go.GetComponent<OutfitsDialog>();
			
			od.HideSubNavButtons();
		}
	}
	
	void ShowSubNavButtons()
	{
		GameObject go = GameObject.Find ("Outfits");
		
		if(go)
		{
			OutfitsDialog od = go.GetComponent<OutfitsDialog>();
			
			od.ShowSubNavButtons();
		}
	}
	
	void activate(LocationIcon selected_icon)
	{
		HideSubNavButtons();
		
		if (selected_icon.levels_here.Count == 1)
		{
			Campaign.load_level(selected_icon.levels_here[0]);
			return;
		}
		foreach (Transform child in transform)
		{
			child.gameObject.SetActiveRecursively(true);
		}
		
		// Kept so that day_selected and try_start_level can map a button index back to its level.
		level_list = selected_icon.levels_here.ToArray();
		
		if (buttons.Length != NUM_DAYS)
		{
			Debug.LogError("Please have EXACTLY " + NUM_DAYS + " buttons in buttons[] array.");
		}

		int num_levels = level_list.Length;
		
		if(num_levels > NUM_DAYS)
		{
			Debug.Log ("More than " + NUM_DAYS + " levels in list, only the first " + NUM_DAYS + " will be displayed ");
		}
				
		// Buttons past the level count are deactivated, and levels past NUM_DAYS get no button.
		for (int i=0; i<NUM_DAYS; i++)
		{
			if(i < num_levels)
			{
				assign(buttons[i], level_list[i], i+1);
			}
			else
			{
				buttons[i].SetActiveRecursively(false);
			}
		}
		
		if(levelDescription != null)
		{
			levelDescription.SetText(selected_icon.description);
		}
	}

	enum ButtonState
	{
		invisible,
		disabled,
		enabled,
		hilit,
	}
	

	void assign(GameObject day_button, Campaign.LevelData level, int index)
	{
		LevelButton level_button = day_button.GetComponent<LevelButton>();

		if (level_button.label)
		{
			level_button.label.text = (index).ToString();
		}

		// Counts the set star flags 0 to 2, giving 0 to 3 stars; the first that many star sprites
		// get the full texture. Example: flags 0 and 2 set give two full stars in the first two
		// slots.
		int level_stars = 0;

		for (int i = 0; i < 3; ++i)
		{
			if (Persistence.vars["LEVEL:" + level.definition_id + ":STAR:" + i] > 0)
			{
				++level_stars;
			}
		}

		for (int i = 0; i < level_button.stars.Length; ++i)
		{
			level_button.stars[i].renderer.material.mainTexture =
				i < level_stars ? star_full : star_empty;
		}

		bool unlocked = Persistence.check_conditions(level.unlock_conditions);
		level_button.background.material.mainTexture = 
			unlocked ? texture_enabled : texture_disabled;

		// An unlocked level that is not yet completed gets the highlight texture instead of the
		// enabled one.
		if (unlocked && Persistence.vars["LEVEL:" + level.definition_id + ":complete"] == 0)
		{
			level_button.background.material.mainTexture = texture_hilit;
		}
	}

	void deactivate()
	{
		foreach (Transform child in transform)
		{
			child.gameObject.SetActiveRecursively(false);
		}
		
		ShowSubNavButtons();
	}

	/// <summary>
	/// which_one is a zero-based index into level_list, while the button labels start at 1. A
	/// locked level plays the cancel sound instead of loading.
	/// </summary>
	void day_selected(int which_one)
	{
		Campaign.LevelData level = level_list[which_one];
		if (Persistence.check_conditions(level.unlock_conditions))
		{
			Campaign.load_level(level);
		}else{
			Audio.play("Cancel");
		}
	}

	void set_button_state(GameObject button, ButtonState state)
	{
	}

	void try_start_level(int index)
	{
		Campaign.load_level(level_list[index]);
	}
}
