/*
 * Runs a level creature from an EnemyDefinition. inherit_definition loads hit points, attacks and
 * drop weights from the definition and keeps Level.current.danger_level and the per-definition
 * specimen counts in step. Each frame, Update either runs the death hook or, unless frozen,
 * advances animations, movement, queued attack effects and stun, then modifiers and latching.
 * Damage goes through ReceiveDamage into a body part or into hit points. When hit points run out,
 * a weighted death outcome is picked and its message (by default "death") is sent, which records
 * stats, drops loot and removes the object. Morphing either swaps the definition in place or
 * replaces the object with one built from another prefab.
 */
using UnityEngine;
using System.Collections.Generic;

public abstract class Enemy : LevelObject, IShooter {
	/// <summary>
	/// Physics layer mask with bit 21 set; trigger_attack uses it to hit enemies when the attacker
	/// is an ally.
	/// </summary>
	public const int LAYER = 1 << 21;
	
	/// <summary>
	/// Start, specimen_count and most methods read this, so it must be set before Start runs.
	/// </summary>
	public EnemyDefinition definition;
	public bool invulnerable = false;
	
	/// <summary>
	/// Per-instance copy of the definition's drop options, rebuilt on every inherit_definition.
	/// </summary>
	protected List<DropOption> _dropList;
	
	//############################
	// Status
	//############################
	protected bool _standing = false;
	/// <summary>
	/// Seconds of stun: while positive, TryMove returns 0 and update_anims does not restart loops.
	/// update_effects keeps lowering it below zero.
	/// </summary>
	protected float stun_left = 0;
	/// <summary>
	/// While _morphing is set, ReceiveDamage ignores hits and update_anims does nothing; Update
	/// clears it once _morph_time_left drops below zero.
	/// </summary>
	protected bool _morphing = false;
	protected float _morph_time_left = 0;
	/// <summary>
	/// Position of the last damage source, passed along with the on_entity_death broadcast.
	/// </summary>
	protected Vector3 last_hit_location;
	/// <summary>
	/// Hits keep going to this part until it detaches and detach_bodypart clears it.
	/// </summary>
	protected TangibleBodypart currently_targeted_bodypart;
	public GameObject melle_point;
	/// <summary>
	/// Set by _execute_attack and lowered every attack update with no floor.
	/// </summary>
	public float global_attack_cooldown;
	
	protected Enemy() {
	}
	
	/// <summary>
	/// The old definition's danger is subtracted before the new one's is added, so an in-place
	/// morph does not count the danger twice.
	/// </summary>
	public void inherit_definition(EnemyDefinition definition, bool is_morph = false) {
		if (definition == null) {
			Debug.Log("Trying to inherit non existent definition!");
			return;
		}
		if (this.definition != null) {
			Level.current.danger_level -= this.definition.danger_level;
		}
		this.definition = definition;
		hit_points = definition.hit_points;
		init_attack_data();
		InitializeDropData();
		
		Level.current.danger_level += definition.danger_level;
		if (is_morph) {
			_morphing = true;
			_morph_time_left = 0.1f;
		}
		if (animationHelper) {
			animationHelper.stop_all();
		}
		update_anims();
		// Cleared so that Immune rebuilds the set from the new definition on its next call.
		_immunities = null;
		if (definition.boss) {
			GlobalEventManager.Events.requestEnemyDisplay(this);
		}
		
		// Spawn immunity: the collider stays off for spawn_immunity seconds, and any pending
		// "jolt" invoke is cancelled first.
		if (definition.spawn_immunity > 0) {
			selfCollider.enabled = false;
			CancelInvoke("jolt");
			Invoke("_enable_collider", definition.spawn_immunity);
		}
		
	}
	private void InitializeDropData() {
		// ConvertAll builds new DropOption objects, so the buff adjustment below leaves the
		// definition's own list untouched.
		_dropList = definition.drop_options.ConvertAll(o => new DropOption { item = o.item, amount = o.amount, weight = o.weight });
		foreach (DropOption opt in _dropList) {
			if (opt.item == "coins") {
				// Coin weight grows by the GOLD_DROP_CHANCE buff, truncated. For example, weight
				// 10 with buff 0.5 gives 10 + 5 = 15; weight 3 with buff 0.25 adds (int)0.75 = 0.
				opt.weight += (int)(opt.weight * PlayerController.Player.buffs[CostumeBuffDefinition.Type.GOLD_DROP_CHANCE]);
			}
		}
	}
	private void _enable_collider() {
		selfCollider.enabled = true;
	}
	private MeshRenderer[] all_renderers {
		get {
			return GetComponentsInChildren<MeshRenderer>();
		}
	}
	
