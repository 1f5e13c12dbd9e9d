/*
 * Drives the player character each frame. It reads keyboard or routed controls, moves within the
 * level's x bounds, fires the current weapon, kicks or shakes off swarmers, uses powers from three
 * slots, and keeps the HUD in step. Update runs input, then base logic, then cooldowns and firing,
 * then bounds, animation and labels, and finally clears move_axis, so a move request lasts one
 * frame. Weapons sit in arsenal; power counts are stored in Persistence under POWER:id:amount.
 * Saved weapons and powers load through Invoke just after Start, with hushHush muting pickup and
 * weapon-select sounds during that load.
 */
using UnityEngine;
using System;
using System.Collections.Generic;

// Sprite stuff
[AddComponentMenu("Player Character")]
public class PlayerCharacter : LevelObject, IShooter, IControlsReceiver {
	/// <summary>
	/// Bitmask with only bit 20 set, the form Unity layer masks take.
	/// </summary>
	public const int LAYER = 1 << 20;
	/// <summary>
	/// update_powerup_slots expects exactly this many HUD powerup buttons.
	/// </summary>
	public const int NUM_POWER_SLOTS = 3;
		
	// Setup
	public bool input_enabled = true;
	public GameObject target_indicator;
	
	internal float move_speed;
	/// <summary>
	/// True only while _init_weapon restores saved state; it silences the pickup sound and the
	/// weapon-select sound and event.
	/// </summary>
	private bool hushHush = false;
	/// <summary>
	/// Time of the last power attempt; try_use_power ignores attempts within 0.75 s of it.
	/// </summary>
	private float timeWhenPowerupUsed = 0;
	private float timeWhenShootTried = 0;

	/// <summary>
	/// A slot holds only a power reference; its count lives in Persistence, so two slots holding
	/// the same power would read and write one shared count.
	/// </summary>
	public class PowerSlot {
		public PowerDefinition which_power;
		
		public int uses_remaining {
			get {
				if(which_power == null) {
					return 0;
				}
				
				return Persistence.vars["POWER:"+which_power.id+":amount"];
			}
			// Clamps to max_uses before storing and empties the slot when the count reaches zero,
			// so which_power must be set before assigning. Example: max_uses 5, stored 4, += 3
			// stores 5.
			set {
				if(value > which_power.max_uses) {
					value = which_power.max_uses;
				}
				
				Persistence.vars["POWER:"+which_power.id+":amount"] = value;
				if(value == 0) {
					
					which_power = null;
				}
			}
		}
	}
	
	/// <summary>
	/// Last clip started through do_anim, which skips replaying it; next_weapon clears it so the
	/// next request plays.
	/// </summary>
	private string active_clip = "";
	private PowerSlot[] pslots;
	/// <summary>
	/// update_shoot sets this true at its end and try_shoot clears it; if no fire input arrives
	/// before the next update_shoot, autofire stops, which is how releasing the button ends
	/// automatic fire.
	/// </summary>
	private bool want_to_stop_autofire;
	public Transform muzzle;
	
	public Weapon current_weapon;
	public readonly List<Weapon> arsenal = new List<Weapon>();
	
	internal static PlayerCharacter instance { get; private set; }

	protected override void Awake() {
		PlayerCharacter.instance = this;
		this.input_enabled = true;
		// Cached transform that update_movement reads for the edge checks.
		this.mytransform = transform;
	}
	
	protected override void Start() {
		this.move_speed = Definitions.game.jane_speed;
		this.flip_direction = 1;

		Invoke("_init_weapon", 0.01f); // since the GO is instantiated and we're still initializing it
		
		// Setup logic
		base.Start();
		
		// Animations
		this.spritemgr = display_obj.GetComponent<SpriteStateManager>();
		
		// The logical names used throughout this class map onto the default_ clips;
		// SHOOT_ADDITIONAL_A and _B get no alias here.
		this.anim8or.set_alias("WALK", "default_walk");
		this.anim8or.set_alias("IDLE", "default_idle");
		this.anim8or.set_alias("SHOOT", "default_shoot");
		this.anim8or.set_alias("KICK", "default_kick");
		this.anim8or.set_alias("SHAKE", "default_shake");
		this.anim8or.set_alias("HIT", "default_hit");
		this.anim8or.set_alias("DEATH", "default_death");
		
		this.anim8or.set_alias("WALK_BLEND", "default_walk_blend");
		this.anim8or.set_alias("SHOOT_BLEND", "default_shoot_blend");
		
		construct_power_slots();
		// Runs after _init_weapon (0.01 s), so the HUD shows the slots as restored.
		Invoke("update_powerup_slots", 0.015f);

		// Base jane_health plus the saved healthAdd bonus; max_health returns this field, so it
		// must be set before hit_points is filled from it.
		real_max_health = Definitions.game.jane_health + Persistence.vars["healthAdd"];

		// Health
		this.hit_points = this.max_health;
	}
	
	/// <summary>
	/// Once set, Update returns at once, freezing input, movement and animation until resurrect
	/// clears it.
	/// </summary>
	private bool _died = false;
	
