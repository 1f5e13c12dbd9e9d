/*
 * Drives an enemy that loops a jump animation and turns toward and walks at its target every
 * frame. Once within 6 units, it damages every damageable collider on layers 20 and 21 within a
 * radius of 5.
 */
using UnityEngine;
using Spine;

public class BabuskaAI : AI
{
    SpineEnemy babuska;
    Enemy.AttackData jumpAttack;
    AttackEffectDefinition jumpAttackEffect;
    public Transform projectilePoint;

    protected override void think()
    {
        if (Level.current.paused) { return; }
        if (who.died) { return; }
        if (who.frozen) { return; }
    }

    // Use this for initialization
    protected override void Start()
    {
        base.Start();
        babuska = (SpineEnemy)who;
        // The animation name is built from the last character of the definition id, so an id
        // ending in 2 gives Babushka2_Jump. The cast throws if who is not a SpineEnemy.
        char[] idChars = babuska.definition.id.ToCharArray();
        string jumpAnim = "Babushka" + idChars[idChars.Length - 1] + "_Jump";
        babuska.skeletonAnimation.AnimationState.SetAnimation((int)ANIM_LAYERS.MOVE, jumpAnim, true);
        babuska.skeletonAnimation.skeleton.flipX = true;
        int attacks_n = babuska.my_attacks.Length;
        babuska.skeletonAnimation.state.Event += new Spine.AnimationState.TrackEntryEventDelegate(SpineEvent);
        babuska.skeletonAnimation.state.Complete += new Spine.AnimationState.TrackEntryDelegate(SpineAnimationComplete);
    }

    // Update is called once per frame
    protected override void Update()
    {
        if (Level.current.paused) { return; }
        if (babuska.died) { return; }
        if (babuska.frozen) { return; }
        // The attack check runs before movement, and nothing runs while paused, dead or frozen.
        TryAttacks();
        ApproachTarget();
    }

    private void DisableCollider()
    {
        babuska.selfCollider.enabled = false;
    }

    private void TryAttacks()
    {
        if (this.distance_to_target <= 6)
        {
            Explode();
        }
    }

    private void Explode()
    {
        // Each collider gets its own damage object, so a target with two colliders in range is hit
        // twice.
        Collider[] allColliders = Physics.OverlapSphere(transform.position, 5, (1 << 20) | (1 << 21));
        foreach (Collider c in allColliders)
        {
            IDamageable d = c.gameObject.GetComponent<IDamageable>();
            if (d == null) { continue; }
            int dmgAmt = 120;
            GenericDamage dmg = new GenericDamage(transform.localPosition, dmgAmt, "");
            dmg.add_modifier("Enemy", 1000);
            d.ReceiveDamage(dmg);

        }
        Audio.play("Explosion");
    }

    private void ApproachTarget()
    {
        if (!target) return;
        FaceTarget();
        if (babuska == null) return;
        // Speed is the status multiplier times the definition's base speed.
        babuska.TryMove(babuska.status.moveSpeed * babuska.definition.move_speed);
    }

    private void FaceTarget()
    {
        if (!target) return;
        if (babuska.died) { return; }
        // A target at x 10 with self at x 4 gives 6, so the direction is 1 and flipX is true.
        float toTarget = target.selfTransform.position.x - babuska.selfTransform.position.x;
        babuska._flipDirection = (toTarget < 0) ? -1 : 1;
        babuska.skeletonAnimation.skeleton.flipX = (toTarget > 0) ? true : false;
    }

    #region animation callbacks

    private void SpineAnimationComplete(TrackEntry track)
    {
        Debug.LogWarning("Animation complete: " + track.animation.name);
    }

    private void SpineEvent(TrackEntry track, Spine.Event spineEvent)
    {
    }
    #endregion
}
