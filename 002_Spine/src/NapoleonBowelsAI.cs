/*
 * Drives a Spine-animated flying enemy that moves toward its target, blows up once it is close to
 * the player, and otherwise turns into another enemy when its growing animations finish. Start
 * must run first: it casts the base who to SpineEnemy, finds the "Bowels" and "Explosion" attacks
 * and their effects, and hooks Spine's event and completion callbacks. Update then runs movement
 * before the explosion check each frame unless the game is paused or the enemy is dead or frozen.
 * Completing "flyingGrowing" starts "transforming", and completing that spawns the enemy named by
 * the bowels effect and despawns this one.
 */
using Spine;

using UnityEngine;

using Spine.Unity;



public class NapoleonBowelsAI : AI
{
    /// <summary>
    /// The same object as the base who, cast once in Start and read by every other method.
    /// </summary>
    private SpineEnemy napoleonBowels;
    /// <summary>
    /// Its definition's distance_max is the radius used by Explode; stays unset if no attack has
    /// the id "Bowels".
    /// </summary>
    private Enemy.AttackData bowelsAttack;
    /// <summary>
    /// The first bullet_shot effect of the bowels attack; its bullet_id is used as an enemy
    /// definition id by SpawnNapoleon, and its damage and muzzle_effect by Explode.
    /// </summary>
    private AttackEffectDefinition bowelsAttackEffect;

    /// <summary>
    /// Its definition's distance_max is both the trigger distance and half the damage radius in
    /// TryAttacks.
    /// </summary>
    private Enemy.AttackData explosionAttack;
    /// <summary>
    /// The first spawn effect of the explosion attack; its bullet_id names the visual effect and
    /// its damage feeds the radius damage.
    /// </summary>
    private AttackEffectDefinition explosionAttackEffect;

    public Transform projectilePoint;

    protected override void think()
    {

        //if the game is paused, we decide nothing.
        if (Level.current.paused)
            return;

        //if the monster is already dead, we decide nothing. PERIOD.
        if (who.died == true)
            return;

        //if the monster is frozen, we decide nothing.
        if (who.frozen == true)
            return;
    }


    protected override void Start()
    {
        base.Start();

        //Cast 'who' to SpineEnemy. who is declared in the base class.
        napoleonBowels = (SpineEnemy)who;
        // Looped on the MOVE track; Spine raises Complete at the end of each loop, so the first
        // pass ends in SpineAnimationComplete switching to "transforming".
        napoleonBowels.skeletonAnimation.AnimationState.SetAnimation((int)ANIM_LAYERS.MOVE, "flyingGrowing", true);
        // Matches FaceTarget, which sets flipX to true while the target is to the right.
        napoleonBowels.skeletonAnimation.skeleton.flipX = true;
        napoleonBowels.skeletonAnimation.state.Event += SpineEvent;
        napoleonBowels.skeletonAnimation.state.Complete += SpineAnimationComplete;

        int numAttacks = napoleonBowels.my_attacks.Length;
        for (int i = 0; i < numAttacks; ++i)
        {
            Enemy.AttackData attack = napoleonBowels.my_attacks[i];
            // Ids are matched exactly; if two attacks share an id, the later one replaces the
            // earlier.
            if (attack.definition.id == "Bowels")
            {
                bowelsAttack = attack;
                // A zero cooldown leaves the attack ready at once.
                bowelsAttack.cooldown_left = 0.0f;

                int numEffects = attack.definition.effects.Count;
                for (int e = 0; e < numEffects; ++e)
                {
                    AttackEffectDefinition eff = attack.definition.effects[e];
                    if (eff.kind == AttackEffectDefinition.Kind.bullet_shot)
                    {
                        bowelsAttackEffect = eff;
                        // Only the first effect of the wanted kind is kept.
                        break;
                    }
                }
            }
            else if (attack.definition.id == "Explosion")
            {
                explosionAttack = attack;
                explosionAttack.cooldown_left = 0.0f;

                int numEffects = attack.definition.effects.Count;
                for (int e = 0; e < numEffects; ++e)
                {
                    AttackEffectDefinition eff = attack.definition.effects[e];
                    if (eff.kind == AttackEffectDefinition.Kind.spawn)
                    {
                        explosionAttackEffect = eff;
                        break;
                    }
                }
            }
        }
    }

    protected override void Update()
    {
        if (Level.current.paused)
            return;

        if (napoleonBowels.died)
        {
            // Hidden on every frame while dead, and no movement or attack runs.
            napoleonBowels.display_obj.gameObject.SetActive(false);
            return;
        }

        if (napoleonBowels.frozen)
            return;

        ApproachTarget();
        TryAttacks();
    }

    void DisableCollider()
    {
        napoleonBowels.selfCollider.enabled = false;
    }

