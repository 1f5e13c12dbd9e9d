/*
 * Instead of bouncing, the bullet explodes and dies. It damages every enemy-layer collider within
 * 20 units, scales that damage by distance against detonation_radius, then spawns the explosion
 * effect and plays the explosion sound.
 */
using UnityEngine;

public class ExplosiveBullet : MaterialBullet
{
    public string explosion_effect;
    public int detonation_radius;

    protected override void bounce()
    {
        // exploide
        explode();
        die();
    }

    void explode()
    {
        // damage targets
        Collider[] candidates = Physics.OverlapSphere(transform.position, 20f, Enemy.LAYER);
        foreach (Collider candidate in candidates)
        {
            LevelObject lo = candidate.gameObject.GetComponent<LevelObject>();

            // now calc damage
            float dist = (lo.transform.position - transform.position).magnitude;
            // Damage falls off linearly but never drops below half: with radius 10, a target 3
            // away takes 70% and one 8 away takes 50%.
            float prop = 1 - dist / detonation_radius;
            if (prop < 0.5f)
            {
                prop = 0.5f;
            }
            int actual_damage = Mathf.FloorToInt(prop * damage);
            GenericDamage gd = new GenericDamage(transform.localPosition, actual_damage);
            lo.ReceiveDamage(gd, 1f);
        }

        // play effect
        // play sound ExplosionSound
        Utility.create_new_effect(Definitions.effect(explosion_effect), transform.position, false);
        Audio.play("Explosion");
    }
}
