/// <summary>
/// Touch input events: tap start and end, holds, swipes, double tap.
/// </summary>
public enum InputEventID
{
	tap_start,
	hold,
	swipe_pulse,
	swipe_release,
	tap_end,
	hold_release,
	doubletap
}
