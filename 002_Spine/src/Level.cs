/*
 * Runs one level scene. Start builds everything from levelDescriptor in order: atlases, HUD and
 * player, spawn points, delimiters, cloners, triggers and the parallax background. It then records
 * start statistics and derives the danger cap. Update handles the pause key, ambient scenery
 * effects per map location, and the level timer. The timer advances only between the global
 * started and stopped events, which swap the levelTimeUpdater delegate. FixedUpdate advances
 * timestamp and ticks the spawn points and streak manager. The static current is assigned during
 * Start, so code that reads it needs Start to have run.
 */
using System;
using System.Collections.Generic;
using System.Collections;
using UnityEngine;

public class Level : MonoBehaviour
{
    /// <summary>
    /// Assigned in Start, not Awake, so before that it still refers to any previous level or null.
    /// </summary>
    public static Level current { get; private set; }

    /// <summary>
    /// Accumulates fixed-step time only when not paused, separately from levelTimer.
    /// </summary>
    public float timestamp { get; private set; }

    public Transform action_tray;
    public bool disable_spawns = false;
    public GameObject left_delimiter;
    public GameObject right_delimiter;
    public GameObject left_signpost;
    public GameObject right_signpost;

    /// <summary>
    /// Static so it survives the scene change started by restart; the next level's Awake clears it.
    /// </summary>
    public static bool do_restart = false;
    private float weedTimer = 0f;
    private float creepTimer = 0f;
    /// <summary>
    /// Once true, tick_spawn_points stops ticking spawn points.
    /// </summary>
    public bool isFinshed = false;

    public bool bossOnDeck = false;
    public LevelDescriptor levelDescriptor;
    List<SpawnPoint> spawn_points = new List<SpawnPoint>();

    private bool infiniteLevelUpdate = false;
    private bool _paused;

    public Transform levelStartTrigger;
    public float levelTimer;
    protected StreakManager _streakManager;

    public bool initialized { get; private set; }
    public bool paused
    {
		get { return _paused; }
        set
        {
            _paused = value;
			// A time scale of 0 freezes everything driven by scaled time, and Unity stops calling
			// FixedUpdate. Update still runs, so the P key can unpause.
			Time.timeScale = _paused ? 0f : 1f;
            if (_paused)
            {
                Audio.ambients_pause();
                Audio.pause_music();
            }
            else
            {
                Audio.ambients_resume();
                Audio.resume_music();
            }
        }
    }

	/// <summary>
	/// Starts as the idle delegate, so the level timer does nothing until levelTimeStarted fires.
	/// </summary>
	private VoidDelegate levelTimeUpdater = GlobalEventManager.VoidIdle;

    private void Awake()
    {
        do_restart = false;
        Audio.play("dummy");

        TutorialManager.main.Setup();

		// Unsubscribed in OnDestroy, so a destroyed level never receives timer events.
		GlobalEventManager.Events.levelTimeStarted += OnLevelTimerStarted;
		GlobalEventManager.Events.levelTimeStopped += OnLevelTimerStopped;
    }

	private void OnDestroy()
	{
		GlobalEventManager.Events.levelTimeStarted -= OnLevelTimerStarted;
		GlobalEventManager.Events.levelTimeStopped -= OnLevelTimerStopped;
	}

    internal void restart()
    {
        // Set before the scene transition so the flag outlives this Level.
        do_restart = true;
   
        DataLoader.Data.sessionData.status = "STATUS_RESET";
        // The session is marked reset before OnLevelEnded runs, and only then is the campaign
        // screen loaded.
        DataLoader.Data.OnLevelEnded();

        Transitioner.load_campaign_screen();
    }

    void SpawnHUD()
    {
        GameObject hud_object = GameObject.Instantiate(Resources.Load<GameObject>("HUD"));
        hud_object.name = "HUD";
    }

