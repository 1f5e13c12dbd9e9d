/*
 * Moves between scenes through an intermediate "transit" scene. load_scene records the target in
 * static fields, pushes it on a history stack and loads "transit". In that scene, Transitioner's
 * Start loads the real target and then runs the stored callback. A static flag rejects new
 * requests until that step completes.
 */
using System.Collections.Generic;
using UnityEngine;

public class Transitioner : MonoBehaviour 
{
    public delegate void on_scene_loaded();

	private static string transit_target;
    private static on_scene_loaded _call_when_loaded;
	private static Stack<string> load_log = new Stack<string>();

	#region Properties

	internal static bool transit_in_progress {get; private set;}

	#endregion

	private void Start()
    {
		on_transit_scene_loaded();
    }

	public static void load_campaign_screen()
	{
		// A pending restart reloads the current campaign level instead of opening the campaign
		// screen, clearing the flag and unpausing first.
		if (Level.do_restart)
		{
			Level.do_restart = false;
			Level.current.paused = false;
			
			Campaign.LoadLevel(Campaign.instance.currentLevel);
		}
		else
		{
			load_scene("campaign_screen");
		}
	}
	
	public static void load_main_screen()
	{
		load_scene("menu_screen_" + Platform.GetScreenRatio());
	}
		
	public static void load_scene(string scene_name, on_scene_loaded call_when_loaded = null)
	{
		// These run before the in-progress check, so they also happen for a request that is
		// refused.
		ResourceManager.ClearCache();
		PersistantData.Data.Save();
		
		if (transit_in_progress)
		{
			Debug.LogError("Loading scene before transit complete");
			return;
		}

		transit_in_progress = true;

		//HACK
		if (scene_name == "menu_screen")
		{
			scene_name = "menu_screen_" + Platform.GetScreenRatio();
		}
		
		transit_target = scene_name;
        
        load_log.Push(scene_name);
        
        Audio.stop_all_ambient();
        
        TapProcessor.flush_state();
        Application.LoadLevel("transit");
        
        _call_when_loaded = call_when_loaded;
    }
		
	public static void previous_scene()
	{
		// The top entry is the current scene. It is discarded, and the one below becomes the
		// target, which load_scene pushes back. With fewer than two entries there is no scene to
		// go back to, and the current one stays.
		if (load_log.Count < 2)
		{
			return;
		}
		// With a log of menu, campaign, level, this leaves menu and loads campaign, which
		// load_scene pushes back.
		load_log.Pop();
		string last_scene_name = load_log.Pop();
		
		if (last_scene_name != null && last_scene_name != string.Empty)
		{
			load_scene(last_scene_name);
		}
	}
	
	private static void on_transit_scene_loaded()
	{
        D.Assert(Application.loadedLevelName == "transit");

        Resources.UnloadUnusedAssets();
        
		//HACK
		if (Platform.quality == Platform.Quality.LOW || Platform.quality == Platform.Quality.MEDIUM)
		{
			// On low and medium quality these four scenes load their "_low" variants instead.
			if (transit_target == "cheap_train" || transit_target == "expensive_train" || transit_target == "graveyard" || transit_target == "ice")
			{
				Application.LoadLevel(transit_target + "_low");
			}
			else
			{
				Application.LoadLevel(transit_target);
			}
		}
		else
		{
			Application.LoadLevel(transit_target);
		}
		
		transit_in_progress = false;
		
		if (_call_when_loaded != null)
		{
			_call_when_loaded();
		}

	}
}
