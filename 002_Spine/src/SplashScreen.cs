/*
 * One splash image that fades in, holds, then fades out in a coroutine, using durations read from
 * SplashManager.instance. It then sets complete so the manager can move on. activate starts this
 * lifecycle, and deactivate destroys the object.
 */
using UnityEngine;
using System.Collections;

public class SplashScreen : MonoBehaviour
{
    private float _alpha;

    private float texture_alpha
    {
        get
        {
            return _alpha;
        }
        set
        {
            _alpha = value;
            GetComponent<Renderer>().material.color = new Color(1f, 1f, 1f, _alpha);
        }
    }

    IEnumerator lifecycle()
    {
        // fade in
        float time_left = fade_duration;
        while (time_left > 0f)
        {
            // Alpha rises as the remaining time runs down: with a 1 s fade and 0.25 s left, alpha
            // is 0.75.
            texture_alpha = 1f - time_left / fade_duration;
            time_left -= Time.deltaTime;
            yield return null;
        }

        yield return new WaitForSeconds(SplashManager.instance.stay_duration);

        // fade out
        time_left = fade_duration;
        while (time_left > 0f)
        {
            time_left -= Time.deltaTime;
            // Alpha falls with the remaining time and can end slightly below zero on the last
            // frame.
            texture_alpha = time_left / fade_duration;
            yield return null;
        }
        complete = true;
    }
    float fade_duration { 
        get
        {
            return SplashManager.instance.fade_duration;
        }
    }
    internal void activate()
    {
        gameObject.SetActiveRecursively(true);
        complete = false;
        StartCoroutine(lifecycle());
    }
    internal void deactivate()
    {
        Destroy(gameObject);
    }

    internal bool complete { get; private set; }
}
