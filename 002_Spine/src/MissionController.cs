using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Counts mission progress from the game's events. The first MAX_ACTIVE_MISSIONS missions not yet
/// collected, in definition order, are active; a mission whose count is reached waits to be
/// collected, and collecting it offers its reward and activates the next one. Progress lives in
/// PersistantData.allMissions. One instance lives across scenes; PersistantData.LoadProfile starts
/// it.
/// </summary>
public class MissionController : MonoBehaviour
{
	public const int MAX_ACTIVE_MISSIONS = 3;

	private static MissionController _instance;

	private GlobalEventManager _subscribedTo;
	private PersistantData _builtFor;
	private List<PersistantData.MissionData> _allMissions = new List<PersistantData.MissionData>();
	private List<PersistantData.MissionData> _completedMissions = new List<PersistantData.MissionData>();

	public static MissionController instance
	{
		get
		{
			if (_instance == null)
			{
				var go = new GameObject("MissionController");
				_instance = go.AddComponent<MissionController>();
				DontDestroyOnLoad(go);
			}
			return _instance;
		}
	}

	/// <summary>
	/// The active missions, completed ones included until they are collected.
	/// </summary>
	public List<PersistantData.MissionData> allMissions
	{
		get
		{
			EnsureBuilt();
			return _allMissions;
		}
	}

	/// <summary>
	/// Active missions whose reward waits to be collected.
	/// </summary>
	public List<PersistantData.MissionData> completedMissions
	{
		get
		{
			EnsureBuilt();
			return _completedMissions;
		}
	}

	private void Awake()
	{
		if (_instance == null)
		{
			_instance = this;
		}
		else if (_instance != this)
		{
			Destroy(gameObject);
			return;
		}
		DontDestroyOnLoad(gameObject);
		Subscribe();
	}

	private void Start()
	{
		Subscribe();
	}

	private void OnDestroy()
	{
		Unsubscribe();
		if (_instance == this)
			_instance = null;
	}

	#region Events

	/// <summary>
	/// Hooks the game's events on the current event hub; safe to call again.
	/// </summary>
	public void Subscribe()
	{
		var events = GlobalEventManager.Events;
		if (events == null || ReferenceEquals(events, _subscribedTo))
			return;
		Unsubscribe();
		events.persistentDataLoaded += OnPersistentDataLoaded;
		events.enemyKilled += OnEnemyKilled;
		events.bossKilled += OnBossKilled;
		events.currencyChanged += OnCurrencyChanged;
		events.costumeScrapsGained += OnCostumeScrapsGained;
		events.powerUsed += OnPowerUsed;
		events.levelCompleted += OnLevelCompleted;
		_subscribedTo = events;
	}

	public void Unsubscribe()
	{
		var events = _subscribedTo;
		if (ReferenceEquals(events, null))
			return;
		events.persistentDataLoaded -= OnPersistentDataLoaded;
		events.enemyKilled -= OnEnemyKilled;
		events.bossKilled -= OnBossKilled;
		events.currencyChanged -= OnCurrencyChanged;
		events.costumeScrapsGained -= OnCostumeScrapsGained;
		events.powerUsed -= OnPowerUsed;
		events.levelCompleted -= OnLevelCompleted;
		_subscribedTo = null;
	}

	private void OnPersistentDataLoaded()
	{
		_builtFor = null;
		EnsureBuilt();
	}

	private void OnEnemyKilled(EnemyDefinition enemy)
	{
		if (enemy == null)
			return;
		Progress(MissionDefinition.Type.KILL_ENEMY, 1, x => string.IsNullOrEmpty(x) || x == enemy.id || x == enemy.stats_id);
	}

	private void OnBossKilled(Enemy enemy)
	{
		Progress(MissionDefinition.Type.KILL_ANY_BOSS, 1, null);
	}

	private void OnCurrencyChanged(CurrencyType type, int amount)
	{
		if (type != CurrencyType.Soft || amount == 0)
			return;
		if (amount > 0)
			Progress(MissionDefinition.Type.EARN_GOLD, amount, null);
		else
			Progress(MissionDefinition.Type.SPEND_GOLD, -amount, null);
	}

