/*
 * Runs a timed stampede: after spawn_start_at it spawns random pool prefabs at random intervals,
 * shakes the screen every frame, and destroys itself 3 seconds after spawning ends.
 */
using SolmeLin;
using UnityEngine;

public class Special_Stampede : SpecialPower
{
    public GameObject[] spawn_pool;
    public float spawn_interval_min;
    public float spawn_interval_max;
    public float spawn_start_at;
    public float spawn_end_at;
    public float spawn_x_min;
    public float spawn_x_max;
    public float spawn_altitude;


    private float life_left = 100f;
    private float next_spawn_in = 100;


    protected override void trigger()
    {
        next_spawn_in = spawn_start_at;
        // Both timers count from the trigger. With a start of 1 and an end of 6, spawning runs
        // from 1 to 5 seconds.
        life_left = spawn_end_at - spawn_start_at;
        Audio.play_pitched("Stampede", 2f);
    }

    void Update()
    {
        life_left -= Time.deltaTime;
        next_spawn_in -= Time.deltaTime;

        if (life_left <= 0)
        {
            Destroy(gameObject, 3f);
        }
        else
            if (next_spawn_in <= 0)
            {
                do_spawn();
                // Adding to the timer, rather than resetting it, carries any overshoot into the
                // next interval.
                next_spawn_in += Random.Range(spawn_interval_min, spawn_interval_max);
            }

        ScreenEffects.instance.add_rattle(5f);
        
    }

    private void do_spawn()
    {
        Level.current.instantiate_to_tray(spawn_pool.GetRandom(), transform.localPosition.x + Random.Range(spawn_x_min, spawn_x_max), spawn_altitude);
    }
}
