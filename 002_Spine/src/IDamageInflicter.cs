using UnityEngine;

/// <summary>
/// A source of damage: a bullet, a hit or a blast.
/// </summary>
public interface IDamageInflicter
{
	Vector3 position { get; }
	int damage { get; }
	DamageModifier[] modifiers { get; }
	string effect_id { get; }
}
