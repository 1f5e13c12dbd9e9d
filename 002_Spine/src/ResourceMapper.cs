/*
 * Holds static lookup tables that turn game names into resource paths and values: location names,
 * depth and parallax factors per plan index, background piece paths by location and plan, prefab
 * paths, enemy names and costume-to-outfit names. GetRandomAssetFromList draws one path from a
 * list, avoiding the index drawn on the previous call, and resolves it through GetAsset, which
 * reads the allAssets cache or makes a bare descriptor. GetCostumeSkin maps a costume id to an
 * outfit name and swaps the default costume for a location variant based on PersistantData. All
 * state is static and shared by every caller.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using Random = UnityEngine.Random;


public class ResourceMapper {

	public static float backgroundSegmentWidth = 40.9f;
	public static float backgroundFirstPlanZ = 10;
	public static float playerY = 1;
	/// <summary>
	/// Static field initializers run in textual order, so backgroundFirstPlanZ is already 10 here
	/// and playerZ starts at 13; placed above backgroundFirstPlanZ it would start at 3. Later
	/// changes to backgroundFirstPlanZ do not update playerZ.
	/// </summary>
	public static float playerZ = ResourceMapper.backgroundFirstPlanZ + 3;
	/// <summary>
	/// Same text as the first entry of locationNames; string equality compares by value, so either
	/// one tests for no location.
	/// </summary>
	public static string locationNone = "NONE";
	public static string levelAny = "ANY";
	/// <summary>
	/// GetCostumeSkin compares PersistantData.Data.selectedLocation against two of these, "ICE" and
	/// "SWAMP", with case-sensitive equality.
	/// </summary>
	public static string[] locationNames = new string[] { "NONE", "GRAVEYARD", "TRAIN1", "SWAMP", "TRAIN2", "ICE", "SALOON", "PARIS", "MOSCOW" };

	/// <summary>
	/// Depth per plan index. Its keys match backgroundParalaxes one to one, and every plan index
	/// used in backgrounds (0 to 3) appears in both tables.
	/// </summary>
	public static Dictionary<int, float> backgroundPlansZ = new Dictionary<int, float>
	{
		{0, -12},
		{1, -10},
		{2, 231},
		{3, 233},
		{4, 236},
		{10, -10}
	};

	/// <summary>
	/// Factor per plan index, falling as depth grows: plan 0 at z -12 has 1.4, plan 4 at z 236 has
	/// 0.02, and plan 10 shares plan 1's z of -10 but has 1 instead of 1.2.
	/// </summary>
	public static Dictionary<int, float> backgroundParalaxes = new Dictionary<int, float>
	{
		{0, 1.4f},
		{1, 1.2f},
		{2, 1f},
		{3, .4f},
		{4, .02f},
		{10, 1}
	};


	/// <summary>
	/// Location key, then plan index, then the candidate paths for that plan. Location keys are
	/// lower case and differ from locationNames ("snow", "train_cheap", "dead_town"). Plans differ
	/// per location: only swamp has plan 0, and saloon has no plan 3. A path may appear twice in a
	/// list, as in swamp plan 0, and then holds two indices in a random draw; a one-path list
	/// always yields that path.
	/// </summary>
	public static Dictionary<string, Dictionary<int, List<string>>> backgrounds = new Dictionary<string, Dictionary<int, List<string>>> {
		{
			"graveyard", new Dictionary<int, List<string>> {
				{ 1, new List<string> {
						"backgrounds/graveyard/graveyard_plan_1_part_1",
						"backgrounds/graveyard/graveyard_plan_1_part_2"
					}
				},
				{ 2, new List<string> {
						"backgrounds/graveyard/graveyard_plan_2_part_1",
						"backgrounds/graveyard/graveyard_plan_2_part_2",
						"backgrounds/graveyard/graveyard_plan_2_part_3",
						"backgrounds/graveyard/graveyard_plan_2_part_4",
						"backgrounds/graveyard/graveyard_plan_2_part_5",
					}
				},
				{ 3, new List<string> {
						"backgrounds/graveyard/graveyard_plan_3_part_1",
						"backgrounds/graveyard/graveyard_plan_3_part_2"
					}
				},
			}
		},
		{
			"snow", new Dictionary<int, List<string>> {
				{ 1, new List<string> {
						"backgrounds/snow/snow_plan_1_part_3"
					}
				},
				{ 2, new List<string> {
						"backgrounds/snow/snow_plan_2_part_1",
						"backgrounds/snow/snow_plan_2_part_2",
						"backgrounds/snow/snow_plan_2_part_3",
						"backgrounds/snow/snow_plan_2_part_4",
						"backgrounds/snow/snow_plan_2_part_5",
						"backgrounds/snow/snow_plan_2_part_6",
						"backgrounds/snow/snow_plan_2_part_7"
					}
				},
				{ 3, new List<string> {
						"backgrounds/snow/snow_plan_3_part_1"
					}
				},
			}
		},
		{
			"swamp", new Dictionary<int, List<string>> {
				{ 0, new List<string> {
						"backgrounds/swamp/swamp_plan_1_part_1",
						"backgrounds/swamp/swamp_plan_1_part_2",
						"backgrounds/swamp/swamp_plan_1_part_4",
						"backgrounds/swamp/swamp_plan_1_part_5",
						"backgrounds/swamp/swamp_plan_1_part_6",
						"backgrounds/swamp/swamp_plan_1_part_7",
						"backgrounds/swamp/swamp_plan_1_part_4",
						"backgrounds/swamp/swamp_plan_1_part_7",
					}
				},
				{ 1, new List<string> {
						"backgrounds/swamp/swamp_plan_1_part_3"
					}
				},
				{ 2, new List<string> {
						"backgrounds/swamp/swamp_plan_2_part_1",
						"backgrounds/swamp/swamp_plan_2_part_2",
						"backgrounds/swamp/swamp_plan_2_part_3",
						"backgrounds/swamp/swamp_plan_2_part_4",
						"backgrounds/swamp/swamp_plan_2_part_5",
						"backgrounds/swamp/swamp_plan_2_part_6",
						"backgrounds/swamp/swamp_plan_2_part_7"
					}
				},
				{ 3, new List<string> {
						"backgrounds/swamp/swamp_plan_3_part_1",
						"backgrounds/swamp/swamp_plan_3_part_2",
					}
				},
			}
		},
		{
			"train_cheap", new Dictionary<int, List<string>> {
				{ 1, new List<string> {
						"backgrounds/train_cheap/train_cheap_plan_1_part_1",
						"backgrounds/train_cheap/train_cheap_plan_1_part_2",
						"backgrounds/train_cheap/train_cheap_plan_1_part_3",
					}
				},
				{ 2, new List<string> {
						"backgrounds/train_cheap/train_cheap_plan_2_part_1",
						"backgrounds/train_cheap/train_cheap_plan_2_part_2",
						"backgrounds/train_cheap/train_cheap_plan_2_part_3",
						"backgrounds/train_cheap/train_cheap_plan_2_part_4",
					}
				},
				{ 3, new List<string> {
						"backgrounds/train_cheap/train_cheap_plan_3_part_1",
					}
				},
			}
		},
		{
			"train_expensive", new Dictionary<int, List<string>> {
				{ 1, new List<string> {
						"backgrounds/train_expensive/train_expensive_plan_1_part_1",
						"backgrounds/train_expensive/train_expensive_plan_1_part_2",
					}
				},
				{ 2, new List<string> {
						"backgrounds/train_expensive/train_expensive_plan_2_part_1",
						"backgrounds/train_expensive/train_expensive_plan_2_part_2",
						"backgrounds/train_expensive/train_expensive_plan_2_part_3",
						"backgrounds/train_expensive/train_expensive_plan_2_part_4",
					}
				},
				{ 3, new List<string> {
						"backgrounds/train_expensive/train_expensive_plan_3_part_1",
					}
				},
			}
		},
		{
			"paris", new Dictionary<int, List<string>> {
				{ 1, new List<string> {
						"backgrounds/paris/paris_plan_1_part_1",
						"backgrounds/paris/paris_plan_1_part_2",
					}
				},
				{ 2, new List<string> {
						"backgrounds/paris/paris_plan_2_part_1",
						"backgrounds/paris/paris_plan_2_part_2",
						"backgrounds/paris/paris_plan_2_part_3",
						"backgrounds/paris/paris_plan_2_part_4",
						"backgrounds/paris/paris_plan_2_part_5",
					}
				},
				{ 3, new List<string> {
						"backgrounds/paris/paris_plan_3_part_1",
						"backgrounds/paris/paris_plan_3_part_2",
						"backgrounds/paris/paris_plan_3_part_3",
						"backgrounds/paris/paris_plan_3_part_4",
						"backgrounds/paris/paris_plan_3_part_5",
					}
				},
			}
		},
		{
			"moscow", new Dictionary<int, List<string>> {
				{ 1, new List<string> {
						"backgrounds/moscow/moscow_plan_1_part_1",
						"backgrounds/moscow/moscow_plan_1_part_2",
					}
				},
				{ 2, new List<string> {
						"backgrounds/moscow/moscow_plan_2_part_1",
						"backgrounds/moscow/moscow_plan_2_part_2",
						"backgrounds/moscow/moscow_plan_2_part_3",
						"backgrounds/moscow/moscow_plan_2_part_4",
						"backgrounds/moscow/moscow_plan_2_part_5",
					}
				},
				{ 3, new List<string> {
						"backgrounds/moscow/moscow_plan_3_part_1",
						"backgrounds/moscow/moscow_plan_3_part_2",
						"backgrounds/moscow/moscow_plan_3_part_3",
						"backgrounds/moscow/moscow_plan_3_part_4",
					}
				},
			}
		},
		{
			"dead_town", new Dictionary<int, List<string>> {
				{ 1, new List<string> {
						"backgrounds/dead_town/dead_town_plan_1_part_1",
						"backgrounds/dead_town/dead_town_plan_1_part_2",
						"backgrounds/dead_town/dead_town_plan_1_part_3",
						"backgrounds/dead_town/dead_town_plan_1_part_4",
						"backgrounds/dead_town/dead_town_plan_1_part_5",
						"backgrounds/dead_town/dead_town_plan_1_part_6",
					}
				},
				{ 2, new List<string> {
						"backgrounds/dead_town/dead_town_plan_2_part_1",
						"backgrounds/dead_town/dead_town_plan_2_part_2",
						"backgrounds/dead_town/dead_town_plan_2_part_3",
						"backgrounds/dead_town/dead_town_plan_2_part_4",
						"backgrounds/dead_town/dead_town_plan_2_part_5",
					}
				},
				{ 3, new List<string> {
						"backgrounds/dead_town/dead_town_plan_3_part_1",
						"backgrounds/dead_town/dead_town_plan_3_part_2",
						"backgrounds/dead_town/dead_town_plan_3_part_3",
					}
				},
			}
		},
		{
			"saloon", new Dictionary<int, List<string>> {
				{ 1, new List<string> {
						"backgrounds/saloon/saloon_plan_1_part_1",
						"backgrounds/saloon/saloon_plan_1_part_2",
						"backgrounds/saloon/saloon_plan_1_part_3",
					}
				},
				{ 2, new List<string> {
						"backgrounds/saloon/saloon_plan_2_part_1",
						"backgrounds/saloon/saloon_plan_2_part_2",
						"backgrounds/saloon/saloon_plan_2_part_3",
						"backgrounds/saloon/saloon_plan_2_part_4",
						"backgrounds/saloon/saloon_plan_2_part_5",
					}
				},
			}
		},
	};


	/// <summary>
	/// Prefab paths, in the same slash-separated form as the background entries.
	/// </summary>
	public static string unitSpawner = "enemies/enemySpawner";
	public static string levelStartTrigger = "levels/LevelStartTrigger";
	public static string levelStartSign = "levels/start_sign";

	public static string player = "Player";
	public static string trigger = "trigger";

	/// <summary>
	/// Every key equals its value. Collection initializers call Add, so a repeated key in any
	/// dictionary here throws during static initialization, and the class then fails on first use
	/// with a TypeInitializationException.
	/// </summary>
	public static Dictionary<string, string> enemies = new Dictionary<string, string> {
		{"napoleon", "napoleon"}, 
		{"napoleon_2", "napoleon_2"}, 
		{"skeleton_ally", "skeleton_ally"}, 
		{"bat", "bat"}, 
		{"fat_vampire", "fat_vampire"}, 
		{"fat_vampire_hard", "fat_vampire_hard"}, 
		{"lincoln_boss", "lincoln_boss"}, 
		{"bartender", "bartender"}, 
		{"bat_hard", "bat_hard"}, 
		{"bigfoot_boss", "bigfoot_boss"}, 
		{"bigfoot_boss_hard", "bigfoot_boss_hard"}, 
		{"bigfoot_dark", "bigfoot_dark"}, 
		{"bigfoot_dark_hard", "bigfoot_dark_hard"}, 
		{"bigfoot_stomp_once", "bigfoot_stomp_once"}, 
		{"bigfoot_stomp_once_hard", "bigfoot_stomp_once_hard"}, 
		{"boombat", "boombat"}, 
		{"boombat_hard", "boombat_hard"}, 
		{"bruiser", "bruiser"}, 
		{"bruiser_armless", "bruiser_armless"}, 
		{"bruiser_armless_boss", "bruiser_armless_boss"}, 
		{"bruiser_armless_boss_hard", "bruiser_armless_boss_hard"}, 
		{"bruiser_armless_hard", "bruiser_armless_hard"}, 
		{"bruiser_boss", "bruiser_boss"}, 
		{"bruiser_boss_hard", "bruiser_boss_hard"}, 
		{"bruiser_hard", "bruiser_hard"}, 
		{"buffalo_bill", "buffalo_bill"}, 
		{"buffalo_bill_boss", "buffalo_bill_boss"}, 
		{"buffalo_bill_boss_hard", "buffalo_bill_boss_hard"}, 
		{"buffalo_bill_charger", "buffalo_bill_charger"}, 
		{"buffalo_bill_charger_hard", "buffalo_bill_charger_hard"}, 
		{"buffalo_bill_hard", "buffalo_bill_hard"}, 
		{"buffalo_crawler", "buffalo_crawler"}, 
		{"buffalo_crawler_boss", "buffalo_crawler_boss"}, 
		{"buffalo_crawler_boss_hard", "buffalo_crawler_boss_hard"}, 
		{"buffalo_crawler_hard", "buffalo_crawler_hard"}, 
		{"coyote", "coyote"}, 
		{"coyote_hard", "coyote_hard"}, 
		{"curse_orb", "curse_orb"}, 
		{"curse_orb_hard", "curse_orb_hard"}, 
		{"killer_bunny", "killer_bunny"}, 
		{"killer_bunny_hard", "killer_bunny_hard"}, 
		{"machinist", "machinist"}, 
		{"machinist_boss", "machinist_boss"}, 
		{"machinist_boss_hard", "machinist_boss_hard"}, 
		{"machinist_hard", "machinist_hard"}, 
		{"machinist_nude", "machinist_nude"}, 
		{"machinist_nude_boss", "machinist_nude_boss"}, 
		{"machinist_nude_boss_hard", "machinist_nude_boss_hard"}, 
		{"machinist_nude_hard", "machinist_nude_hard"}, 
		{"mosquito", "mosquito"}, 
		{"mosquito_hard", "mosquito_hard"}, 
		{"queen", "queen"}, 
		{"queen_amused", "queen_amused"}, 
		{"queen_amused_hard", "queen_amused_hard"}, 
		{"queen_aspida", "queen_aspida"}, 
		{"queen_aspida_hard", "queen_aspida_hard"}, 
		{"queen_hard", "queen_hard"}, 
		{"queen_horror", "queen_horror"}, 
		{"queen_horror_hard", "queen_horror_hard"}, 
		{"raccoon", "raccoon"}, 
		{"raccoon_hard", "raccoon_hard"}, 
		{"skeleton_enemy", "skeleton_enemy"}, 
		{"skeleton_enemy_hard", "skeleton_enemy_hard"}, 
		{"skeleton_enemy_red", "skeleton_enemy_red"}, 
		{"skeleton_enemy_red_hard", "skeleton_enemy_red_hard"}, 
		{"skunkman", "skunkman"}, 
		{"skunkman_boss", "skunkman_boss"}, 
		{"skunkman_boss_hard", "skunkman_boss_hard"}, 
		{"skunkman_hard", "skunkman_hard"}, 
		{"vampire_boss", "vampire_boss"}, 
		{"vampire_cowboy", "vampire_cowboy"}, 
		{"vampire_cowboy_coffin", "vampire_cowboy_coffin"}, 
		{"vampire_cowboy_coffin_green", "vampire_cowboy_coffin_green"}, 
		{"vampire_cowboy_coffin_green_hard", "vampire_cowboy_coffin_green_hard"}, 
		{"vampire_cowboy_coffin_hard", "vampire_cowboy_coffin_hard"}, 
		{"vampire_cowboy_crawler", "vampire_cowboy_crawler"}, 
		{"vampire_cowboy_crawler_green", "vampire_cowboy_crawler_green"}, 
		{"vampire_cowboy_crawler_green_hard", "vampire_cowboy_crawler_green_hard"}, 
		{"vampire_cowboy_crawler_hard", "vampire_cowboy_crawler_hard"}, 
		{"vampire_cowboy_green", "vampire_cowboy_green"}, 
		{"vampire_cowboy_green_hard", "vampire_cowboy_green_hard"}, 
		{"vampire_cowboy_hard", "vampire_cowboy_hard"}, 
		{"vampire_cowboy_jumper", "vampire_cowboy_jumper"}, 
		{"vampire_cowboy_jumper_green", "vampire_cowboy_jumper_green"}, 
		{"vampire_cowboy_jumper_green_hard", "vampire_cowboy_jumper_green_hard"}, 
		{"vampire_cowboy_jumper_hard", "vampire_cowboy_jumper_hard"}, 
		{"voodoo_tail", "voodoo_tail"}, 
		{"voodoo_tail_boss", "voodoo_tail_boss"}, 
		{"voodoo_tail_boss_hard", "voodoo_tail_boss_hard"}, 
		{"voodoo_tail_hard", "voodoo_tail_hard"}, 
		{"voodoochick", "voodoochick"}, 
		{"voodoochick_boss", "voodoochick_boss"}, 
		{"voodoochick_boss_hard", "voodoochick_boss_hard"}, 
		{"voodoochick_hard", "voodoochick_hard"}, 

	};

	/// <summary>
	/// Returns the descriptor cached under name in allAssets. On a miss it returns a new descriptor
	/// with only name set and does not store it, so two misses for one name give two distinct
	/// objects. A null name makes TryGetValue throw ArgumentNullException.
	/// </summary>
	public static AssetDescriptor GetAsset(string name) {
		AssetDescriptor asset = null;
		if (!allAssets.TryGetValue(name, out asset)) {
			asset = new AssetDescriptor() { name = name };
		}
		return asset;
	}

	/// <summary>
	/// Index drawn by the previous call, shared across every list passed in; it starts at 0 and is
	/// never reset.
	/// </summary>
	private static int _randomizedBackgroundIndex;
	/// <summary>
	/// The list must not be empty: with no entries there is no index to read, and the indexer
	/// throws.
	/// </summary>
	public static GameObject GetRandomAssetFromList(List<string> assets) {

		// The left operand is read before the assignment runs, so this compares the previous index
		// with the new draw (int Random.Range excludes the upper bound, giving 0 to Count-1). On a
		// repeat it takes the lowest other index. Example: previous 2, Count 4, draw 2 gives
		// candidates {0,1,3} and index 0; draw 3 keeps 3. With Count 1 the candidates are empty,
		// FirstOrDefault returns 0, and the single path repeats. Because the field starts at 0, a
		// first draw of 0 on a longer list becomes 1.
		if (_randomizedBackgroundIndex == (_randomizedBackgroundIndex = Random.Range(0, assets.Count))) {
			var indexes = Enumerable.Range(0, assets.Count).Where(a => a != _randomizedBackgroundIndex).ToArray();
			_randomizedBackgroundIndex = indexes.FirstOrDefault();
		}

		var assetName = assets[_randomizedBackgroundIndex];
		var assetDescriptor = ResourceMapper.GetAsset(assetName);
		return assetDescriptor.CreateInstance();
	}


	/// <summary>
	/// Descriptor cache keyed by asset name and read only by GetAsset; being a field initializer,
	/// it exists before any static method runs.
	/// </summary>
	private static Dictionary<string, AssetDescriptor> allAssets = new Dictionary<string, AssetDescriptor>();

	/// <summary>
	/// Costume id to outfit name. Lookups are case-sensitive, so "jane" is not a key.
	/// </summary>
	public static Dictionary<string, string> Skins = new Dictionary<string, string> {
		{ "Jane", "Outfit_Default" },
		{ "JaneSwamp", "Outfit_Swamp" },
		{ "JaneSnow", "Outfit_Snow" },
		{ "DJane", "Outfit_Djane" },
		{ "IronMaiden", "Outfit_Iron_Maiden" },
		{ "Mistress", "Outfit_Mistress" },
		{ "Nurse", "Outfit_Nurse" },
		{ "Biker", "Outfit_Biker" },
		{ "WonderWoman", "Outfit_WW" },
	};

	/// <summary>
	/// Only the default costume gets a location variant; any other id passes through to the Skins
	/// lookup unchanged.
	/// </summary>
	public static string GetCostumeSkin(string costumeId) {
		// A null or empty id (no costume picked yet) falls back to the default costume.
		string costume = "Jane";
		if (!string.IsNullOrEmpty(costumeId)) {
			costume = costumeId;
		}

		// ICE is checked before SWAMP. SWAMP gives the swamp outfit only when lvl_swamp_10 exists
		// in the saved levels with completed above 0. Example: null id, location SWAMP and that
		// level at completed 1 give "Outfit_Swamp"; with the level missing or at 0 the result is
		// "Outfit_Default".
		if (costume == "Jane") {
			if (PersistantData.Data.selectedLocation == "ICE") {
				costume = "JaneSnow";
			} else if (PersistantData.Data.selectedLocation == "SWAMP" && PersistantData.Data.levels.TryGetValue("lvl_swamp_10", out var ld) && ld.completed>0) {
				costume = "JaneSwamp";
			}
		}

		// Jane, JaneSnow and JaneSwamp are all keys in Skins; a caller-supplied id missing from
		// Skins throws KeyNotFoundException here.
		return Skins[costume];
	}
}
