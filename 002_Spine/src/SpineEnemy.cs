/*
 * Enemy whose visuals come from a Spine skeleton; it overrides the base enemy's animation,
 * movement, damage, death, morph and freeze handling to drive SkeletonAnimation tracks. An attack
 * sets cooldowns, plays on track 10 and queues its effects. trigger_attack turns an effect into a
 * melee sphere hit, a bite on the latched target, a bullet or a spawned enemy. Outcomes pay out
 * gold and, on death, update kill counts and raise global events, while freezing pauses the
 * skeleton by setting its time scale to 0 until update_freeze counts the time down.
 */
using Spine;
using Spine.Unity;
using UnityEngine;

public class SpineEnemy : Enemy
{
	public SkeletonAnimation skeletonAnimation;

	protected override void Start()
	{
		base.Start();
		skeletonAnimation = GetComponentInChildren<SkeletonAnimation>();
		skeletonAnimation.skeleton.flipX = true;
	}

	public override bool standing
	{
		get
		{
			return _standing;
		}
		set
		{
			// Only the flag is stored; no animation changes here.
			if (_standing == value)
			{
				return;
			}
			_standing = value;
		}
	}

	protected override void update_anims()
	{
		// Only the morph timer is advanced here, and the morph ends once the timer drops below
		// zero.
		if (_morphing)
		{
			_morph_time_left -= Time.deltaTime;

			if (_morph_time_left < 0.0f)
			{
				_morphing = false;
			}

			return;
		}
	}

	public override int TryMove(float raw_speed, bool plow_through = false)
	{
		// Returns 0 without moving while stunned, under knockback or lacking the can_move status;
		// otherwise the base move decides.
		if (stun_left > 0)
		{
			return 0;
		}

		if (under_knockback_effect)
		{
			return 0;
		}

		if (status[ModifierType.can_move] <= 0)
		{
			return 0;
		}

		return base.TryMove(raw_speed, plow_through);
	}

	protected override void execute_outcome(OutcomeDefinition outcome)
	{
		// The outcome's named method is called on this object's components first.
		SendMessage(outcome.to_call, outcome.call_param);

		if (outcome.anim != string.Empty)
		{
			// All tracks are cleared with no mix time and the time scale is restored, then the
			// outcome animation plays once on track 3.
			skeletonAnimation.AnimationState.SetEmptyAnimations(0f);
			skeletonAnimation.timeScale = 1f;
			skeletonAnimation.AnimationState.SetAnimation(3, outcome.anim, false);
		}

		if (outcome.effect_id != string.Empty)
		{
			Utility.create_new_effect(Definitions.effect(outcome.effect_id),
			  transform.position,
			  (flipDirection > 0));
		}

		// Random.Range with ints excludes its upper bound, so gold 10 with gold_random 5 pays out
		// 10 to 15.
		int final_loot = outcome.gold +
			Random.Range(0, outcome.gold_random + 1);
		PersistantData.Data.current.EarnGold(final_loot);

		if (outcome.is_death)
		{
			// Add streak count
			if (definition.is_swarm_enemy == false)
			{
				StreakManager.Manager.AddKill();
				EventManager.PostEvent(EventManager.EType.ENEMY_KILLED,
					definition);
			}

			// Record killed count
			PersistantData.Data.current.killsPerEnemy[definition.stats_id]++;
			PersistantData.Data.current.allKills++;

			// Send info to widget controller to count total
			GlobalEventManager.Events.enemyKilled(definition);
		}
	}

	protected override void death()
	{
		died = true;
		Level.current.danger_level -= definition.danger_level;
		Audio.play(definition.sound_death);
		gameObject.layer = 0;
		// A disabled collider is no longer returned by OverlapSphere, so area and melee hits skip
		// the dead enemy.
		selfCollider.enabled = false;

		if (!definition.boss || PersistantData.Data.gameMode == GameMode.SURVIVAL)
		{
			// Removed after 2 to 3 seconds; a boss outside survival stays instead, and only the boss
			// flag is cleared.
			Invoke("remove_object", Random.Range(2f, 3f));
		}
		else
		{
			Level.current.bossOnDeck = false;
		}

		Shadow shadow = gameObject.GetComponentInChildren<Shadow>();

		if (shadow)
		{
			shadow.GetComponent<Renderer>().enabled = false;
		}

		// Receivers are optional, and each one is given the last hit location.
		BroadcastMessage("on_entity_death", last_hit_location,
			SendMessageOptions.DontRequireReceiver);
		DropLoot();
		specimen_count--;
		status.Clear();

		GlobalEventManager.Events.bossKilled(this);
	}

