// Stand-in for the Unity engine: LayerMask and the project's layer names.
using System.Collections.Generic;

namespace UnityEngine
{
	public struct LayerMask
	{
		// Unity's built-in layers, and the names the game asks for: "Player" is layer 20,
		// the bit the game's code uses for the player (PlayerController.LAYER = 1 << 20).
		static readonly Dictionary<int, string> s_Names = new Dictionary<int, string>
		{
			{ 0, "Default" },
			{ 1, "TransparentFX" },
			{ 2, "Ignore Raycast" },
			{ 4, "Water" },
			{ 5, "UI" },
			{ 8, "LevelStart" },
			{ 20, "Player" },
		};

		public static int NameToLayer(string layerName)
		{
			foreach (KeyValuePair<int, string> pair in s_Names)
				if (pair.Value == layerName)
					return pair.Key;
			return -1;
		}
	}
}
