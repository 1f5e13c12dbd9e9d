/*
 * Slider built on HUDButton. While held, its display object follows the x position of the first
 * hold event, converted to world units by a per-pixel ratio and clamped to [minimum, maximum]. The
 * value is stored normalised to 0..1 and reported through a SliderRelayer rather than SendMessage.
 * setValue moves the handle from a normalised value.
 */
using System;
using UnityEngine;

public class HUDSlider : HUDButton
{
    public float offset = 100.0f;
    private float	_val = 1.0f;
    public float minimum;
    public float maximum = 50;
	
	private float _pixelRatio;

    protected override void Start()
    {
		// Needs a scene object named "HUD Camera" that has a Camera component.
		_pixelRatio = _getPixelRatio(GameObject.Find("HUD Camera"));
        base.Start();
    }
	
	/// <summary>
	/// The ratio is the world-space y distance between the ray origins of pixel rows 0 and 1.
	/// </summary>
	private float _getPixelRatio(GameObject camObject)
	{
		Camera cam = camObject.GetComponent<Camera>();
		var worldScreenPos1 = cam.ScreenPointToRay(new Vector3(0, 0, 0));
		var worldScreenPos2 = cam.ScreenPointToRay(new Vector3(0, 1, 0));
		return (worldScreenPos2.origin - worldScreenPos1.origin).y;
	}

    protected override void Update()
    {
        base.Update();
        if(am_held)
        {
            // The first hold event is taken whatever its finger id.
            var res = TapProcessor.list_events(InputEventID.hold);
            
            if(res.Length > 0)
            {
				// The vertical per-pixel size is applied to the horizontal touch coordinate.
				float val = res[0].related_data.position.x * _pixelRatio;
				float min = minimum;
				float max  = maximum;
				float clampedVal = Utility.Clamp(val, min, max);
				// With minimum 0 and maximum 50, a world x of 20 gives 0.4, and 70 clamps to 50,
				// giving 1.
				_val = (clampedVal - min) / (max-min);
				Vector3 pos = display_object.transform.position;
				// offset is added after clamping, so the handle spans minimum+offset to
				// maximum+offset in world x.
				pos.x = clampedVal + offset;
				display_object.transform.position = pos;
            }
        }
    }


    protected override void commence_hold(int finger_id)
    {
        base.commence_hold(finger_id);
        if (!responsive)
            return;

        if (am_held)
        {
        }
    }

    protected override void release_hold()
    {
        base.release_hold();
    }
	
	/// <summary>
	/// When response_type is hold_persistent, HUDButton.Update calls this every frame of the hold,
	/// so the relayer receives the value continuously.
	/// </summary>
	protected override void _execute(UnityEngine.Object obj)
	{
		SliderRelayer relayer = this.GetComponent<SliderRelayer>();
		if (relayer != null)
			relayer.execute(this._val);
	}
	public void setValue(float val)
	{
		_val = val;
		float m = minimum;
		float ma  = maximum;
		// This is the reverse of the mapping in Update. For example, 0.4 with range 0..50 puts the
		// handle at 20 plus offset. The input is not clamped.
		float clampedVal = _val * (ma - m) + m;
		Vector3 pos = display_object.transform.position;
		pos.x = clampedVal + offset;
		display_object.transform.position = pos;
	}
}
