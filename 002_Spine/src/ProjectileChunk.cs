/*
 * A body-part chunk that stays inert until on_chunkified or on_externally_created detaches it and
 * gives it a 6-unit sphere collider on the interactible layer. When kicked, it moves to the bullet
 * layer and flies off. The first enemy it touches takes 120 damage and knockback, after which its
 * collider is turned off and it tumbles away.
 */
using UnityEngine;

public class ProjectileChunk : Chunk
{
 
    bool _detached = false;
    bool _kicked = false;

    internal const int INTERACTIBLE_LAYER = 26;
    internal const int BULLET_LAYER = 22;

    void on_chunkified()
    {
        _detached = true;
        SphereCollider sc = gameObject.AddComponent<SphereCollider>();
        sc.radius = 6f;
        gameObject.layer = INTERACTIBLE_LAYER;
        // Only the chunkified path reprocesses the pivot; on_externally_created leaves it as it
        // is.
        reprocess_pivot();
    }

    internal void on_externally_created()
    {
        _detached = true;
        SphereCollider sc = gameObject.AddComponent<SphereCollider>();
        sc.radius = 6f;
        gameObject.layer = INTERACTIBLE_LAYER;
    }

    public void on_kicked(int direction)
    {
        gameObject.layer = BULLET_LAYER; // kicking shit propells it into the OTHER layer
        // A kick adds 4 seconds of life and clears ground contact, so the physics launches it
        // again.
        life_left += 4f;
        velocity = new Vector3(70f * direction, 42f);
        receive_spin(100f);
        ground_contact = false;
        _kicked = true;
    }

    void on_enemy_hit()
    {
        gameObject.layer = INTERACTIBLE_LAYER;
        GetComponent<Collider>().enabled = false; // only deal one hit to an enemy; don't let them get kicked around forever
        life_left = 1.5f;
        // Bounces back weakly: x reverses at 20% strength and y grows by 22%.
        velocity.x *= -0.2f;
        velocity.y *= 1.22f;
        spin.z = Random.Range(-400f, 400f);
    }

    protected override void Start()
    {
        numChunks++;
    }

    protected override void Update()
    {
        if (!_detached)
        {
            return;
        }
        base.Update();
    }

    protected override void FixedUpdate()
    {
        if (!_detached)
        {
            return;
        }
        do_physics();
    }

    void OnTriggerEnter(Collider other)
    {
        if (!_kicked)
        {
            return;
        }
        Enemy e = other.gameObject.GetComponent<Enemy>();
        if (e)
        {
            GenericDamage damage = new GenericDamage(transform.position, 120);
            e.ReceiveDamage(damage, 1f);
            e.ReceiveKnockback(15f, transform.position, false);
            on_enemy_hit();
        }
    }
}