    void SpawnPlayerCharacter()
    {
		GameObject player_object = GameObject.Instantiate(Resources.Load<GameObject>("PlayerController"));
		player_object.name = "PlayerController";
    }

    private void Start()
    {
		// Must come first, since most of the steps below read Definitions.game.
		Definitions.make_sure_defs_are_loaded();
        Audio.clear_music();

        isFinshed = false;
        bossOnDeck = false;

        if (Campaign.instance.currentLevel != null)
        {
            // Skipped when no campaign level is set, which lets a level run on its own.
            Campaign.level_reports_loaded(this);
        }

        current = this;

        Texer.register_atlas("bigfoot");
        Texer.register_atlas("bigfoot2");
        Texer.register_atlas("bruiser");
        Texer.register_atlas("coffin");
        Texer.register_atlas("coffin2");
        Texer.register_atlas("coyote");
        Texer.register_atlas("jane");
        Texer.register_atlas("jane_train_2");
        Texer.register_atlas("jane_snow");
        Texer.register_atlas("jane_costume_1");
        Texer.register_atlas("jane_costume_2");
        Texer.register_atlas("jane_costume_3");
        Texer.register_atlas("jane_costume_16");
        Texer.register_atlas("machinist");
        Texer.register_atlas("queen");
        Texer.register_atlas("trapperskel");
        Texer.register_atlas("trapperskel2");
        Texer.register_atlas("vc");
        Texer.register_atlas("vc2");
        Texer.register_atlas("vc3");
        Texer.register_atlas("voodoobuf");
        Texer.register_atlas("voodoobuf2");
        Texer.register_atlas("chunkz");


        Audio.clear_substitutes();

        // The HUD and player are instantiated from Resources before anything that reads
        // PlayerController.Player, including minHP below.
        SpawnHUD();
        SpawnPlayerCharacter();

        CreateUnitSpawners(levelDescriptor);
        CreateLevelDelimiters(levelDescriptor);
        init_player();
        InitializeStreakManager();
        // Placed after CreateLevelDelimiters, though it reads only levelDescriptor.length and
        // propsMargin.
        init_cloners();

        CreateTriggers(levelDescriptor);
        CreateRequiredTriggers(levelDescriptor);

    	CreateBackground(levelDescriptor);

        // Moves the start trigger to x = 10 and keeps its y and z.
        levelStartTrigger.position = new Vector3(10f, levelStartTrigger.position.y, levelStartTrigger.position.z);

        if (Definitions.game.despawnInterval > 0)
        {
            // The first check runs after one interval and then repeats every interval; an interval
            // of zero or less never schedules it.
            InvokeRepeating("process_stragglers", Definitions.game.despawnInterval, Definitions.game.despawnInterval);
        }

        if (PersistantData.Data.gameMode == GameMode.SURVIVAL)
        {
            infiniteLevelUpdate = true;
            StartCoroutine(update_infinite_duration());
        }
        
        PersistantData.LevelData level_data;
        // The levels entry for this level's name must exist. Start counters rise only when that
        // entry's id is also a key in levels.
        if (PersistantData.Data.levels.TryGetValue(PersistantData.Data.levels[levelDescriptor.name].id, out level_data))
        {
            ++PersistantData.Data.levels[levelDescriptor.name].started;
            ++PersistantData.Data.levelsStarted;
        }

        PersistantData.Data.current.Reset();
        // minHP starts at full health so later tracking can only lower it.
        PersistantData.Data.current.minHP = PlayerController.Player.maxHealth;

        initialized = true;

        AchievementsManager.Init();

        EventManager.PostEvent(EventManager.EType.LEVEL_STARTED, levelDescriptor.name);
        Flurry.sharedFlurry.PostEvent("LevelStarted_" + levelDescriptor.name);
        levelTimer = 0;
        SetupWeed();

        max_danger_level = current.levelDescriptor.maxDangerLevel;

        // The descriptor's cap is used unless the global override is smaller. For example, a cap
        // of 70 with an override of 100 stays 70.
        if (Definitions.game.maxDangerLevelOverride < current.levelDescriptor.maxDangerLevel)
        {
            max_danger_level = Definitions.game.maxDangerLevelOverride;
        }

        // Lower quality tiers scale the cap and truncate it: 70 with a factor of 0.5 becomes 35.
        // max_danger_level is static, so the value stays after the level ends.
        if (Platform.quality == Platform.Quality.MEDIUM)
        {
            max_danger_level = (int)(max_danger_level * Definitions.game.iphoneDangerLevelFactor);
        }
        else if (Platform.quality == Platform.Quality.LOW)
        {
            max_danger_level = (int)(max_danger_level * Definitions.game.iphone4DangerLevelFactor);
        }

        if ((int)Platform.GetScreenRatio() == 0) // 16x9
        {
            // This writes into the shared game definitions, so it lasts beyond this level.
            Definitions.game.spawnDistance = Definitions.game.spawnDistance16x9;
        }

        // A negative musicID leaves music cleared by the earlier clear_music call.
        if (levelDescriptor.musicID >= 0)
        {
            Audio.transit_music(levelDescriptor.musicID, false);
        }

        EffectsLimiter.Reset();

        PersistantData.Data.score = 0;

		GlobalEventManager.Events.requestHUDToggle(true);

        DataLoader.Data.OnLevelStarted();
    }

