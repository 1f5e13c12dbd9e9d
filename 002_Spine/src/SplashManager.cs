/*
 * Plays a list of splash screens in order. Each one is activated in turn, and when Update sees the
 * current one complete, it is destroyed and the next one starts. Past the last screen, it loads
 * next_scene and destroys itself. The static instance gives the screens their fade and stay
 * durations.
 */
using UnityEngine;

public class SplashManager : MonoBehaviour
{
    static SplashManager _instance;

    public string next_scene;

    public SplashScreen[] activation_sequence;

    public float fade_duration = 1f;
    public float stay_duration = 3f;

    int sequence_id = -1;

    SplashScreen current_screen
    {
        get
        {
            // An index before the start or past the end gives no screen.
            if (sequence_id < 0)
            {
                return null;
            }
            if (sequence_id >= activation_sequence.Length)
            {
                return null;
            }
            return activation_sequence[sequence_id];
        }
    }
    
    public static SplashManager instance
    {
        get
        {
            return _instance;
        }
    }

	// Use this for initialization
	void Start ()
    {
        _instance = this;
        sequence_id =- 1;
        next_screen();
	}

    void Update()
    {
        if ((current_screen != null) && (current_screen.complete))
        {
            next_screen();
        }
    }

    void next_screen()
    {
        if (current_screen)
        {
            current_screen.deactivate();
        }
        sequence_id++;
        if (current_screen)
        {
            current_screen.activate();
        }
        // After the last screen, current_screen is null, so nothing is activated before the scene
        // loads.
        if (sequence_id >= activation_sequence.Length)
        {
            entire_sequence_complete();
            Destroy(gameObject);
            return;
        }
    }

    void entire_sequence_complete()
    {
        Debug.Log("Loading lvl" + next_scene);
        Application.LoadLevel(next_scene);
    }
}