	private void OnCostumeScrapsGained(PersistantData.CostumeData costume, int amount)
	{
		Progress(MissionDefinition.Type.COLLECT_COSTUME_SCRAPS, amount, x => string.IsNullOrEmpty(x) || (costume != null && x == costume.id));
	}

	private void OnPowerUsed(string powerId)
	{
		Progress(MissionDefinition.Type.USE_POWER, 1, x => string.IsNullOrEmpty(x) || x == powerId);
	}

	private void OnLevelCompleted(Campaign.LevelItemDescriptor level)
	{
		Progress(MissionDefinition.Type.COMPLETE_LEVEL, 1, x => string.IsNullOrEmpty(x) || (level != null && x == level.levelID));
	}

	#endregion

	#region Missions

	private void EnsureBuilt()
	{
		var data = PersistantData.Data;
		if (data == null || data == _builtFor)
			return;
		_builtFor = data;
		Rebuild(false);
	}

	/// <summary>
	/// Refills the active list; with announce, newly active missions raise missionAdded.
	/// </summary>
	private void Rebuild(bool announce)
	{
		var data = PersistantData.Data;
		var previous = new List<PersistantData.MissionData>(_allMissions);
		_allMissions.Clear();
		_completedMissions.Clear();

		foreach (var mission in data.allMissions)
		{
			if (_allMissions.Count >= MAX_ACTIVE_MISSIONS)
				break;
			if (mission.collected || mission.missionDefinition == null)
				continue;
			_allMissions.Add(mission);
			if (mission.readyToCollect)
				_completedMissions.Add(mission);
		}

		if (announce)
		{
			foreach (var mission in _allMissions)
				if (!previous.Contains(mission))
					GlobalEventManager.Events.missionAdded(mission);
		}
	}

	/// <summary>
	/// The current mode, and the location of the level being played (else the selected one).
	/// </summary>
	private static bool MeetsRestrictions(MissionDefinition def)
	{
		var data = PersistantData.Data;
		if (def.hasGameModeRestriction && data.gameMode != def.gameMode)
			return false;
		if (def.hasLocationRestriction && !string.IsNullOrEmpty(def.location))
		{
			string location = Campaign.instance.currentLevel != null ? Campaign.instance.currentLevel.mapLocationID : data.selectedLocation;
			if (location != def.location)
				return false;
		}
		return true;
	}

	private void Progress(MissionDefinition.Type type, int amount, Predicate<string> matchesTarget)
	{
		if (PersistantData.Data == null || amount <= 0)
			return;
		EnsureBuilt();

		bool completed = false;
		foreach (var mission in _allMissions.ToArray())
		{
			var def = mission.missionDefinition;
			if (def == null || def.missionType != type || mission.readyToCollect)
				continue;
			if (matchesTarget != null && !matchesTarget(def.targetId))
				continue;
			if (!MeetsRestrictions(def))
				continue;

			mission.count = Math.Min(mission.count + amount, def.count);
			if (mission.count >= def.count)
			{
				completed = true;
				mission.readyToCollect = true;
				_completedMissions.Add(mission);
				GlobalEventManager.Events.missionCompleted(mission);
			}
		}

		// Progress is saved with the profile's next save; a completion is saved at once.
		if (completed)
			PersistantData.Data.Save();
	}

	/// <summary>
	/// Collects a completed mission once: it leaves the active list, its reward is offered for
	/// claiming (RewardController pays it), and the next mission becomes active.
	/// </summary>
	public void CollectRewardForMission(PersistantData.MissionData data)
	{
		EnsureBuilt();
		if (data == null || !data.readyToCollect || data.collected)
			return;

		data.collected = true;
		data.readyToCollect = false;
		_completedMissions.Remove(data);
		_allMissions.Remove(data);
		PersistantData.Data.Save();

		GlobalEventManager.Events.missionRemoved(data);
		Rebuild(true);

		var def = data.missionDefinition;
		if (def != null)
			GlobalEventManager.Events.requestRewardOffer(def, RewardOfferType.Claim);
	}

	#endregion
}