	/// <summary>
	/// Every five seconds of scaled time, so pausing delays it. While the player is alive, it
	/// stores the truncated timer if it beats the record: 123.7 seconds against a record of 120
	/// stores 123.
	/// </summary>
	private IEnumerator update_infinite_duration()
	{
		while (infiniteLevelUpdate)
		{
			yield return new WaitForSeconds(5);

			if (PlayerController.Player.currentHealth > 0)
			{
				if (levelTimer > PersistantData.Data.levels[levelDescriptor.name].longestSurvivalTime)
				{
					PersistantData.Data.levels[levelDescriptor.name].longestSurvivalTime = (int)levelTimer;
				}
			}
		}
	}
    
	private void Update()
	{
		// The same key is also checked in FixedUpdate, for a screenshot.
		if (Input.GetKeyDown(KeyCode.P))
		{
			paused = !paused;
		}

		if (!_paused)
			UpdateWeed();

		// Runs even while paused, but deltaTime is 0 then, so the timer does not grow.
		levelTimeUpdater();
	}

	private void OnLevelTimerStarted()
	{
		levelTimeUpdater = UpdateLevelTime;
	}

	private void OnLevelTimerStopped()
	{
		levelTimeUpdater = GlobalEventManager.VoidIdle;
	}
	
    private void UpdateLevelTime()
	{
		levelTimer += Time.deltaTime;
		int currentLevelTime = (int)levelTimer;
		// The stored level time is the whole seconds: 12.4 is stored as 12.
		PersistantData.Data.current.levelTime = currentLevelTime;

		// Fires whenever the timer has a fractional part, which is nearly every frame, passing the
		// unrounded value; only an exact whole number skips it.
		if (levelTimer > currentLevelTime)
		{
			GlobalEventManager.Events.levelTimeChanged(levelTimer);
		}
	}
    
    void SetupWeed()
    {
        // First ambient effects come 10 to 20 seconds in for scenery and 5 to 15 for mosquitoes.
        weedTimer = UnityEngine.Random.Range(10f, 20f);
        creepTimer = UnityEngine.Random.Range(5f, 15f);
    }
    
