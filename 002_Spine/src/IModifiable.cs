/// <summary>
/// Carries a Status that modifiers attach to.
/// </summary>
public interface IModifiable
{
	Status status { get; }
	bool Immune(ModifierDefinition definition);
	void OnModifierGained(Modifier modifier);
	void OnModifierLost(Modifier modifier);
}
