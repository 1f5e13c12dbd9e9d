using System;
using System.Collections.Generic;
using System.IO;
using UnityEngine;

/// <summary>
/// The player's profile: currency, owned items, levels, missions, tutorial state and the stats of
/// the level being played. It is saved as JSON to a file under Application.persistentDataPath;
/// the dictionaries are rebuilt from the saved lists on load.
/// </summary>
[Serializable]
public class PersistantData
{
	public const int SLOT_COUNT = 3;
	public const int STAR_COUNT = 3;

	/// <summary>
	/// The loaded profile; null until LoadProfile runs.
	/// </summary>
	public static PersistantData Data;

	#region Nested types

	/// <summary>
	/// A string to int table whose indexer reads 0 for a missing key, so counters can be read and
	/// incremented before they are first set.
	/// </summary>
	public class Counter : Dictionary<string, int>
	{
		public new int this[string key]
		{
			get
			{
				int value;
				TryGetValue(key, out value);
				return value;
			}
			set { base[key] = value; }
		}
	}

	[Serializable]
	public class Entry
	{
		public string key;
		public int value;
	}

	[Serializable]
	public class WeaponData
	{
		public string id;
		public bool unlocked;
		/// <summary>
		/// -1 while locked (the shop's upgrade chains start with the unlock, to level 0).
		/// </summary>
		public int level;
		public int ammo;

		public WeaponDefinition definition { get { return Definitions.weapon(id); } }

		public int max_level
		{
			get
			{
				var def = definition;
				return (def == null || def.levels == null) ? 0 : def.levels.Length - 1;
			}
		}

		public int max_ammo
		{
			get
			{
				var def = definition;
				if (def == null || def.levels == null || def.levels.Length == 0)
					return 0;
				return def.levels[Mathf.Clamp(level, 0, def.levels.Length - 1)].max_ammo;
			}
		}

		public bool isMaxed { get { return level >= max_level; } }
	}

	[Serializable]
	public class PowerData
	{
		public string id;
		public bool unlocked;
		/// <summary>
		/// -1 while locked (the shop's upgrade chains start with the unlock, to level 0).
		/// </summary>
		public int level;
		public int used;

		/// <summary>
		/// Seconds left on the cooldown; only kept while a level runs.
		/// </summary>
		[NonSerialized]
		public float cooldown;

		public PowerDefinition definition { get { return Definitions.power(id); } }

		public int max_level
		{
			get
			{
				var def = definition;
				return def == null ? 0 : def.levels.Count - 1;
			}
		}

		public bool isMaxed { get { return level >= max_level; } }
	}

	[Serializable]
	public class CostumeData
	{
		public string id;
		/// <summary>
		/// -1 while the costume is locked.
		/// </summary>
		public int level = -1;
		public int scraps;

		public CostumeDefinition costumeDefinition
		{
			get
			{
				CostumeDefinition def = null;
				if (Definitions.costumes != null)
					Definitions.costumes.idToCostume.TryGetValue(id, out def);
				return def;
			}
		}

		/// <summary>
		/// The definition's level the costume is at (its first level while locked).
		/// </summary>
		public CostumeDefinition.Level currentLevel
		{
			get
			{
				var def = costumeDefinition;
				if (def == null || def.levels.Count == 0)
					return new CostumeDefinition.Level();
				return def.levels[Mathf.Clamp(level, 0, def.levels.Count - 1)];
			}
		}
	}

	[Serializable]
	public class MissionData
	{
		public string id;
		public int count;
		public bool readyToCollect;
		public bool collected;

		public MissionDefinition missionDefinition
		{
			get
			{
				MissionDefinition def = null;
				if (Definitions.missions != null)
					Definitions.missions.idToMission.TryGetValue(id, out def);
				return def;
			}
		}
	}

	/// <summary>
	/// A class, so Level and LevelLogic can raise its counters in place.
	/// </summary>
	[Serializable]
	public class LevelData
	{
		public string id;
		public int started;
		public int completed;
		public int failed;
		public int longestSurvivalTime;
		public int[] stars = new int[STAR_COUNT];
	}

