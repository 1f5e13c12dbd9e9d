using System.Collections.Generic;
using UnityEngine;

public static class ListExtensions
{
	/// <summary>
	/// value held within [min, max].
	/// </summary>
	public static int choke(int value, int min, int max)
	{
		return value < min ? min : value > max ? max : value;
	}

	/// <summary>
	/// A random element with its index in [min, max), the range cut to the list; default (null
	/// for objects) when the list or the range is empty.
	/// </summary>
	public static T GetRandom<T>(this IList<T> list, int min = 0, int max = int.MaxValue)
	{
		if (list == null)
			return default(T);
		max = choke(max, 0, list.Count);
		min = choke(min, 0, max);
		if (min >= max)
			return default(T);
		return list[Random.Range(min, max)];
	}

	public static T GetRandomElement<T>(this IList<T> list)
	{
		return list.GetRandom();
	}
}
