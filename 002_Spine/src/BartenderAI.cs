/*
 * Drives a stationary enemy that idles hidden behind a separate collider and comes out to attack.
 * Start finds its Bottle and Fist attacks by id. Each Update, unless paused, dead or frozen, it
 * tries a punch against close targets on its left and a bottle throw within the attack's distance
 * range. Bottles spawn from Spine events during the throw animation, which swaps in the body
 * collider until the animation completes. A punch lands once the fist comes within reach while its
 * animation plays.
 */
using UnityEngine;
using Spine;

public class BartenderAI : AI
{
    SpineEnemy bartender;
    public Transform bottleThrowPoint;
    Enemy.AttackData fistAttack;
    Enemy.AttackData bottleAttack;
    BulletDefinition bottleBullet;
    AttackEffectDefinition bottleAttackEffect;
    AttackEffectDefinition fistAttackEffect;
    public Transform fistPoint;
    public SphereCollider hiddenCollider;

    /// <summary>
    /// Reused for every punch; its damage comes from the Fist attack's bullet effect, and its
    /// position is reset to the target's on each hit.
    /// </summary>
    GenericDamage fistDamage = new GenericDamage(new Vector3(0, 0, 0), 0, "");

    /// <summary>
    /// Non-null only while a punch is playing and has not yet landed.
    /// </summary>
    TrackEntry fistTrack = null;

    protected override void think()
    {

    }

    // Use this for initialization
    protected override void Start() {
        base.Start();
        bartender = (SpineEnemy)who;
        int attacks_n = who.my_attacks.Length;
        bartender.skeletonAnimation.state.Event += new Spine.AnimationState.TrackEntryEventDelegate(SpineEvent);
        bartender.skeletonAnimation.state.Complete += new Spine.AnimationState.TrackEntryDelegate(SpineAnimationComplete);
        bartender.skeletonAnimation.AnimationState.SetAnimation(4, "IdleHidden", true);
        bartender.selfCollider.enabled = false;
        hiddenCollider.enabled = true;
        // Only the first bullet_shot effect of each attack is kept, and both cooldowns start at 0,
        // so either attack can fire at once.
        for (int i = 0; i < attacks_n; i++)
        {
            Enemy.AttackData a = who.my_attacks[i];
            if (a.definition.id == "Bottle")
            {
                bottleAttack = a;
                bottleAttack.cooldown_left = 0;
                var effect_count = a.definition.effects.Count;
                for (var k = 0; k < effect_count; ++k)
                {
                    var atd = who.my_attacks[i].definition.effects;
                    if (atd[k].kind == AttackEffectDefinition.Kind.bullet_shot)
                    {
                        bottleAttackEffect = atd[k];
                        bottleBullet = Definitions.bullet(bottleAttackEffect.bullet_id);
                        break;
                    }
                }
            }
            else if (a.definition.id == "Fist")
            {
                fistAttack = a;
                fistAttack.cooldown_left = 0;
                var effect_count = a.definition.effects.Count;
                for (var k = 0; k < effect_count; ++k)
                {
                    var atd = who.my_attacks[i].definition.effects;
                    if (atd[k].kind == AttackEffectDefinition.Kind.bullet_shot)
                    {
                        fistAttackEffect = atd[k];
                        if (bottleAttackEffect != null)
                            bottleBullet = Definitions.bullet(bottleAttackEffect.bullet_id);
                        fistDamage._dmg = fistAttackEffect.damage;
                        break;
                    }
                }
            }
        }
        who.standing = true;

        bartender.skeletonAnimation.skeleton.flipX = false;
        // Repeats the hidden-collider setup 0.11 seconds after Start.
        Invoke("DisableCollider", 0.11f);
    }

    private void DisableCollider()
    {
        bartender.selfCollider.enabled = false;
        hiddenCollider.enabled = true;
    }

    private void TryAttacks()
    {
        // Any remaining global cooldown, or a can_attack status of 0 or less, stops both attacks.
        // The punch does not set the global cooldown, so a punch and a throw can start in the same
        // frame.
        if (who.global_attack_cooldown >= float.Epsilon) return;
        if (who.status[ModifierType.can_attack] <= 0) return;
        FistAttack();
        BottleAttack();
    }