	protected override void Update () {
		if(_died) {
			return;
		}
		
		// Input must come before update_logic so try_shoot can clear want_to_stop_autofire before
		// update_shoot checks it.
		respond_to_input();
		base.Update();
		update_logic();
		update_boundaries();
		update_animations();
		update_feedback_labels();
		finish_frame(); // No input is handled after this line
	}
	
	void update_boundaries() {
		// Only the left edge is clamped here, and pending knockback_left is cleared; the right
		// edge is kept by update_movement refusing to step.
		if(this.transform.position.x < Level.current.definition.leftmost_x) {
			this.transform.position = new Vector3(Level.current.definition.leftmost_x, this.transform.position.y, this.transform.position.z);
			this.knockback_left = 0;
		}
	}
	
	/// Plays a given animation
	void do_anim(string id) {
		if(this.active_clip == id) {
			return;
		}
		
		this.active_clip = id;
		this.anim8or.play(id);
	}
	
	/// Parses input and plays the necessary animation
	void update_animations() {
		// While moving, a running shoot turns walk and shoot into their _BLEND clips; while
		// standing, a blended shoot returns to plain SHOOT and IDLE plays unless SHOOT is running.
		// The footsteps ambience follows move_axis.
		var walking = anim8or.is_anim_playing("WALK") || anim8or.is_anim_playing("WALK_BLEND");
		var shooting = anim8or.is_anim_playing("SHOOT") || anim8or.is_anim_playing("SHOOT_BLEND");
	
		if(this.move_axis != 0) {
			if(!walking) {
				this.anim8or.play("WALK");
			}
		
			if(shooting) {
				this.anim8or.substitute("WALK", "WALK_BLEND");
				this.anim8or.substitute("SHOOT", "SHOOT_BLEND");
			} else {
				this.anim8or.substitute("WALK_BLEND", "WALK");
			}
			
			Audio.play_ambient("Footsteps");
		} else {
			this.anim8or.substitute("SHOOT_BLEND", "SHOOT");
		
			if(!this.anim8or.is_anim_playing("SHOOT")) {
				this.anim8or.play("IDLE");
			}
			
			Audio.stop_ambient("Footsteps");
		}
	}
	
	protected override void update_movement() {
		// Call base.Foo to not lose functionality
		base.update_movement();
		
		if(this.move_axis != 0) {
			// Facing follows the input even when the step is refused at an edge, so the character
			// still turns.
			flip_direction = move_axis;
			// don't move if too close to the side of the level
			if( (move_axis > 0 && mytransform.position.x >= Level.current.definition.rightmost_x) || // right
					(move_axis < 0 && mytransform.position.x <= Level.current.definition.leftmost_x)) { // left
				return;
			} else {
			try_move(this._processed_move_speed, false);
			}
		}
	}
	
	/// Resets the values of the input--used to clear the input variables between frames
	void finish_frame() {
		this.move_axis = 0;
	}
	
	void update_logic() {
		update_arsenal();
		update_shoot();
		
		// A higher attack_speed status drains cooldowns faster. Example: deltaTime 0.02 and
		// attack_speed 1.5 take 0.03 per frame. Values may go negative; the checks use <= 0.
		shoot_cooldown_left -= Time.deltaTime * status.attack_speed;
		kick_cooldown_left -= Time.deltaTime * status.attack_speed;
	}
	
	void try_shoot() {
		// Checks run in order: empty ammo plays the click sound, while overheat or a can_attack
		// status of 0 or less block silently. Automatic weapons only start firing here, and
		// update_shoot fires the shots.
		if(current_weapon.current_ammo_count <= 0) {
			Audio.play(current_weapon.definition.click_sound);
			return;
		}
		
		if(current_weapon.overheated) {
			return;
		}
		
		if(status[sVars.can_attack] <= 0) {
			return;
		}
		
		// Automatic weapons fire until the button is released
		if(current_weapon.definition.automatic) {
			if(!current_weapon.is_firing) {
				start_autofire();
			}

			want_to_stop_autofire = false;
		} else {
			if(this.shoot_cooldown_left > 0) {
				return;
			}

			shoot();
		}
	}
	
	bool try_use_power(int slot_id) {
		// The throttle time is stamped before the slot checks, so a tap on an empty slot also
		// blocks powers for 0.75 s. slot_id comes from receive_controls and must be 0 to 2.
		if(Time.time - timeWhenPowerupUsed < .75f) {
			return false;
		}
		timeWhenPowerupUsed = Time.time;
		var slot = pslots[slot_id];
		
		if(slot.which_power == null) {
			// Nope. I hope you have a great day
			return false;
		}
		
		if(slot.uses_remaining == 0) {
			// Nadda. Cool beans, man
			return false;
		}
		
		execute_power(slot.which_power);
		
		// Dropping to zero empties the slot through the setter, so the HUD refresh below shows it
		// vacant.
		slot.uses_remaining -= 1;
		
		update_powerup_slots();
		
		return true;
	}
	
	void construct_power_slots() {
		this.pslots = new PowerSlot[NUM_POWER_SLOTS];
		
		for(int i = 0; i < NUM_POWER_SLOTS; i++) {
			this.pslots[i] = new PowerSlot();
		}
	}
	
