/*
 * Drives a level's closing flow and a few scripted actions, and exposes itself through the static
 * instance property. start_victory either shows an end story or calls OnStoryClosed directly, and
 * OnStoryClosed opens the objective screen. level_complete and level_failed update persistent
 * counters, analytics and session data, then load the campaign screen. OnStoryClosed is also
 * subscribed to storyClosed, so it shows the start objective screen while levelStarting is still
 * true. The pause, resume and story handlers are attached in Start and removed in OnDestroy.
 */
using System;
using System.Collections.Generic;
using SolmeLin;
using UnityEngine;
using UnityEngine.Analytics;

public class LevelLogic : MonoBehaviour, ISubscribable
{
    /// <summary>
    /// Makes Subscribe and Unsubscribe act only once each, so no handler is attached twice and
    /// fires twice per event.
    /// </summary>
    bool _isSubscribed = false;

    /// <summary>
    /// Set in Awake and cleared in OnDestroy, so it is null before this component wakes and after
    /// it is destroyed.
    /// </summary>
    public static LevelLogic instance
	{
		get;
		private set;
	}
    private Dictionary<string, object> levelCompletedAnalyticsEvent = new Dictionary<string, object>();
    private Dictionary<string, object> levelFailedAnalyticsEvent = new Dictionary<string, object>();
    /// <summary>
    /// Stays true until start_victory runs; OnStoryClosed reads it to choose the start screen or
    /// the end screen.
    /// </summary>
    private bool levelStarting = true;
    void Awake()
    {
        instance = this;
        levelStarting = true;

    }

    void Start()
    {
        Subscribe();
    }

    /// <summary>
    /// Walks the current level's star awards by index and unlocks each award whose conditions
    /// PersistantData reports as met. Award i is tied to stars[i]. For example, with three awards
    /// where awards 0 and 2 pass, stars[0] and stars[2] each rise by one. A later call raises them
    /// again.
    /// </summary>
    public void CheckStars()
    {
        LevelDescriptor descriptor = Definitions.allLevels[Level.current.levelDescriptor.name];
        int num_stars = descriptor.starAwards.Count;
        for (int i = 0; i < num_stars; i++)
        {
            StarAwardDescriptor starAwardDescriptor = descriptor.starAwards[i];
            if (PersistantData.Data.current.CheckStarAwardConditions(starAwardDescriptor))
            {
                unlock_star(Level.current.levelDescriptor, i);
            }
        }

    }

    public void level_complete(Datalist data = null)
    {
        // Does nothing while Level.current.bossOnDeck is set.
        if (Level.current.bossOnDeck)
        {
            return;
        }
        StreakManager.Manager.TryCashinAll();

        Level.current.isFinshed = true;
        Flurry.sharedFlurry.PostEvent("LevelCompleted_" + Level.current.levelDescriptor.name);

        // Indexes the level entry directly, so the entry must already exist in
        // PersistantData.Data.levels; level_failed checks with TryGetValue instead.
        PersistantData.Data.levels[Level.current.levelDescriptor.name].completed++;
        PersistantData.Data.levelsCompleted++;
        PersistantData.Data.straightToShop = false;
        // The status is set first so that it is already in place when OnLevelEnded runs.
        DataLoader.Data.sessionData.status = "STATUS_SUCCESS";
        DataLoader.Data.OnLevelEnded();
        EventManager.PostEvent(EventManager.EType.LEVEL_ENDED, Level.current.levelDescriptor.name);
        Platform.RateApp();
        Audio.stop_all_ambient();
        Audio.stop_music();
        AdsProvider.instance.ScheduleIntestitialOnMap(0);
        Transitioner.load_campaign_screen();
        PersistantData.Data.Save();
        GlobalEventManager.Events.levelCompleted(Campaign.instance.currentLevel);

        // Puts the time scale back to 1, which is normal speed.
        Time.timeScale = 1;
        Analytics.CustomEvent("LevelCompleteData", DataLoader.Data.sessionData.BasicSessionDataToDictionary());        
    }

    /// <summary>
    /// Ends the level as a loss or an exit and leaves sessionData.status as it is. PauseMenu sets
    /// the status to STATUS_LEAVE before calling this. The failed counter rises only when the level
    /// already has an entry.
    /// </summary>
    public void level_failed()
    {
        StreakManager.Manager.TryCashinAll();
        Level.current.isFinshed = true;
		GlobalEventManager.Events.levelTimeStopped();
		PersistantData.LevelData levelData;
		if (PersistantData.Data.levels.TryGetValue(Level.current.levelDescriptor.name, out levelData))
			PersistantData.Data.levels[Level.current.levelDescriptor.name].failed++;

        Flurry.sharedFlurry.PostEvent("LevelFailed_" + Level.current.levelDescriptor.name);
        DataLoader.Data.OnLevelEnded();
        EventManager.PostEvent(EventManager.EType.LEVEL_ENDED, Level.current.levelDescriptor.name);
        Audio.stop_all_ambient();
        Audio.stop_music();
        Transitioner.load_campaign_screen();

        Analytics.CustomEvent("LevelFailedData", DataLoader.Data.sessionData.BasicSessionDataToDictionary());        
    }

    public void log(Datalist data)
    {
        Debug.Log(data["text"]);
    }

    /// <summary>
    /// Looks up text as a locale key and plays soundId unless it is empty. It then raises
    /// requestLevelMessage with the localized string.
    /// </summary>
    public void display_text(string text, string soundId)
    {
        string soundToPlay = soundId;
        text = Locales.get(text);
        if(soundToPlay != string.Empty) Audio.play(soundToPlay);
		GlobalEventManager.Events.requestLevelMessage(text);
	}

