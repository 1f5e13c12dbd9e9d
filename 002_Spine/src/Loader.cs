/*
 * Boot step: sets the platform, sets the iOS frame rate, loads definitions and locales, then in a
 * later invoke loads the profile and moves to the first level.
 */
using UnityEngine;

public class Loader : MonoBehaviour
{
    public string first_level_to_load;

    void Start()
    {
        Platform.SetPlatform();

        if (Application.platform == RuntimePlatform.IPhonePlayer)
        {
            Application.targetFrameRate = Platform.DesiredFrameRate();
        }

        Definitions.make_sure_defs_are_loaded(false);
        Locales.init();
        Invoke("load_first_level", 0f);
    }

    void load_first_level()
    {
        PersistantData.LoadProfile(string.Empty);
        Transitioner.load_scene(first_level_to_load, null);
    }
}
