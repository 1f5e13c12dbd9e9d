/*
 * Base brain for an Enemy. Start binds the Enemy it drives and the player target, then schedules
 * the subclass's think on a timer. can_do_attack is the shared filter that subclasses use to pick
 * attacks they are allowed to use.
 */
using SolmeLin;
using UnityEngine;

public abstract class AI : MonoBehaviour
{
	public Enemy who;

	public float trigger_interval = 0.2f;

	internal PlayerController target;

	protected abstract void think();

	protected virtual float distance_to_target {
		get { return who.distance_to_player; }
	}

	protected virtual void Start()
	{
		if (!who) {
			who = GetComponent<Enemy>();
		}
		if (!who) {
			Debug.Log("AI has no Enemy component declared and no enemy is attached to the same gameObject.");
			Destroy(this); 
		}

		target = PlayerController.Player;

		// think first runs after trigger_interval seconds and then repeats at that interval, which
		// is five times a second at the default 0.2.
		InvokeRepeating("think", trigger_interval, trigger_interval);
	}

	protected virtual void Update() {}

	protected virtual bool can_do_attack(Enemy.AttackData atk) {
		if ( atk.cooldown_left >= float.Epsilon )
			return false;
		if ( distance_to_target < atk.definition.distance_min )
			return false;
		if ( distance_to_target > atk.definition.distance_max )
			return false;
		if ( atk.definition.max_uses > 0 && atk.times_triggered >= atk.definition.max_uses )
			return false;
		// A contact attack also requires the enemy to be blocked on the side it faces, and a zero
		// flipDirection rejects it.
		if ( atk.definition.contact ){
			if ( who.flipDirection > 0 && !who.blocked_right )
				return false;
			if ( who.flipDirection < 0 && !who.blocked_left )
				return false;
			if ( who.flipDirection == 0 )
				return false;
		}

		return true;
	}
}
