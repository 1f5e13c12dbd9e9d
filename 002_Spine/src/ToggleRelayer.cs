using UnityEngine;

/// <summary>
/// Passes an old HUD toggle's new state to a method on another object, e.g. OptionsMenu's
/// notificationToggle.
/// </summary>
[AddComponentMenu("HUD/Relayers/Toggle Relayer")]
public class ToggleRelayer : MonoBehaviour
{
	public GameObject relay_to;
	public string relay_method;

	public void execute(bool state)
	{
		if (relay_to != null && !string.IsNullOrEmpty(relay_method))
		{
			relay_to.SendMessage(relay_method, state, SendMessageOptions.DontRequireReceiver);
		}
	}
}
