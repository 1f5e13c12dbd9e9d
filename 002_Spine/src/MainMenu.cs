/*
 * Sets up the main menu. It loads the profile, shows lock overlays for survival and hard mode from
 * persisted flags, starts the menu music and clears three navigation values. Update rechecks the
 * same flags every frame, so the overlays follow any change made while the menu stays open.
 */
using UnityEngine;

public class MainMenu : MonoBehaviour 
{
	public GameObject options;
	
	public GameObject survivalLock;
	public GameObject hardLock;
	
	void Awake()
	{
		Persistence.select_profile_no_override("");
		
		// A lock shows while its value is zero; completing graveyard level 5 lifts the survival
		// lock.
		if(Persistence.vars["LEVEL:lvl_graveyard_5:complete"] == 0)
		{
			survivalLock.SetActiveRecursively(true);
		}
		else
		{
			survivalLock.SetActiveRecursively(false);
		}
		
		if(Persistence.vars["hardModeUnlocked"] == 0)
		{
			hardLock.SetActiveRecursively(true);
		}
		else
		{
			hardLock.SetActiveRecursively(false);
		}
		
		Audio.transit_music(2, false, 1.0f);
		// Zeroed each time the menu wakes, so these stored values start from zero after returning
		// here.
		Persistence.vars["straight_to_shop"] = 0;
   		Persistence.vars["goToAchievements"] = 0;
		Persistence.vars["gameMode"] = 0;
	}

	void Start()
	{
		Debug.Log("time after mmenu start: "+Time.time.ToString());
	}
	
	void Update()
	{
		if(Persistence.vars["LEVEL:lvl_graveyard_5:complete"] == 0)
		{
			survivalLock.SetActiveRecursively(true);
		}
		else
		{
			survivalLock.SetActiveRecursively(false);
		}
		
		if(Persistence.vars["hardModeUnlocked"] == 0)
		{
			hardLock.SetActiveRecursively(true);
		}
		else
		{
			hardLock.SetActiveRecursively(false);
		}
	}
	
	void go_credits()
	{
		Transitioner.load_scene("credits", null);
	}

	void go_more_games()
	{
		Platform.ShowMoreGames();
	}
	
	void go_options()
	{
		options.GetComponent<OptionsMenu>().show();
	}
	
	void go_gc()
	{
		Platform.DisplayAchievements();
	}
}
