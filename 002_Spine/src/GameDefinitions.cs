/*
 * Holds global gameplay tuning values as one JSON-serializable object, plus static helpers for the
 * ads flag. These values cover player health and speed, spawn and despawn distances, kick and
 * revive damage, prices and default volumes. Create loads them from a persistent gd.txt, else from
 * the bundled gamedefs resource, else from the initializers, and SaveJSON writes them back as
 * JSON.
 */
using UnityEngine;
using System.IO;

[System.Serializable]
public class GameDefinitions
{

	public int 		janeHealth 					= 1;
	public float 	janeSpeed 					= 1.0f;
	public int 		spawnDistance 				= 5;
	public int 		spawnDistance16x9 			= 10;
	public float 	despawnInterval 			= 1.0f;
	// if <0 - always do despawn, distance = -x where x is the despawn distance from Jane
	public int 		despawnDistance 			= -1;
	public int 		ingameSaveInterval 			= -1;
	public int 		propsMargin 				= 30;						// *bug 883*
	public int 		screenWidthInGameUnits		= 58;						// screen half width
	public float 	kickCooldown 				= 0.3f;

	public int 		kickDamage 					= 10;
	public int 		kickKnockback 				= 35;
	public int 		shakeDamage					= 1000;
	public int		reviveDamage				= 100;
	public int 		reviveKnocback 				= 70;

	public float	iphoneDangerLevelFactor		= 0.58f;
	public float	iphone4DangerLevelFactor 	= 0.50f;

	public int 		maxDangerLevelOverride		= 10000;

	public int 		revivePrice			= 10;
	public int 		maxReviveCount		= 3;

	public string	defaultCostumeName			= "Jane";

	public int defaultSoundVolume				= 900;
	public int defalutMusicVolume				= 600;

	// tier
	public int goldPerDifficultyLevel			= 10000;


	/// <summary>
	/// Private so that other code gets instances through Create.
	/// </summary>
	private GameDefinitions(){}		// can't create normally

	public static GameDefinitions Create()
	{
		GameDefinitions gameDefinitions = null;

		string json = System.String.Empty;
		var fullPath = Application.persistentDataPath + "/gd.txt";

		// A gd.txt in the persistent data folder takes precedence over the bundled resource.
		if (File.Exists(fullPath))
		{
			using (FileStream stream = new FileStream(fullPath, FileMode.Open)) {
				using (StreamReader reader = new StreamReader (stream)) {
					json = reader.ReadToEnd ();
				}
			}

			gameDefinitions = JsonUtility.FromJson<GameDefinitions> (json);
		}
		else
		{
			TextAsset textAsset = Resources.Load ("gamedefs") as TextAsset;

			// With neither file nor resource present, the initializer values above are used
			// unchanged.
			if (textAsset != null)
				gameDefinitions = JsonUtility.FromJson<GameDefinitions> (textAsset.text);
			else
				gameDefinitions = new GameDefinitions ();
		}

		return gameDefinitions;
	}

	// Old-generation name of the hard mode's price: the cost of the "unlock_hard_mode" shop item.
	public int hard_mode_price { get { return Definitions.shop.idToItem["unlock_hard_mode"].cost; } }

	public static void ResetGame() {
		
	}

	public static void RemoveAds() {
		PersistantData.Data.ads = 256;
		PlayerPrefs.SetInt("market", 256);
	}

	public static bool AdsAllowed() {
		// Ads are off only when both stores hold the value RemoveAds writes. A missing PlayerPrefs
		// key reads as 0, so this check fails until RemoveAds has run.
		if (PersistantData.Data.ads == 256 && PlayerPrefs.GetInt("market") == 256) {
			return false;
		}
		// Owning any of these three costume items also disables ads. RemoveAds persists that, so
		// later calls return at the first check.
		if (PersistantData.Data.shop["velvenia.costume1"] != 0 ||
			PersistantData.Data.shop["velvenia.costume2"] != 0 ||
			PersistantData.Data.shop["velvenia.costume3"] != 0) {
			RemoveAds();
			return false;
		}
		return true;
	}

	public void SaveJSON()
	{
		string json = JsonUtility.ToJson(this);

		// The file name matches the gamedefs resource that Create loads.
		using (FileStream stream = new FileStream("Assets/Resources/gamedefs.json", FileMode.Create)) {
			using (StreamWriter writer = new StreamWriter (stream)) {
				writer.Write (json);
			}
		}
	}

}
