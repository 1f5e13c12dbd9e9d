/*
 * Abstract pooled projectile: the long ResetFromPool overload activates it at a muzzle with its
 * definition, target layer, shooter, damage and direction. The subclass's on_fire runs from the
 * first Update while _fired is false, after which _fired blocks further calls. Free returns the
 * bullet to the pool assigned through the pool property.
 */
using UnityEngine;

public abstract class Bullet : MonoBehaviour, IDamageInflicter, SolmeLin.Pool.IPoolable<Bullet>
{
    protected bool _fired = false;

    // petty efficiency, storing layer is slightly less expensive than calling gameObject.layer
    internal int layer;

    public IShooter shooter;
    public float base_damage;

    public Vector3 position
    {
        get
        {
            return transform.localPosition;
        }
    }

    public int damage
    {
        get
        {
            float mult = (shooter == null) ? 1f : shooter.damage_multiplier;
            // Each read rolls anew: with min 2, max 4, a roll of 3.5, multiplier 1.5 and
            // base_damage 10, the result is 52.5, floored to 52; a null shooter counts as
            // multiplier 1.
            return Mathf.FloorToInt(Random.Range(definition.min_damage, definition.max_damage) * mult * base_damage);
        }
    }

    public DamageModifier[] modifiers
    {
        get
        {
            // ToArray hands out a fresh array, so callers can't resize or reorder the definition's
            // list.
            return definition.modifiers.ToArray();
        }
    }

    public string effect_id
    {
        get
        {
            return definition.hit_effect;
        }
    }

    protected virtual void Update()
    {
        if (!_fired)
        {
            on_fire();
            _fired = true;
        }
    }

    protected SolmeLin.Pool.Pool<Bullet> _pool;

    protected int _direction;

    protected abstract void on_fire();

    public virtual void Free()
    {
        // Needs pool set first, because Free reaches _pool directly.
        _pool.Free(this);
    }

    public void ResetFromPool()
    {
        gameObject.SetActive(true);
    }

    public virtual void ResetFromPool(string name, BulletDefinition bullet_def, Transform muzzle, IShooter shooter, int target_layer, int damage, int direction)
    {
        ResetFromPool();

        Transform t = transform;
        t.position = muzzle.position;
        t.rotation = Quaternion.identity;

        inherit_definition(bullet_def);
        layer = target_layer;
        this.shooter = shooter;
        base_damage = damage;
        _direction = direction;
    }

    public abstract void inherit_definition(BulletDefinition def);

    public abstract BulletDefinition definition { get; }


    #region IPoolable Members

    public SolmeLin.Pool.Pool<Bullet> pool
    {
        get { return _pool; }
        set { _pool = value; }
    }

    #endregion

    #region IIdentifiable Members

    public string id
    {
        get { return name; }
    }

    #endregion
}
