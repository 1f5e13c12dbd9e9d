/*
 * Melee brain. think turns the bruiser toward the player on the timer. Each frame, Update makes it
 * flee under fear or, unless the first attack's execute animation is playing, walk at the
 * status-scaled speed and try an attack. Nothing runs while the level is paused or the bruiser is
 * dead or frozen.
 */
using UnityEngine;

using SolmeLin;

[AddComponentMenu("AI/Bruiser Brain")]
public class BruiserAI : AI
{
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

		// Movement and attack choice wait while the first attack's animation plays, so the bruiser
		// stays in place during that attack.
		if ( !who.animationHelper.is_anim_playing(who.definition.attacks[0].execute_anim) ) {
			approach_target();
			try_attacks();
		}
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

		// Picks at random, by weight, among all attacks that passed can_do_attack.
		var attack = pool.weighted_probability_pick();
		who.execute_attack(attack);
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
		if ( who.definition == null ){
			Debug.Log("wut");
		}

		who.TryMove(move_speed);

	}

	float move_speed {
		get { return who.status.moveSpeed * who.definition.move_speed; }
	}

	void flee_target() {
		float target_dir = target.transform.position.x - transform.position.x;
		// Faces away from the player and moves at the unscaled definition speed.
		who.flipDirection = Mathf.Sign(target_dir) > 0 ? -1 : 1;

		who.TryMove(who.definition.move_speed);
	}
}
