/*
 * Drives an enemy that walks toward its target while shielded. Once the player is close enough, it
 * plays a pre-explode animation, deals distance-scaled area damage, regenerates and goes back to
 * walking. Start caches the enemy, finds the attack with id "explode" and its bullet_shot effect,
 * and hooks Spine's Complete event. Update checks the trigger each frame and moves or turns the
 * body. SpineAnimationComplete advances the cycle SHIELDED, PREPARING_EXPLOSION, EXPLODING,
 * REGENERATING as each animation finishes, and the self collider is enabled from the trigger until
 * regeneration ends.
 */
using System;
using UnityEngine;
using SolmeLin;
using Spine;

public class LincolnAI : AI
{
    public enum State
    {
        SHIELDED,
        PREPARING_EXPLOSION,
        EXPLODING,
        REGENERATING
    }

    /// <summary>
    /// Defaults to SHIELDED, the first enum value, so the enemy starts out approaching.
    /// </summary>
    private State state;


    private EnemyLincoln lincoln;

    private Enemy.AttackData explodeAttack;
    private AttackEffectDefinition explodeAttackEffect;


    public LincolnAI() : base()
    {

    }

    protected override void think()
    {
        if (Level.current.paused)
            return;

        if (who.died)
            return;

        if (who.frozen)
            return;
    }

    protected override void Start()
    {
        base.Start();

        // The cast throws if the controlled actor is not an EnemyLincoln.
        lincoln = (EnemyLincoln)who;

        lincoln.skeletonAnimation.AnimationState.SetAnimation((UInt16)ANIM_LAYERS.MOVE, "walk", true);
        lincoln.skeletonAnimation.skeleton.flipX = true;


        int attacksAmount = lincoln.my_attacks.Length;

        // Every state change after the trigger depends on this handler, since nothing else in this
        // class advances the state.
        lincoln.skeletonAnimation.state.Complete += SpineAnimationComplete;

        lincoln.selfCollider.enabled = false;


        for (int i = 0; i < attacksAmount; i++)
        {
            Enemy.AttackData attackData = lincoln.my_attacks[i];

            // If several attacks have the id "explode", the last one found is kept.
            if (attackData.definition.id == "explode")
            {
                explodeAttack = attackData;
                explodeAttack.cooldown_left = 0;

                int count = attackData.definition.effects.Count;
                for (int j = 0; j < count; j++)
                {
                    // The first bullet_shot effect supplies the damage and the muzzle effect used
                    // by Explode.
                    if (attackData.definition.effects[j].kind == AttackEffectDefinition.Kind.bullet_shot)
                    {
                        explodeAttackEffect = attackData.definition.effects[j];
                        break;
                    }
                }
            }
        }


        // Turns the collider off again after 0.11 s through Invoke, which looks the method up by
        // its name string, so renaming DisableCollider would stop this call without a compile
        // error.
        Invoke("DisableCollider", 0.11f);
    }

    protected override void Update()
    {
        if (Level.current.paused)
            return;

        if (who.died)
            return;


        TryAttacks();

        // Only the shielded state moves the enemy; during the explosion cycle it stays in place
        // but keeps turning toward the target.
        if (state == State.SHIELDED)
            ApproachTarget();
        else
            FaceTarget();
    }

    private void DisableCollider()
    {
        lincoln.selfCollider.enabled = false;
    }

    private void TryAttacks()
    {
        // Any global cooldown left at or above float.Epsilon blocks the trigger, and so does a
        // can_attack status of zero or less.
        if (who.global_attack_cooldown >= float.Epsilon)
            return;

        if (who.status[ModifierType.can_attack] <= 0)
            return;


        if (state == State.SHIELDED)
        {
            float distanceToPlayer = lincoln.distance_to_player;

            // For example, a player 2.5 units away with distance_min 3 starts the explosion and
            // opens the collider window.
            if (distanceToPlayer < explodeAttack.definition.distance_min)
            {
                state = State.PREPARING_EXPLOSION;

                lincoln.selfCollider.enabled = true;

                lincoln.skeletonAnimation.AnimationState.SetAnimation((UInt16) ANIM_LAYERS.MOVE, "pre-explode", false);
            }
        }
    }

