/// <summary>
/// Commands sent with a GameMode through GameModeDelegate, such as selecting or locking it.
/// </summary>
public enum GameModeCommand
{
	None,
	Select,
	Lock,
	Unlock,
	Notify,
	Clear
}