	protected override void morph(string definition_id)
	{
		animationHelper.stop_all();
		gameObject.BroadcastMessage("on_morph",
			SendMessageOptions.DontRequireReceiver);
		Audio.play(definition.sound_morph);
		EnemyDefinition to_morph_into =
			Definitions.enemy(definition_id);

		if (to_morph_into == null)
		{
			Debug.LogError("Trying to inherit a nonexistent definition : " +
				definition_id);
			return;
		}

		// An empty prefab_id does nothing beyond the broadcast and the sound. A different prefab
		// spawns a new object at this x and y with the new definition, hands over the danger level
		// and count, and disposes of this one. The same prefab morphs in place, clearing the
		// freeze and resuming animation. Both paths end with a knockback away from the player,
		// scaled by weight.
		if (to_morph_into.prefab_id != string.Empty)
		{
			if (to_morph_into.prefab_id != definition.prefab_id)
			{
				GameObject asset =
					ResourceManager.get_resource(to_morph_into.prefab_id,
						ResType.prefab) as GameObject;
				GameObject enemy = Level.current.instantiate_to_tray(asset,
					transform.position.x,
					transform.position.y);
				Enemy morphed =
					enemy.GetComponentInChildren<Enemy>();
				morphed.inherit_definition(to_morph_into, true);
				Level.current.danger_level -= definition.danger_level;
				specimen_count--;
				dispose_self();
				morphed.ReceiveKnockback(morphed.definition.weight * 30.0f,
					PlayerController.Player.transform.position,
					false);
			}
			else
			{
				freeze_time_left = 0f;
				animationHelper.resume_all();
				skeletonAnimation.timeScale = 1f;
				specimen_count--;
				inherit_definition(to_morph_into, true);
				specimen_count++;
				Debug.Log("soft morph complete, entity id is now " +
					definition.id);
				ReceiveKnockback(definition.weight * 18.0f,
					PlayerController.Player.transform.position,
					true);
			}
		}
	}

	public override void ReceiveDamage(IDamageInflicter source, float modifier = 1f)
	{
		if (hit_points < 0)
		{
			return;
		}

		if (died)
		{
			return;
		}

		if (_morphing)
		{
			return;
		}

		// Negative modifiers are clamped to zero.
		modifier = Mathf.Clamp(modifier, 0, float.MaxValue);

		if (source != null)
		{
			last_hit_location = source.position;
		}

		// Starts from the status damage factor, then applies each modifier whose against_type
		// matches this id or one of its types as a percent. Factor 1, one 300 percent match and
		// source damage 30 give 90, and a modifier of 0.5 makes it 45.
		float multiplier = status.receicedDamage;
		foreach (DamageModifier mod in source.modifiers)
		{
			if (definition.id == mod.against_type ||
				definition.types.Contains(mod.against_type))
			{
				multiplier *= mod.damage_percent;
				multiplier *= 0.01f;
			}
		}

		multiplier *= modifier;
		int dmg = Mathf.FloorToInt((source.damage) * multiplier);

		Audio.play(definition.sound_hit);

		GlobalEventManager.Events.requestMessageDisplay(
			dmg.ToString("F0"),
			Color.white,
			_selfTransform,
			false);

		if (currently_targeted_bodypart == null)
		{
			currently_targeted_bodypart =
				active_bodyparts.weighted_probability_pick();
		}

		Bleed(source.effect_id);
		hit_points -= dmg;

		// While a body part is targeted, hit points are held at 1 or more so this hit cannot kill.
		// The damage goes to the part, which is detached at 0 or below.
		if (currently_targeted_bodypart)
		{
			if (hit_points <= 0)
			{
				hit_points = 1;
			}

			currently_targeted_bodypart.hit_points -= dmg;

			if (currently_targeted_bodypart.hit_points <= 0)
			{
				detach_bodypart(currently_targeted_bodypart);
			}
		}
		else
		{
			// Without a body part, death comes only once hit points drop below zero.
			if (hit_points < 0)
			{
				on_zero_hp();
				return;
			}
		}

		string hit_anim = definition.hit_anims.GetRandom();
		if (hit_anim != null)
		{
			skeletonAnimation.AnimationState.SetAnimation(0, hit_anim, false);
		}

		// The stun lasts 0.6 to 1.2 times the definition's stun duration.
		stun_left = Random.Range(0.6f, 1.2f) * definition.stun_duration;

		if (definition.boss)
		{
			GlobalEventManager.Events.bossHealthChanged(this);
		}
	}

	/// <summary>
	/// Does nothing unless is_complex_walk_anim. Otherwise it swaps the walk cycle for its blend
	/// base now and queues the swap back after revert_time.
	/// </summary>
	private void blend_base_anim(float revert_time)
	{
		if (!is_complex_walk_anim)
		{
			return;
		}

		animationHelper.substitute(definition.walk_cycle,
			definition.walk_cycle_blend_base);
		StartCoroutine(
			animationHelper.queue_substitution(
				definition.walk_cycle_blend_base,
				definition.walk_cycle,
				revert_time));
	}

	private bool is_complex_walk_anim
	{
		// True when a blend base is set and differs from the walk cycle.
		get
		{
			return definition.walk_cycle_blend_base != string.Empty &&
				definition.walk_cycle_blend_base != definition.walk_cycle;
		}
	}