	int count_empty_power_slots {
		get {
			int count = 0;
		
			foreach(var slot in pslots) {
				if(slot.which_power == null) {
					count++;
				}
			}
			
			return count;
		}
	}
	
	/// <summary>
	/// Compares definitions by reference and returns the first match or null.
	/// </summary>
	PowerSlot existing_power(PowerDefinition def) {
		for(int i = 0; i < NUM_POWER_SLOTS; i++) {
			if(pslots[i].which_power == def) {
				return pslots[i];
			}
		}
		
		return null;
	}
	
	/// <summary>
	/// Returns the first slot with no power, or null when all three are taken.
	/// </summary>
	PowerSlot empty_power_slot(PowerDefinition def) {
		for(int i = 0; i < NUM_POWER_SLOTS; i++) {
			if(pslots[i].which_power == null) {
				return pslots[i];	
			}
		}
		
		return null;
	}
	
	void update_powerup_slots() {
		// On a mismatch this only logs; the loop still indexes buttons 0 to 2.
		if(HUDFeedback.instance.powerup_buttons.Length != NUM_POWER_SLOTS) {
			Debug.LogError("Please ensure you have exactly " + NUM_POWER_SLOTS + " powerup buttons referenced in HUDFeedback");
		}
		
		var start = HUDFeedback.instance.powerup_btn_start;
		var off = HUDFeedback.instance.powerup_btn_offset;
		int position = 0;
		
		for(int i = 0; i < NUM_POWER_SLOTS; i++) {
			var slot = pslots[i];
			var button = HUDFeedback.instance.powerup_buttons[i];
			
			// Make our life easier--use variables that we constantly have to reference
			
			var label = button.transform.Find("Label:Power").GetComponent<TextMesh>();
			
			// We default to -10 so that powers without sprites are
			// rendered off screen, outside the bounds of the
			// inventory area. Powers with sprites stack up in the right-hand corner
			int my_btn_pos = -10;
			
			if(slot.which_power == null) {
				button.assign_texture(null);
				label.text = String.Empty;
			} else {
				button.assign_texture(ResourceManager.get_resource(slot.which_power.interface_texture) as Texture2D);
				label.text = slot.uses_remaining.ToString();
				// Occupied slots are packed in slot order. Example: slots empty, A, B put A at
				// start and B at start + off.
				my_btn_pos = position++;
			}
			
			button.GetComponent<MoveToTarget>().target = start + (off * my_btn_pos);
		}
		
	}
	
	
	public bool try_pickup_power(PowerDefinition def, int amount) { // returns true if it was picked up, and false if inventory is full
		if(def == null) {
			Debug.LogError("Trying to pickup null power");
		}
		
		if(amount == 0) {
			Debug.LogError("Trying to pickup zero power instances");
		}
		
		// Try to find another instance of this power and top it off
		var existing = existing_power(def);
		
		if(existing != null) {
			// An existing stack at max_uses refuses the pickup; otherwise the setter clamps the
			// sum, so excess is lost but the pickup still returns true. Example: max 5, have 4,
			// pick 3 gives 5.
			if(existing.uses_remaining >= def.max_uses) {
				return false; // full up on this kind of power
			}

			existing.uses_remaining += amount;
			
			update_powerup_slots();
			
			EventManager.PostEvent(EventManager.EType.POWER_PICKED_UP, def.id);
			
			return true;
		}
		
		// Try to find an empty slot and put the power there
		var empty_slot = this.empty_power_slot(def);
		
		if(empty_slot != null) {
			// which_power is set first because the uses_remaining setter reads max_uses from it.
			empty_slot.which_power = def;
			empty_slot.uses_remaining = amount;
			
			update_powerup_slots();
			if(!hushHush) { Audio.play("PickupPower"); }
			EventManager.PostEvent(EventManager.EType.POWER_PICKED_UP, def.id);
			
			return true;
		}

		// Reached only when every slot holds a different power.
		EventManager.PostEvent(EventManager.EType.POWER_SLOTS_FULL, null);
		return false;
	}
	
	void execute_power(PowerDefinition d) {
		// Counts the use under both the lifetime key and the CURRENT: key, then applies each
		// effect in turn.
		EventManager.PostEvent(EventManager.EType.POWER_USED, d.id);
		Persistence.vars["POWER:"+d.id+":used"]++;
		Persistence.vars["CURRENT:POWER:"+d.id+":used"]++;
		
		foreach(var effect in d.effects) {
			if(effect.do_what == PowerDoesWhat.modifier_to_self) {
				Modifier.attach(this, (ModifierDefinition) effect.modifier_id, effect.modifier_duration, effect.modifier_level);
			} else if(effect.do_what == PowerDoesWhat.modifier_to_enemies) {
				// Every Enemy within 20 units of the muzzle on layer 21 gets the modifier.
				var colls = Physics.OverlapSphere(this.muzzle.position, 20.0f, 1 << 21);
				
				foreach(var col in colls) {
					var enemy = col.gameObject.GetComponent<Enemy>();
					
					if(enemy) {
						Modifier.attach(enemy, (ModifierDefinition) effect.modifier_id, effect.modifier_duration, effect.modifier_level);
					}
				}
			} else if(effect.do_what == PowerDoesWhat.spawn_prefab) {
				GameObject go = ResourceManager.get_resource(effect.prefab_to_spawn) as GameObject;
				// The prefab goes into the level tray at the player's local x and a height of 5.
				Level.current.instantiate_to_tray(go, this.transform.localPosition.x, 5.0f);
			}
		}
	}
	
