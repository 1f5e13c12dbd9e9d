/*
 * Holds two global static switches.
 */
using UnityEngine;

public static class Settings
{
	public static bool use_overlay = false;
    public static bool texture_condensation = true;
}
