/*
 * On firing, splits into a random number of shard bullets that share its damage equally and copy
 * its direction, then destroys the original.
 */
using UnityEngine;

public class BulletClusterSpawner : MaterialBullet
{
    public string shard_id;
    public int shards_to_spawn_min;
    public int shards_to_spawn_max;

    protected override void on_fire()
    {
        base.on_fire();
        int shards_to_spawn = Random.Range(shards_to_spawn_min, shards_to_spawn_max + 1);
        // For example, 100 damage over 3 shards gives (int)(0.333 * 100) = 33 per shard,
        // truncated.
        float divisor = 1f / shards_to_spawn;
        for (int i = 0; i < shards_to_spawn; i++)
        {
            Bullet bullet = LevelObject.spawn_bullet("cluster_child", shard_id, transform, shooter, layer, (int)(divisor * damage), 0);
            MaterialBullet mb = bullet as MaterialBullet;
            if (mb)
            {
                mb.direction = direction;
            }
        }
        Destroy(gameObject);
    }
}
