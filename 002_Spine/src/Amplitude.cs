/*
 * Bobs a transform vertically: FixedUpdate pushes a vertical speed toward one side and reverses
 * that push once the speed passes speed_trigger in that direction, and Update moves the transform
 * by that speed each frame.
 */
using UnityEngine;

public class Amplitude : MonoBehaviour
{
    public Transform tf;

    public float speed_trigger;
    public float amplitude;

    private float _vaccel_direction = 1f;

    float vspeed;

    const float CORRECTION = 1f;

    void Start()
    {
        _vaccel_direction = (Random.Range(0f, 1f) < .5f) ? 1f : -1f;
        // The starting speed runs against the acceleration, at up to speed_trigger, so separate
        // instances start out of phase.
        vspeed = Random.Range(0f, speed_trigger) * -_vaccel_direction;
        amplitude *= Random.Range(.75f, 1.33f);
    }

    void Update()
    {
        Vector3 pos = tf.position;
        pos.y += vspeed * Time.deltaTime;
        tf.position = pos;
    }

    void FixedUpdate()
    {
        vspeed += _vaccel_direction * amplitude * Time.fixedDeltaTime * CORRECTION;
        if (_vaccel_direction > 0f)
        {
            if (vspeed > speed_trigger)
            {
                flip_speed();
            }
        }
        else if (vspeed < -speed_trigger)
        {
            flip_speed();
        }
    }

    void flip_speed()
    {
        _vaccel_direction *= -1f;
    }

    void on_entity_death()
    {
        Destroy(this);
    }
}
