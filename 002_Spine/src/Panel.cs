using SolmeLin;

/// <summary>
/// Base of the screens: a StateableActor shown by Open and hidden by Close.
/// </summary>
public class Panel : StateableActor
{
	/// <summary>
	/// Initializes the panel if it has not been yet (it may be opened by an event before its own
	/// Start), then shows it.
	/// </summary>
	public virtual void Open()
	{
		Initialize();
		gameObject.SetActive(true);
	}

	public virtual void Close()
	{
		gameObject.SetActive(false);
	}
}