	void start_autofire() {
		Audio.play_ambient(current_weapon.definition.autofire_sound);
		current_weapon.is_firing = true;
	}
	
	void stop_autofire() {
		Audio.stop_ambient(current_weapon.definition.autofire_sound);
		current_weapon.is_firing = false;
		// Stopping SHOOT ends the firing pose along with the loop sound.
		anim8or.stop("SHOOT");
	}
	
	void update_shoot() {
		if(current_weapon == null) {
			return;
		}
		
		// Only automatic weapons act here. Overheat or empty ammo stops firing before the shot
		// check, so no shot leaves that frame; while firing, a shot goes out whenever the cooldown
		// has reached zero.
		if(current_weapon.definition.automatic) {
			if(current_weapon.overheated) {
				stop_autofire();
				EventManager.PostEvent(EventManager.EType.WEAPON_OVERHEAT, null);
			}
			
			if(current_weapon.current_ammo_count <= 0) {
				stop_autofire();
				EventManager.PostEvent(EventManager.EType.WEAPON_EMPTY, null);
			}
			
			if(current_weapon.is_firing) {
				if(this.shoot_cooldown_left <= 0) {
					shoot();
				}

				ensure_weapon_animation_is_playing();
			}
			
			if(current_weapon.is_firing && want_to_stop_autofire) {
				stop_autofire();
			}
			
			want_to_stop_autofire = true;
		}
	}
	
	void update_arsenal() {
		foreach(var weapon in arsenal) {
			// Every weapon in arsenal advances by the frame time, not only the current one.
			weapon.time_passed(Time.deltaTime);
		}
	}
	
	void try_kick() {
		// With any swarmer attached, the kick becomes a shake that removes swarmers; both share
		// kick_cooldown_left.
		if(has_occupied_attach_points) {
			if(this.kick_cooldown_left <= 0) {
				shake();
			}
		} else {
			if(this.kick_cooldown_left <= 0) {
				kick();
			}
		}
	}
	
	void ensure_weapon_animation_is_playing() {
		if(!anim8or.is_anim_playing("SHOOT")) {
			anim8or.play("SHOOT");
		}
	}
	
	/// <summary>
	/// Counts shots to pick the fire_sequence frame.
	/// </summary>
	private int sequence = 0;
	private float shoot_cooldown_left = 0;
	internal float kick_cooldown_left = 0;
	private int move_axis = 0;
	/// <summary>
	/// Flips after each shot to alternate the extra layers A and B.
	/// </summary>
	private bool alternator = false;
	
