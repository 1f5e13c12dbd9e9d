/*
 * Returns a copy of the vector with its z component set to zero.
 */
using UnityEngine;

public static class Vector3Extensions
{
	public static Vector3 FlattenZ(this Vector3 v)
	{
		return new Vector3(v.x, v.y, 0);
	}
}
