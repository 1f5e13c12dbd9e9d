/*
 * Drives a walking boss enemy that chooses among three attacks, which Start looks up by definition
 * id: Expand, Fist and Bowels. Each Update, unless the level is paused or the enemy is dead or
 * frozen, it first tries one attack and then turns and walks toward the target. attackState holds
 * off new attacks until the Spine Complete handler sees an "attack" or "throw" animation end; the
 * handler then resets the state to NONE and restarts the walk loop. Bowels projectiles are spawned
 * from Spine "projectile" events, each one creating a projectile enemy at projectilePoint.
 */
using UnityEngine;
using Spine;

public class NapoleonAI : AI
{
    public Transform projectilePoint;

    private AttackState                 attackState;

    private SpineEnemy                  napoleon;

    private Enemy.AttackData            bowelsAttack;
    private AttackEffectDefinition      bowelsAttackEffect;

    private Enemy.AttackData            fistAttack;

    private Enemy.AttackData            expandAttack;

    /// <summary>
    /// NONE is the only state in which TryAttacks starts an attack. FIST and BOWELS last until
    /// SpineAnimationComplete sees an "attack" or "throw" animation end.
    /// </summary>
    public enum AttackState
    {
        NONE,
        FIST,
        BOWELS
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

        napoleon = who as SpineEnemy;

        napoleon.skeletonAnimation.AnimationState.SetAnimation((int)ANIM_LAYERS.MOVE, "walk", true);

        napoleon.skeletonAnimation.skeleton.flipX = true;

        var numAttacks = napoleon.my_attacks.Length;

        // Subscribing here ties projectile spawning and the attack-state reset to the animation
        // timeline rather than to Update.
        napoleon.skeletonAnimation.state.Event += SpineEvent;
        napoleon.skeletonAnimation.state.Complete += SpineAnimationComplete;

        // Each matching attack is stored and its cooldown zeroed, so every one found is ready from
        // the first frame; other ids are ignored. For Bowels, only the first bullet_shot effect is
        // kept. It later supplies the projectile enemy id, the explosion damage and the muzzle
        // effect.
        for (int i = 0; i < numAttacks; i++)
        {
            Enemy.AttackData attack = napoleon.my_attacks[i];

            if (attack.definition.id == "Bowels")
            {
                bowelsAttack = attack;
                bowelsAttack.cooldown_left = 0;

                var numEffects = attack.definition.effects.Count;

                for (int j = 0; j < numEffects; j++)
                {
                    if (attack.definition.effects[j].kind == AttackEffectDefinition.Kind.bullet_shot)
                    {
                        bowelsAttackEffect = attack.definition.effects[j];
                        break;
                    }
                }
            }
            else if (attack.definition.id == "Fist")
            {
                fistAttack = attack;
                fistAttack.cooldown_left = 0;
            }
            else if (attack.definition.id == "Expand")
            {
                expandAttack = attack;
                expandAttack.cooldown_left = 0;
            }
        }
    }

    protected override void Update()
    {
        if (Level.current.paused)
            return;

        if (napoleon.died)
            return;

        if (napoleon.frozen)
            return;

        TryAttacks();
        ApproachTarget();
    }

    private void DisableCollider()
    {
        napoleon.selfCollider.enabled = false;
    }

    private void TryAttacks()
    {
        // Any remaining global cooldown, a can_attack status of zero or less, or an attack already
        // in progress blocks all attacks for this frame.
        if (who.global_attack_cooldown >= float.Epsilon)
            return;

        if (who.status[ModifierType.can_attack] <= 0)
            return;

        if (attackState != AttackState.NONE)
            return;

        var distanceToTarget = napoleon.distance_to_player;

        // The checks run in priority order, and at most one attack starts per call. Expand needs
        // the player within its distance_max and pushes the target back with a fixed knockback of
        // 250 from the enemy's position. It sets no attackState and plays no animation, so the
        // enemy keeps walking.
        if (expandAttack != null
            && distanceToTarget < expandAttack.definition.distance_max 
            && expandAttack.cooldown_left <= 0)
        {
            target.ReceiveKnockback(250, napoleon.selfTransform.position, false);
            expandAttack.cooldown_left = expandAttack.definition.local_cooldown;
            expandAttack.times_triggered++;
        }
        else if (distanceToTarget < fistAttack.definition.distance_max
                && fistAttack.cooldown_left <= 0)
        {
            // Fist goes through the enemy's own execute_attack. FIST then blocks further attacks
            // until an animation completes.
            napoleon.execute_attack(fistAttack);
            attackState = AttackState.FIST;
        }
        else if (bowelsAttack.cooldown_left <= 0)
        {
            // Bowels fires only inside the open window between distance_min and distance_max. With
            // 2 and 8, a player 5 away triggers it, while one at 1 or 9 does not and the cooldown
            // stays untouched. The throw animation's projectile events do the spawning.
            if (distanceToTarget < bowelsAttack.definition.distance_max
                    && distanceToTarget > bowelsAttack.definition.distance_min)
            {
                attackState = AttackState.BOWELS;

                napoleon.skeletonAnimation.AnimationState.SetAnimation((int)ANIM_LAYERS.MOVE, "throw", false);
                
                bowelsAttack.cooldown_left = bowelsAttack.definition.local_cooldown;
                bowelsAttack.times_triggered++;
            }
        }
    }