    private void BottleAttack()
    {
        if (bottleAttack.cooldown_left > 0) return;
        float d = bartender.distance_to_player;
        if (d < bottleAttack.definition.distance_min || d > bottleAttack.definition.distance_max) return;
        who.global_attack_cooldown = bottleAttack.definition.global_cooldown;
        bottleAttack.cooldown_left = bottleAttack.definition.local_cooldown;
        ++bottleAttack.times_triggered;
        bartender.skeletonAnimation.AnimationState.SetAnimation(4, "Idle-Throw-Idle", false);
        // The body collider is exposed only for the throw; SpineAnimationComplete hides it again.
        bartender.selfCollider.enabled = true;
        hiddenCollider.enabled = false;
    }

    private void FistAttack()
    {
        if (fistAttack.cooldown_left > 0) return;
        // A positive difference means the target is to the left. With the bartender at x 20 and
        // the target at x 10 the difference is 10, so it punches; a target at x 25 gives -5 and no
        // punch. The 1.2 second cooldown is fixed here rather than read from the definition.
        float difference = (bartender.selfTransform.position.x - target.selfTransform.position.x);
        if (difference > 0 && difference < 13)
        {
            fistAttack.cooldown_left = 1.2f;
            fistTrack = bartender.skeletonAnimation.AnimationState.SetAnimation(2, "BoxPunch_blend", false);
        }
    }

    // Update is called once per frame
    protected override void Update()
    {
        if (Level.current.paused) { return; }
        if (who.died) { return; }
        if (who.frozen) { return; }
        TryAttacks();
        // Checked every frame while a punch is pending. A fist at x 14 and a target at x 10 give
        // 4, under 5, so damage and a knockback of 300 from the fist apply. Clearing fistTrack
        // makes each punch hit at most once, and if the animation ends first the punch is dropped.
        if (fistTrack != null)
        {
            if (fistPoint.position.x - target.selfTransform.position.x < 5f)
            {
                fistDamage._pos = target.selfTransform.position;
                target.ReceiveDamage(fistDamage);
                target.ReceiveKnockback(300, fistPoint.position, false);
                fistTrack = null;
            }
            else if (fistTrack.IsComplete)
            {
                fistTrack = null;
            }
        }
    }

    #region animation callbacks

    private void SpineAnimationComplete(TrackEntry track)
    {
        Debug.LogWarning("Animation complete: " + track.animation.name);
        // A dead bartender is not put back into hiding.
        if (track.animation.name == "Idle-Throw-Idle" && !bartender.died)
        {
            bartender.selfCollider.enabled = false;
            hiddenCollider.enabled = true;
            bartender.skeletonAnimation.AnimationState.SetAnimation(4, "IdleHidden", true);
        }
    }


    private void SpineEvent(TrackEntry track, Spine.Event spineEvent)
    {
        if (spineEvent.Data.name == "Projectile")
        {
            int throwCount = spineEvent.intValue;
            // Each Projectile event with an int value of 1, 2 or 3 spawns one bottle; an ally
            // bartender aims at the enemy layer, any other at the player layer.
            if (throwCount == 1 || throwCount == 2 || throwCount == 3)
            {
                LevelObject.spawn_bullet(
                    string.Empty,
                    bottleBullet, bottleThrowPoint, who,
                    (who.definition.is_ally ? Enemy.LAYER : PlayerController.LAYER),
                    bottleAttackEffect.damage,
                        -1);
            }
        }
        else if (spineEvent.data.name == "Death_BrokenBottles" && spineEvent.intValue == 1)
        {
            Utility.create_new_effect(Definitions.effect("bar__bottle_explode"), this.bartender.selfTransform.position);
        }
        else
        {
            Debug.LogWarning("Spine event: " + spineEvent.data.name +
            " int from data: " + spineEvent.data.Int + " int from event: " + spineEvent.intValue);
        }
    }
    #endregion

}
