/*
 * Loads the mission list from JSON and indexes it by id. Create prefers a saved msn.txt in the
 * persistent data path and otherwise reads the "missions" text asset from Resources. If neither
 * exists, it falls back to an empty list. SaveJSON writes the list to the project's Resources
 * folder.
 */
using System;
using System.Collections.Generic;
using System.IO;
using UnityEngine;
using UnityEngine.Assertions;

[Serializable]
public class Missions
{
    public List<MissionDefinition> missions = new List<MissionDefinition>();

    /// <summary>
    /// Not serialized, so the index is empty after deserializing and Create rebuilds it after every
    /// load.
    /// </summary>
    [NonSerialized]
    public Dictionary<string, MissionDefinition> idToMission = new Dictionary<string, MissionDefinition>();

    private Missions()
    {

    }

    public static Missions Create()
    {
        Missions missions = null;
        string json = string.Empty;
        
        string persistantDataPath = Application.persistentDataPath + "/" + "msn" + ".txt";
        if (System.IO.File.Exists(persistantDataPath))
        {
            using (FileStream fs = new FileStream(persistantDataPath, FileMode.Open))
            {
                using (StreamReader sr = new StreamReader(fs))
                {
                    json = sr.ReadToEnd();
                }
            }
            missions = JsonUtility.FromJson<Missions>(json);
        }
        else
        {
            TextAsset textAsset = Resources.Load("missions") as TextAsset;

            if (textAsset != null)
                missions = JsonUtility.FromJson<Missions>(textAsset.text);
            else
                missions = new Missions();
        }

        int amount = missions.missions.Count;
        // On duplicate ids the later entry overwrites the earlier one in idToMission, while both
        // stay in the list.
        for (int i = 0; i < amount; i++)
        {
            MissionDefinition mission = missions.missions[i];
            missions.idToMission[mission.id] = mission;
        }
        
        return missions;
    }

    public void SaveJSON()
    {
        string json = JsonUtility.ToJson(this);

        string jsonFilePath = "Assets/Resources/missions.json";

        // FileMode.Truncate throws if the file does not exist. The path is relative to the working
        // directory, which in the Unity editor is the project folder.
        using (FileStream fs = new FileStream(jsonFilePath, FileMode.Truncate))
        {
            using (StreamWriter sw = new StreamWriter(fs))
            {
                sw.Write(json);
            }
        }
    }
}
