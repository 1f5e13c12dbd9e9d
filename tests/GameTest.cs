using System.Reflection;
using UnityEngine;
using UnityEngine.SceneManagement;
using Xunit;

/// <summary>
/// Base of the job tests: a clean engine (EngineLoop.Reset), a fresh profile folder, the start's
/// scene table, and the game's statics as a new start of the program has them (ResetStatics).
/// Boot() starts the loader (the scene the splash opens) and steps until the map screen is up.
/// ScenesLoaded lists the scenes loaded since the constructor, LoggedMessages the messages logged.
/// </summary>
public abstract class GameTest : IDisposable
{
	protected readonly string PersistentPath;
	protected readonly List<string> ScenesLoaded = new List<string>();
	/// <summary>Every message logged since the constructor; an exception as "EXCEPTION " + message + stack trace.</summary>
	protected readonly List<string> LoggedMessages = new List<string>();

	protected GameTest()
	{
		EngineLoop.Reset();
		PersistentPath = Path.Combine(Path.GetTempPath(), "gametest_" + Guid.NewGuid().ToString("N"));
		Application.persistentDataPath = PersistentPath;
		Scenes.Register();
		ResetStatics();
		SceneManager.sceneLoaded += OnSceneLoaded;
		Application.logMessageReceived += OnLogMessage;
	}

	public virtual void Dispose()
	{
		Application.logMessageReceived -= OnLogMessage;
		SceneManager.sceneLoaded -= OnSceneLoaded;
		EngineLoop.Reset();
		ResetTransitioner();
		if (Directory.Exists(PersistentPath))
		{
			Directory.Delete(PersistentPath, true);
		}
	}

	void OnSceneLoaded(Scene scene, LoadSceneMode mode)
	{
		ScenesLoaded.Add(scene.name);
	}

	void OnLogMessage(string condition, string stackTrace, LogType type)
	{
		LoggedMessages.Add(type == LogType.Exception ? "EXCEPTION " + condition + stackTrace : condition);
	}

	/// <summary>The exceptions among LoggedMessages.</summary>
	protected IEnumerable<string> LoggedExceptions
	{
		get { return LoggedMessages.Where(message => message.StartsWith("EXCEPTION ")); }
	}

	/// <summary>Loads the loader and steps until "campaign_screen" is loaded, then a few frames more.</summary>
	protected void Boot(int maxFrames = 300)
	{
		Application.LoadLevel(Scenes.Loader);
		StepUntil(() => EngineLoop.LoadedScene == Scenes.FirstScreen, maxFrames);
		EngineLoop.Step(5);
	}

	/// <summary>Back to the map the way the game goes there (Transitioner.load_campaign_screen, through "transit"), a few frames on.</summary>
	protected static void ReloadMap()
	{
		Transitioner.load_campaign_screen();
		StepUntil(() => EngineLoop.LoadedScene == "transit");
		StepUntil(() => EngineLoop.LoadedScene == Scenes.FirstScreen);
		EngineLoop.Step(5);
	}

	/// <summary>Boots, runs beforeLoad (profile set up on the map), then StartLevelFromMap.</summary>
	protected void LoadLevel(string levelId, Action beforeLoad = null, bool holdBackSpawns = false)
	{
		Boot();
		beforeLoad?.Invoke();
		StartLevelFromMap(levelId, holdBackSpawns);
	}

	/// <summary>From the map, starts the level item as the map does (Campaign.LoadLevel) and steps until
	/// the level has started; holdBackSpawns keeps the level's own waves back from its first frames.</summary>
	protected static void StartLevelFromMap(string levelId, bool holdBackSpawns = false)
	{
		Campaign.LoadLevel(Campaign.instance.levels.Find(l => l.levelID == levelId));
		StepUntil(() => Level.current != null && Level.current.initialized);
		if (holdBackSpawns)
		{
			Level.current.disable_spawns = true;
		}
		EngineLoop.Step(2);
	}

