/*
 * Loads level descriptors from a JSON text asset under Resources into a shared static list and a
 * lookup keyed by level name. Callers use LoadLevelDefinitionsIfNotLoaded to load lazily.
 */
using UnityEngine;
using System.Collections.Generic;

public class JaneDefinitions
{
    public static List<LevelDescriptor> levels = null;
    public static Dictionary<string, LevelDescriptor> levelNameToLevel = new Dictionary<string, LevelDescriptor>();

    public static int playerLayer = LayerMask.NameToLayer("Player");
    public static int levelStartTriggerLayer = LayerMask.NameToLayer("LevelStart");

    /// <summary>
    /// An empty list counts as not loaded, so a missing or empty file is read again on every call.
    /// </summary>
    public static void LoadLevelDefinitionsIfNotLoaded()
    {
        if (levels == null || levels.Count == 0)
            LoadLevelDefinitions();
    }

    public static void LoadLevelDefinitions()
    {
        JsonObjectWrapper<List<LevelDescriptor>> levelDescriptors = new JsonObjectWrapper<List<LevelDescriptor>>();

        TextAsset textFile = Resources.Load("levels/levels") as TextAsset;

        if(textFile != null)
        {
            levelDescriptors = JsonUtility.FromJson<JsonObjectWrapper<List<LevelDescriptor>>>(textFile.text);

            if (levelDescriptors == null || levelDescriptors.rootObject == null)
                levels = new List<LevelDescriptor>();
            else 
                levels = levelDescriptors.rootObject;
        }
        else
        {
            levels = new List<LevelDescriptor>();
        }

        for (int i = 0; i < levels.Count; i++)
        {
            // Indexer assignment means a duplicate level name keeps the last descriptor in file
            // order.
            levelNameToLevel[levels[i].name] = levels[i];
        }
    }
}