	/// <summary>
	/// With a spawn animation, the object is moved 1000 units up and moved back after one frame,
	/// once the animation has started; an empty id skips each part.
	/// </summary>
	public void inherit_spawn_mode(SpawnModeDefinition mode) {
		if (mode.effect_id != string.Empty) {
			Utility.create_new_effect(Definitions.effect(mode.effect_id), transform.position, flipDirection > 0);
		}
		if (mode.spawn_anim != string.Empty) {
			transform.Translate(0, 1000, 0, Space.World);
			StartCoroutine(_delayed_anim(mode.spawn_anim, 0));
			Audio.play(mode.sound);
		}
	}
	
	private System.Collections.IEnumerator _delayed_anim(string id, float delay) {
		// Waits one frame before playing the animation and moving back down, then leaves 0.5 s of
		// stun.
		yield return 0;
		animationHelper.stop_all();
		animationHelper.play_immediate(id);
		transform.Translate(0, -1000, 0, Space.World);
		stun_left = 0.5f;
	}
	
	/// <summary>
	/// Set only by death; from then on Update runs only update_death.
	/// </summary>
	public bool died {get; protected set;}
	
	protected override void Start() {
		base.Start();
		// Counts this specimen; the specimen_count setter may start the definition's ambient
		// sound.
		specimen_count++;
		if (definition.sound_spawn.Length > 0) Audio.play(definition.sound_spawn);
		EventManager.PostEvent(EventManager.EType.ENEMY_SPAWNED, this);
		if (definition.boss) Level.current.bossOnDeck = true;
	}
	
	protected override void Update() {
		if (died) {
			update_death();
		}
		else {
			// While frozen, animation, movement, attacks and stun are held, but the morph timer,
			// modifiers and latching still advance.
			if (freeze_time_left > 0) {
				update_freeze();
			}
			else {
				update_anims();
				UpdateMovement();
				update_attacks();
				update_effects();
			}
			if (_morphing) {
				_morph_time_left -= Time.deltaTime;
				if (_morph_time_left < 0) _morphing = false;
			}
			status.AdvanceModifiers(Time.deltaTime);
			update_latch();
		}
	}
	
	/// <summary>
	/// Setting a different value swaps the idle and walk loops; setting the same value does
	/// nothing.
	/// </summary>
	public virtual bool standing {
		get {
			return _standing;
		}
		set {
			if (_standing == value) return;
			_standing = value;
			if (_standing) {
				animationHelper.stop(definition.walk_cycle);
				animationHelper.play(definition.idle_cycle);
			}
			else {
				animationHelper.stop(definition.idle_cycle);
				animationHelper.play(definition.walk_cycle);
			}
		}
	}
	
	protected virtual void update_anims() {
		if (_morphing) return;
		if (!animationHelper) return;
		// Restarts a loop only when the helper is idle and the stun is over. The walk cycle is
		// moved to a random point between 0.1 and 0.9.
		if (animationHelper.idle && stun_left <= 0) {
			animationHelper.play(standing ? definition.idle_cycle : definition.walk_cycle);
			animationHelper.set_time(definition.walk_cycle, Random.Range(0.1f, 0.9f));
		}
	}
	
	private void update_effects() {
		stun_left -= Time.deltaTime;
	}
	
	protected virtual void update_death() {
	}
	
	/// <summary>
	/// Returns 0 (no movement) while stunned, under knockback, or while the can_move modifier is 0
	/// or below.
	/// </summary>
	public override int TryMove(float raw_speed, bool plow_through = false) {
		if (stun_left > 0) return 0;
		if (under_knockback_effect) return 0;
		if (status[ModifierType.can_move] <= 0) return 0;
		// The brains already scale raw_speed by status.moveSpeed (the move_speed percentage).
		return base.TryMove(raw_speed, plow_through);
	}
	
	protected virtual void on_zero_hp() {
		if (died) return;
		OutcomeDefinition outcome = definition.death_choices.weighted_probability_pick();
		// Fallback when no death choice is picked: it calls "death" with an empty parameter and
		// plays "death".
		if (outcome == null) {
			outcome = new OutcomeDefinition();
			outcome.to_call = "death";
			outcome.anim = "death";
			outcome.call_param = string.Empty;
		}
		execute_outcome(outcome);
	}
	
