/// <summary>
/// Names the four kinds of outcome a power can produce.
/// </summary>
public enum PowerDoesWhat
{
	spawn_effect,
	modifier_to_self,
	modifier_to_enemies,
	spawn_prefab
}
