/*
 * Base for elements placed in a HUDContainer. Each one forwards swipe pulses to its parent
 * container and eases its local position toward a target set by jump or ease. It removes itself
 * through disappear.
 */
using UnityEngine;

public abstract class HUDContainable : HUDElement
{
    public HUDContainer parent { get; private set; }
    internal protected void attached_to(HUDContainer new_parent) { this.parent = new_parent; }

    private Vector3 _target, _refvel;
    public string disappear_anim = string.Empty;

    public virtual int sort_index { get { return 0; } }

    public override void receive_event_over_me(InputEvent evt)
    {
        // Until attached_to has set a parent, every event is dropped.
        if (!parent)
            return;

        switch (evt.event_id)
        {
            case InputEventID.swipe_pulse:
                parent.child_reports_input(evt);
                break;
        }
    }
    protected override void Update()
    {
        base.Update();
        // SmoothDamp uses a 0.2 second smoothing time. _target starts at zero, so an element that
        // has never had jump or ease drifts to its local origin.
        transform.localPosition = Vector3.SmoothDamp(transform.localPosition, _target, ref _refvel, .2f);
    }

    internal void jump(Vector3 new_position)
    {
        _target = new_position;
        // Setting both values leaves SmoothDamp nothing to do, so the move is instant.
        transform.localPosition = new_position;
    }

    internal void ease(Vector3 new_position)
    {
        _target = new_position;
    }

    public virtual void disappear()
    {
        var anim = this.GetComponentInChildren<Animation>();
        // With no Animation or no clip name, the object is destroyed at once. Otherwise only the
        // clip is played, and the object is not destroyed here.
        if (anim == null || disappear_anim == string.Empty)
        {
            Destroy(this.gameObject);
            return;
        }

        anim.Stop();
        anim.Play(disappear_anim);
    }
}
