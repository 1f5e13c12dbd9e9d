using System;
using System.Collections.Generic;

using UnityEngine;

/// <summary>
/// Kill-streak settings: how long a streak lasts and its milestones.
/// </summary>
[Serializable]
public class StreakCounterDefinition : VampirevilleDefinition {
	[XMLBind("", XMLBindType.single, true)]
	public float decay_time = 0.0f; // seconds until the counter goes back to default
	[XMLBind("milestone", XMLBindType.list, false)]
	public List<StreakMilestone> milestones = new List<StreakMilestone>();
	
	public override void on_parse_complete() {
		base.on_parse_complete();
	}

	// returns the milestone for the given killed count
	// or null if no milestone has been reached
	public StreakMilestone get_milestone(int num_killed) {
		StreakMilestone milestone = null;
		for (int idx = 0; idx < milestones.Count; ++idx) {
			StreakMilestone current = milestones[idx];
			if (current.killed > num_killed) {
				return milestone; // due to iteration, is appropriate new milestone
			}
			milestone = current;
		}
		return milestone; // can only be last or null
	}
}

[Serializable]
public class StreakMilestone { // mostly just parsed as data
	[XMLBind("", XMLBindType.single, false)]
	public int killed;
	[XMLBind("", XMLBindType.single, false)]
	public string title;
	[XMLBind("message", XMLBindType.single, false)]
	public string cashin_message = string.Empty;
	[XMLBind("reward", XMLBindType.list, false)]
	public List<StreakReward> rewards = new List<StreakReward>();
}

[Serializable]
public class StreakReward { // mostly just parsed as data
	[XMLBind("", XMLBindType.single, false)]
	public int gold;
}
