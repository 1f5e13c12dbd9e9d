/// <summary>
/// Takes one Controls value and an int amount per call.
/// </summary>
public interface IControlsReceiver
{
	void ReceiveControl(Controls control, int amount);
}
