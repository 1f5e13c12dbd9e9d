/*
 * Controls a flying projectile enemy that later turns into another enemy. Start caches the first
 * bullet_shot effect of the Bowels attack and picks the horizontal flight direction toward the
 * target once. Update then moves the projectile in an arc until it lands at y 0, after which it
 * grows in scale instead of moving. The new enemy comes from that effect's bullet_id. It is
 * spawned, and this object despawned, when growth reaches growSize or when the "transforming"
 * animation completes. A Spine "projectile" event carrying 1, 2 or 3 also spawns one, without
 * despawning this object.
 */
using UnityEngine;
using Spine;

public class NapoleonBowels2AI : AI
{
    public Transform projectilePoint;

    public float flySpeed = 9;
    public float ascendSpeed = 9;

    public float ascendMaxHeight = 4;

    public float growSpeed = 2;

    public float growSize = 2;

    private SpineEnemy                  napoleonBowels;

    private Enemy.AttackData            bowelsAttack;
    private AttackEffectDefinition      bowelsAttackEffect;

    private Enemy.AttackData            explosionAttack;
    private AttackEffectDefinition      explosionAttackEffect;

    /// <summary>
    /// These are the signs of the motion in ApproachTarget. flightDirection is set in Start, while
    /// ascendDirection starts upward and is only ever switched to downward.
    /// </summary>
    private float                       flightDirection = -1;
    private float                       ascendDirection = 1;

    /// <summary>
    /// Set once the projectile reaches the ground. From then on Update grows it instead of moving
    /// it.
    /// </summary>
    private bool                        growing;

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

        napoleonBowels = who as SpineEnemy;

        napoleonBowels.skeletonAnimation.AnimationState.SetAnimation((int)ANIM_LAYERS.MOVE, "flyingGrowing", true);
        napoleonBowels.skeletonAnimation.skeleton.flipX = true;
        napoleonBowels.skeletonAnimation.state.Event += SpineEvent;
        napoleonBowels.skeletonAnimation.state.Complete += SpineAnimationComplete;

        var numAttacks = napoleonBowels.my_attacks.Length;

        for (int i = 0; i < numAttacks; i++)
        {
            Enemy.AttackData attack = napoleonBowels.my_attacks[i];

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
        }

        flightDirection = -1;

        // Direction is chosen once from the positions at Start, so the flight does not follow a
        // target that moves later.
        if (target.transform.position.x > napoleonBowels.selfTransform.position.x)
            flightDirection = 1;

        growing = false;
    }

    protected override void Update()
    {
        if (Level.current.paused)
            return;

        // A dead projectile hides its display object on each frame and does nothing else.
        if (napoleonBowels.died)
        {
            napoleonBowels.display_obj.gameObject.SetActive(false);
            return;
        }

        if (napoleonBowels.frozen)
            return;

        if(growing == false)
            ApproachTarget();
        else
        {
            Grow();
        }
    }

    private void DisableCollider()
    {
        napoleonBowels.selfCollider.enabled = false;
    }

    private void Grow()
    {
        Vector3 currentScale = napoleonBowels.selfTransform.localScale;

        // Scale grows linearly in x and y at growSpeed per second. From a scale of 1, with
        // growSpeed 2 and growSize 2, it takes about half a second to reach the spawn and despawn.
        float value = growSpeed * Time.deltaTime;

        currentScale += new Vector3(value, value, 0);

        napoleonBowels.selfTransform.localScale = currentScale;

        if(currentScale.y >= growSize)
        {
            SpawnNapoleon();

            napoleonBowels.despawn();
        }
    }

    private void SpawnNapoleon()
    {
        // The enemy to spawn is the bullet_id of the Bowels attack's bullet_shot effect; Start must
        // have found that attack.
        EnemyDefinition napoleonDefinition = Definitions.enemy(bowelsAttackEffect.bullet_id);

        GameObject napoleonPrefab = ResourceManager.get_resource(napoleonDefinition.prefab_id, ResType.prefab) as GameObject;

        // The spawned enemy is placed at this object's x on the ground line y 0, not at
        // projectilePoint.
        GameObject napoleonGO = Level.current.instantiate_to_tray(napoleonPrefab, napoleonBowels.selfTransform.position.x, 0);

        Enemy napoleon = napoleonGO.GetComponentInChildren<Enemy>();
        napoleon.inherit_definition(napoleonDefinition);
    }

    private void ApproachTarget()
    {
        if (!target || napoleonBowels == null || napoleonBowels.died) return;

        var pos = napoleonBowels.selfTransform.position;

        // Each frame moves flySpeed and ascendSpeed units per second along the two axes. With 9
        // and a 0.02 second frame, that is 0.18 sideways and 0.18 up or down.
        pos.x += flySpeed * flightDirection * Time.deltaTime;
        pos.y += ascendSpeed * ascendDirection * Time.deltaTime;

        // Once y passes ascendMaxHeight the motion turns downward for good. Reaching or passing 0
        // clamps y to 0 and hands over to Grow.
        if (pos.y > ascendMaxHeight)
            ascendDirection = -1;

        if(pos.y <= 0)
        {
            pos.y = 0;
            growing = true;
        }

        napoleonBowels.selfTransform.position = pos;
    }

    private void SpineAnimationComplete(TrackEntry track)
    {
        Debug.LogWarning("Animation complete: " + track.animation.name);

        // Because flyingGrowing loops, its first completed cycle switches to the one-shot
        // transforming animation. The end of that animation spawns the new enemy and despawns this
        // one; neither happens after death.
        if (track.animation.name == "flyingGrowing" && !napoleonBowels.died)
        {
            napoleonBowels.skeletonAnimation.AnimationState.SetAnimation((int)ANIM_LAYERS.MOVE, "transforming", false);
        }
        else if(track.animation.name == "transforming" && !napoleonBowels.died)
        {
            SpawnNapoleon();

            napoleonBowels.despawn();
        }
    }

    private void SpineEvent(TrackEntry track, Spine.Event spineEvent)
    {
        if (spineEvent.Data.name == "projectile")
        {
            var eventValue = spineEvent.intValue;

            // Values 1 to 3 each spawn an enemy but leave this object in place.
            if (eventValue == 1 || eventValue == 2 || eventValue == 3)
            {
                SpawnNapoleon();
            }
        }
    }
}