	/// <summary>
	/// One-time hints of TutorialManager.
	/// </summary>
	[Serializable]
	public class TutorialData
	{
		public bool learnAboutSpecials;
		public bool powerSlotsFull;
		public bool shootToStunBoss;
		public bool shootToStunCharger;
		public bool useKick;
		public bool powerUsed;
		public bool weaponsCycled;
		public bool remindAboutPowers;
		public int dogsKicked;
		public int headsKicked;
	}

	/// <summary>
	/// Stats of the level being played; Level resets them at start, star awards read them.
	/// </summary>
	public class CurrentRun
	{
		private PersistantData _owner;

		public int goldEarned;
		public int allKills;
		public int totalDamage;
		public int minHP;
		public int levelTime;
		public Counter killsPerEnemy = new Counter();
		public Counter weaponUsed = new Counter();
		public Counter powerUsed = new Counter();

		public CurrentRun(PersistantData owner)
		{
			_owner = owner;
		}

		public void Reset()
		{
			goldEarned = 0;
			allKills = 0;
			totalDamage = 0;
			minHP = 0;
			levelTime = 0;
			killsPerEnemy.Clear();
			weaponUsed.Clear();
			powerUsed.Clear();
		}

		/// <summary>
		/// Counts the gold for this run and adds it to the profile.
		/// </summary>
		public void EarnGold(int amount)
		{
			goldEarned += amount;
			_owner.gold += amount;
		}

		public bool CheckStarAwardConditions(StarAwardDescriptor award)
		{
			if (award == null)
				return false;

			switch (award.type)
			{
				case StarAwardDescriptor.Type.COMPLETE_LEVEL:
					return true;
				case StarAwardDescriptor.Type.KILL_ENEMIES:
					return (string.IsNullOrEmpty(award.targetId) ? allKills : killsPerEnemy[award.targetId]) >= award.value;
				case StarAwardDescriptor.Type.EARN_GOLD:
					return goldEarned >= award.value;
				case StarAwardDescriptor.Type.MAX_DAMAGE_TAKEN:
					return totalDamage <= award.value;
				case StarAwardDescriptor.Type.MIN_HEALTH:
					return minHP >= award.value;
				case StarAwardDescriptor.Type.MAX_TIME:
					return levelTime <= award.value;
				case StarAwardDescriptor.Type.USE_WEAPON:
					return weaponUsed[award.targetId] >= award.value;
				case StarAwardDescriptor.Type.MAX_POWERS_USED:
					int used = 0;
					foreach (var pair in powerUsed)
						used += pair.Value;
					return used <= award.value;
				default:
					return false;
			}
		}
	}

	#endregion

	#region Saved fields

	[SerializeField]
	private int _gold;
	[SerializeField]
	private int _gems;

	public int ads;
	public GameMode gameMode = GameMode.NORMAL;
	public bool hardModeUnlocked;
	public int playSessionCount;
	public int score;
	public int allStars;
	public int highestStreak;
	public int levelsStarted;
	public int levelsCompleted;
	public int bodypartsAmputated;
	public int healthAdd;
	public bool straightToShop;

	public string selectedCostume = string.Empty;
	public string selectedLocation = string.Empty;
	/// <summary>
	/// Three slots each; an empty slot holds null.
	/// </summary>
	public List<string> selectedWeapons = new List<string>();
	public List<string> selectedPowers = new List<string>();

	public List<WeaponData> allWeapons = new List<WeaponData>();
	public List<PowerData> allPowers = new List<PowerData>();
	public List<CostumeData> allCostumes = new List<CostumeData>();
	public List<LevelData> allLevels = new List<LevelData>();
	public List<MissionData> allMissions = new List<MissionData>();

	public TutorialStep tutorialSteps;
	public List<TutorialStep> _stepQueue = new List<TutorialStep>();
	public TutorialData tutorial = new TutorialData();

	/// <summary>
	/// Day number (days since 0001-01-01) of the last claimed daily reward, and the streak length
	/// then.
	/// </summary>
	public int dailyRewardDay;
	public int dailyRewardStreak;

	[SerializeField]
	private List<Entry> _shop = new List<Entry>();
	[SerializeField]
	private List<Entry> _achievements = new List<Entry>();

	#endregion

