using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// A spawn point of a level: where and when it triggers and which units each wave holds.
/// </summary>
[Serializable]
public class UnitSpawnerDescriptor
{
	public string id = string.Empty;
	public Vector3 position;
	public List<string> unitsInWave = new List<string>();
	public float timeDelaySinceLevelStart;
	public int maxUnitsSpawned = 1;
	public int unitsPerWave = 1;
	public float nextTriggerDistance;
	public float nextTriggerTime = 5f;
	/// <summary>
	/// Compared with a roll from -10 to 9: 10 spawns every unit on the right, -10 on the left.
	/// </summary>
	public int rightSideBias;
}
