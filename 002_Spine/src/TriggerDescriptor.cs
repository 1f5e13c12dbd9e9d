using System;
using UnityEngine;

/// <summary>
/// A trigger placed in a level: show a text, finalize the level, or start the victory.
/// </summary>
[Serializable]
public class TriggerDescriptor
{
	public enum Type
	{
		DISPLAY_TEXT,
		FINALIZE_LEVEL,
		START_VICTORY
	}

	public Type type;
	public Vector3 position;
	/// <summary>
	/// DISPLAY_TEXT: param1 is the locale key of the text, param2 the sound id (may be empty).
	/// </summary>
	public string param1 = string.Empty;
	public string param2 = string.Empty;
	public bool stayAliveNearBoss;
}