	#region Runtime fields

	[NonSerialized]
	public Dictionary<string, WeaponData> weapons = new Dictionary<string, WeaponData>();
	[NonSerialized]
	public Dictionary<string, PowerData> powers = new Dictionary<string, PowerData>();
	[NonSerialized]
	public Dictionary<string, CostumeData> costumes = new Dictionary<string, CostumeData>();
	[NonSerialized]
	public Dictionary<string, LevelData> levels = new Dictionary<string, LevelData>();
	[NonSerialized]
	public Dictionary<string, MissionData> missions = new Dictionary<string, MissionData>();

	/// <summary>
	/// Purchases by item, content or store id (1 = owned).
	/// </summary>
	[NonSerialized]
	public Counter shop = new Counter();
	[NonSerialized]
	public Counter achievements = new Counter();

	[NonSerialized]
	public CurrentRun current;

	[NonSerialized]
	private string _profileName = string.Empty;

	#endregion

	#region Currency

	/// <summary>
	/// Setting it raises currencyChanged with the change.
	/// </summary>
	public int gold
	{
		get { return _gold; }
		set
		{
			int change = value - _gold;
			_gold = value;
			if (change != 0 && GlobalEventManager.Events != null)
				GlobalEventManager.Events.currencyChanged(CurrencyType.Soft, change);
		}
	}

	public int gems
	{
		get { return _gems; }
		set
		{
			int change = value - _gems;
			_gems = value;
			if (change != 0 && GlobalEventManager.Events != null)
				GlobalEventManager.Events.currencyChanged(CurrencyType.Hard, change);
		}
	}

	#endregion

	#region Derived values

	/// <summary>
	/// Survival opens once every normal level of the campaign's first location is completed.
	/// </summary>
	public bool survivalModeUnlocked
	{
		get
		{
			return Campaign.instance != null && Campaign.instance.locations.Count > 0
				&& Campaign.instance.CheckLocationCompleted(Campaign.instance.locations[0].id);
		}
	}

	public int unlockedWeaponCount
	{
		get
		{
			int n = 0;
			foreach (var w in allWeapons)
				if (w.unlocked) n++;
			return n;
		}
	}

	public int unlockedPowerCount
	{
		get
		{
			int n = 0;
			foreach (var p in allPowers)
				if (p.unlocked) n++;
			return n;
		}
	}

	public int weaponEmptySlotCount { get { return EmptySlots(selectedWeapons); } }

	public int powerEmptySlotCount { get { return EmptySlots(selectedPowers); } }

	/// <summary>
	/// True when a power is equipped.
	/// </summary>
	public bool hasPower { get { return EmptySlots(selectedPowers) < SLOT_COUNT; } }

	private static int EmptySlots(List<string> slots)
	{
		int n = 0;
		for (int i = 0; i < slots.Count && i < SLOT_COUNT; i++)
			if (string.IsNullOrEmpty(slots[i])) n++;
		return n;
	}

	#endregion

	#region Equipment

	public bool AddPowerId(string id)
	{
		if (string.IsNullOrEmpty(id) || selectedPowers.Contains(id))
			return false;
		int slot = selectedPowers.IndexOf(null);
		if (slot < 0)
			return false;
		selectedPowers[slot] = id;
		return true;
	}

	public bool ClearPowerId(string id)
	{
		int slot = selectedPowers.IndexOf(id);
		if (slot < 0)
			return false;
		selectedPowers[slot] = null;
		return true;
	}

	/// <summary>
	/// Puts the weapon into the first empty slot, if it is not equipped yet.
	/// </summary>
	public bool TryAutoEquipWeapon(string id)
	{
		if (string.IsNullOrEmpty(id) || selectedWeapons.Contains(id))
			return false;
		for (int i = 0; i < selectedWeapons.Count; i++)
		{
			if (string.IsNullOrEmpty(selectedWeapons[i]))
			{
				selectedWeapons[i] = id;
				return true;
			}
		}
		return false;
	}

	public bool TryAutoEquipPower(string id)
	{
		return AddPowerId(id);
	}