    void UpdateWeed()
    {
        // Both timers count down before the campaign check, so without a campaign level they just
        // keep decreasing.
        weedTimer -= Time.deltaTime;
        creepTimer -= Time.deltaTime;

        // A level played with no campaign level set, as Start allows, has no location scenery.
        if (Campaign.instance.currentLevel == null)
        {
            return;
        }

        // Mosquitoes appear only in SWAMP and re-arm for 5 to 15 seconds.
        if (creepTimer < 0 && Campaign.instance.currentLevel.mapLocationID == "SWAMP")
        {
            creepTimer = UnityEngine.Random.Range(5f, 15f);
            GameObject gob = ResourceManager.get_resource("prefabs/effects/mosquitos/muchos_mosquitos", ResType.prefab) as GameObject;
            if (gob != null)
            {
                gob = GameObject.Instantiate(gob);
            }
        }

        if (weedTimer < 0)
        {
            weedTimer = UnityEngine.Random.Range(10f, 20f);
            if (Campaign.instance.currentLevel.mapLocationID == "SWAMP")
            {
                // The integer Range excludes 4, so i starts at 1, 2 or 3 and counts down. Starting
                // at 3 loads leaf3, leaf2 and leaf1, three prefabs in all. Missing prefabs are
                // skipped.
                for (int i = UnityEngine.Random.Range(1, 4); i > 0; i--)
                {
                    GameObject gob = ResourceManager.get_resource("prefabs/effects/leaves/leaf" + i, ResType.prefab) as GameObject;
                    if (gob != null)
                    {
                        gob = GameObject.Instantiate(gob);
                    }
                }
            }
            else if (Campaign.instance.currentLevel.mapLocationID == "TRAIN1" || Campaign.instance.currentLevel.mapLocationID == "SALOON")
            {
                for (int i = UnityEngine.Random.Range(1, 4); i > 0; i--)
                {
                    GameObject gob = ResourceManager.get_resource("prefabs/effects/cards/card" + i, ResType.prefab) as GameObject;
                    if (gob != null)
                    {
                        gob = GameObject.Instantiate(gob);
                    }
                }
            }
            else if (Campaign.instance.currentLevel.mapLocationID == "TRAIN2" || Campaign.instance.currentLevel.mapLocationID == "SALOON")
            {
                // The same one to three countdown as the cards, using the cash prefabs.
                for (int i = UnityEngine.Random.Range(1, 4); i > 0; i--)
                {
                    GameObject gob = ResourceManager.get_resource("prefabs/effects/cash/cash" + i, ResType.prefab) as GameObject;
                    if (gob != null)
                    {
                        gob = GameObject.Instantiate(gob);
                    }
                }
            }
            else if (Campaign.instance.currentLevel.mapLocationID == "ICE")
            {
                // Replaces the 10 to 20 second reset made above, so snow returns every 5 to 15
                // seconds.
                weedTimer = UnityEngine.Random.Range(5f, 15f);
                GameObject snow = ResourceManager.get_resource("prefabs/effects/snow/snow", ResType.prefab) as GameObject;
                if (snow != null)
                {
                    snow = GameObject.Instantiate(snow);
                }
            }
            else if (Campaign.instance.currentLevel.mapLocationID == "PARIS")
            {
                // PARIS uses the same snow prefab but re-arms every 1 to 4 seconds.
                weedTimer = UnityEngine.Random.Range(1f, 4f);
                GameObject snow = ResourceManager.get_resource("prefabs/effects/snow/snow", ResType.prefab) as GameObject;
                if (snow != null)
                {
                    snow = GameObject.Instantiate(snow);
                }
            }
            else
            {
                // Any other location gets a single tumbleweed per timer cycle.
                GameObject gob = ResourceManager.get_resource("prefabs/effects/thumbleweed/thumbleweed", ResType.prefab) as GameObject;
                if (gob != null)
                {
                    gob = GameObject.Instantiate(gob);
                }
            }
        }
    }


    private void InitializeStreakManager()
    {
        // Optional component: when it is absent, both initialization and the FixedUpdate tick are
        // skipped.
        _streakManager = GetComponent<StreakManager>();
        if (_streakManager != null)
            _streakManager.Initialize();
    }

