/*
 * A bat that follows whatever it is latched onto, trailing six units below it with smoothing. Once
 * dead, it drops each frame until it passes the ground plane, then splats once and removes its own
 * GameObject.
 */
using UnityEngine;


public class Bat : Enemy
{
    public bool is_boombat = false;

    /// <summary>
    /// Units per second, so at 60 frames per second the bat drops about 0.53 units per frame.
    /// </summary>
    const float FALL_SPEED = 32f;
    const float GROUND_PLANE = -8f;
    protected override void Start() 
    {
        base.Start();
    }

    public override void process_latch(SwarmAttachPoint target_point)
    {
        base.process_latch(target_point);
    }


    protected override void update_latch() 
    {
        if (latched_onto == null)
            return;

        // SmoothDamp carries its velocity across frames through _latch_vel and closes most of the
        // gap in about 0.2 seconds, so the bat trails its target instead of snapping to it.
        base.transform.position = Vector3.SmoothDamp(base.transform.position, latched_onto.transform.position + new Vector3(0, -6, 0), ref _latch_vel, 0.20f);
    }

    bool splatted = false;
    public string splat_effect;

    protected override void update_death() 
    {
        base.update_death();
        if (!splatted)
        {
            base.transform.Translate(0, -Time.deltaTime * FALL_SPEED, 0);
            if (base.transform.position.y < GROUND_PLANE)
                splat();
        }
    }

    void splat()
    {
        // Set before Destroy so the falling branch in update_death stops for the rest of this
        // frame's lifetime.
        splatted = true;
        // An empty effect name skips the effect; otherwise it spawns six units above the bat,
        // unflipped.
        if (splat_effect != string.Empty)
            Utility.create_new_effect(Definitions.effect(splat_effect), base.transform.position + new Vector3(0, 6, 0), false);
        UnityEngine.GameObject.Destroy(this.gameObject);
    }
}
