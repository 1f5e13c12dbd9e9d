/*
 * Enemy AI for a Spine-animated boss that walks toward its target and plays a cape animation
 * whenever its spawn attack's cooldown is at or below zero. A Spine event named spawnBabuska
 * inside that animation spawns an enemy, cycling through four definitions. Start caches the
 * SpineEnemy, finds the SpawnBabuska attack and its spawn effect, and hooks the animation event
 * and completion callbacks. Update skips paused and frozen frames and raises the body once on
 * death. Otherwise it tries the attack and then moves.
 */
using UnityEngine;
using Spine;
using Spine.Unity;

public class RasputinAI : AI 
{
    
    SpineEnemy rasputin;
    Enemy.AttackData babuskaAttack;
    AttackEffectDefinition babuskaAttackEffect;


    public Transform projectilePoint;

    bool isDead;

    int babuskaId = 1;

    protected override void think()
    {
        if (Level.current.paused) return;
        if (who.died) return;
        if (who.frozen) return;


    }

    protected override void Start()
    {
        base.Start();
        // The cast throws InvalidCastException if the controlled enemy is not a SpineEnemy.
        rasputin = (SpineEnemy)who;
        
        rasputin.skeletonAnimation.AnimationState.SetAnimation((int)ANIM_LAYERS.MOVE, "Walk2", true);
        rasputin.skeletonAnimation.skeleton.flipX = true;

        var count = rasputin.my_attacks.Length;
        // The event handler spawns enemies and the completion handler restores walking; both run
        // on the skeleton's animation callbacks.
        rasputin.skeletonAnimation.state.Event += SpineEvent;
        rasputin.skeletonAnimation.state.Complete += SpineAnimationComplete;

        for(int i = 0; i < count; i++)
        {
            var attack = rasputin.my_attacks[i];
            // The outer loop does not break, so if several attacks share this id, the last one
            // wins.
            if(attack.definition.id == "SpawnBabuska")
            {
                babuskaAttack = attack;
                // A zero cooldown lets the first unpaused Update start the cape animation at once.
                babuskaAttack.cooldown_left = 0f;

                var countIn = babuskaAttack.definition.effects.Count;
                for (int j = 0; j < countIn; j++)
                {
                    // Only the first spawn-kind effect of the attack is kept.
                    if(attack.definition.effects[j].kind == AttackEffectDefinition.Kind.spawn)
                    {
                        babuskaAttackEffect = attack.definition.effects[j];
                        break;
                    }
                }

            }
        }
    }
    protected override void Update()
    {
        if (Level.current.paused) return;
        if (rasputin.died) 
        {
            // isDead makes the 2-unit upward shift happen on a single frame only; later frames
            // return here.
            if (isDead) return;
            transform.position += new Vector3(0f, 2f, 0f);
            isDead = true;
            return;
        }
        if (rasputin.frozen) return;

        TryAttacks();
        ApproachTarget();
    }

    void DisableCollider()
    {
        rasputin.selfCollider.enabled = false;
      
    }

    void TryAttacks()
    {
        if(babuskaAttack.cooldown_left <= 0f)
        {
            // Spawning does not happen here; it waits for the spawnBabuska event inside this
            // one-shot animation.
            rasputin.skeletonAnimation.AnimationState.SetAnimation((int)ANIM_LAYERS.MOVE, "Cape opening", false);                                            // playing spine animation once
            babuskaAttack.cooldown_left = babuskaAttack.definition.local_cooldown;
            babuskaAttack.times_triggered++;
        }
    }

    void SpawnBabuska()
    {
        // The definition id comes from the counter, e.g. babuskaId 3 gives "babuska_3".
        EnemyDefinition design = Definitions.enemy("babuska_" + babuskaId);
        GameObject prefab = ResourceManager.get_resource(design.prefab_id, ResType.prefab) as GameObject;

        // The spawn goes at the projectile point's x with y fixed at 0.
        GameObject instance = Level.current.instantiate_to_tray(prefab, projectilePoint.position.x, 0f);
        Enemy enemy = instance.GetComponentInChildren<Enemy>();
        enemy.inherit_definition(design, false);

        // The counter cycles 1, 2, 3, 4, then back to 1.
        if(babuskaId == 4)
        {
            babuskaId = 1;
        } else babuskaId++;


    }

    void ApproachTarget()
    {
        if (!target) return;

        FaceTarget();
        if (rasputin == null) return;
        // Speed is the status multiplier times the definition's base move speed.
        rasputin.TryMove(rasputin.status.moveSpeed * rasputin.definition.move_speed, false);
    }

    void FaceTarget()
    {
        if (!target)
            return;

        if (rasputin.died) return;

        float delta_x = target.selfTransform.position.x - rasputin.selfTransform.position.x;
        // A target to the left gives direction -1 and flipX false, a target to the right gives 1
        // and flipX true, and an exact match gives 1 with flipX false.
        rasputin._flipDirection = (delta_x < 0 ? -1 : 1);
        rasputin.skeletonAnimation.skeleton.flipX = delta_x > 0 ? true : false;
    }

    void SpineAnimationComplete(TrackEntry track)
    {
        Debug.LogWarning("Animation complete: " + track.animation.name);
        // Once the cape animation ends, the looping walk is restored on the same track; other
        // animations are only logged.
        if(track.animation.name == "Cape opening")
        {
            rasputin.skeletonAnimation.AnimationState.SetAnimation((int)ANIM_LAYERS.MOVE, "Walk2", true);
        }
    }

    void SpineEvent (TrackEntry track, Spine.Event spineEvent)
    {
        // Spawn timing is driven by the event placed in the animation, not by the cooldown.
        if(spineEvent.Data.name == "spawnBabuska")
        {
            SpawnBabuska();
        }
    }
}