    private void init_cloners()
    {
        UnityEngine.Object [] cloners = FindObjectsOfType( typeof( ParallaxCloner ) );
        foreach( ParallaxCloner cloner in cloners )
        {
            // Props fill from -propsMargin to length + propsMargin; a length of 1000 with a margin
            // of 50 spans -50 to 1050.
            cloner.clone( -Definitions.game.propsMargin, levelDescriptor.length + Definitions.game.propsMargin );
        }
    }

    /// <summary>
    /// The descriptor is stored first, because setup_from_definition reads it.
    /// </summary>
    public void accept_definition(LevelDescriptor def)
    {
        levelDescriptor = def;
        setup_from_definition();
    }

    void setup_from_definition()
    {
        if (levelDescriptor != null)
        {
            // Walks each unit name in each spawner and requests that enemy's prefab, so it is
            // fetched ahead of spawning.
            int i = 0;
            int unitSpanwerDescriptorsCount = levelDescriptor.unitSpawnerDescriptors.Count;
            for (i = 0; i < unitSpanwerDescriptorsCount; ++i)
            {
                UnitSpawnerDescriptor descriptor = levelDescriptor.unitSpawnerDescriptors[i];

                int unitsInWaveCount = descriptor.unitsInWave.Count;
                for (int j = 0; j < unitsInWaveCount; ++j)
                {
                    string unitName = descriptor.unitsInWave[j];

                    if (unitName.Length == 0)
                    {
                        // An empty unit name only logs a warning and is skipped.
                        Debug.LogWarning("ERROR: unit in spawner: " + descriptor.id + " has no name");
                    }
                    else
                    {
                        // Only the request matters here; the returned object is not kept.
                        ResourceManager.get_resource(Definitions.enemy(unitName).prefab_id);
                    }
                }
            }
        }
    }

    void tick_spawn_points()
    {
        // Checks the static current, not this instance, for the finished flag.
        if (this.disable_spawns || current.isFinshed)
            return;

        foreach (SpawnPoint point in spawn_points)
            point.tick(Time.fixedDeltaTime);
    }


    void CreateUnitSpawners(LevelDescriptor levelDescriptor)
    {
        // Child spawn points placed in the scene come first, and the list is rebuilt on every
        // call.
        SpawnPoint[] points = gameObject.GetComponentsInChildren<SpawnPoint>();
        spawn_points = new List<SpawnPoint>();
        spawn_points.AddRange(points);

        int unitSpanwerDescriptorsCount = levelDescriptor.unitSpawnerDescriptors.Count;
        for (int i = 0; i < unitSpanwerDescriptorsCount; ++i)
        {
            UnitSpawnerDescriptor descriptor = levelDescriptor.unitSpawnerDescriptors[i];

            float x = descriptor.position.x;

            GameObject go = new GameObject("SpawnPoint:" + descriptor.id);
            SpawnPoint point = go.AddComponent<SpawnPoint>();
            point.id = "(autogenerated)";
            point.unitSpawnerDescriptor = descriptor;

            // Each generated point is placed at its descriptor's x through AddToTray.
            go.AddToTray(x);

            spawn_points.Add(point);
        }

        // init runs only after the list is complete, so scene-placed and generated points are
        // initialized the same way.
        foreach (SpawnPoint point in spawn_points)
            point.init();
    }

    void process_stragglers()
    {
        // A zero despawn distance turns straggler checks off even when the interval is set; a
        // negative one despawns every straggler (GameDefinitions.despawnDistance).
        if (Definitions.game.despawnDistance == 0)
            return;

        // Only enemies under this Level's hierarchy are checked; each one decides its own despawn.
        Enemy[] actives = gameObject.GetComponentsInChildren<Enemy>();
        foreach (Enemy q in actives)
            q.calc_despawn();
    }

