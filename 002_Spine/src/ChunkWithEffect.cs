/*
 * Spawns the configured effect under the chunk, at y and z zero, on the bounce after which
 * bounce_count is 1; an empty first_bounce_effect turns this off.
 */
using UnityEngine;

public class ChunkWithEffect : Chunk
{
    public string first_bounce_effect = string.Empty;

    protected override void bounce()
    {
        base.bounce();
        if (bounce_count == 1)
        {
            Vector3 pos = transform.position;
            pos.z = 0f;
            pos.y = 0f;
            if (first_bounce_effect != string.Empty)
            {
                Utility.create_new_effect(Definitions.effect(first_bounce_effect), pos, false);
            }
        }
    }
}
