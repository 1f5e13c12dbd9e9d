using UnityEngine;

/// <summary>
/// Old HUD area that takes swipes: after a swipe over it, taps are ignored for a few frames
/// (prohibition_frames_left), so the end of a swipe does not select what lies under it.
/// </summary>
public class SwipeSurface : HUDElement
{
	public static int prohibition_frames_left;

	public int prohibition_frames = 3;

	private static int _lastCountedFrame = -1;

	public override void receive_event_over_me(InputEvent evt)
	{
		switch (evt.event_id)
		{
			case InputEventID.swipe_pulse:
			case InputEventID.swipe_release:
				prohibition_frames_left = prohibition_frames;
				break;
		}
	}

	protected override void Update()
	{
		base.Update();
		// Counted once per frame, however many surfaces there are.
		if (prohibition_frames_left > 0 && _lastCountedFrame != Time.frameCount)
		{
			_lastCountedFrame = Time.frameCount;
			prohibition_frames_left--;
		}
	}
}
