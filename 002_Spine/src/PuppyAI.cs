/*
 * Brain for a puppy that runs to the player and explodes. Update runs a three-state behaviour:
 * running approaches until the puppy is closer than sit_treshold, then sit lights a fuse of
 * default_fuse_length. tail_wag and kicked both burn the fuse, and at zero the puppy deals 10000
 * damage to itself. think only keeps it turned toward the player.
 */
using UnityEngine;

using SolmeLin;

[AddComponentMenu("AI/Puppy Brain")]
public class PuppyAI : AI
{
	float fuse_length;

	public enum Behavior
	{
		running,
		tail_wag,
		kicked
	}

	public Behavior behavior { get; protected set; }
	public float default_fuse_length;

	public int sit_treshold;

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

		if ( behavior == Behavior.running )
			approach_target();

		if ( behavior == Behavior.tail_wag )
			tail_wag();

		if ( behavior == Behavior.kicked )
			kick_update();
	}

	void sit()
	{
		who.animationHelper.play("sit");
		fuse_length = default_fuse_length;
		behavior = Behavior.tail_wag;
		Audio.play("CoyoteFuse");
	}

	void tail_wag()
	{
		fuse_length -= Time.deltaTime;
		if ( fuse_length <= 0f )
			assplode();
	}

	void assplode()
	{
		who.ReceiveDamage( new GenericDamage(Vector3.zero, 10000, string.Empty), 1 );
	}

	/// <summary>
	/// Switches to kicked and resets the fuse to 0.4 s, replacing any time left from sitting.
	/// </summary>
	void on_just_kicked()
	{
		who.animationHelper.play("fly");
		behavior = Behavior.kicked;
		fuse_length = 0.40f;
		Audio.play("Whimper");
	}

	void kick_update()
	{
		// Plays the sit pose once knockback falls below 10 in magnitude, while the fuse keeps
		// running.
		if ( Mathf.Abs(who.knockback_left) < 10.0f )
		{
			who.animationHelper.play("sit");
		}
		fuse_length -= Time.deltaTime;
		if ( fuse_length <= 0f )
			assplode();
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

		who.TryMove(move_speed);

		// Checked after moving, so the puppy sits on the first frame it is in range.
		if (distance_to_target < sit_treshold)
			sit();
	}

	float move_speed {
		get { return who.status.moveSpeed * who.definition.move_speed; }
	}

	void flee_target() {
		float target_dir = target.transform.position.x - transform.position.x;
		who.flipDirection = Mathf.Sign(target_dir) > 0 ? -1 : 1;

		who.TryMove(who.definition.move_speed);
	}
}