    private void FistAttack()
    {
        if (fistAttack.cooldown_left > 0)
            return;

        var distance = napoleon.selfTransform.position.x - target.selfTransform.position.x;
    }

    private void ThrowBowels()
    {
        // The projectile enemy comes from the Bowels attack's bullet_shot effect found in Start.
        EnemyDefinition bowelsDefinition = Definitions.enemy(bowelsAttackEffect.bullet_id);

        GameObject       bowelsPrefab = ResourceManager.get_resource(bowelsDefinition.prefab_id, ResType.prefab) as GameObject;

        GameObject           bowelsGO = Level.current.instantiate_to_tray(bowelsPrefab, projectilePoint.position.x, projectilePoint.position.y);

        Enemy          bowels = bowelsGO.GetComponentInChildren<Enemy>();
        bowels.inherit_definition(bowelsDefinition);
        // Invoke calls the projectile's launched method by name after 0.05 seconds, once it has
        // been placed and given its definition.
        bowels.Invoke("launched", 0.05f);
    }

    private void ApproachTarget()
    {
        if (!target) return;

        FaceTarget();

        if (napoleon == null) return;

        // Speed is the status moveSpeed multiplier times the definition's base move_speed.
        napoleon.TryMove(napoleon.status.moveSpeed * napoleon.definition.move_speed, false);
    }

    private void FaceTarget()
    {
        if (!target) return;

        if (napoleon.died) return;

        // Heading is the target's x minus this enemy's x. With the target at 5 and the enemy at 2
        // it is 3, giving _flipDirection 1 and flipX true. A target to the left gives -1 and flipX
        // false, and an equal x gives 1 with flipX false.
        var heading = (target.selfTransform.position.x - napoleon.selfTransform.position.x);

        napoleon._flipDirection = heading < 0 ? -1 : 1;

        napoleon.skeletonAnimation.skeleton.flipX = (heading > 0) ? true : false;
    }

    private void Explode()
    {
        Vector3 explosion_point = napoleon.melle_point.transform.position.FlattenZ();

        // Only colliders on the player and enemy layers within the Bowels distance_max are
        // gathered.
        Collider[] overlapped = Physics.OverlapSphere(explosion_point, bowelsAttack.definition.distance_max,
            PlayerController.LAYER | Enemy.LAYER);

        foreach (var other_collider in overlapped)
        {
            IDamageable other = other_collider.gameObject.GetComponent<IDamageable>();

            if (other == null)
                continue;

            float distance = (other.selfTransform.position - explosion_point).magnitude;
            // Damage falls off linearly with distance. With distance_max 4 and effect damage 100,
            // a target 1 away takes floor(0.75 * 100) = 75, and one at or beyond 4 takes 0.
            int actual_damage = Mathf.FloorToInt(Mathf.Clamp01(1 - (distance / bowelsAttack.definition.distance_max)) * bowelsAttackEffect.damage);

            GenericDamage damage = new GenericDamage(this.transform.localPosition, actual_damage, string.Empty);
            damage.add_modifier("Enemy", 300);

            other.ReceiveDamage(damage, 1f);
        }

        Utility.create_new_effect(Definitions.effect(bowelsAttackEffect.muzzle_effect), this.transform.position, napoleon.skeletonAnimation.skeleton.flipX);

        Audio.play("Explosion");
    }

    private void SpineAnimationComplete(TrackEntry track)
    {
        Debug.LogWarning("Animation complete: " + track.animation.name);

        if(track.animation.name == "attack" || track.animation.name == "throw")
        {
            napoleon.skeletonAnimation.AnimationState.SetAnimation((int)ANIM_LAYERS.MOVE, "walk", true);
            attackState = AttackState.NONE;
        }
    }

    private void SpineEvent(TrackEntry track, Spine.Event spineEvent)
    {
        if(spineEvent.Data.name == "projectile")
        {
            var eventValue = spineEvent.intValue;

            // Values 1, 2 and 3 each spawn one projectile, so a throw carrying all three events
            // throws three. Any other value is ignored.
            if(eventValue == 1 || eventValue == 2 || eventValue == 3)
            {
                ThrowBowels();
            }
        }
    }
}
