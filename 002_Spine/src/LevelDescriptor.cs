using System;
using System.Collections.Generic;

/// <summary>
/// One level as read from "levels/levels" (JSON {rootObject:[...]}); Level builds itself from it.
/// </summary>
[Serializable]
public class LevelDescriptor
{
	public string name = string.Empty;
	public float length = 500f;
	public string backgroundName = string.Empty;
	public int musicID = -1;
	public int maxDangerLevel = 70;

	public List<UnitSpawnerDescriptor> unitSpawnerDescriptors = new List<UnitSpawnerDescriptor>();
	public List<TriggerDescriptor> triggerDescriptors = new List<TriggerDescriptor>();
	/// <summary>
	/// Three awards, one per star.
	/// </summary>
	public List<StarAwardDescriptor> starAwards = new List<StarAwardDescriptor>();
	public List<LevelStory> stories = new List<LevelStory>();
	/// <summary>
	/// The base reward; RewardController scales it by the star tier.
	/// </summary>
	public List<LevelReward> rewards = new List<LevelReward>();
}
