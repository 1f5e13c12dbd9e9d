/*
 * Enemy AI for Spine-animated enemies. Each frame it faces or approaches its target, flees while
 * under fear, and picks a weighted random attack. When that attack's animation completes, the
 * skeleton switches back to the walk cycle. Start hooks the skeleton's animation state, so an
 * animation event named explodeEvent can set off an area explosion.
 */
using System.Collections.Generic;
using Spine;
using Spine.Unity;
using UnityEngine;

public class SimpleSpineAI : AI
{
	public enum State
	{
		IDLE,
		MOVING,
		ATTACKING
	}

	/// <summary>
	/// Tracks which animation is set, so PrepareMove does not restart the walk cycle every frame.
	/// </summary>
	protected State state;
	protected SpineEnemy spineEnemy;
	/// <summary>
	/// Seconds the enemy stands still after an attack, set from that attack's recuperation.
	/// </summary>
	private float recuperation_left;
	public string explodeEffect = string.Empty;
	protected string attackAnimationName = string.Empty;
	private List<Enemy.AttackData> availableAttacks =
		new List<Enemy.AttackData>();

	public int detonation_radius = 30;
	public int detonation_damage = 50;

	protected override void Start()
	{
		base.Start();
		spineEnemy = who as SpineEnemy;
		spineEnemy.skeletonAnimation.state.Complete +=
			SpineAnimationComplete;
		spineEnemy.skeletonAnimation.state.Event += SpineEvent;
	}

	protected override void think()
	{
		if (Level.current.paused)
		{
			return;
		}

		if (who.died)
		{
			return;
		}

		if (who.frozen)
		{
			return;
		}

		FaceTarget();
	}

	private bool fear
	{
		get { return who.status[ModifierType.fear] > 0; }
	}

	protected override void Update()
	{
		if (Level.current.paused)
		{
			return;
		}
		// Pausing returns before base.Update, so nothing in the base runs while paused.
		base.Update();

		if (who.died)
		{
			return;
		}

		if (who.frozen)
		{
			return;
		}

		// Fear overrides both approaching and attacking.
		if (fear)
		{
			FleeFromTarget();
			return;
		}

		if (recuperation_left > 0)
		{
			who.standing = true;
		}
		else
		{
			who.standing = false;
			ApproachTarget();
		}

		// Attacks are still tried while recuperating, because TryAttacks checks only cooldowns and
		// status.
		TryAttacks();
		recuperation_left -= Time.deltaTime;
	}

	private void TryAttacks()
	{
		// Any global cooldown left blocks every attack.
		if (who.global_attack_cooldown >= float.Epsilon)
		{
			return;
		}

		if (who.status[ModifierType.can_attack] <= 0)
		{
			return;
		}

		// The list is reused on each call and cleared first.
		availableAttacks.Clear();
		Enemy.AttackData[] srcArray = spineEnemy.my_attacks;
		int cnt = srcArray.Length;
		for (int i = 0; i < cnt; i++)
		{
			Enemy.AttackData dat = srcArray[i];
			if (can_do_attack(dat))
			{
				availableAttacks.Add(dat);
			}
		}

		if (availableAttacks.Count == 0)
		{
			return;
		}

		Enemy.AttackData attack_to_execute =
			availableAttacks.weighted_probability_pick();
		who.execute_attack(attack_to_execute);
		attackAnimationName = attack_to_execute.definition.execute_anim;
		recuperation_left = attack_to_execute.definition.recuperation;
		state = State.ATTACKING;
	}

	private void FaceTarget()
	{
		if (target == false)
		{
			return;
		}

		if (who.died)
		{
			return;
		}

		float diff = target.transform.position.x - transform.position.x;
		// Mathf.Sign returns 1 for zero, so a target at the same x counts as being to the right.
		who.flipDirection = Mathf.Sign(diff) > 0 ? 1 : -1;
	}

	private void PrepareMove()
	{
		if (state == State.MOVING)
		{
			return;
		}

		spineEnemy.skeletonAnimation.state.SetAnimation((int)ANIM_LAYERS.MOVE,
			spineEnemy.definition.walk_cycle, true);
		state = State.MOVING;
	}

	private void ApproachTarget()
	{
		if (target == false)
		{
			return;
		}

		FaceTarget();

		if (who == null)
		{
			return;
		}

		float dist = spineEnemy.distance_to_player;
		// Moves only while at or beyond the approach distance. During an attack it keeps moving
		// without switching to the walk animation. Speed is the status multiplier times the base
		// speed, for example 1.5 × 40 = 60.
		if (dist >= spineEnemy.definition.behavior_approach_distance)
		{
			if (state != State.ATTACKING)
			{
				PrepareMove();
			}
			who.TryMove(who.status.moveSpeed * who.definition.move_speed,
				false);
		}
	}

	private void FleeFromTarget()
	{
		float diff = target.transform.position.x - transform.position.x;
		// Faces away from the target and moves at base speed, without the status multiplier.
		who.flipDirection = Mathf.Sign(diff) > 0 ? -1 : 1;
		who.TryMove(who.definition.move_speed, false);
	}

	private void SpineAnimationComplete(TrackEntry track)
	{
		// Only the end of the last chosen attack's animation returns the enemy to walking.
		if (track.animation.name == attackAnimationName)
		{
			PrepareMove();
		}
	}

	private void SpineEvent(TrackEntry track, Spine.Event spineEvent)
	{
		if (spineEvent.data.name == "explodeEvent" && explodeEffect.Length > 0)
		{
			explode(explodeEffect);
		}
	}

	private void explode(string id)
	{
		Vector3 action_point = spineEnemy.melle_point.transform.position.FlattenZ();

		Collider[] overlaps =
			Physics.OverlapSphere(action_point, detonation_radius, PlayerController.LAYER | Enemy.LAYER);

		foreach (Collider col in overlaps)
		{
			IDamageable damagable =
				col.gameObject.GetComponent<IDamageable>();

			if (damagable == null)
			{
				continue;
			}

			float distance =
				(damagable.selfTransform.position - action_point).magnitude;
			// Damage falls off linearly with distance. With radius 30 and damage 50, a target at
			// distance 12 takes floor(0.6 × 50) = 30, and one at 30 or beyond takes 0.
			int dmg_to_apply = Mathf.FloorToInt(
				Mathf.Clamp01(1 - distance / detonation_radius) * detonation_damage);
			GenericDamage dmg = new GenericDamage(
				transform.localPosition, dmg_to_apply, string.Empty);
			// In SpineEnemy.ReceiveDamage, this modifier multiplies damage by 300 × 0.01 = 3 for
			// targets whose id or types match Enemy.
			dmg.add_modifier("Enemy", 300);
			damagable.ReceiveDamage(dmg);
		}

		Utility.create_new_effect(Definitions.effect(id),
		  transform.position,
		  spineEnemy.skeletonAnimation.skeleton.flipX);
		Audio.play("Explosion");
	}
}
