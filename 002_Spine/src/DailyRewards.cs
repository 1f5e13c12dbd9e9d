using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// The rewards the daily roulette picks from, read from Resources "dailyrewards"
/// (JSON {rewards:[LevelReward]}).
/// </summary>
[Serializable]
public class DailyRewards
{
	public List<LevelReward> rewards = new List<LevelReward>();

	public static DailyRewards Create()
	{
		DailyRewards result = null;
		TextAsset textAsset = Resources.Load("dailyrewards") as TextAsset;
		if (textAsset != null)
			result = JsonUtility.FromJson<DailyRewards>(textAsset.text);
		if (result == null)
			result = new DailyRewards();
		if (result.rewards == null)
			result.rewards = new List<LevelReward>();
		return result;
	}
}
