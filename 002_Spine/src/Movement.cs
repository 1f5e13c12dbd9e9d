/// <summary>
/// A movement request; its int value is the horizontal direction.
/// </summary>
public enum Movement
{
	Left = -1,
	Right = 1
}
