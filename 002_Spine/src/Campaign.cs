using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// The campaign map: its locations and the level items placed in them, read from the "campaign"
/// JSON resource by Load. Starting a level item loads the level scene, where the level asks for
/// its descriptor through level_reports_loaded.
/// </summary>
[Serializable]
public class Campaign
{
	/// <summary>
	/// The scene every level is played in; Level builds the rest from the LevelDescriptor.
	/// </summary>
	public const string LEVEL_SCENE = "level";

	[Serializable]
	public class LocationDescriptor
	{
		public string id = string.Empty;
		public string title = string.Empty;
		/// <summary>
		/// Empty when the location is open from the start.
		/// </summary>
		public string requiredPreviousLevelCompletedID = string.Empty;
	}

	[Serializable]
	public class LevelItemDescriptor
	{
		/// <summary>
		/// Name of the LevelDescriptor in "levels/levels", and the key of the saved LevelData.
		/// </summary>
		public string levelID = string.Empty;
		public int order;
		public GameMode mode = GameMode.NORMAL;
		public string mapLocationID = string.Empty;
		/// <summary>
		/// Empty when the level is open as soon as its location is.
		/// </summary>
		public string requiredPreviousLevelCompletedID = string.Empty;
	}

	/// <summary>
	/// Old-generation view of a level item (CampaignScreen, LocationScreen, LocationIcon).
	/// </summary>
	public class LevelData
	{
		public string definition_id;
		/// <summary>
		/// The map location, with "_SURVIVAL" or "_HARD" added for those modes as the old map
		/// expects.
		/// </summary>
		public string location_id;
		public List<VariableCondition> unlock_conditions = new List<VariableCondition>();
		public LevelItemDescriptor descriptor;
	}

	public static Campaign instance = new Campaign();

	/// <summary>
	/// Old-generation name of the level being played.
	/// </summary>
	public static LevelData current_level;

	public List<LocationDescriptor> locations = new List<LocationDescriptor>();
	public List<LevelItemDescriptor> levels = new List<LevelItemDescriptor>();

	[NonSerialized]
	public LevelItemDescriptor currentLevel;
	[NonSerialized]
	public Dictionary<string, LocationDescriptor> locationDictionary = new Dictionary<string, LocationDescriptor>();
	[NonSerialized]
	public Dictionary<string, List<LevelItemDescriptor>> locationToLevels = new Dictionary<string, List<LevelItemDescriptor>>();
	[NonSerialized]
	public List<LevelData> level_data = new List<LevelData>();

	/// <summary>
	/// Reads Resources "campaign" (JSON {locations:[...], levels:[...]}); a missing file leaves an
	/// empty campaign. The level being played survives a reload.
	/// </summary>
	public static void Load()
	{
		Campaign campaign = null;
		TextAsset textAsset = Resources.Load("campaign") as TextAsset;
		if (textAsset != null)
			campaign = JsonUtility.FromJson<Campaign>(textAsset.text);
		if (campaign == null)
			campaign = new Campaign();

		campaign.BuildLookups();

		LevelItemDescriptor playing = instance != null ? instance.currentLevel : null;
		if (playing != null)
			campaign.currentLevel = campaign.levels.Find(x => x.levelID == playing.levelID && x.mode == playing.mode) ?? playing;

		instance = campaign;
	}

	private void BuildLookups()
	{
		if (locations == null) locations = new List<LocationDescriptor>();
		if (levels == null) levels = new List<LevelItemDescriptor>();
		locations.RemoveAll(x => x == null);
		levels.RemoveAll(x => x == null);

		locationDictionary = new Dictionary<string, LocationDescriptor>();
		foreach (var location in locations)
			locationDictionary[location.id] = location;

		locationToLevels = new Dictionary<string, List<LevelItemDescriptor>>();
		level_data = new List<LevelData>();
		foreach (var item in levels)
		{
			List<LevelItemDescriptor> list;
			if (!locationToLevels.TryGetValue(item.mapLocationID, out list))
			{
				list = new List<LevelItemDescriptor>();
				locationToLevels[item.mapLocationID] = list;
			}
			list.Add(item);

			var old = new LevelData();
			old.definition_id = item.levelID;
			old.location_id = item.mapLocationID + (item.mode == GameMode.SURVIVAL ? "_SURVIVAL" : item.mode == GameMode.HARD ? "_HARD" : string.Empty);
			old.descriptor = item;
			if (!string.IsNullOrEmpty(item.requiredPreviousLevelCompletedID))
			{
				var condition = new VariableCondition();
				condition.variable = "LEVEL:" + item.requiredPreviousLevelCompletedID + ":complete";
				condition.at_least = 1;
				old.unlock_conditions.Add(condition);
			}
			level_data.Add(old);
		}
	}

	/// <summary>
	/// True when no level is required or the required level has been completed.
	/// </summary>
	public bool CheckUnlockConditions(string requiredLevelID)
	{
		if (string.IsNullOrEmpty(requiredLevelID))
			return true;
		PersistantData.LevelData data;
		return PersistantData.Data != null && PersistantData.Data.levels.TryGetValue(requiredLevelID, out data) && data.completed > 0;
	}

	/// <summary>
	/// A level item is open when its location is open and its required level is completed.
	/// </summary>
	public bool CheckUnlockConditions(LevelItemDescriptor item)
	{
		if (item == null)
			return false;
		LocationDescriptor location;
		if (locationDictionary.TryGetValue(item.mapLocationID, out location) && !CheckUnlockConditions(location.requiredPreviousLevelCompletedID))
			return false;
		return CheckUnlockConditions(item.requiredPreviousLevelCompletedID);
	}

	public bool check_unlock_conditions(LevelData level)
	{
		return level != null && CheckUnlockConditions(level.descriptor);
	}

	/// <summary>
	/// True when every normal-mode level of the location has been completed.
	/// </summary>
	public bool CheckLocationCompleted(string locationID)
	{
		List<LevelItemDescriptor> list;
		if (!locationToLevels.TryGetValue(locationID, out list))
			return false;
		bool any = false;
		foreach (var item in list)
		{
			if (item.mode != GameMode.NORMAL)
				continue;
			any = true;
			if (!CheckUnlockConditions(item.levelID))
				return false;
		}
		return any;
	}

	/// <summary>
	/// Makes the item the current level and loads the level scene through Transitioner.
	/// </summary>
	public static void LoadLevel(LevelItemDescriptor item)
	{
		if (item == null)
			return;
		instance.currentLevel = item;
		Transitioner.load_scene(LEVEL_SCENE);
	}

	public static void load_level(LevelData level)
	{
		if (level == null)
			return;
		current_level = level;
		LoadLevel(level.descriptor);
	}

	/// <summary>
	/// Called by Level.Start: hands the level the descriptor of the current level item.
	/// </summary>
	public static void level_reports_loaded(Level level)
	{
		LevelItemDescriptor item = instance.currentLevel;
		LevelDescriptor descriptor;
		if (item == null || !Definitions.allLevels.TryGetValue(item.levelID, out descriptor))
		{
			Debug.LogError("Campaign: no level descriptor for " + (item == null ? "(none)" : item.levelID));
			return;
		}
		level.accept_definition(descriptor);
	}
}