	protected virtual void execute_outcome(OutcomeDefinition outcome) {
		// Without an animationHelper this returns before the message, gold and kill counting.
		if (!animationHelper) return;
		animationHelper.stop(definition.walk_cycle);
		animationHelper.stop(definition.idle_cycle);
		// to_call names a method on this object, such as death or morph, and receives call_param.
		SendMessage(outcome.to_call, outcome.call_param);
		if (outcome.anim != string.Empty) {
			animationHelper.play(outcome.anim);
		}
		if (outcome.effect_id != string.Empty) {
			Utility.create_new_effect(Definitions.effect(outcome.effect_id), transform.position, flipDirection > 0);
		}
		
		// Random.Range on ints excludes the upper bound, so gold 5 with gold_random 3 pays 5 to 8.
		int amount = outcome.gold + Random.Range(0, outcome.gold_random+1);
		PersistantData.Data.current.EarnGold(amount);
		

		// Streak kills and ENEMY_KILLED apply only to non-swarm enemies other than SkeletonAlly,
		// Orb and non-boss Bigfoot. Total kills, per-enemy kills and enemyKilled apply to every
		// death outcome.
		if (outcome.is_death) {
			bool shouldUpdateStreak = false;
			
			if (this is Bigfoot) {
				if (definition.boss) {
					shouldUpdateStreak = true;
				} else {
					shouldUpdateStreak = false;
				}
			} else if (this is SkeletonAlly) {
				shouldUpdateStreak = false;
			} else if (this is Orb) {
				shouldUpdateStreak = false;
			} else {
				shouldUpdateStreak = true;									
			}

			if (definition.is_swarm_enemy) {
				shouldUpdateStreak = false;
			}
			
			if (shouldUpdateStreak) {
				StreakManager.Manager.AddKill();
				EventManager.PostEvent(EventManager.EType.ENEMY_KILLED, definition);
			}
			
			
			PersistantData.Data.current.killsPerEnemy[definition.stats_id]++;
			PersistantData.Data.current.allKills++;
			GlobalEventManager.Events.enemyKilled(definition);
		}
	}
	
	/// <summary>
	/// Once marked dead, the object moves to layer 0 with its collider off so it takes no more
	/// hits. Non-bosses, and bosses in survival mode, are removed after 2 to 3 seconds; other
	/// bosses stay and clear bossOnDeck.
	/// </summary>
	protected virtual void death() {
		animationHelper.resume_all();
		died = true;
		Level.current.danger_level -= definition.danger_level;
		Audio.play(definition.sound_death);
		gameObject.layer = 0;
		selfCollider.enabled = false;
		if (!definition.boss || PersistantData.Data.gameMode == GameMode.SURVIVAL) {
			Invoke("remove_object", Random.Range(2f,3f));
		} else {
			Level.current.bossOnDeck = false;
		}
		
		
		var shadow = gameObject.GetComponentInChildren<Shadow>();
		if (shadow) shadow.GetComponent<Renderer>().enabled = false;
			
		BroadcastMessage("on_entity_death", last_hit_location, SendMessageOptions.DontRequireReceiver);
		
		DropLoot();
		specimen_count--;
		status.Clear();
		// Called on every death, whether or not the definition is a boss.
		GlobalEventManager.Events.bossKilled(this);
	}
	
	//remove object without killing it
	internal protected virtual void despawn(){
		// Undoes the danger and specimen counts without loot, kill stats or outcomes; a dead enemy
		// was already counted out by death.
		if (died) {
			return;
		}
		Level.current.danger_level -= definition.danger_level;
		specimen_count--;
		gameObject.layer = 0;
		selfCollider.enabled = false;
		
		dispose_self();
	}
	
	protected void dispose_self () {
		Destroy(gameObject);
	}
	
	/// <summary>
	/// Bosses draw three times, each pick made with replacement. A null pick or a "nothing" pick
	/// ends all remaining draws.
	/// </summary>
	protected void DropLoot () {
		var dropcount = 1;
		if (definition.boss){
			dropcount = 3;
		}
		
		for(var i = 0; i < dropcount; i++){
			var droppee = _dropList.weighted_probability_pick();
			if(droppee == null){
				return;
			}
			if(droppee.item == "nothing"){
				return;
			}
			Utility.GenerateDrop(droppee, transform.position.x);
		}
		
	}
	
