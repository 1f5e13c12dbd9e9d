using System;

/// <summary>
/// One star of a level: its text and the condition on the run's stats (PersistantData.current).
/// </summary>
[Serializable]
public class StarAwardDescriptor
{
	public enum Type
	{
		COMPLETE_LEVEL,
		KILL_ENEMIES,		// kills of targetId (all kills when empty) >= value
		EARN_GOLD,			// gold earned >= value
		MAX_DAMAGE_TAKEN,	// damage taken <= value
		MIN_HEALTH,			// lowest health >= value
		MAX_TIME,			// level time in seconds <= value
		USE_WEAPON,			// shots with weapon targetId >= value
		MAX_POWERS_USED		// powers used <= value
	}

	public string displayText = string.Empty;
	public Type type;
	public string targetId = string.Empty;
	public int value;
}
