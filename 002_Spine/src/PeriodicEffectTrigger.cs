/*
 * Every period seconds, spawns the configured effect at this position and plays the configured
 * sound, skipping either one when its id is empty; it removes itself on entity death.
 */
using UnityEngine;

public class PeriodicEffectTrigger : MonoBehaviour
{

    public string effect_id = string.Empty;
    public string audio_id = string.Empty;
    public float period = 4f;
	// Use this for initialization

	void Start ()
    {
        // The first run comes after a random delay between period/5 and period.
        InvokeRepeating("_execute", Random.Range(period / 5f, period), period);
	}
	
    void _execute()
    {
        if (effect_id != string.Empty)
        {
            Utility.create_new_effect(Definitions.effect(effect_id), transform.position, false);
        }
        
        if (audio_id != string.Empty)
        {
            Audio.play(audio_id);
        }
    }

    void on_entity_death()
    {
        Destroy(this);
    }
}