	/// <summary>Closes the start story, if any, and the Start objective screen, as the player's taps do.</summary>
	protected static void StartPlay()
	{
		StoryReader reader = HUDController.HUD.storyReader;
		if (reader.gameObject.activeInHierarchy)
		{
			reader.buttonSkip.onClick.Invoke();
		}
		HUDController.HUD.objectiveScreen.maskTrigger.OnPointerDown(null);
		EngineLoop.Step(2);
	}

	/// <summary>Every tutorial step marked seen in the profile, so no hint stops the play.</summary>
	protected static void MarkTutorialsSeen()
	{
		PersistantData.Data.tutorialSteps = (TutorialStep)~0;
	}

	/// <summary>The power owned as the shop's unlock leaves it (level 0), and equipped (a new profile owns none).</summary>
	protected static void OwnPower(string id)
	{
		PersistantData.Data.powers[id].unlocked = true;
		PersistantData.Data.powers[id].level = 0;
		PersistantData.Data.AddPowerId(id);
	}

	/// <summary>The scene's dialog service (dialogs, rewards, promotions, Jane's hints).</summary>
	protected static DialogService Dialogs
	{
		get { return GameObject.Find("DialogService").GetComponent<DialogService>(); }
	}

	/// <summary>The hint Jane shows on the first map at the first run, closed as the player's tap does.</summary>
	protected static void CloseFirstMapHint()
	{
		Dialogs.janeDialogView.buttonConfirm.onClick.Invoke();
	}

	/// <summary>As SpawnPoint.spawn_single does: the definition's prefab on the level's tray at x, then the definition.</summary>
	protected static Enemy Spawn(string enemyId, float x)
	{
		EnemyDefinition definition = Definitions.enemy(enemyId);
		GameObject spawned = Level.current.instantiate_to_tray(ResourceManager.get_resource(definition.prefab_id, ResType.prefab) as GameObject, x, 0);
		Enemy enemy = spawned.GetComponentInChildren<Enemy>();
		enemy.inherit_definition(definition);
		return enemy;
	}

	/// <summary>Steps frames until the condition holds; fails the test after maxFrames.</summary>
	protected static void StepUntil(Func<bool> condition, int maxFrames = 300)
	{
		for (int i = 0; i < maxFrames; i++)
		{
			if (condition())
			{
				return;
			}
			EngineLoop.Step();
		}
		Assert.True(condition(), "condition not reached within " + maxFrames + " frames (scene: " + EngineLoop.LoadedScene + ")");
	}

	/// <summary>Transitioner.transit_in_progress (internal to the game).</summary>
	protected static bool TransitInProgress
	{
		get { return (bool)typeof(Transitioner).GetProperty("transit_in_progress", BindingFlags.Static | BindingFlags.NonPublic).GetValue(null); }
	}

	/// <summary>
	/// The statics a new start of the program has clean: the definitions (the shop catalogue keeps what
	/// was bought in its lists) load afresh; the static event lists are empty and the achievements and
	/// tutorial managers not yet made, so no listener is left from an earlier test's level; the settings
	/// store not yet read; and the Transitioner with no transit and an empty load log.
	/// </summary>
	protected static void ResetStatics()
	{
		const BindingFlags flags = BindingFlags.Static | BindingFlags.NonPublic | BindingFlags.Public;
		typeof(Definitions).GetField("_inited", flags).SetValue(null, false);
		typeof(EventManager).GetField("init", flags).SetValue(null, false);
		typeof(AchievementsManager).GetField("_instance", flags).SetValue(null, null);
		typeof(TutorialManager).GetField("instance", flags).SetValue(null, null);
		Persistence.varsLoaded = false;
		ResetTransitioner();
	}

	/// <summary>The Transitioner keeps its transit flag and load log in statics; a test starts with none.</summary>
	static void ResetTransitioner()
	{
		const BindingFlags flags = BindingFlags.Static | BindingFlags.NonPublic | BindingFlags.Public;
		typeof(Transitioner).GetProperty("transit_in_progress", flags).SetValue(null, false);
		((Stack<string>)typeof(Transitioner).GetField("load_log", flags).GetValue(null)).Clear();
		typeof(Transitioner).GetField("transit_target", flags).SetValue(null, null);
		typeof(Transitioner).GetField("_call_when_loaded", flags).SetValue(null, null);
		Level.do_restart = false;
	}
}
