/*
 * Loads a GameObject from Unity Resources by name on demand and instantiates copies, calling Load
 * itself on first use if needed.
 */
using UnityEngine;

public class AssetDescriptor
{
    public GameObject loadedAsset;

    public string name = string.Empty;

    public AssetDescriptor()
    {
    }

    public void Load()
    {
        // An empty name skips loading, so loadedAsset stays null.
        if (name == string.Empty)
        {
            return;
        }
        // The as cast yields null when the resource is missing or not a GameObject.
        loadedAsset = Resources.Load(name) as GameObject;
    }

    public GameObject CreateInstance()
    {
        if (loadedAsset == null)
        {
            Load();
        }
        return GameObject.Instantiate(loadedAsset);
    }
}
