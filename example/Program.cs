/*
 * Boots the game without a real engine. It points persistent data at a "persistent" folder under
 * the working directory, registers the scene builders, loads the first scene, then steps the
 * engine loop until the campaign screen is loaded, failing with exit code 1 after 900 frames.
 * After ten more frames it prints the definition counts and the profile's fields and returns 0.
 */
using System;
using System.IO;
using UnityEngine;
using UnityEngine.SceneManagement;

// The start: plays Unity's part for the game (scene table and frame loop).
public static class Program
{
	const int MaxFrames = 900;

	public static int Main(string[] args)
	{
		// Set before any scene loads, so all code reading persistentDataPath during boot sees this
		// folder.
		Application.persistentDataPath = Path.Combine(Directory.GetCurrentDirectory(), "persistent");
		Scenes.Register();
		// Subscribed before the first load, so that scene's load is printed as well.
		SceneManager.sceneLoaded += (scene, mode) => Console.WriteLine("[start] scene loaded: " + scene.name + " (frame " + Time.frameCount + ")");
		Application.LoadLevel(Scenes.First);

		int frame = 0;
		while (EngineLoop.LoadedScene != Scenes.FirstScreen)
		{
			// The check uses the value before the increment, so frames 0 to 899 each step once and
			// the 901st pass fails.
			if (frame++ >= MaxFrames)
			{
				Console.Error.WriteLine("[start] the map screen did not open within " + MaxFrames + " frames (scene: '" + EngineLoop.LoadedScene + "').");
				return 1;
			}
			EngineLoop.Step();
		}
		// A few frames more: the map's Start and its first coroutines run.
		EngineLoop.Step(10);
		Console.WriteLine("[start] definitions loaded: " + Definitions.all_weapons.Count + " weapons, " + Definitions.all_enemies.Count + " enemies, "
			+ Definitions.all_bullets.Count + " bullets, " + Definitions.shop.items.Count + " shop items, " + Definitions.allLevels.Count + " levels");
		PersistantData profile = PersistantData.Data;
		Console.WriteLine("[start] map screen is up; profile loaded: location " + profile.selectedLocation + ", mode " + profile.gameMode + ", gold " + profile.gold + ", gems " + profile.gems
			+ "; profile in " + Application.persistentDataPath);
		return 0;
	}
}