	protected override void _execute_attack(Enemy.AttackData atk)
	{
		// Sets the shared and per-attack cooldowns, plays the attack on track 10 and only queues
		// its effects; nothing is hit here.
		global_attack_cooldown = atk.definition.global_cooldown;
		atk.cooldown_left = atk.definition.local_cooldown;
		atk.times_triggered++;

		if (atk.definition.execute_anim.Length > 0)
		{
			skeletonAnimation.AnimationState.SetAnimation(
				10, atk.definition.execute_anim, false);
		}

		foreach (AttackEffectDefinition effect in atk.definition.effects)
		{
			queued_effects.Add(new Enemy.AttackEffect(effect));
		}
	}

	private void trigger_attack(AttackEffectDefinition def)
	{
		if (def.to_call != string.Empty)
		{
			SendMessage(def.to_call, def.call_param);
		}

		if (def.sound != string.Empty)
		{
			Audio.play(def.sound);
		}

		switch (def.kind)
		{
		// Melee hits every collider within 20 units of the melee point, on the player layer or on
		// the enemy layer for allies. Knockback is optional, and the muzzle effect is shown at z
		// -10.
		case AttackEffectDefinition.Kind.mellee:
			Collider[] overlaps =
				Physics.OverlapSphere(
					melle_point.transform.position.FlattenZ(),
					20f,
					definition.is_ally ? LAYER : PlayerController.LAYER);

			foreach (Collider col in overlaps)
			{
				IDamageable damagable =
					col.gameObject.GetComponent<IDamageable>();
				damagable.ReceiveDamage(
					new GenericDamage(transform.localPosition,
						def.damage,
						string.Empty));

				if (def.knockback > 0)
				{
					damagable.ReceiveKnockback(def.knockback,
						transform.localPosition);
				}
			}

			FXDefinition effect =
				Definitions.effect(def.muzzle_effect);
			if (effect != null)
			{
				Vector3 effect_pos = melle_point.transform.position;
				effect_pos.z = -10f;
				Utility.create_new_effect(
				  effect,
				  effect_pos,
				  (flipDirection > 0));
			}

			break;

		case AttackEffectDefinition.Kind.bite:
			// A bite damages only the object this enemy is latched onto, and the muzzle effect id
			// is passed along.
			if (latched_onto == null)
			{
				Debug.LogWarning(
					"trying to bite, but not latched onto anything!");
			}
			else
			{
				IAttachTarget obj = latched_onto.my_object;
				obj.ReceiveDamage(
					new GenericDamage(transform.localPosition,
						def.damage,
						def.muzzle_effect));
			}

			break;

		case AttackEffectDefinition.Kind.bullet_shot:
			GameObject bulletSpawn = find_named_child(def.point);
			// Bullets fall back to the melee point when the named child is missing, but the muzzle
			// effect is shown only when that child exists.
			Transform spawnPoint = bulletSpawn ? bulletSpawn.transform :
				melle_point.transform;

			LevelObject.spawn_bullet(definition.name_singular + " bullet",
				Definitions.bullet(def.bullet_id),
				spawnPoint,
				this,
				(definition.is_ally ? LAYER : PlayerController.LAYER),
				def.damage);
			if (def.muzzle_effect != string.Empty)
			{
				FXDefinition other =
					Definitions.effect(def.muzzle_effect);
				if (other != null)
				{
					GameObject spawnPointObj =
						find_named_child(def.point);
					if (spawnPointObj)
					{
						Utility.create_new_effect_under_parent(
							other,
							spawnPointObj.transform);
					}
				}
			}

			break;
		case AttackEffectDefinition.Kind.spawn:
			// Here bullet_id names the enemy definition to spawn at the named child, and the
			// spawned enemy's launched method runs 0.05 s later.
			GameObject whereToSpawn = find_named_child(def.point);
			EnemyDefinition definitionToSpawn =
				Definitions.enemy(def.bullet_id);

			Object assetReferenceToSpawn = ResourceManager.get_resource(
				definitionToSpawn.prefab_id,
				ResType.prefab);
			GameObject toSpawn = assetReferenceToSpawn as GameObject;
			GameObject enemyGO = Level.current.instantiate_to_tray(
				toSpawn,
				whereToSpawn.transform.position.x,
				whereToSpawn.transform.position.y);
			Enemy enemy = enemyGO.GetComponentInChildren<Enemy>();
			enemy.inherit_definition(definitionToSpawn, false);
			enemy.Invoke("launched", 0.05f);
			break;
		}
	}

	public override void receive_freeze(float absolute_amount)
	{
		// Non-positive amounts are ignored. Otherwise the skeleton stops, for example for 2 s of
		// freeze, until update_freeze restores time scale 1.
		if (absolute_amount <= 0f)
		{
			return;
		}
		skeletonAnimation.timeScale = 0f;
		freeze_time_left = absolute_amount;
	}

	protected override void update_freeze()
	{
		if (freeze_time_left <= 0f)
		{
			return;
		}

		freeze_time_left -= Time.deltaTime;

		if (freeze_time_left <= 0f)
		{
			skeletonAnimation.timeScale = 1f;
		}
	}
}
