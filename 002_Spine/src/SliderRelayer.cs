using UnityEngine;

/// <summary>
/// Passes an old HUD slider's value (0 to 1) to a method on another object, e.g. OptionsMenu's
/// changeSoundVol.
/// </summary>
[AddComponentMenu("HUD/Relayers/Slider Relayer")]
public class SliderRelayer : MonoBehaviour
{
	public GameObject relay_to;
	public string relay_method;

	public void execute(float value01)
	{
		if (relay_to != null && !string.IsNullOrEmpty(relay_method))
		{
			relay_to.SendMessage(relay_method, value01, SendMessageOptions.DontRequireReceiver);
		}
	}
}
