using UnityEngine;

/// <summary>
/// Anything that takes damage and knockback. Callers rely on the defaults.
/// </summary>
public interface IDamageable : ITransformable
{
	void ReceiveDamage(IDamageInflicter source, float modifier = 1);
	void ReceiveKnockback(float amount, Vector3 source_pos, bool isMorphed = false);
}