    private void FixedUpdate()
    {
        if (Input.GetKeyDown(KeyCode.P))
        {
            Utility.CaptureScreenshot();
        }


        if (paused)
        {
            return;
        }

        // Advances only when not paused, in fixed steps.
        timestamp += Time.fixedDeltaTime;

        tick_spawn_points();

		if (_streakManager != null)
            _streakManager.Tick(Time.fixedDeltaTime);
    }

    void CreateLevelDelimiters(LevelDescriptor levelDescriptor)
    {
        // The delimiter colliders start disabled; only their positions are set here.
        left_delimiter.GetComponent<Collider>().enabled = false;
        right_delimiter.GetComponent<Collider>().enabled = false;

        left_delimiter.transform.SetPositionX(-10);
        // With a length of 1000, the right delimiter sits at 955 and its signpost at 950.
        right_delimiter.transform.SetPositionX(levelDescriptor.length - 45f);
        left_signpost.transform.SetPositionX(-10f); // just for show
        right_signpost.transform.SetPositionX(levelDescriptor.length - 50f);
    }

    void init_player()
    {
		PlayerController player_controller = PlayerController.Player;
    }

    void CreateTriggers(LevelDescriptor levelDescriptor)
    {
        // Each descriptor becomes a trigger sphere with radius 2 on the trigger layer, at the
        // descriptor's x and at Trigger.ALTITUDE.
        var triggerDescriptorsCount = levelDescriptor.triggerDescriptors.Count;
        for (int i = 0; i < triggerDescriptorsCount; ++i)
        {
            TriggerDescriptor descriptor = levelDescriptor.triggerDescriptors[i];

            var go = new GameObject("Generated Trigger");

            SphereCollider collider = go.AddComponent<SphereCollider>();
            Trigger trigger = go.AddComponent<Trigger>();

            trigger.triggerDescriptor = descriptor;

            collider.radius = 2;
            collider.isTrigger = true;

            go.layer = Trigger.LAYER_ID;
            go.AddToTray(descriptor.position.x, Trigger.ALTITUDE);
        }
    }

    void CreateRequiredTriggers(LevelDescriptor levelDescriptor)
    {
        {
            var go = new GameObject("Finalize trigger");

            SphereCollider collider = go.AddComponent<SphereCollider>();
            Trigger trigger = go.AddComponent<Trigger>();

            TriggerDescriptor descriptor = new TriggerDescriptor();
            descriptor.type = TriggerDescriptor.Type.FINALIZE_LEVEL;
            descriptor.stayAliveNearBoss = true;

            // With a length of 1000 this sits at 947, three units before the victory trigger at
            // 950.
            var position = levelDescriptor.length - 53f;

            collider.radius = 5;
            collider.isTrigger = true;
            trigger.triggerDescriptor = descriptor;

            go.layer = Trigger.LAYER_ID;
            go.AddToTray(position, Trigger.ALTITUDE);
        }

        {
            var go = new GameObject("End trigger : Start Victory");

            SphereCollider collider = go.AddComponent<SphereCollider>();
            Trigger trigger = go.AddComponent<Trigger>();

            TriggerDescriptor descriptor = new TriggerDescriptor();
            descriptor.type = TriggerDescriptor.Type.START_VICTORY;
            descriptor.stayAliveNearBoss = true;

            var position = levelDescriptor.length - 50f;

            collider.radius = 5;
            collider.isTrigger = true;
            trigger.triggerDescriptor = descriptor;

            go.layer = Trigger.LAYER_ID;
            go.AddToTray(position, Trigger.ALTITUDE);
        }
    }

    public Enemy [] list_active_enemies
    {
        get
        {        
            // Scans the whole scene, not just this Level's children, and builds a new array on
            // every read.
            UnityEngine.Object[] enemies = UnityEngine.Object.FindObjectsOfType(typeof(Enemy));
            List<Enemy> result = new List<Enemy>();
            foreach (Enemy enemy in enemies)
            {
                bool alive = true;
                if (enemy.died)
                    alive = false;
                // Allies are excluded even while alive.
                if (enemy.definition.is_ally)
                    alive = false;

                if (alive)
                    result.Add(enemy);
            }
            return result.ToArray();
        }
    }