	void shoot() {
		// Play the fire animation
		{
			string anim = "SHOOT";
			
			// While moving, the blended clip is used; automatic weapons and interrupt_fire_anim
			// restart it on every shot, while other weapons let a running clip finish.
			if(this.move_axis != 0) {
				anim = "SHOOT_BLEND";
				
				if(current_weapon.definition.automatic) {
					anim8or.stop(anim);
					anim8or.play(anim);
				} else if(current_weapon.definition.interrupt_fire_anim) {
					anim8or.stop(anim);
					anim8or.play(anim);
				}
			} else {
				if(current_weapon.definition.interrupt_fire_anim) {
					anim8or.stop(anim);
					anim8or.play(anim);
				}
			}

			
			if(current_weapon.definition.additional_layers) {
				anim = alternator ? "SHOOT_ADDITIONAL_A" : "SHOOT_ADDITIONAL_B";
					
				anim8or.stop(anim);
				anim8or.play(anim);
			}
			
			sequence = sequence + 1;
			if(current_weapon.definition.use_fire_sequence) {
				// Example: three sequence entries and a counter going 1, 2, 3, 4 give indices 1,
				// 2, 0, 1, so the first shot uses entry 1.
				int seq_attach_point = sequence % current_weapon.definition.sequence.Count;
				spritemgr.override_sprite(
				current_weapon.definition.fire_sequence_sprite,
				current_weapon.definition.sequence[seq_attach_point]);
			}
			
			alternator = !alternator;
		}
		// Set before the reload check so that a reload replaces it with reload_time.
		this.shoot_cooldown_left = current_weapon.level_def.cooldown;
		current_weapon.fired_since_last_reload++;
		
		if(current_weapon.definition.automatic) {
			// Automatic weapons spend fire_rate ammo per shot. Example: 7 ammo and fire_rate 3 go
			// 4, 1, then -2, which is floored to 0 below.
			current_weapon.current_ammo_count -= current_weapon.level_def.fire_rate;
		} else {
			current_weapon.current_ammo_count -= 1;
		}

		// Empty_ammo check
		if(current_weapon.current_ammo_count <= 0) {
			current_weapon.current_ammo_count = 0;
			EventManager.PostEvent(EventManager.EType.WEAPON_EMPTY, null);
		}
			
		// Reload
		if(current_weapon.level_def.clip_size > -1 && current_weapon.fired_since_last_reload >= current_weapon.level_def.clip_size) {
			current_weapon.fired_since_last_reload = 0;
			shoot_cooldown_left = current_weapon.level_def.reload_time;
			Audio.play_delayed(current_weapon.definition.reload_sound, 0.3f);
			EventManager.PostEvent(EventManager.EType.WEAPON_RELOAD, null);
		}
		
		// Increment fired counter
		Persistence.vars["BULLET:" + current_weapon.bullet.id + ":fired"]++;
		Persistence.vars["CURRENT:WEAPON:" + current_weapon.definition.id + ":shots"]++;
		
		// Setup Damage/Spawn
		var damage = current_weapon.level_def.damage;
		
		if(current_weapon.definition.overheats) {
			// Heat adds bonus damage, truncated. Example: damage 10, heat 0.5, heat_bonus_damage 7
			// gives 10 + 3 = 13.
			damage += (int) (current_weapon.heat * current_weapon.level_def.heat_bonus_damage);
		}
		
		var projectile = spawn_bullet(
			current_weapon.definition.name + " Bullet",
			Definitions.bullet(current_weapon.definition.bullet),
			muzzle,
			this,
			1 << 21,
			damage);
		
		var projectileFreezer = projectile.GetComponent<Freezer>();
		if(projectileFreezer) {
			// Freezing projectiles take their duration from the weapon level.
			projectileFreezer.freeze_time = current_weapon.level_def.effect_duration;
		}
			
		current_weapon.on_fired_bullet();
		
		// Muzzle effect
		if(current_weapon.definition.muzzle_effect != String.Empty) {
			string name = current_weapon.next_muzzle_point;
			// The effect spawns only if a child with that name exists.
			var attach_point = find_named_child(name);
			
			if(attach_point) {
				Utility.create_new_effect_under_parent(current_weapon.definition.muzzle_effect, attach_point.transform);
			}
		}
		
		Audio.play(current_weapon.definition.shoot_sound);
		
		foreach(var emotion in current_weapon.definition.emotional_reactions) {
			// Each reaction rolls on its own, so several can fire on one shot.
			if(UnityEngine.Random.Range(0.0f, 1.0f) < emotion.chance) {
				this.emote(emotion.emotion, emotion.duration);
			}
		}
	}
	
	internal void update_feedback_labels() {
		if(this.current_weapon == null) {
			HUDFeedback.instance.ammo_label.text = "NO WEAPON";
		} else {
			HUDFeedback.instance.ammo_label.text = this.current_weapon.current_ammo_count.ToString();

			// Runs every frame, so the ammo texture is fetched and assigned each call.
			var new_texture = ResourceManager.get_resource(this.current_weapon.definition.ammo_pickup_texture, ResType.texture) as Texture2D;
			HUDFeedback.instance.ammo_icon.material.mainTexture = new_texture;
		}
		
		HUDFeedback.instance.gold_label.text = Persistence.vars["gold"].ToString();
	}
	
	void shake() {
		string anim = "SHAKE";
		
		anim8or.stop(anim);
		// play_immediate is used rather than play; the removal itself happens 0.2 s later in
		// _shake_effect.
		anim8or.play_immediate(anim);
		Debug.Log("shake animation was " + anim8or.last_validated_anim);
		
		this.kick_cooldown_left = Definitions.game.kick_cooldown;
		
		Modifier.attach(this, (ModifierDefinition) "player_kick", -1, 1);
		Invoke("_shake_effect", .2f);
		EventManager.PostEvent(EventManager.EType.KICK_USED, null);
	}
	
	void kick() {
		string anim = "KICK";
		
		anim8or.stop(anim);
		anim8or.play(anim);
		
		// The hit lands 0.2 s later in _kick_effect, not here.
		this.kick_cooldown_left = Definitions.game.kick_cooldown;
		
		Modifier.attach(this, (ModifierDefinition) "player_kick", -1, 1);
		Invoke("_kick_effect", .2f);
		EventManager.PostEvent(EventManager.EType.KICK_USED, null);
	}
	
	public override void receive_knockback(float amount, Vector3 source_pos, bool isMorphed = false) {
		// isMorphed is passed on as false whatever the caller gives.
		base.receive_knockback(amount, source_pos, false);
	}
	
	void _shake_effect() {
		detach_all_swarmers();
		
		Audio.play("JaneShake");
	}
	
