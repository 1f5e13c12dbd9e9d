/*
 * Loads the costume catalog: a JSON file in the persistent data folder wins, then the costumes
 * resource, then an empty catalog. Create then indexes each costume by id and sorts each costume's
 * levels by order, which later index lookups rely on.
 */
using System.Collections.Generic;
using System.IO;
using UnityEngine;

[System.Serializable]
public class Costumes
{
    public List<CostumeDefinition> costumes = new List<CostumeDefinition>();

    /// <summary>
    /// Not serialized; Create rebuilds it after every load, and a repeated id keeps the last
    /// costume.
    /// </summary>
    [System.NonSerialized]
    public Dictionary<string, CostumeDefinition> idToCostume = new Dictionary<string, CostumeDefinition>();

    /// <summary>
    /// Private so catalogs come only from Create, which builds the index.
    /// </summary>
    private Costumes()
    {
    }

    public static Costumes Create()
    {
        Costumes result = null;
        string json = string.Empty;
        string path = Application.persistentDataPath + "/cst.txt";

        if (File.Exists(path))
        {
            using (FileStream stream = new FileStream(path, FileMode.Open))
            {
                using (StreamReader reader = new StreamReader(stream))
                {
                    json = reader.ReadToEnd();
                }
            }
            result = JsonUtility.FromJson<Costumes>(json);
        }
        else
        {
            TextAsset asset = Resources.Load("costumes") as TextAsset;
            if (asset != null)
            {
                result = JsonUtility.FromJson<Costumes>(asset.text);
            }
            else
            {
                result = new Costumes();
            }
        }

        for (int count = result.costumes.Count, i = 0; i < count; i++)
        {
            CostumeDefinition costume = result.costumes[i];
            result.idToCostume[costume.id] = costume;
            costume.levels.Sort((l, r) => l.order.CompareTo(r.order));
        }

        return result;
    }

    public void SaveJSON()
    {
        string json = JsonUtility.ToJson(this);
        // FileMode.Truncate requires the file to exist already; the path is relative to the
        // working directory, which is the project folder in the editor.
        using (FileStream stream = new FileStream("Assets/Resources/costumes.json", FileMode.Truncate))
        {
            using (StreamWriter writer = new StreamWriter(stream))
            {
                writer.Write(json);
            }
        }
    }
}
