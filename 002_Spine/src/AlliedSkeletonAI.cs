/*
 * Brain for an allied skeleton that follows the player and shoots the nearest enemy. think runs on
 * the timer: it picks the closest active enemy by horizontal distance and steps a three-state
 * machine. Update only moves toward the player during walking. The range thresholds come from the
 * enemy definition's data, and standing_left counts think ticks so the skeleton holds position
 * after engaging.
 */
using UnityEngine;

using SolmeLin;

public class AlliedSkeletonAI : AI
{
	int standing_left;
	enum State 
	{
		idle,
		walking,
		support
	};
	State state;

	Enemy targeted_enemy;

	int too_far = 30;
	int close_enough = 5;
	int enemy_too_close = 10;

	/// <summary>
	/// Unlike the base Start, this leaves target unset, because this brain reads
	/// PlayerController.Player directly. It replaces the field defaults with the three distances
	/// from data.
	/// </summary>
	protected override void Start()
	{
		if (!who) {
			who = GetComponent<Enemy>();
		}
		if (!who) {
			Debug.Log("AI has no Enemy component declared and no enemy is attached to the same gameObject.");
			Destroy(this); 
			return;
		}

		InvokeRepeating("think", trigger_interval, trigger_interval);

		too_far = who.definition.data["too_far"].ToInt();
		close_enough = who.definition.data["close_enough"].ToInt();
		enemy_too_close = who.definition.data["whoa_back_off"].ToInt();
	}

	protected override void Update()
	{
		if (Level.current.paused) {return;}
		switch( state ) {
		case State.walking:
			approach_jane();
			break;
		} 
	}

	protected override void think()
	{
		// Decrements on every tick and may go negative; only <= 0 is tested.
		standing_left--;
		find_attackable_target();

		// idle lasts a single tick: the skeleton stands and goes straight to support.
		if (state == State.idle) {
			who.standing = true;
			state = State.support;
		} else if ( state == State.walking ){
			who.standing = false;
			if ( distance_to_jane < close_enough ){
				state = State.support;
			}
			if ( targeted_enemy ) {
				// An enemy within whoa_back_off stops the advance and triggers a shot. It also
				// holds the skeleton for 5 ticks, which is 1 s at the default 0.2 s interval.
				if ( distance_to(targeted_enemy) < enemy_too_close ){
					state = State.support;
					shoot_at_target_plox();
					standing_left = 5;
				}
			}
		}else if ( state == State.support ){
			who.standing = true;
			// Walking resumes only when the hold has run out and the player is farther than
			// too_far; otherwise the skeleton keeps shooting.
			if (standing_left <= 0 && distance_to_jane > too_far) {
				state = State.walking;
			}else{
				shoot_at_target_plox();
			}
		}

	}

	void shoot_at_target_plox() {
		if (targeted_enemy == null) {
			return;
		}

		// When no attack is possible it falls back to the idle cycle, starting it only if it is
		// not already playing.
		if ( try_attacks() ){}
		else{
			var def = who.definition;
			var a8 = who.animationHelper;
			if ( def == null ) Debug.LogError("def is null");
			if ( a8 == null ) Debug.LogError("a8 is null");
			if(!a8.is_anim_playing(def.idle_cycle)){
				a8.play(def.idle_cycle);
			}
		}
	}

	float move_speed {
		get { return who.status.moveSpeed * who.definition.move_speed; }
	}

	PlayerController jane {
		get { return PlayerController.Player; }
	}

	void approach_jane(){
		face(jane);
		who.TryMove(move_speed);
	}

	void face(ITransformable obj)
	{
		float target_dir = obj.selfTransform.position.x - transform.position.x;
		// Only left or right are possible: a target at the same x gives Sign 1, so the skeleton
		// faces right.
		who.flipDirection = Mathf.Sign(target_dir) > 0 ? 1 : -1;
	}

	void find_attackable_target(){
	    var enemyList = Level.current.list_active_enemies;
		if ( enemyList.Length == 0 ) {
			targeted_enemy = null;
			return;
		}

		// A linear scan for the smallest horizontal distance, in which ties keep the earlier
		// enemy.
		targeted_enemy = enemyList[0];
		float closest = distance_to(targeted_enemy);
		for ( int i = 1; i < enemyList.Length; ++i ) {
			var e = enemyList[i];
			float dist = distance_to(e);
			if (  dist < closest ) {
				targeted_enemy = e;
				closest = dist;
			}
		}
	}

	float distance_to(ITransformable o) {
		return Mathf.Abs(o.selfTransform.position.x - who.transform.position.x);
	}

	float distance_to_jane
	{
		get { return distance_to(PlayerController.Player); }
	}

	bool try_attacks(){
		if ( targeted_enemy == null ) {
			return false;
		}
		if ( who.global_attack_cooldown >= float.Epsilon ) {
			return false;
		}
		if ( who.status[ModifierType.can_attack] <= 0 ) {
			return false;
		}

		var pool = new System.Collections.Generic.List<Enemy.AttackData>();
		foreach ( var atk in who.my_attacks ) {
			if ( can_do_attack(atk) )
				pool.Add(atk);
		}

		if ( pool.Count == 0 ){
			return false;
		}
		face(targeted_enemy);

		var attack = pool.weighted_probability_pick();
		who.execute_attack(attack);

		return true;
	}

	/// <summary>
	/// Makes can_do_attack measure range to the chosen enemy rather than to the player.
	/// </summary>
	protected override float distance_to_target {
		get {
			return distance_to(targeted_enemy);
		}
	}

	/// <summary>
	/// Drops the base use-limit and contact checks, so only cooldown and distance range matter.
	/// </summary>
	protected override bool can_do_attack(Enemy.AttackData atk) {
		if ( atk.cooldown_left >= float.Epsilon )
			return false;
		if ( distance_to_target < atk.definition.distance_min )
			return false;
		if ( distance_to_target > atk.definition.distance_max )
			return false;

		return true;
	}
}
