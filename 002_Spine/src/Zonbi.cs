/*
 * Enemy that hands its rush behaviour to a ZonbiAI component, accepts knockback only during that
 * AI's normal phase, and clears its stun after every hit. When morphed it stops the rush logic,
 * hides its leg parts and retextures other parts found as direct children of display_obj.
 */
using UnityEngine;

public class Zonbi : Enemy {

	#region implemented abstract members of Enemy
	protected override void Start ()
	{
		base.Start ();
	}
	public void kill_me() {
		Destroy (gameObject); 
	}

	public override int TryMove (float per_second, bool plow_through = false)
	{
		int direction = base.TryMove (per_second, plow_through);

		return direction;
	}
	#endregion


	#region AI Interface

	/// <summary>
	/// GetComponent runs on every access; the result is not cached.
	/// </summary>
	protected ZonbiAI brain {
		get {return GetComponent<ZonbiAI> ();}
	}

	void start_rush_sequence ()
	{
		brain.start_rush_sequence ();
	}
	#endregion

	public override void ReceiveKnockback (float amount, Vector3 source_pos, bool isMorphed = false)
	{


		// Knockback is dropped in any phase other than normal_behavior. A morphed source doubles
		// the amount, and the base call then receives isMorphed as false.
		if (brain.phase != ZonbiAI.Phases.normal_behavior)
			return;

		if (isMorphed)
			amount *= 2;

		base.ReceiveKnockback (amount, source_pos);
	}

	public override void ReceiveDamage (IDamageInflicter source, float modifier = 1)
	{
		base.ReceiveDamage (source, modifier);
		// stun_left is zeroed after the base handling, so a hit leaves no stun behind.
		stun_left = 0;
	}

	void on_morph ()
	{
		brain.stop_all_rush_logic();

		make_bodypart_visible ("b10_leg_A1", false);
		make_bodypart_visible ("b11_foot_A1", false);
		make_bodypart_visible ("b12_knee_A1", false);
		make_bodypart_visible ("b13_foot_A2", false);

		make_bodypart_visible ("b17_foot_B2", false);
		make_bodypart_visible ("b18_leg_B2", false);
		make_bodypart_visible ("b19_knee_B2", false);
		make_bodypart_visible ("b20_leg_B1", false);
		make_bodypart_visible ("b22_knee_B1", false);
		make_bodypart_visible ("b21_foot_B1", false);

		set_bodypart_sticker ("b01_head", "b24_headhurt");
		set_bodypart_sticker ("joint1", "b28_body_bison_blood");
		set_bodypart_sticker ("b05_torso_HIGH", "b29_torso_HIGH_blood");
		set_bodypart_sticker ("b14_leg_A2", "b26_leg_A2_blood");
		set_bodypart_sticker ("b15_knee_A2", "b25_knee_A2_blood");


	}
		
	void set_bodypart_sticker (string bp_name, string sticker_id)
	{
		
		
		Transform bp_transform = display_obj.transform.Find (bp_name);
		if (bp_transform) {
			Renderer bp_renderer = bp_transform.GetComponent<Renderer> ();
			Texer.enforce(bp_renderer, sticker_id);
		} else {
			Debug.Log ("Bodypart " + bp_name + "not found!");
		}
	}


	/// <summary>
	/// Only the first Renderer found on the part or its children is toggled.
	/// </summary>
	void make_bodypart_visible (string bp_name, bool visibility)
	{
		Transform bp_transform = display_obj.transform.Find (bp_name);
		if (bp_transform) {
			Renderer r = bp_transform.GetComponentInChildren<Renderer> ();
			r.enabled = visibility;
		} else {
			Debug.Log ("Bodypart " + bp_name + "not found!");
		}
	}
}
