/// <summary>
/// Takes an effect id, the same kind of string IDamageInflicter exposes.
/// </summary>
public interface IBleeder
{
	void Bleed(string effect_id);
}
