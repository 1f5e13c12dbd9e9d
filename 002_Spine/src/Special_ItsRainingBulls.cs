/*
 * Follows the player and drops to_spawn objects at random x positions within max_spawn_distance of
 * the player, at y 0, until life_left runs out.
 */
using UnityEngine;

public class Special_ItsRainingBulls : SpecialPower
{
    public GameObject to_spawn;
    public float spawns_per_second;
    public float max_spawn_distance;
    public float life_left;

    /// <summary>
    /// Starts at 0, so the first object spawns on the first Update.
    /// </summary>
    private float next_spawn_in;


    protected override void trigger()
    {
		Audio.play("BullAppear");
    }


    void Update()
    {
        next_spawn_in -= Time.deltaTime;
        if (next_spawn_in <= 0)
        {
            spawn_child();
        }

        life_left -= Time.deltaTime;
        transform.position = PlayerController.Player.transform.position;
        if (life_left <= 0)
        {
            Destroy(gameObject);
        }
    }

    private void spawn_child()
    {
        GameObject obj = Instantiate(to_spawn);
        Vector3 pos = PlayerController.Player.transform.position;
        pos.x += Random.Range(-1f, 1f) * max_spawn_distance;
        pos.y = 0;
        obj.transform.position = pos;
        // The interval is the mean gap scaled by 0.5 to 2. For example, 4 spawns per second gives
        // gaps of 0.125 to 0.5 seconds.
        next_spawn_in = (1/spawns_per_second) * Random.Range(0.5f,2);

    }
}