	protected virtual void remove_object() {
		// Destroy takes effect after the current frame, so the renderers below can still be read
		// for the vaporize effects.
		Destroy(gameObject);
		if (definition.vaporize_effect == string.Empty) return;
		var renderers = GetComponentsInChildren<Renderer>();
		foreach (var renderer in renderers) {
			Utility.create_new_effect((FXDefinition)definition.vaporize_effect, renderer.transform.position, false);
		}
	}
	
	//#####################
	// Behaviour
	//#####################
	
	protected virtual void morph(string definition_id) {
		// The animations stop, on_morph is broadcast and the sound plays before the lookup. An
		// unknown id, or a new definition with an empty prefab_id, changes nothing more.
		animationHelper.stop_all();
		gameObject.BroadcastMessage("on_morph", SendMessageOptions.DontRequireReceiver);
		Audio.play(definition.sound_morph);
		var new_def = Definitions.enemy(definition_id);
		
		if(new_def == null){
			Debug.LogError("Trying to inherit a nonexistent definition : " + definition_id);	
			return;
		}
		if (new_def.prefab_id != string.Empty) {
			// If the new form uses a different prefab, a new object is created at this position
			// and this one is destroyed. With the same prefab, the definition is swapped in place.
			// In both cases specimen_count is decremented for the old form; the new object's Start
			// counts the new form, and an in-place swap counts it here.
			if (new_def.prefab_id != definition.prefab_id) {
				var prefab = ResourceManager.get_resource(new_def.prefab_id, ResType.prefab) as GameObject;
				var obj = Level.current.instantiate_to_tray(prefab, transform.position.x, transform.position.y);
				var new_enemy = obj.GetComponentInChildren<Enemy>();
				new_enemy.inherit_definition(new_def, true);
				// The old form's danger and count are removed here; the new object has already
				// added its own danger in inherit_definition.
				Level.current.danger_level -= definition.danger_level;
				specimen_count--;
				dispose_self();
				new_enemy.ReceiveKnockback(new_enemy.definition.weight * 30.0f, PlayerController.Player.transform.position, false);
			}
			else {
				// Clears any freeze so Update runs again. specimen_count is keyed by
				// definition.id, so the decrement applies to the old id and the increment to the
				// new one.
				freeze_time_left = 0;
				animationHelper.resume_all();
				specimen_count--;
				inherit_definition(new_def, true);
				specimen_count++;
				ReceiveKnockback(definition.weight * 18.0f, PlayerController.Player.transform.position, true);
			}
		}
	}
	
	/// <summary>
	/// Weight above 1000 makes the enemy immune to knockback. Otherwise the push points away from
	/// the source and shrinks as weight and existing knockback grow. For example, amount 300 at
	/// weight 10 from the left gives 300/10 = 30, and a second push gives 300/(10+30) = 7.5.
	/// </summary>
	public override void ReceiveKnockback(float amount, Vector3 source_pos, bool isMorphed = false) {
		if(definition.weight > 1000) {
			knockback_left = knockback_left;
		} else {
			knockback_left += amount * Mathf.Sign(transform.position.x - source_pos.x) / (definition.weight + Mathf.Abs(knockback_left));
		}
	}
	