    void TryAttacks()
    {
        //We bail out if the 'died' flag is set, because of how the death animation works.
        if (napoleonBowels.died == true)
        {
            return;
        }

        float distance = napoleonBowels.distance_to_player;
        // With distance_max 3, a player 2.5 away triggers the blast and damage reaches a radius of
        // 6, with half the effect's damage as the last argument.
        if (distance < explosionAttack.definition.distance_max)
        {
            Utility.create_new_effect(Definitions.effect(explosionAttackEffect.bullet_id), this.transform.position);

            int layermask = PlayerController.LAYER | Enemy.LAYER;
            Utility.ExecuteDamageRadius(new Vector2(this.transform.position.x, this.transform.position.y),
                explosionAttackEffect.damage,
                explosionAttack.definition.distance_max * 2,
                layermask,
                0.4f,
                100,
                explosionAttackEffect.damage / 2);

            // Despawning right after the blast means each instance explodes at most once.
            napoleonBowels.despawn();
        }
    }

    void SpawnNapoleon()
    {
        
        //Napoleon is stored as a bullet type in the JSON file! Temporarily.
        EnemyDefinition napoleonDef = Definitions.enemy(bowelsAttackEffect.bullet_id);
        GameObject napoleonObject = ResourceManager.get_resource(napoleonDef.prefab_id, ResType.prefab) as GameObject;
        // The new enemy appears at this enemy's x, with y set to 0.
        GameObject napoleon = Level.current.instantiate_to_tray(napoleonObject, napoleonBowels.selfTransform.position.x, 0.0f);
        
        Enemy napoleonEnemy = napoleon.GetComponentInChildren<Enemy>();
        napoleonEnemy.inherit_definition(napoleonDef);

    }

    //The Napoleon boss actually flaps around so we need some stuff for that.
    private void ApproachTarget()
    {
        //bail out if we dont have a target
        if (!target) return;

        FaceTarget();
        if (napoleonBowels == null) return;

        // Speed is the product of the status and definition speeds, e.g. 1.0 × 2.5 gives 2.5.
        napoleonBowels.TryMove(napoleonBowels.status.moveSpeed * napoleonBowels.definition.move_speed);
    }

    //Called from ApproachTarget to make sure we are actually facing the player the way we are moving.
    private void FaceTarget()
    {
        //bail out if we dont have a target
        if (!target) return;

        //We bail out if the 'died' flag is set, because of how the death animation works.
        if (napoleonBowels.died == true)
        {
            return;
        }

        // Example: target x 5 and own x 2 give 3, so direction 1 and flipX true; at exactly 0 the
        // direction is 1 but flipX is false.
        float difference = target.selfTransform.position.x - napoleonBowels.selfTransform.position.x;
        napoleonBowels._flipDirection = (difference < 0.0f) ? -1 : 1;
        napoleonBowels.skeletonAnimation.skeleton.flipX = (difference > 0.0f) ? true : false;
    }

    private void Explode()
    {
        Vector3 position = napoleonBowels.melle_point.transform.position.FlattenZ();
        int layermask = PlayerController.LAYER | Enemy.LAYER;

        Collider[] hitColliders = Physics.OverlapSphere(position, bowelsAttack.definition.distance_max, layermask);

        foreach (Collider hit in hitColliders)
        {
            IDamageable damageable = hit.gameObject.GetComponent<IDamageable>();
            float distance = (damageable.selfTransform.position - position).magnitude;
            // Damage falls off linearly with distance: radius 4, distance 1 and damage 100 give
            // floor(0.75 × 100) = 75; Clamp01 turns anything past the radius into 0.
            int amount = Mathf.FloorToInt(Mathf.Clamp01(1 - (distance / bowelsAttack.definition.distance_max)) * bowelsAttackEffect.damage);
            GenericDamage damage = new GenericDamage(this.transform.localPosition, amount, string.Empty);
            damage.add_modifier("Enemy", 300);
            damageable.ReceiveDamage(damage);
        }

        // The muzzle effect is mirrored to match the current facing.
        Utility.create_new_effect(Definitions.effect(bowelsAttackEffect.muzzle_effect), this.transform.position, napoleonBowels.skeletonAnimation.skeleton.flipX);
        Audio.play("Explosion");
    }

    void SpineAnimationComplete(Spine.TrackEntry track)
    {
        Debug.LogWarning("Animation complete: " + track.animation.name);
        if (track.animation.name == "flyingGrowing")
        {
            // The died check stops a killed enemy from transforming.
            if (!napoleonBowels.died)
                napoleonBowels.skeletonAnimation.AnimationState.SetAnimation((int)ANIM_LAYERS.MOVE, "transforming", false);
        }
        else if (track.animation.name == "transforming")
        {
            if (!napoleonBowels.died)
            {
                // The replacement is spawned before this one is despawned, so it still reads this
                // enemy's position.
                SpawnNapoleon();
                napoleonBowels.despawn();
            }

        }
    }

    void SpineEvent(TrackEntry track, Spine.Event spineEvent)
    {
        if (spineEvent.Data.name == "projectile")
        {
            int eventValue = spineEvent.intValue;
            // Only values 1 to 3 spawn; each matching "projectile" event spawns one more enemy.
            if (eventValue == 1 || eventValue == 2 || eventValue == 3)
            {
                SpawnNapoleon();
            }
        }
    }

}
