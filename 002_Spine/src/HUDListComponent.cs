/*
 * List row for a HUDVList. It passes swipes up to its container, executes on tap end, and sorts by
 * my_sort_weight. When visibility changes, it plays appear or disappear clips on every child
 * renderer.
 */
using UnityEngine;

[AddComponentMenu("HUD/List Component")]
public class HUDListComponent : HUDContainable
{
    public int my_sort_weight = 0;
    /// <summary>
    /// HUDVList.set_position sets this after the first placement, so the first placement snaps and
    /// later ones ease.
    /// </summary>
    internal bool already_jumped;

    public override void receive_event_over_me(InputEvent evt)
    {
        switch (evt.event_id)
        {
            case InputEventID.swipe_pulse:
                base.receive_event_over_me(evt);
                break;
            // Any tap end over the row executes it, with no matching tap start required.
            case InputEventID.tap_end:
                _execute(null);
                break;
        }
    }

    public override int sort_index { get { return my_sort_weight; } }
    protected override void on_visible_changed()
    {
        base.on_visible_changed();

        string target_anim = this.visible ? "appear" : "disappear";
        // Passing true includes inactive children, so renderers under disabled objects are handled
        // as well.
        var renderers = GetComponentsInChildren<Renderer>(true);
        foreach( var r in renderers )
        {
            var animation = r.animation;
            // Each renderer is handled on its own: it plays its own clip on layer 1 when present,
            // and otherwise is toggled.
            if (animation && animation[target_anim])
            {
                animation[target_anim].layer = 1;
                animation.Play(target_anim);
            }
            else
                r.enabled = this.visible;
        }

        collider.enabled = this.visible;
    }
}