	public override void ReceiveDamage(IDamageInflicter source, float modifier = 1) {
		// Hits are ignored when hit points are negative, when the enemy is dead, or during a
		// morph.
		if (hit_points < 0) return;
		if (died) return;
		if (_morphing) return;

		modifier = Mathf.Clamp(modifier, 0, float.MaxValue);

		if (source != null) {
			last_hit_location = source.position;
		}

		// Starts from the status multiplier; each source modifier aimed at this id or type
		// multiplies by damage_percent/100. For example, 1 × 150 × 0.01 = 1.5.
		float received_dmg_mod = status.receicedDamage;
		foreach (DamageModifier mod in source.modifiers) {
			if (definition.id == mod.against_type || definition.types.Contains(mod.against_type)) {
				received_dmg_mod *= mod.damage_percent;
				received_dmg_mod *= 0.01f;
				
			}
		}

		received_dmg_mod *= modifier;

		var damageVariation = Random.Range(0.7f, 1.3f);
		int dmg = 0;
		if (!definition.boss) {
			// Damage is floored after a random ±30% variation. For example, 20 × 1.5 × 1.0 gives
			// 30.
			dmg = Mathf.FloorToInt(source.damage * received_dmg_mod  * damageVariation);
		} else {
			// For bosses, the BOSS_DAMAGE buff is added to the multiplier rather than multiplied
			// with it.
			dmg = Mathf.FloorToInt(source.damage * (received_dmg_mod + PlayerController.Player.buffs[CostumeBuffDefinition.Type.BOSS_DAMAGE]) * damageVariation);	
		}

		Audio.play(definition.sound_hit);

		GlobalEventManager.Events.requestMessageDisplay(dmg.ToString("F0"), new Color32(253, 222, 93, 255), _selfTransform, false);
		
		if (currently_targeted_bodypart == null) {
			// A part is picked only when none is targeted, so one part soaks hits until it breaks.
			currently_targeted_bodypart = active_bodyparts.weighted_probability_pick();
		}
		Bleed(source.effect_id);
		
		hit_points -= dmg;
		
		if (currently_targeted_bodypart) {
			// While a part is targeted, hit points stay at least 1, so the enemy cannot die until
			// a hit lands with no part targeted.
			if (hit_points <= 0) hit_points = 1;
			currently_targeted_bodypart.hit_points -= dmg;
			if (currently_targeted_bodypart.hit_points <= 0) {
				detach_bodypart(currently_targeted_bodypart);
			}
		}
		else if (hit_points < 0) {
			on_zero_hp();
			return;
		}
		var hitanim = definition.hit_anims.GetRandom();
		if (hitanim != null) {
			foreach (var anim in definition.anims_interrupted_on_hit) {
				animationHelper.stop(anim);
			}
			animationHelper.set_speed(hitanim, Random.Range(0.8f, 1.2f));
			animationHelper.play(hitanim);
			// The walk blend lasts the hit animation's length; the stun below lasts 0.6 to 1.2
			// times stun_duration.
			blend_base_anim(animationHelper.GetComponent<Animation>()[hitanim].length);
		}
		stun_left = Random.Range(0.6f, 1.2f) * definition.stun_duration;
		if (definition.boss) {
			GlobalEventManager.Events.bossHealthChanged(this);
		}
	}
	
	/// <summary>
	/// Only for complex walk animations: the walk cycle is swapped with its blend base, and a swap
	/// back is queued after revert_time seconds.
	/// </summary>
	private void blend_base_anim(float revert_time) {
		if (!is_complex_walk_anim) return;
		animationHelper.substitute(definition.walk_cycle, definition.walk_cycle_blend_base);
		StartCoroutine(animationHelper.queue_substitution(definition.walk_cycle_blend_base, definition.walk_cycle, revert_time));
	}
	
	private bool is_complex_walk_anim {
		get {
			return definition.walk_cycle_blend_base != string.Empty && definition.walk_cycle_blend_base != definition.walk_cycle;
		}
	}
	
	/// <summary>
	/// Builds the attack array and an id lookup; duplicate attack ids make Dictionary.Add throw.
	/// </summary>
	private void init_attack_data() {
		_attack_dict = new Dictionary<string, AttackData>();
		var arr = new List<AttackData>();
		foreach (var atk_def in definition.attacks) {
			var atk = new AttackData(atk_def);
			_attack_dict.Add(atk_def.id, atk);
			arr.Add(atk);
		}
		_attacks = arr.ToArray();
	}
	
	protected AttackData attack(string id) {
		AttackData atk;
		// An unknown id leaves atk null, which is returned.
		_attack_dict.TryGetValue(id, out atk);
		return atk;
	}
	public void execute_attack (AttackData atk) {
		_execute_attack(atk);	
	}
	
	/// <summary>
	/// Stopping then playing restarts the execute animation. Each effect is queued only if all the
	/// body parts it needs are still attached; it fires after its delay in update_attacks.
	/// </summary>
	protected virtual void _execute_attack(AttackData atk) {
		global_attack_cooldown = atk.definition.global_cooldown;
		atk.cooldown_left = atk.definition.local_cooldown;
		atk.times_triggered++;
		animationHelper.stop(atk.definition.execute_anim);
		animationHelper.play(atk.definition.execute_anim);
		foreach (var effdef in atk.definition.effects) {
			bool can_execute = true;
			foreach (var required_bodypart in effdef.requires_bodypart) {
				var bp = find_bodypart(required_bodypart);
				if (!bp) can_execute = false;
			}
			if (can_execute) {
				queued_effects.Add(new AttackEffect(effdef));
			}
		}
	}
	