	/// <summary>
	/// Spends the scraps the next level needs and raises the costume one level; saves.
	/// </summary>
	public void UpgradeCostume(CostumeData data)
	{
		var def = data == null ? null : data.costumeDefinition;
		if (def == null || data.level >= def.levels.Count - 1)
			return;

		int cost = def.levels[data.level + 1].scrapsRequiredToUnlock;
		if (data.scraps < cost)
			return;

		data.scraps -= cost;
		data.level++;
		Save();
		if (GlobalEventManager.Events != null)
			GlobalEventManager.Events.costumeUpgraded(data);
	}

	#endregion

	#region Load and save

	public static string ProfilePath(string name)
	{
		string file = string.IsNullOrEmpty(name) ? "profile.json" : "profile_" + name + ".json";
		return Path.Combine(Application.persistentDataPath, file);
	}

	/// <summary>
	/// Loads the named profile (empty = default), or makes a fresh one when there is no file; then
	/// starts the profile's controllers and raises persistentDataLoaded. Definitions must be loaded.
	/// </summary>
	public static void LoadProfile(string name)
	{
		PersistantData data = null;
		string path = ProfilePath(name);

		if (File.Exists(path))
		{
			try
			{
				data = JsonUtility.FromJson<PersistantData>(File.ReadAllText(path));
			}
			catch (Exception e)
			{
				Debug.LogWarning("Profile " + path + " could not be read: " + e.Message);
			}
		}

		bool fresh = data == null;
		if (fresh)
		{
			data = new PersistantData();
			if (Definitions.game != null)
			{
				data.selectedCostume = Definitions.game.defaultCostumeName;
			}
		}

		data._profileName = name ?? string.Empty;
		data.Prepare();
		Data = data;

		RewardController.Rewards.Subscribe();
		MissionController.instance.Subscribe();

		if (GlobalEventManager.Events != null)
			GlobalEventManager.Events.persistentDataLoaded();
	}

	public void Save()
	{
		_shop = ToEntries(shop);
		_achievements = ToEntries(achievements);

		string path = ProfilePath(_profileName);
		string folder = Path.GetDirectoryName(path);
		if (!string.IsNullOrEmpty(folder))
			Directory.CreateDirectory(folder);
		File.WriteAllText(path, JsonUtility.ToJson(this));
	}

	private static List<Entry> ToEntries(Counter table)
	{
		var list = new List<Entry>(table.Count);
		foreach (var pair in table)
			list.Add(new Entry() { key = pair.Key, value = pair.Value });
		return list;
	}

