/// <summary>
/// Five values, numbered in order from none (0) to single_highest (4).
/// </summary>
public enum ModStackMode
{
	none,
	stackable,
	multiple,
	single_latest,
	single_highest
}