	void _kick_effect() {
		// Hits everything within 4 units of the muzzle on layers 21 and 26. LevelObjects take kick
		// damage, knockback and kick_stun; other colliders with a ProjectileChunk get
		// flip_direction.
		var colls = Physics.OverlapSphere(muzzle.position, 4.0f, (1 << 26) | (1 << 21));

		foreach(var col in colls) {
			var who = col.gameObject.GetComponent<LevelObject>();
			
			if(who) {
				who.receive_damage(new GenericDamage(this.transform.position, Definitions.game.kick_damage, "drops"));
				who.receive_knockback(Definitions.game.kick_knockback, this.transform.position, false);
				Modifier.attach(who, (ModifierDefinition) "kick_stun", -1, 1);
			} else { // i.e. if who uses to be something that its not
				var chunk = col.gameObject.GetComponent<ProjectileChunk>();
				if(chunk) {
					chunk.on_kicked(flip_direction);
				}
			}
		}
		
		Audio.play("Kick");
	}
	
	/// <summary>
	/// Returns 1 when ready and falls to a floor of 0.01 as cooldown or heat rises. Example:
	/// cooldown 0.5 with 0.2 left gives ratio 0.4 and a result of 0.6. Overheating weapons use heat
	/// alone, and a reload time above cooldown clamps to 0.01.
	/// </summary>
	public float cooldown_gauge_0_to_1 {
		get {
			if(current_weapon == null) {
				return 0.0f;
			}
			
			int cw_level = current_weapon.weapon_level;
			
			var cooldown = current_weapon.definition.levels[cw_level].cooldown;
			
			float ratio = shoot_cooldown_left / cooldown;
			if(current_weapon.definition.overheats) {
				ratio = current_weapon.heat;
			}
			
			var result = 1.0f - Mathf.Clamp01(ratio);
			
			if(result < 0.01f) {
				result = 0.01f;
			}
			
			return result;
		}
	}
	
	void detach_random_swarmer() {
		var spoint = Utility.GetRandom(this.find_occupied_attach_points);
	
		if(spoint) {
			// Removes one random swarmer by dealing it 10000 damage.
			spoint.attached_enemy.receive_damage(new GenericDamage(this.transform.position, 10000));
		}
	}
	
	void detach_all_swarmers() {
		// Iterate backwards because this list is dynamically
		// re-evaluated every frame
		for(int i = this.swarm_attach_points.Count - 1; i >= 0; i--) {
			if(this.swarm_attach_points[i].attached_enemy) {
				this.swarm_attach_points[i].attached_enemy.receive_damage(new GenericDamage(this.transform.position, 10000));
			}
		}
	}
		
	void respond_to_input() {
		if(this.input_enabled == false) {
			return;
		}
		
		// Z fires while held, X kicks, Q switches weapon, H adds jane_health, and the arrows set
		// move_axis for this frame; right wins when both arrows are held.
		if(Input.GetKey(KeyCode.Z)) {
			receive_controls(Controls.fire, 1);
			WeaponClipPlate.ShotsFired();
		}
		
		if(Input.GetKeyDown(KeyCode.X)) {
			try_kick();
		}
		
		if(Input.GetKeyDown(KeyCode.Q)) {
			receive_controls(Controls.change_weapon, 1);			
			WeaponClipPlate.DisplayAmmo();
		}
		
		if(Input.GetKeyDown(KeyCode.H)) {
			pickup_health(Definitions.game.jane_health);
		}
		
		if(Input.GetKey(KeyCode.LeftArrow)) {
			move_axis = -1;
		}
		
		if(Input.GetKey(KeyCode.RightArrow)) {
			move_axis = 1;
		}
	}
	
	/// <summary>
	/// Shared entry for keys and external controls; for powerup, how_much is the slot index.
	/// </summary>
	public void receive_controls(Controls what, int how_much) {
		if(this.input_enabled == false) {
			return;
		}
		
		switch(what) {
		case Controls.move_horizontal:
			move_axis = how_much;
			break;
		
		case Controls.fire:
			try_shoot();
			break;
			
		case Controls.kick:
			try_kick();
			break;
			
		case Controls.change_weapon:
			next_weapon();
			break;
			
		case Controls.powerup:
			try_use_power(how_much);
			break;
		
		default:
			break;
		}
	}
	
	#region Received damage/death
	public override void receive_damage(IDamageInflicter source, float modifier = 1f)
	{
		// Example: source damage 12, received_dmg 0.5, modifier 1 floors to 6. hit_points may drop
		// below zero; the death method's guard makes death run once.
		int damage_amount = Mathf.FloorToInt(source.damage * status.received_dmg * modifier);
		
		this.hit_points -= damage_amount;
		Persistence.vars["CURRENT:total_dmg"] += damage_amount;
		ScreenEffects.instance.set_bloodied(1.0f);
		
		if(this.hit_points <= 0) {
			he_died_bravely_for_the_motherland();
		} else if(hit_points > 0) {
			this.anim8or.stop("HIT");
			this.anim8or.play("HIT");
		}
		
		execute_bleeding_effect("spatter");
		
		// The moan and emotes play only for damage above 1.
		if(damage_amount > 1) {
			emote(Emotion.hurt, 0.3f);
			emote(Emotion.angry, 3.0f);
			
			if(this._died == false) {
				Audio.play_pitched("JaneMoan", UnityEngine.Random.Range(1.1f, 1.12f));
			}
		}
		
		// Tracks the lowest hit points of the current run.
		if (hit_points < Persistence.vars["CURRENT:min_hp"]) {
			Persistence.vars["CURRENT:min_hp"] = hit_points;
		}
	}
	
