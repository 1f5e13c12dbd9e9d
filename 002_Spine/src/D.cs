using UnityEngine;

/// <summary>
/// Debug checks that log and go on.
/// </summary>
public static class D
{
	public static void Assert(bool condition)
	{
		if (!condition)
			Debug.LogError("Assertion failed");
	}
}