    public void cashin_reward(StreakReward reward)
    {
        // A zero gold reward changes nothing.
        if (reward.gold != 0)
        {
            PersistantData.Data.current.EarnGold(reward.gold);
        }
    }

    const int TRAY_Z_SLOTS = 12;
    const float TRAY_Z_OFFSET = 10f;

    int current_tray_zedd = 0;

    /// <summary>
    /// The counter increments before use, so the first instance gets slot 1 (z 10) and the eleventh
    /// gets slot 11 (z 110). The twelfth wraps to slot 0 (z 0). Depths cycle through 0 to 110 in
    /// steps of 10.
    /// </summary>
    public GameObject instantiate_to_tray(GameObject source, float tray_x, float tray_altitude = 0)
    {
        current_tray_zedd++;
        if (current_tray_zedd >= TRAY_Z_SLOTS)
            current_tray_zedd = 0;

        GameObject instance = GameObject.Instantiate(source);
        instance.AddToTray(tray_x, tray_altitude, (float)current_tray_zedd * TRAY_Z_OFFSET);

        return instance;
    }

    /// <summary>
    /// Static default of 70, overwritten by each level's Start.
    /// </summary>
    public static int max_danger_level = 70;
    int _dl;
    public int danger_level
    {
        get { return _dl; }
        set { _dl = value; }
    }

    public void disable_enemies()
    {
        // Only living children of this Level are despawned; scene enemies outside it are
        // untouched.
        Enemy[] enemies = gameObject.GetComponentsInChildren<Enemy>();
        foreach (Enemy e in enemies)
        {
            if (!e.died)
            {
                e.despawn();
            }
        }
    }

    public void check_level_time()
    {
        // Stores whole seconds, the same truncation UpdateLevelTime uses.
        PersistantData.Data.current.levelTime = (int)levelTimer;
    }

    void CreateBackground(LevelDescriptor descriptor)
    {
        // An empty background name builds no background at all.
        if (descriptor.backgroundName == string.Empty)
            return;

        GameObject background = new GameObject("Background");
        background.transform.position = Vector3.zero;

        // A length of 1000 with a segment width of 200 gives 1000/200 + 4 = 9. The loop adds 2
        // more, so each plan gets 11 segments, starting at x = -200 and stepping by 200.
        int segmentsCount = (int)(descriptor.length / ResourceMapper.backgroundSegmentWidth) + 4;
        Dictionary<int, List<string>> plans = ResourceMapper.backgrounds[descriptor.backgroundName];

        float x = 0f;
        foreach (KeyValuePair<int, List<string>> plan in plans)
        {
            // Reset for every plan, so all plans start at the same x.
            x = -ResourceMapper.backgroundSegmentWidth;

            GameObject planObject = new GameObject("plan_" + plan.Key.ToString());
            planObject.transform.parent = background.transform;
            // Each plan's depth and parallax amount come from ResourceMapper tables keyed by the
            // plan's integer key.
            planObject.transform.localPosition = new Vector3(0f, 0f, ResourceMapper.backgroundPlansZ[plan.Key]);

            Parallax parallax = planObject.AddComponent<Parallax>();
            parallax.parallax_amount = ResourceMapper.backgroundParalaxes[plan.Key];

            // one extra segment before the level start and one after the last
            for (int i = 0; i < segmentsCount + 2; ++i)
            {
                GameObject segment = ResourceMapper.GetRandomAssetFromList(plan.Value);
                segment.transform.parent = planObject.transform;
                segment.transform.localPosition = new Vector3(x, 0f, 0f);
                x += ResourceMapper.backgroundSegmentWidth;
            }
        }
    }
}
