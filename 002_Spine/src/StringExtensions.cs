/*
 * Parses trimmed strings as int or float, logging an error and returning 0 when parsing fails.
 */
using System;
using UnityEngine;

public static class StringExtensions
{
	public static int ToInt(this string a)
	{
		int o = 0;
		bool ok = int.TryParse (a.Trim (), out o);
		if(!ok)
		{
			Debug.LogError ("parse as_int failed : " + a);
		}
		return o;
	}
	
	public static float ToFloat(this string a)
	{
		float o = 0;
		bool ok = float.TryParse (a.Trim (), out o);
		if(!ok)
		{
			Debug.LogError ("parse as_float failed : " + a);
		}
		return o;
	}
}