	/// <summary>
	/// Fills what the file lacked, rebuilds the lookups, and adds an entry for every weapon, power,
	/// costume, level and mission the definitions know; new weapons and powers are owned when their
	/// first level costs nothing.
	/// </summary>
	private void Prepare()
	{
		if (selectedCostume == null) selectedCostume = string.Empty;
		if (selectedLocation == null) selectedLocation = string.Empty;
		// The map labels look the selected location up, so a new profile starts at the first one.
		if (selectedLocation.Length == 0 && Campaign.instance != null && Campaign.instance.locations.Count > 0)
			selectedLocation = Campaign.instance.locations[0].id;
		if (selectedWeapons == null) selectedWeapons = new List<string>();
		if (selectedPowers == null) selectedPowers = new List<string>();
		if (allWeapons == null) allWeapons = new List<WeaponData>();
		if (allPowers == null) allPowers = new List<PowerData>();
		if (allCostumes == null) allCostumes = new List<CostumeData>();
		if (allLevels == null) allLevels = new List<LevelData>();
		if (allMissions == null) allMissions = new List<MissionData>();
		if (_stepQueue == null) _stepQueue = new List<TutorialStep>();
		if (tutorial == null) tutorial = new TutorialData();
		if (_shop == null) _shop = new List<Entry>();
		if (_achievements == null) _achievements = new List<Entry>();

		current = new CurrentRun(this);

		shop = new Counter();
		foreach (var e in _shop)
			if (e != null && e.key != null) shop[e.key] = e.value;
		achievements = new Counter();
		foreach (var e in _achievements)
			if (e != null && e.key != null) achievements[e.key] = e.value;

		NormalizeSlots(selectedWeapons);
		NormalizeSlots(selectedPowers);

		weapons = new Dictionary<string, WeaponData>();
		allWeapons.RemoveAll(x => x == null || x.id == null);
		foreach (var w in allWeapons)
			weapons[w.id] = w;
		if (Definitions.all_weapons != null)
		{
			foreach (var def in Definitions.all_weapons)
			{
				if (def == null || weapons.ContainsKey(def.id))
					continue;
				bool owned = def.levels != null && def.levels.Length > 0 && def.levels[0].upgrade_cost == 0;
				var w = new WeaponData() { id = def.id, unlocked = owned, level = owned ? 0 : -1, ammo = owned ? def.starting_ammo : 0 };
				allWeapons.Add(w);
				weapons[w.id] = w;
				if (owned)
					TryAutoEquipWeapon(w.id);
			}
		}

		powers = new Dictionary<string, PowerData>();
		allPowers.RemoveAll(x => x == null || x.id == null);
		foreach (var p in allPowers)
			powers[p.id] = p;
		if (Definitions.powers != null)
		{
			foreach (var def in Definitions.powers.definitions)
			{
				if (def == null || powers.ContainsKey(def.id))
					continue;
				bool owned = def.levels.Count > 0 && def.levels[0].upgradeCost == 0;
				var p = new PowerData() { id = def.id, unlocked = owned, level = owned ? 0 : -1 };
				allPowers.Add(p);
				powers[p.id] = p;
				if (owned)
					AddPowerId(p.id);
			}
		}

		costumes = new Dictionary<string, CostumeData>();
		allCostumes.RemoveAll(x => x == null || x.id == null);
		foreach (var c in allCostumes)
			costumes[c.id] = c;
		if (Definitions.costumes != null)
		{
			string defaultCostume = Definitions.game != null ? Definitions.game.defaultCostumeName : string.Empty;
			foreach (var def in Definitions.costumes.costumes)
			{
				if (def == null || costumes.ContainsKey(def.id))
					continue;
				var c = new CostumeData() { id = def.id, level = def.id == defaultCostume ? 0 : -1 };
				allCostumes.Add(c);
				costumes[c.id] = c;
			}
		}

		levels = new Dictionary<string, LevelData>();
		allLevels.RemoveAll(x => x == null || x.id == null);
		foreach (var l in allLevels)
		{
			if (l.stars == null || l.stars.Length != STAR_COUNT)
			{
				var stars = new int[STAR_COUNT];
				if (l.stars != null)
					Array.Copy(l.stars, stars, Math.Min(l.stars.Length, STAR_COUNT));
				l.stars = stars;
			}
			levels[l.id] = l;
		}
		if (Definitions.allLevelDescriptors != null)
			foreach (var def in Definitions.allLevelDescriptors)
				if (def != null) AddLevel(def.name);
		if (Campaign.instance != null)
			foreach (var item in Campaign.instance.levels)
				if (item != null) AddLevel(item.levelID);

		missions = new Dictionary<string, MissionData>();
		allMissions.RemoveAll(x => x == null || x.id == null);
		foreach (var m in allMissions)
			missions[m.id] = m;
		if (Definitions.missions != null)
		{
			foreach (var def in Definitions.missions.missions)
			{
				if (def == null || missions.ContainsKey(def.id))
					continue;
				var m = new MissionData() { id = def.id };
				allMissions.Add(m);
				missions[m.id] = m;
			}
		}
	}

	private void AddLevel(string id)
	{
		if (string.IsNullOrEmpty(id) || levels.ContainsKey(id))
			return;
		var l = new LevelData() { id = id };
		allLevels.Add(l);
		levels[id] = l;
	}

	/// <summary>
	/// Exactly SLOT_COUNT slots, an empty one as null.
	/// </summary>
	private static void NormalizeSlots(List<string> slots)
	{
		for (int i = 0; i < slots.Count; i++)
			if (string.IsNullOrEmpty(slots[i])) slots[i] = null;
		while (slots.Count < SLOT_COUNT)
			slots.Add(null);
		if (slots.Count > SLOT_COUNT)
			slots.RemoveRange(SLOT_COUNT, slots.Count - SLOT_COUNT);
	}

	#endregion
}
