/*
 * Temporary ally that, in Start, retextures each listed skeleton part under display_obj with a
 * sticker of the same name. It ignores all damage and ends itself through a string-named Invoke
 * after the definition's lifetime in seconds.
 */
using UnityEngine;

public class SkeletonAlly : Ally
{

	protected override void Start ()
	{
		base.Start ();
		float given_lifetime = definition.data ["lifetime"].ToFloat ();
		change_textures ();



		Invoke ("blerg_im_ded", given_lifetime);
	}

	void change_textures ()
	{
		set_bodypart_sticker ("sk_00_gun_A", "sk_00_gun_A");
		set_bodypart_sticker ("sk_01_gun_B", "sk_01_gun_B");
		set_bodypart_sticker ("sk_02_head", "sk_02_head");
		set_bodypart_sticker ("sk_03_jaw", "sk_03_jaw");
		set_bodypart_sticker ("sk_04_arm_A", "sk_04_arm_A");
		set_bodypart_sticker ("sk_05_elbow_A", "sk_05_elbow_A");
		set_bodypart_sticker ("sk_06_legA", "sk_06_legA");
		set_bodypart_sticker ("sk_07_body", "sk_07_body");
		set_bodypart_sticker ("sk_08_gut", "sk_08_gut");
		set_bodypart_sticker ("sk_09_hip", "sk_09_hip");
		set_bodypart_sticker ("sk_10_leg_B", "sk_10_leg_B");
		set_bodypart_sticker ("sk_11_foot_A", "sk_11_foot_A");
		set_bodypart_sticker ("sk_12_knee_A", "sk_12_knee_A");
		set_bodypart_sticker ("sk_13_foot_B", "sk_13_foot_B");
		set_bodypart_sticker ("sk_14_knee_B", "sk_14_knee_B");
		set_bodypart_sticker ("sk_15_arm_B", "sk_15_arm_B");
		set_bodypart_sticker ("sk_16_elbow_B", "sk_16_elbow_B");
	}

	/// <summary>
	/// Expiry runs on_zero_hp and then dispose_self; because ReceiveDamage is empty, this is the
	/// only end of life in this class.
	/// </summary>
	void blerg_im_ded ()
	{
		on_zero_hp ();
		dispose_self ();

	}

	public override void ReceiveDamage (IDamageInflicter source, float modifier = 1)
	{

	}

	protected void disassemble ()
	{
		
	}   
   
	/// <summary>
	/// Starts the idle or walk cycle, depending on standing, only when the helper is idle and no
	/// stun remains.
	/// </summary>
	protected override void update_anims ()
	{
		if (!animationHelper)
			return;
		
		if (animationHelper.idle && stun_left <= 0) {
			animationHelper.play (standing ? definition.idle_cycle : definition.walk_cycle);
		}   
	}

	/// <summary>
	/// Find with a bare name searches only the direct children of display_obj.
	/// </summary>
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
}
