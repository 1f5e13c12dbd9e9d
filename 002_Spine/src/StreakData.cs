/*
 * Holds the streak counter definitions as a singleton that is created and filled from the streaks
 * JSON resource on first access. It also offers a way to write the data back to a file and a way
 * to reload it.
 */
using System;
using System.Collections.Generic;
using System.IO;

using UnityEngine;

/// The singleton container that loads and holds the streak counter settings
[Serializable]
public class StreakData {
	private static StreakData _instance;

	[XMLBind("streak_counter", XMLBindType.list, false)]
	public List<StreakCounterDefinition> counters = new List<StreakCounterDefinition>();
	
	public static StreakData instance {
		get {
			if (_instance == null) {
				_instance = new StreakData();
				TextAsset asset = Resources.Load("streaks") as TextAsset;
                if (asset != null)
                {
                    // Without the resource, the instance keeps an empty counters list.
                    JsonUtility.FromJsonOverwrite(asset.text, _instance);
                }
			}
			return _instance;
		}
	}

	public static void SaveJSON()
    {
        string jsonEncode = JsonUtility.ToJson(_instance);
        using (var stream = new FileStream("Assets/Resources/streaks.json", FileMode.Create))
        {
            using (var streamWriter = new StreamWriter(stream))
            {
                streamWriter.Write(jsonEncode);
            }
        }
    }

    public static void LoadFromJSON()
    {
        TextAsset asset = Resources.Load("streaks") as TextAsset;
        if (asset != null)
        {
            if (_instance == null)
            {
                _instance = new StreakData();
            }
            // Overwrites the existing instance, so references already handed out see the new data;
            // if the resource is missing, nothing changes.
            JsonUtility.FromJsonOverwrite(asset.text, _instance);
        }
    }
}
