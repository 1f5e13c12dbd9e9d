/// <summary>
/// Whoever fires a bullet; the bullet scales its damage by the shooter.
/// </summary>
public interface IShooter
{
	float damage_multiplier { get; }
	DamageModifier[] damage_modifiers { get; }
}