	private void he_died_bravely_for_the_motherland() {
		// The lose screen follows 1 s later through death_is_but_temporary.
		if(this._died) {
			return;
		}
		
		this._died = true;
		do_anim("DEATH");
		Audio.play("JaneDie");

		Invoke("death_is_but_temporary", 1.0f);
		ScreenEffects.instance.blackness = 1.0f;

		// Notify detached swarmers who just barged
		// into the epicenter of an explosion that we're
		// a-comin', so they better run :)
		BroadcastMessage("on_entity_death", Vector3.zero, SendMessageOptions.DontRequireReceiver);
	}
	
	void death_is_but_temporary() {
		HUDSpawner.spawn_lose_object();
		Audio.play("LoseScreen");
	}
	
	/// <summary>
	/// Clears the death flag so Update runs again; hit_points are not restored here.
	/// </summary>
	void resurrect() {
		// Reset the flags
		this._died = false;
		
		// Clear active animation queue
		this.anim8or.stop_all();
	}
	#endregion Received damage/death
	
	private void _init_weapon() {
		hushHush = true;
		var unlocked_weapons = Persistence.find_vars("WEAPON:*:unlocked");
		Debug.Log("Found " + unlocked_weapons.Length + " unlocked weapons");
		
		foreach(var kvp in unlocked_weapons) {
			// The id is the text between the first two colons of the key.
			var key_components = kvp.Key.Split(':');
			var weapon_id = key_components[1];
			
			this.try_add_to_arsenal(weapon_id, Persistence.vars["WEAPON:" + weapon_id + ":level"]);
		}
		
		// dual_pistols is always added if missing, topped up to at least 50 ammo, and selected as
		// the starting weapon. Example: 20 ammo gets 30 more, still capped by max_ammo.
		if(this.id_in_arsenal("dual_pistols") < 0) {
			this.try_add_to_arsenal("dual_pistols", 0);
		}
		
		Weapon w =  arsenal[this.id_in_arsenal("dual_pistols")];

		if(w.current_ammo_count < 50) {
			this.pickup_ammo("dual_pistols", 50 - w.current_ammo_count);
		}
		
		// Set the default weapon
		this.select_weapon_by_type("dual_pistols");
		
		// Unlocked powerups
		var unlocked_powers = Persistence.find_vars("POWER:*:unlocked");
		
		foreach(var kvp in unlocked_powers) {
			var key_components = kvp.Key.Split(':');
			var power_id = key_components[1];
			
			int amount = Persistence.vars["POWER:" + power_id + ":amount"];
			
			// Only powers with a positive saved amount are put back into slots.
			if(amount > 0) {
				this.try_pickup_power(Definitions.power(power_id), amount);
			}
		}
		hushHush = false;
	}
	
	/// <summary>
	/// Unknown weapons return 0. Example: max 100, have 90, pick 20 adds 10 and returns 10.
	/// </summary>
	public int pickup_ammo(WeaponDefinition def, int amount) // returns the actual amount that was picked up (taking into account max ammo)
	{
		int index = id_in_arsenal(def);
		if(index == -1) {
			return 0;
		}
		
		var weapon = this.arsenal[index];
		int result = amount;
		
		if(weapon.current_ammo_count + amount > weapon.level_def.max_ammo) {
			result = weapon.level_def.max_ammo - weapon.current_ammo_count;
		}
		weapon.current_ammo_count += result;
		WeaponClipPlate.DisplayAmmo();
		return result;
	}
	
	void try_add_to_arsenal(WeaponDefinition def, int level) {
		int inarray_index = id_in_arsenal(def);
		
		// Add it to the arsenal
		if(inarray_index == -1) {
			// New weapons go at sort_index - 1 when that falls within the list, else at the end.
			// Example: sort_index 1 inserts at the front.
			var index = def.sort_index - 1;
			if(index <= arsenal.Count) {
				arsenal.Insert(index, new Weapon(def, level));
			} else {
				arsenal.Add(new Weapon(def, level));
			}
		} else {
			// A weapon already owned gets 10 ammo instead.
			this.pickup_ammo(def, 10);
		}
	}
	
	void select_weapon_by_type(WeaponDefinition def) {
		// Does nothing if the weapon isn't owned or is already current.
		var index = this.id_in_arsenal(def);
		if(index == -1) {
			return;
		}
		
		if(current_weapon == arsenal[index]) {
			return;
		}
		
		this.select_weapon_from_arsenal(this.arsenal[index]);
	}
	
	void try_remove_from_arsenal(WeaponDefinition def) {
		var id = this.id_in_arsenal(def);
		
		if(id == -1) {
			return;
		}
		
		arsenal.RemoveAt(id);
		
		if(this.current_weapon.definition == def) {
			if(arsenal.Count > 0) {
				// The weapon that slid into the removed index is chosen, wrapping to 0 past the
				// end; with none left, current_weapon becomes null.
				this.select_weapon_from_arsenal(this.arsenal[id % arsenal.Count]);
			} else {
				this.current_weapon = null;
			}
		}
	}
	
