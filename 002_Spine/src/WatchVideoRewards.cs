using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Rewards for watching a video, read from Resources "watchvideorewards"
/// (JSON {rewards:[LevelReward]}).
/// </summary>
[Serializable]
public class WatchVideoRewards
{
	public List<LevelReward> rewards = new List<LevelReward>();

	public static WatchVideoRewards Create()
	{
		WatchVideoRewards result = null;
		TextAsset textAsset = Resources.Load("watchvideorewards") as TextAsset;
		if (textAsset != null)
			result = JsonUtility.FromJson<WatchVideoRewards>(textAsset.text);
		if (result == null)
			result = new WatchVideoRewards();
		if (result.rewards == null)
			result.rewards = new List<LevelReward>();
		return result;
	}
}
