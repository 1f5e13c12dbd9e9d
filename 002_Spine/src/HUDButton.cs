/*
 * Turns routed input events into button actions, with four behaviours chosen by response_type:
 * fire on tap start, fire on a tap end that follows a tap start over the button, or enter a held
 * state tied to one finger id. While a hold_persistent button is held, Update polls TapProcessor
 * for that finger being raised and otherwise executes every frame. The hilit property swaps the
 * display material between the active and inactive textures and plays "down" or "up". Visibility
 * changes play "appear" or "disappear" clips, or toggle renderers and the collider. Every path
 * first checks responsive, which follows the manager's responsive and pause state.
 */
using UnityEngine;
using System.Collections.Generic;

[AddComponentMenu("HUD/Button")]
public class HUDButton : HUDElement
{
	public GameObject display_object;
	public Texture2D inactive_texture;
	public Texture2D active_texture;
    public ButtonTypes response_type = ButtonTypes.click_immediate;
    public string click_sound = string.Empty;

    protected Animation animator;
    protected int my_finger_id;
    protected bool am_held;
    public bool invisible;

    private bool _hilit = true;

    public bool active_during_pause = false;

    private List<TextMesh> labels;

    protected override void Start()
    {
        base.Start();
		animator = display_object.animation;
        // Setting _hilit to true first makes the next assignment differ, so the hilit setter runs
        // in full and applies the inactive material and the "up" animation at start.
        _hilit = true;
        hilit = false;

        labels = new List<TextMesh>();
        // Labels are gathered once, so TextMesh children added later are not shown or hidden by
        // on_visible_changed.
        labels.AddRange(GetComponentsInChildren<TextMesh>());
    }

    protected override void Update()
    {
        if (!responsive)
            return;

        base.Update();
        
        if (response_type == ButtonTypes.hold_persistent)
        {
            if( am_held )
            {
                // The release is checked before executing, so the frame in which the finger is
                // raised does not fire the button.
                var released = TapProcessor.query(my_finger_id, TapProcessor.State.raised);
                if( released )
                    release_hold();
                if( am_held )
                {
                    _execute(null);
                    // HUDManager.Update resets cursor_captured each frame, so a held button sets
                    // it again every frame.
                    HUDManager.active_instance.cursor_captured = true;
                }
            }
        }
    }

    #region element receive input from manager
    public override void receive_event_over_me(InputEvent evt)
    {
        if (!responsive)
            return;

        switch (response_type)
        {
            case ButtonTypes.hold_persistent:
                if (evt.event_id == InputEventID.tap_start)
                    commence_hold(evt.related_data.finger_id);
                if (evt.event_id == InputEventID.hold)
                {
                    // A repeated hold event on a button that is already held changes nothing.
                    if( am_held ) // if I'm already held
                        break;

					// Check if any other sibling Persistent type button is held
					var siblings = this.get_all_siblings;
					// get_all_siblings returns every other registered element, so any held
					// hold_persistent button anywhere in the HUD is released before this one takes
					// the hold.
					foreach( var s in siblings)
					{
						var button = s as HUDButton;
						if (button == null)
							continue;
						if (button.response_type == ButtonTypes.hold_persistent)
						{
							if (button.am_held)
							{
								button.release_hold();
							}
						}
					}
					
                    commence_hold(evt.related_data.finger_id);
                }
                break;
            case ButtonTypes.hold_strict:
                if (evt.event_id == InputEventID.tap_start)
                    commence_hold(evt.related_data.finger_id);
			break;
            case ButtonTypes.click_immediate:
                if (evt.event_id == InputEventID.tap_start)
                    execute_once();
			break;
            case ButtonTypes.click_release_overme:
                // am_held is set on tap_start and checked on tap_end, so the button fires only
                // when both the press and the release land on it.
                if (evt.event_id == InputEventID.tap_end && am_held)
                {
                    am_held = false;
                    execute_once();
                }
                else if (evt.event_id == InputEventID.tap_start)
                    am_held = true;
			break;
        }
    }
    #endregion

    protected virtual void execute_once()
    {
        if (!responsive)
            return;

        _execute(null);

		if (animator)
		{
			animator.Stop();
            animator.Play("press");
		}
        Audio.play(click_sound);
    }

    protected virtual void commence_hold(int finger_id)
    {
        if (!responsive)
            return;

        // A second commence_hold while held keeps the first finger id, so only that finger's
        // release ends the hold.
        if (!am_held)
        {
            am_held = true;
            my_finger_id = finger_id;
            hilit = true;
        }
    }

    protected virtual void release_hold()
    {
        am_held = false;
        // -1 marks that no finger owns the button.
        my_finger_id = -1;
        hilit = false;
    }

    public bool hilit
    {
        get { return _hilit; }
        set
        {
            // An unchanged value returns early, so no material swap or animation replay happens.
            if (value == _hilit)
                return;

            _hilit = value;

            Material mat = HUDManager.active_instance.request_material(_hilit ? active_texture : inactive_texture);

            // request_material returns null for a null texture; the current material then stays,
            // but the animation below still plays.
            if (mat == null || mat.mainTexture == null)
            {
                // don't stop us from using an object
            }
            else
            {
                display_object.renderer.sharedMaterial = mat;
            }

			if (animator)
			{
				animator.Play(_hilit? "down" : "up");
			}
        }
    }

    protected virtual bool responsive
    {
        get
        {
            // A non-responsive manager blocks everything. In pause mode, only buttons with
            // active_during_pause react.
            if (!manager.responsive)
                return false;
            if (manager.pause_mode)
                return active_during_pause;
            return true;
        }
    }
	
	/// <summary>
	/// Both textures become the same, so later hilit changes no longer change the look. A null
	/// texture hides the renderer.
	/// </summary>
	public void assign_texture(Texture2D tex)
    {
        active_texture = tex;
        inactive_texture = tex;
        display_object.renderer.sharedMaterial = HUDManager.active_instance.request_material(inactive_texture);
		display_object.renderer.enabled = tex != null;
    }

	protected override void on_visible_changed()
	{
        string t_anim = this.visible? "appear" : "disappear";
        // When the clip exists, it plays on layer 1 and is left to show or hide the object.
        // Otherwise the renderer is toggled directly.
        if (display_object.animation && display_object.animation[t_anim])
        {
            display_object.animation.Stop();
            display_object.animation[t_anim].layer = 1;
            display_object.animation.Play(t_anim);
        }
        else
            display_object.renderer.enabled = this.visible;

        // Hiding disables the collider, so HUDManager's raycasts no longer reach the button.
        collider.enabled = this.visible;

        // labels is still null the first time this runs, because base.Start sets visible before
        // HUDButton.Start builds the list.
        if (labels != null)
        {
            foreach (TextMesh t in labels)
            {
                t.renderer.enabled = this.visible;
            }
        }

        // Runs last, so an invisible button keeps its renderer off whatever the steps above did.
        if (invisible) 
            display_object.renderer.enabled = false;
	}


}
