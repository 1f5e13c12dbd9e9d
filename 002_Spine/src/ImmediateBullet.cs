/*
 * A hitscan bullet. On its first Update it fires all its beams at once by raycasting and applies
 * damage and knockback to each hit. It then lingers for a set number of frames before going back
 * to its pool or being destroyed. Beam count, spread, range, penetration chance, falloff, shake
 * and knockback all come from the ImmediateBulletDefinition given to inherit_definition, which
 * must be called before the first Update.
 */
using UnityEngine;

public class ImmediateBullet : Bullet
{
    ImmediateBulletDefinition _definition = null;

	
	/// <summary>
	/// The number of frames the bullet stays alive after firing; Free sets it back to 6 for reuse.
	/// </summary>
	public int _frameCount = 6;

    public override void Free()
    {
        // Resets the state before pooling, so a reused instance fires again on its next Update.
        _frameCount = 6;
        _fired = false;
        if (_pool != null)
        {
            _pool.Free(this);
        }
        else
        {
            Destroy(gameObject);
        }
    }

    protected override void Update()
    {
        if (_fired)
        {
            if (_frameCount > 0)
            {
                _frameCount--;
            }
            else
            {
                Free();
                return;
            }
        }
        else if (!_fired)
        {
            on_fire();
            _fired = true;
        }

    }

    protected override void on_fire()
    {
        ScreenEffects.instance.add_rattle(_definition.cam_shake);

        // Only the rotation's euler angles are used; each beam adds its random spread on the z
        // axis.
        Vector3 direction = transform.rotation.eulerAngles;

        int total_spread_hits = 0;      

        for (int i = 0; i < _definition.num_beams; i++)
        {
            // Each beam leans a random angle within the fire cone. The ray starts min_range ahead
            // in the firing direction, so very close targets are missed.
            Vector3 beam = Quaternion.Euler(direction + new Vector3(0f, 0f, Random.Range(-0.5f, 0.5f) * _definition.fire_cone_degrees)) * Vector3.right;
            Ray ray = new Ray(transform.position + beam * _definition.min_range * (float) _direction, beam * (float) _direction);
            Vector3 pos;

            RaycastHit[] hits = new RaycastHit[]{};
            // penetration is the chance, per beam, of hitting every collider along the ray instead
            // of only the first.
            if (Random.Range(0f, 1f) < _definition.penetration)
            {
                // MULTIHIT SUPA COOL --XX: CAREFUL
                hits = Physics.RaycastAll(ray, _definition.max_range - _definition.min_range, layer);
            }
            else
            {
                // SINGLETON MOTHERFUCKER
                RaycastHit h;
                if (Physics.Raycast(ray, out h, _definition.max_range - _definition.min_range, layer))
                {
                    hits = new RaycastHit[]{ h };
                }
            }
            
			// The first hit, or the far end of the range, only sets where the debug ray ends.
			if (hits.Length > 0) {
				pos = hits[0].point;
			}
			else {
                pos = ray.origin + ray.direction * _definition.max_range;
			}

			Vector3 origin = transform.position + transform.right * (float)_direction * _definition.min_range;
            UnityEngine.Debug.DrawRay(origin, pos-origin, Color.red, 2f);

            foreach(RaycastHit hit in hits)
            {
                IDamageable other = hit.collider.GetComponent<IDamageable>();

                if (other == null)
                {
                    Debug.LogError("Bullet hit something but it's not a IDamageable, how quaint! " + hit.collider.gameObject.name);
                    continue;
                }

                total_spread_hits++;

                float prop = 1f;
                float dist = Vector3.Distance(hit.point, position);

                // Damage drops linearly with distance from the bullet's position: falloff 0.01 at
                // distance 40 gives prop 0.6.
                prop -= _definition.damage_falloff * dist;

                other.ReceiveDamage(this, prop);

                other.ReceiveKnockback(Random.Range(0.9f, 1.1f) * _definition.knockback, transform.position, false);
            }
        }

    }

    public override void inherit_definition(BulletDefinition def)
    {
        _definition = (ImmediateBulletDefinition)def;
    }

    public override BulletDefinition definition
    {
        get
        {
            return _definition;
        }
    }
}