	public AttackData[] my_attacks {
		get { return _attacks; }
	}
	
	protected virtual void update_attacks() {
		var n = queued_effects.Count;
		// Iterates backwards so that RemoveAt does not skip the next effect.
		for (var i = n-1; i >= 0; i--) {
			var eff = queued_effects[i];
			eff.triggers_in -= Time.deltaTime;
			if (eff.triggers_in <= 0) {
				trigger_attack(eff.definition);
				queued_effects.RemoveAt(i);
			}
		}
		if (_attacks == null) return;
		foreach (var atk in _attacks) {
			// Cooldowns keep falling below zero with no clamp.
			atk.cooldown_left -= Time.deltaTime;
		}
		global_attack_cooldown -= Time.deltaTime;
	}
	
	private void trigger_attack(AttackEffectDefinition def) {
		if (def.to_call != string.Empty) {
			SendMessage(def.to_call, def.call_param);
		}
		if (def.sound != string.Empty) {
			Audio.play(def.sound);
		}
		switch(def.kind) {
		case AttackEffectDefinition.Kind.mellee:

			// Hits every collider within radius 20 of the flattened melle_point on the opposing
			// layer: the enemy layer for allies, the player layer otherwise.
			var collArray = Physics.OverlapSphere(melle_point.transform.position.FlattenZ(), 20, definition.is_ally ? LAYER: PlayerController.LAYER);
			foreach (var col in collArray) {
				var dam = col.gameObject.GetComponent<IDamageable>();
				dam.ReceiveDamage(new GenericDamage(transform.localPosition, def.damage, string.Empty));
				if (def.knockback > 0) dam.ReceiveKnockback(def.knockback, transform.localPosition);
			}
		

			var mellee_def = Definitions.effect(def.muzzle_effect);
			if (mellee_def != null) {
				var mel_pos = melle_point.transform.position;
				// The effect is placed at z = -10.
				mel_pos.z = -10;

				Utility.create_new_effect(mellee_def, mel_pos, flipDirection > 0);
			}
			break;
		case AttackEffectDefinition.Kind.bite:
			// Biting needs an active latch; without one it only logs a warning.
			if (latched_onto == null) {
				Debug.LogWarning("trying to bite, but not latched onto anything!");
			}
			else {
				
				var target = latched_onto.my_object;
				target.ReceiveDamage(new GenericDamage(transform.localPosition, def.damage, def.muzzle_effect));
			}
			break;
		case AttackEffectDefinition.Kind.bullet_shot:
			var child = find_named_child(def.point);
			// Falls back to melle_point when the named child is missing.
			var shot_point = child ? child.transform : melle_point.transform;
			spawn_bullet(definition.name_singular + " bullet", Definitions.bullet(def.bullet_id), shot_point, this, definition.is_ally ? LAYER: PlayerController.LAYER, def.damage, flipDirection);
			if (def.muzzle_effect != string.Empty) {
				var muzzle_def = Definitions.effect(def.muzzle_effect);
				if (muzzle_def != null) {
					var ch = find_named_child(def.point);
					if (ch) {
						Utility.create_new_effect_under_parent(muzzle_def, ch.transform);
					}
				}
			}
			break;
		case AttackEffectDefinition.Kind.spawn:
			var shoot_pos = find_named_child(def.point);
			// For spawn attacks, bullet_id names an enemy definition; the spawned enemy gets
			// launched after 0.05 s.
			var mobDef = Definitions.enemy(def.bullet_id);
			var prefab = ResourceManager.get_resource(mobDef.prefab_id, ResType.prefab);
			var prefabGO = prefab as GameObject;
			
			var tray_object = Level.current.instantiate_to_tray(prefabGO, shoot_pos.transform.position.x, shoot_pos.transform.position.y);
			var enemy = tray_object.GetComponentInChildren<Enemy>();
			enemy.inherit_definition(mobDef);
			enemy.Invoke("launched", 0.05f);
			break;
		}
	}
	
	protected virtual void launched(){
	}
	
	public override int maxHealth {
		get {
			// The maximum comes from the definition, not from the current hit points.
			return definition.hit_points;
		}
	}
		