    /// <summary>
    /// Disables the player's collider, stops level time and clears levelStarting. It then requests
    /// the first story marked showAtEnd, and only that one. If no story has the flag, it calls
    /// OnStoryClosed at once so the end screen still appears.
    /// </summary>
    public void start_victory()
    {
        if (Level.current.bossOnDeck)
        {
            return;
        }

        ((Collider)PlayerController.Player.GetComponent(typeof(Collider))).enabled = false;
        GlobalEventManager.Events.levelTimeStopped();

        levelStarting = false;

        LevelDescriptor descrriptor = Definitions.allLevels[Level.current.levelDescriptor.name];
        int numStories = descrriptor.stories.Count;
        bool haveStory = false;
        for (int i = 0; i < numStories; i++)
        {
            LevelStory story = descrriptor.stories[i];
            if (story.showAtEnd)
            {
                GlobalEventManager.Events.requestStory(story);
                haveStory = true;
                break;
            }
        }
        if(!haveStory)
            OnStoryClosed();

    }
    /// <summary>
    /// Runs both from start_victory and as the storyClosed handler. levelStarting decides between
    /// the start screen and the fanfare followed by the end screen.
    /// </summary>
    private void OnStoryClosed()
    {
        if (levelStarting)
            GlobalEventManager.Events.requestObjectiveScreen(ObjectiveScreenView.State.Start);
        else
        {
            Audio.play("Fanfare");
            GlobalEventManager.Events.requestObjectiveScreen(ObjectiveScreenView.State.End);
        }
    }
    /// <summary>
    /// Pins the camera at the player's x and moves the left delimiter 10 units behind the player.
    /// For example, a player at x 120 puts it at 110. Spawns and enemies are then disabled. Skipped
    /// while a boss is on deck.
    /// </summary>
    public void finalize_level()
    {
        if (Level.current.bossOnDeck)
        {
            return;
        }

        float x = PlayerController.Player.transform.position.x;
        TestCamControl.instance.unlink(x);
        Vector3 pos = Level.current.left_delimiter.transform.position;
        pos.x = x - 10f;
        Level.current.left_delimiter.transform.position = pos;
        Level.current.disable_spawns = true;
        Level.current.disable_enemies();
    }

    /// <summary>
    /// Loads the prefab named by data["prefab"] from the camera effects folder and parents it to
    /// the camera at local z 10, so it moves with the camera.
    /// </summary>
    public void spawn_camera_entity(Datalist data)
    {
        string fx_alias = data["prefab"];
        string resource_key = "prefabs/effects/camera_effects/" + fx_alias;
        GameObject prefab = ResourceManager.get_resource(resource_key) as GameObject;
        GameObject obj = Instantiate(prefab);
        obj.transform.parent = TestCamControl.instance.transform;
        obj.transform.localPosition = new Vector3(0f, 0f, 10f);
        obj.transform.localRotation = Quaternion.identity;
    }
    //NOTE: DEPRECATED
    [Obsolete("Marlo's shit. Use OnPauseGameRequest instead.")]
    public void new_pause_state(int state)
    {
        // PAUSE_TOGGLED is posted before the state changes. A state of 0 unpauses, 1 pauses and -1
        // toggles; any other value leaves paused unchanged.
        EventManager.PostEvent(EventManager.EType.PAUSE_TOGGLED);

        switch (state)
        {
            case 0: Level.current.paused = false; break;
            case 1: Level.current.paused = true; break;
            case -1: Level.current.paused = !Level.current.paused; break;
        }

        // A new pause prefab is created at z -10 whenever paused ends up true, even if it was
        // already true before the call.
        if (Level.current.paused)
        {
            GameObject obj = ResourceManager.get_resource("prefabs/pause/pause") as GameObject;
            obj = Instantiate(obj);
            obj.transform.position = new Vector3(0f, 0f, -10f);
        }
        Debug.LogWarning("Level.new_pause_state(int state) is obsolete.");
    }


    /// <summary>
    /// Counts rather than flags: each call raises stars[star_id] by one.
    /// </summary>
    private void unlock_star(LevelDescriptor def, int star_id)
    {
        PersistantData.Data.levels[def.name].stars[star_id]++;
    }


	#region IEventSubscriber implementation

	/// <summary>
	/// These handlers only set the flag and create no pause prefab.
	/// </summary>
	private void OnPauseGameRequest(){
		Level.current.paused = true;
	}

	private void OnResumeGameRequest(){
		Level.current.paused = false;
	}


	/// <summary>
	/// Returns true only when it actually attached the handlers; a repeat call returns false and
	/// changes nothing.
	/// </summary>
	public bool Subscribe(){
        if (!_isSubscribed)
        {
            GlobalEventManager.Events.requestGamePause+=OnPauseGameRequest;
            GlobalEventManager.Events.requestGameResume+=OnResumeGameRequest;
			GlobalEventManager.Events.storyClosed+=OnStoryClosed;
            _isSubscribed = true;
            return true;
        }

        return false;

	}

    /// <summary>
    /// Returns true only when handlers were attached and are now removed.
    /// </summary>
    public bool Unsubscribe()
    {
        if (_isSubscribed)
        {
            GlobalEventManager.Events.requestGamePause-=OnPauseGameRequest;
            GlobalEventManager.Events.requestGameResume-=OnResumeGameRequest;
			GlobalEventManager.Events.storyClosed -= OnStoryClosed;
            _isSubscribed = false;
            return true;
        }

        return false;
    }

    public bool isSubscribed
    {
        get { return _isSubscribed; }
    }

    /// <summary>
    /// Clears the singleton and detaches the handlers so that global events stop reaching a
    /// destroyed object.
    /// </summary>
    void OnDestroy()
    {
        instance = null;
        if (_isSubscribed)
        {
            Unsubscribe();
        }
    }

	#endregion
}
