/*
 * Generic melee brain. It turns toward the player on the think timer, and each frame it flees
 * under fear or walks and attacks. After each attack it stands still for that attack's
 * recuperation time.
 */
using UnityEngine;

using SolmeLin;

[AddComponentMenu("AI/Simple AI Brain")]
public class SimpleAI : AI
{
	float recuperation_left;

	protected override void think()
	{
		if (Level.current.paused) {return;}
		if ( who.died ) return;
		if ( who.frozen ) return;
		face_target();
	}

	bool fear { get { return who.status[ModifierType.fear] > 0; } }

	protected override void Update()
	{
		if (Level.current.paused) {return;}
		base.Update();
		if ( who.died ) return;
		if ( who.frozen ) return;

		if ( fear ) {
			flee_target();
			return;
		}

		// recuperation_left counts down every unpaused frame, so an attack with recuperation 1.5
		// keeps the enemy standing for 1.5 s; try_attacks still runs while it stands.
		if ( recuperation_left > 0 )
			who.standing = true;
		else {
			who.standing = false;
			approach_target();
		}
		try_attacks();

		recuperation_left -= Time.deltaTime;
	}

	void try_attacks(){
		if ( who.global_attack_cooldown >= float.Epsilon ) {
			return;
		}
		if ( who.status[ModifierType.can_attack] <= 0 ) {
			return;
		}

		var pool = new System.Collections.Generic.List<Enemy.AttackData>();
		foreach ( var atk in who.my_attacks ) {
			if ( can_do_attack(atk) )
				pool.Add(atk);
		}

		if ( pool.Count == 0 ){
			return;
		}

		var attack = pool.weighted_probability_pick();
		who.execute_attack(attack);
		// Set right after executing, so the pause counts from this frame.
		recuperation_left = attack.definition.recuperation;
	}

	void face_target()
	{
		if( !target ) 
			{return;}
		if ( who.died )
			return;

		float target_dir = target.transform.position.x - transform.position.x;
		who.flipDirection = Mathf.Sign(target_dir) > 0 ? 1 : -1;
	}


	void approach_target() {
		if( !target ) 
			{return;}
		face_target();
		if ( who == null ) return;

		if ( recuperation_left > 0 )
			who.standing = true;
		who.TryMove(move_speed);

	}

	float move_speed {
		get { return who.status.moveSpeed * who.definition.move_speed; }
	}

	void flee_target() {
		float target_dir = target.transform.position.x - transform.position.x;
		// Flees at the unscaled definition speed, unlike approach_target.
		who.flipDirection = Mathf.Sign(target_dir) > 0 ? -1 : 1;

		who.TryMove(who.definition.move_speed);
	}
}