	//#####################
	// Bodyparts
	//#####################
	public void register_bodypart(TangibleBodypart part) {
		// Parts registered here become targets for hits and are needed by attack effects.
		active_bodyparts.Add(part);
	}
	protected TangibleBodypart find_bodypart(string id) {
		foreach (var bodypart in active_bodyparts) {
			if (bodypart.id == id) {
				return bodypart;
			}
		}
		// Linear search; returns the first part with a matching id, or null.
		return null;
	}

	protected void detach_bodypart(TangibleBodypart bodypart) {
		BroadcastMessage("on_bodypart_detached", bodypart.id, SendMessageOptions.DontRequireReceiver);
		bodypart.detach();

		active_bodyparts.Remove(bodypart);
		// Clearing the target lets the next hit pick a new part.
		currently_targeted_bodypart = null;
		foreach (var group in definition.detach_groups) {
			bool detaching = false;
			foreach (var part_id in group.part_id) {
				if (part_id == bodypart.definition.id) {
					detaching = true; break;
				}
			}
			// For each detach group that lists this part, the group's on_all_detached outcome runs
			// once none of its parts remain attached.
			if (detaching) {
				bool all_detached = true;
				foreach (var part_id in group.part_id) {
					if (find_bodypart(part_id)) {
						all_detached = false; break;
					}
				}
				if (all_detached) {
					Debug.Log(name + " all detached " );
					var outcome = group.on_all_detached.weighted_probability_pick();
					if (outcome != null) {
						execute_outcome(outcome);
					}
				}
			}
		}
	}
	
	//#############
	// IDamageInflicter
	//#############
	public float damage_multiplier { get {
			return 1;
		}
	}
	public DamageModifier[] damage_modifiers {get{return new DamageModifier[0];}}
	
	/// <summary>
	/// Built lazily by Immune from definition.immunities and reset by inherit_definition.
	/// </summary>
	protected HashSet<string> _immunities;
	
	public override bool Immune(ModifierDefinition def) {
		if (_immunities == null) {
			_immunities = new HashSet<string>();
			foreach (var id in definition.immunities) {
				_immunities.Add(id);
			}
		}
		return _immunities.Contains(def.id);
	}

	public virtual void latch_unsuccessful(){

	}
	
	protected SwarmAttachPoint latched_onto;
	protected Vector3 _latch_vel;
	
	public virtual void process_latch(SwarmAttachPoint target_point){
		// The same target does nothing. Null ends the latch: the collider turns back on and the
		// attach modifier is removed from the previous target. A new target turns the collider
		// off, adds the modifier and offsets the renderer z by -2.
		if (latched_onto == target_point) return;
		if (target_point == null) { //not latching
			GetComponent<Collider>().enabled = true;
			if (definition.modifier_on_attach != string.Empty) {
				latched_onto.my_object.status.RemoveLevel(definition.modifier_on_attach);
			}
		}
		else { //started latched on
			GetComponent<Collider>().enabled = false;
			if (definition.modifier_on_attach != string.Empty) {
				target_point.my_object.status.AddLevel(definition.modifier_on_attach);
			}
			offset_renderer_z(-2);
		}
		latched_onto = target_point;
		
	}
	
	protected virtual void update_latch() {
		if (latched_onto == null) {
			return;
		}
		// _latch_vel carries SmoothDamp's velocity between frames; 0.2 s is the smoothing time.
		transform.position = Vector3.SmoothDamp(transform.position, latched_onto.transform.position, ref _latch_vel, 0.2f);
	}
	
	//####################
	// Static helpers
	//####################
	
	public static int count_by_type(EnemyDefinition def) {
		// Counts instances under Level.current whose definition is the same object reference.
		var enemies = Level.current.GetComponentsInChildren<Enemy>();
		int count = 0;
		foreach (var enemy in enemies) {
			if (enemy.definition == def) count++;
		}
		return count;
	}
	
	public float distance_to_player {
		get {
			// Horizontal distance only.
			return Mathf.Abs(transform.position.x - PlayerController.Player.transform.position.x);
		}
	}

	/// <summary>
	/// Consecutive calc_despawn calls that found this enemy off screen behind the player.
	/// </summary>
	protected int caught_offscreen = 0;
	
