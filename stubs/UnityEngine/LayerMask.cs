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

		int m_Mask;

		public int value { get { return m_Mask; } set { m_Mask = value; } }

		public static implicit operator int(LayerMask mask) { return mask.m_Mask; }
		public static implicit operator LayerMask(int intVal)
		{
			LayerMask mask;
			mask.m_Mask = intVal;
			return mask;
		}

		public static int NameToLayer(string layerName)
		{
			foreach (KeyValuePair<int, string> pair in s_Names)
				if (pair.Value == layerName)
					return pair.Key;
			return -1;
		}

		public static string LayerToName(int layer)
		{
			string name;
			return s_Names.TryGetValue(layer, out name) ? name : "";
		}

		public static int GetMask(params string[] layerNames)
		{
			int mask = 0;
			foreach (string name in layerNames)
			{
				int layer = NameToLayer(name);
				if (layer != -1)
					mask |= 1 << layer;
			}
			return mask;
		}
	}
}