    private void ApproachTarget()
    {
        if (!target)
            return;

        FaceTarget();

        if (lincoln == null)
            return;

        lincoln.TryMove(lincoln.status.moveSpeed * lincoln.definition.move_speed, false);
    }

    private void FaceTarget()
    {
        if (!target)
            return;

        if (lincoln.died)
            return;

        float direction = target.selfTransform.position.x - lincoln.selfTransform.position.x;

        // A target at exactly the same x gives _flipDirection 1 but no flip, because the two tests
        // differ at zero.
        lincoln._flipDirection = (direction < 0) ? (-1) : (1);
        lincoln.skeletonAnimation.skeleton.flipX = (direction > 0) ? (true) : (false);
    }

    private void Explode()
    {
        Vector3 position = lincoln.melle_point.transform.position.FlattenZ();

        // The mask covers both player and enemy layers, so nearby enemies are caught in the blast
        // as well.
        Collider[] hittedColliders = Physics.OverlapSphere(position, explodeAttack.definition.distance_max, PlayerController.LAYER | Enemy.LAYER);

        foreach (Collider collider in hittedColliders)
        {
            IDamageable damageable = collider.gameObject.GetComponent<IDamageable>();

            float distance = (damageable.selfTransform.position - position).magnitude;
            // Damage falls off linearly with distance: with damage 100, distance_max 4 and a hit 1
            // unit away, Clamp01(0.75) * 100 floors to 75, and at the edge or beyond it is 0.
            int originalDamage = Mathf.FloorToInt(Mathf.Clamp01(1 - distance / explodeAttack.definition.distance_max) * explodeAttackEffect.damage);

            GenericDamage genericDamage = new GenericDamage(transform.localPosition, originalDamage, string.Empty);

            genericDamage.add_modifier("Enemy", 300);

            damageable.ReceiveDamage(genericDamage, 1);
        }
        

        Utility.create_new_effect(Definitions.effect(explodeAttackEffect.muzzle_effect), transform.position, lincoln.skeletonAnimation.skeleton.flipX);
        Audio.play("Explosion");
    }

    /// <summary>
    /// Each branch checks both the current state and the finished animation's name, so a completion
    /// that does not match leaves the state alone. No transition happens once the enemy has died.
    /// </summary>
    private void SpineAnimationComplete(TrackEntry track)
    {
        Debug.LogWarning("Animation complete: " + track.animation.name);

        if (state == State.PREPARING_EXPLOSION && track.animation.name == "pre-explode" && !lincoln.died)
        {
            lincoln.skeletonAnimation.AnimationState.SetAnimation((UInt16)ANIM_LAYERS.MOVE, "explode", false);

            state = State.EXPLODING;

            // Explode runs in the same callback that starts the explode animation, so the damage
            // lands as that animation begins, not when it ends.
            Explode();
        }
        else if (state == State.EXPLODING && track.animation.name == "explode" && !lincoln.died)
        {
            state = State.REGENERATING;

            lincoln.skeletonAnimation.AnimationState.SetAnimation((UInt16)ANIM_LAYERS.MOVE, "regen", false);
        }
        else if (state == State.REGENERATING && track.animation.name == "regen" && !lincoln.died)
        {
            state = State.SHIELDED;

            lincoln.skeletonAnimation.AnimationState.SetAnimation((UInt16)ANIM_LAYERS.MOVE, "walk", true);

            // Closes the collider window opened in TryAttacks.
            lincoln.selfCollider.enabled = false;
        }
    }

    private void SpineEvent(TrackEntry track, Spine.Event spineEvent)
    {
    }
}