	public float offscreen_amount {
		get {
			// Distance past half the screen width, or 0 when on screen. For example, camera x 100,
			// enemy x 180 and width 120 give 80 - 60 = 20.
			var raw = Mathf.Abs(TestCamControl.x_coord - this.transform.position.x);
			raw -= Definitions.game.screenWidthInGameUnits / 2;
			if (raw < 0) raw = 0;
			return raw;
		}
	}
	
	/// <summary>
	/// Important and boss enemies never despawn, nor do enemies ahead of the player. The sixth
	/// consecutive off-screen call, or any distance beyond despawnDistance, despawns the enemy.
	/// </summary>
	public void calc_despawn() {
		if (definition.important) return;
		if (definition.boss) return;
		if (transform.position.x - PlayerController.Player.transform.position.x > 0) return;
		if (offscreen_amount > 0.1f && transform.position.x - PlayerController.Player.transform.position.x < 0) {
			caught_offscreen++;
		}
		else {
			caught_offscreen = 0;
		}
		if (caught_offscreen > 5) {
			despawn();
		}
		else if (offscreen_amount > Definitions.game.despawnDistance) {
			despawn();
		}
	}
	
	private void hide_children(string children) {
		// Names are separated by semicolons; a missing child logs a warning and is skipped.
		var ids = children.Split(';');
		foreach (var id in ids) {
			var obj = find_named_child(id);
			if (obj == null) {
				Debug.LogWarning("childe " + id + " cannot be found");
				continue;
			}
			obj.GetComponent<Renderer>().enabled = false;
		}
	}
	
	/// <summary>
	/// Static, so one count per definition id is shared by all enemies.
	/// </summary>
	private static Dictionary<string, int> _counts = new Dictionary<string, int>();
	
	protected internal int specimen_count {
		get {
			if (!_counts.ContainsKey(definition.id)) {
				_counts[definition.id] = 0;
			}
			return _counts[definition.id];
		}
		protected set {
			if (!_counts.ContainsKey(definition.id)) {
				_counts[definition.id] = 0;
			}
			var old = _counts[definition.id];
			_counts[definition.id] = value;
			// The ambient sound starts when the count rises from 0 and stops when it falls back to
			// 0.
			if (old > 0 && value == 0) {
				Audio.stop_ambient(definition.sound_while_alive);
			}
			if (old == 0 && value > 0) {
				Audio.play_ambient(definition.sound_while_alive);
			}
		}
	}

	/// <summary>
	/// Per-instance attack state; the cooldown starts at the full local cooldown, and pick_weight
	/// drives weighted picks.
	/// </summary>
	public class AttackData : IPickable {
		internal float cooldown_left;
		internal readonly AttackDefinition definition;
		internal int times_triggered;
		
		public AttackData(AttackDefinition def) {
			definition = def;
			cooldown_left = def.local_cooldown;
		}
		
		public int weighted_probability {
			get { 
				return definition.pick_weight;
			}
		}
	}
	/// <summary>
	/// A queued attack effect whose countdown starts at the definition's delay.
	/// </summary>
	public class AttackEffect {
		
		public readonly AttackEffectDefinition definition;
		public float triggers_in;
		
		public AttackEffect(AttackEffectDefinition def) {
			definition = def;
			triggers_in = definition.delay;
		}
	}
	
	protected List<AttackEffect> queued_effects = new List<AttackEffect>();
	
	protected List<TangibleBodypart> active_bodyparts = new List<TangibleBodypart>();
	
	private AttackData[] _attacks;
	
	private Dictionary<string, AttackData> _attack_dict;
	
	//Freeze
	protected float freeze_time_left = 0;
	
	public virtual void receive_freeze(float absolute_amount) {
		// Amounts of 0 or below are ignored; a new freeze replaces the remaining time rather than
		// adding to it.
		if (absolute_amount <= 0) return;
		animationHelper.pause_all();
		freeze_time_left = absolute_amount;
	}
	
	protected virtual void update_freeze() {
		if (freeze_time_left <= 0) return;
		freeze_time_left -= Time.deltaTime;
		// Resumes the animations paused by receive_freeze once the time runs out.
		if (freeze_time_left <= 0) {
			animationHelper.resume_all();
		}
	}
	
	public bool frozen {
		get {return freeze_time_left > 0;}
	}
	
}

/// <summary>
/// Concrete enemy with no changes to the base behaviour.
/// </summary>
public class GenericEnemy : Enemy {
	public GenericEnemy() {
		
	}
}