	int id_in_arsenal(WeaponDefinition def) {
		for(int i = 0; i < arsenal.Count; i++) {
			if(arsenal[i].definition == def) {
				return i;
			}
		}
		
		return -1;
	}		
	
	void next_weapon() {
		var me_in_arsenal = this.id_in_arsenal(current_weapon.definition);
		
		// Get the next index in arsenal
		var new_index = me_in_arsenal + 1;
		// Wraps to the first weapon; with one weapon the index equals itself and the method
		// returns.
		if(new_index >= arsenal.Count) {
			new_index = 0;
		}
		
		if(me_in_arsenal == new_index) {
			// Just an early-out
			return;
		}
		
		this.select_weapon_from_arsenal(arsenal[new_index]);
		
		// Clear up our shooting animation so that another
		// animation can start playing
		this.active_clip = "";
	}
	
	public void select_weapon_from_arsenal(Weapon in_arsenal) {
		// Autofire on the old weapon stops first so its loop sound and firing flag don't carry
		// over.
		if(this.current_weapon != null && this.current_weapon.is_firing) {
			stop_autofire();
		}
		this.current_weapon = in_arsenal;
		this.spritemgr.activate_profile(current_weapon.definition.sprite_profile);
		
		
		foreach(AssetDefinition def in current_weapon.definition.sprite_overrides) {
			spritemgr.override_sprite(def.id, def.asset);
		}
		
		// Setup the HUD button accordingly
		var switch_button = HUDManager.active_instance["Button:Shoot"] as HUDButton;

		// Automatic weapons make the shoot button a toggle, matching autofire; other weapons use a
		// single tap.
		switch_button.response_type = current_weapon.definition.automatic ?
				ButtonTypes.Toggle : ButtonTypes.SimpleTap;

		switch_button.assign_texture(ResourceManager.get_resource(current_weapon.definition.hud_button_tex) as Texture2D);
		
		var ci = switch_button.GetComponentInChildren<CooldownIndicator>();
		
		ci.renderer.material.mainTexture = ResourceManager.get_resource(current_weapon.definition.hud_button_cooldown_tex) as Texture2D;
		
		// The position of the target indicator
		this.target_indicator.SetActiveRecursively(current_weapon.definition.draw_target_at.HasValue);
		if(current_weapon.definition.draw_target_at.HasValue) {
			var vec = target_indicator.transform.localPosition;
			vec.x = current_weapon.definition.draw_target_at.Value;
			target_indicator.transform.localPosition = vec;
		}
		
		if(!hushHush) {
			Audio.play(current_weapon.definition.select_sound);
			EventManager.PostEvent(EventManager.EType.WEAPON_SWITCHED, null);
		}
		
		// Cleared so the new weapon can fire at once.
		this.shoot_cooldown_left = 0;
	}
	
	// Returns true if we successfully picked it up
	public bool on_picked_up_powerup(Pickup what) {
		switch(what.kind) {
		case Pickup.Kind.ammo:
			// Ammo counts as picked up only if some was added.
			return this.pickup_ammo(what.definition, what.amount) > 0;
		case Pickup.Kind.health:
			return this.pickup_health(what.amount);
		case Pickup.Kind.powerup:
			return this.try_pickup_power(Definitions.power(what.definition), what.amount);
		case Pickup.Kind.gold:
			return this.pickup_gold(what.amount);
		default:
			return false;
		}
	}
	
	bool pickup_health(int amount) {
		// Refuses at full health; otherwise adds and clamps, so overflow is lost. Example: 80 of
		// 100 plus 50 gives 100.
		if(this.hit_points >= this.max_health) {
			return false;
		}
		
		this.hit_points += amount;
		hit_points = Mathf.Clamp(hit_points, 0, max_health);
		this.update_feedback_labels();
		
		return true;
	}
	
	/// <summary>
	/// Stays -1 until Start sets it.
	/// </summary>
	int real_max_health = -1;
	public override int max_health {
		get {
			return real_max_health;
		}
	}
	
	bool pickup_gold(int amount) {
		// Always succeeds, adding to current, career and per-run totals.
		Persistence.vars["gold"] += amount;
		Persistence.vars["carreer_gold"] += amount;
		Persistence.vars["CURRENT:gold_earned"] += amount;
		return true;
	}
	
	public void emote(Emotion emo, float duration) {
		// Duration is scaled by a random factor between 0.75 and 1.33.
		this.GetComponent<Emotions>().emote(emo, duration * UnityEngine.Random.Range(0.75f, 1.33f));
	}
	float IShooter.damage_multiplier {
		get {
			return status.inflicted_dmg;
		}
	}
	DamageModifier[] IShooter.damage_modifiers { get { return null; } }
	
	float _processed_move_speed {
		get {
			// The move_speed status is treated as a percentage. Example: jane_speed 4 and status
			// 150 give 6.
			return move_speed * (status[sVars.move_speed] * 0.01f);			
		}
	}
}
