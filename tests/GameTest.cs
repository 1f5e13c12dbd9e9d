using System.Reflection;
using UnityEngine;
using UnityEngine.SceneManagement;
using Xunit;

/// <summary>
/// Base of the job tests: a clean engine (EngineLoop.Reset), a fresh profile folder, the start's
/// scene table, and the Transitioner's static transit state cleared. Boot() starts the first scene
/// and steps until the map screen is up. ScenesLoaded lists the scenes loaded since the constructor.
/// </summary>
public abstract class GameTest : IDisposable
{
	protected readonly string PersistentPath;
	protected readonly List<string> ScenesLoaded = new List<string>();

	protected GameTest()
	{
		EngineLoop.Reset();
		PersistentPath = Path.Combine(Path.GetTempPath(), "gametest_" + Guid.NewGuid().ToString("N"));
		Application.persistentDataPath = PersistentPath;
		Scenes.Register();
		ResetTransitioner();
		SceneManager.sceneLoaded += OnSceneLoaded;
	}

	public virtual void Dispose()
	{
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

	/// <summary>Loads the first scene and steps until "campaign_screen" is loaded, then a few frames more.</summary>
	protected void Boot(int maxFrames = 300)
	{
		Application.LoadLevel(Scenes.First);
		StepUntil(() => EngineLoop.LoadedScene == Scenes.FirstScreen, maxFrames);
		EngineLoop.Step(5);
	}

	/// <summary>Boots, runs beforeLoad (profile set up on the map), starts the level item as the map does
	/// (Campaign.LoadLevel) and steps until the level has started.</summary>
	protected void LoadLevel(string levelId, Action beforeLoad = null)
	{
		Boot();
		beforeLoad?.Invoke();
		Campaign.LoadLevel(Campaign.instance.levels.Find(l => l.levelID == levelId));
		StepUntil(() => Level.current != null && Level.current.initialized);
		EngineLoop.Step(2);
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
