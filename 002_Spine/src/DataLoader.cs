/*
 * Sets up game-wide systems when its object wakes and records a per-level session snapshot. Awake
 * sets the platform, the frame rate, definitions, locales and the saved profile in that order,
 * then hooks scene loading. OnLevelStarted captures the starting gold and each weapon's ammo.
 * OnLevelEnded adds the closing values to the same record and converts it to JSON.
 */
using UnityEngine;
using UnityEngine.SceneManagement;
using System;
using Facebook.Unity;

public class DataLoader : MonoBehaviour
{
    public SessionData sessionData;

    public static DataLoader Data;

    void Awake()
    {
        // Only the first instance becomes Data. Later instances stay alive and still run all of
        // the setup below.
        if (Data == null)
        {
            Data = this;
        }

        Platform.SetPlatform();

        Application.targetFrameRate = 60;
        Definitions.make_sure_defs_are_loaded(false);
        Locales.init();
        PersistantData.LoadProfile(string.Empty);        
        Audio.play("Achievement");

        // Removing the handler before adding it keeps it registered once, even if Awake runs again
        // on this object.
        SceneManager.sceneLoaded -= OnSceneLoaded;
        SceneManager.sceneLoaded += OnSceneLoaded;
    }

    public void OnLevelStarted()
    {
        sessionData = new SessionData();
        sessionData.level = Level.current.levelDescriptor.name;
        sessionData.goldStart = PersistantData.Data.gold;

        for (int i = 0; i < PersistantData.Data.allWeapons.Count; i++)
        {
            var itemData = PersistantData.Data.allWeapons[i];

            SessionData.AmmoData ammoData = new SessionData.AmmoData();
            ammoData.id = itemData.id;
            ammoData.startAmmoCount = itemData.ammo;
            // A weapon counts as selected only if it is both unlocked and listed in
            // selectedWeapons.
            ammoData.isSelected = itemData.unlocked && PersistantData.Data.selectedWeapons.Contains(itemData.id);

            // Slot i pairs with index i in allWeapons. OnLevelEnded reads the same indices, so the
            // weapon order must not change between the two calls.
            sessionData.ammoData[i] = ammoData;
        }
    }

    public void OnLevelEnded()
    {
        // Relies on the sessionData record created by OnLevelStarted for this level.
        sessionData.goldEnd = PersistantData.Data.gold;

        for (int i = 0; i < PersistantData.Data.allWeapons.Count; i++)
        {
            var itemData = PersistantData.Data.allWeapons[i];
            var data = sessionData.ammoData[i];
            data.endAmmoCount = itemData.ammo;
        }

        string jsonSessionData = JsonUtility.ToJson(sessionData);
    }

    private void OnSceneLoaded(Scene scene, LoadSceneMode mode)
    {
        if (scene.name == "campaign_screen")
        {
            Audio.transit_music(2);
        }
    }
}
