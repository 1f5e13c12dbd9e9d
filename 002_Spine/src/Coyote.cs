/*
 * An enemy that can be kicked and explode. Gaining the "kick_stun" modifier sends on_just_kicked
 * to its components. explode kills it first, then damages everything on the player and enemy
 * layers within detonation_radius, with damage falling off linearly with distance, and plays an
 * effect and sound. Knockback is amplified unless the PuppyAI is already in its kicked behavior,
 * and taking damage clears any remaining stun.
 */
using UnityEngine;
using Prime31;


public class Coyote : Enemy
{
	public int detonation_radius = 30;
	public int detonation_damage = 50;

	private PuppyAI ai
	{
		// Looked up with GetComponent on every access; nothing is cached.
		get { return this.GetComponent<PuppyAI>(); }
	}

	public override void OnModifierGained(Modifier new_mod)
	{
		if (new_mod.definition.id == "kick_stun")
				this.SendMessage("on_just_kicked");
	}

	void explode( string id )
	{
		death();

		// The blast centres on melle_point with z flattened, not on the Coyote's own transform.
		Vector3 center_position = melle_point.transform.position.FlattenZ();
		Collider[] targets = Physics.OverlapSphere(center_position, detonation_radius, PlayerController.LAYER | Enemy.LAYER);
		foreach (var target in targets)
		{
			var target_damageable = target.gameObject.GetComponent<IDamageable>();
			float dist = (target_damageable.selfTransform.position - center_position).magnitude;
			// Damage scales linearly with distance: with radius 30 and damage 50, a target 12
			// units away gets floor((1 - 12/30) * 50) = 30. Anything at 30 or beyond is clamped to
			// 0.
			int dmg = Mathf.FloorToInt(Mathf.Clamp01(1f - dist/detonation_radius) * detonation_damage);

			GenericDamage gdmg = new GenericDamage(this.transform.localPosition, dmg, string.Empty);
			gdmg.add_modifier("Enemy", 300);
			target_damageable.ReceiveDamage(gdmg, 1);
		}

		// The effect is flipped when flipDirection is positive.
		Utility.create_new_effect(Definitions.effect(id), this.transform.position, flipDirection > 0);
        Audio.play("Explosion");
	}

	public override void ReceiveKnockback(float amount, Vector3 source_pos, bool isMorphed = false)
	{
		// While already kicked, knockback is ignored entirely; otherwise it is scaled by 1.8.
		if (this.ai.behavior != PuppyAI.Behavior.kicked)
			base.ReceiveKnockback(amount * 1.8f, source_pos, false);
	}

	public override void ReceiveDamage(IDamageInflicter source, float modifier)
	{
		base.ReceiveDamage(source, modifier);
		// Runs after base handling, so any stun applied by that damage is cleared as well.
		this.stun_left = 0; //negate stun for damage reception.
	}
}
