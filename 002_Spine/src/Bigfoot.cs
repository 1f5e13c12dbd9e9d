/*
 * A boss foot that cycles through stomps. Start sets the scanning state, hides the foot renderers
 * and turns its collider off 0.1 seconds later. A stomp plays its animation, reveals the foot a
 * moment later and counts itself. Stomp damage hits both player and enemy layers around
 * stomp_center. Lowering the foot back to scanning either restores full hit points for another
 * round or, once executed_stomps reaches max_allowed_stomps, detaches the shadow and runs death.
 * Several steps are started by name through Invoke, so renaming those methods silently breaks the
 * timing.
 */
using UnityEngine;
using Prime31;

public class Bigfoot : Enemy
{
    public enum State: int
    {
        none,
        scanning,
        attacking,
        standing,
        lifting,
        dying
    }

    FootAltitudeControl my_foot;

    // configurables
    public float attack_delay = 0.3f;
    public float attack_duration = 0.5f;

    public string stomp_effect;
    public GameObject stomp_center;

    public int executed_stomps = 0;
    /// <summary>
    /// Defaults to int.MaxValue, so the stomp cap ends the fight only when other code lowers it.
    /// </summary>
    internal int max_allowed_stomps = int.MaxValue;
    internal float foot_target_x;

    public State state;
    public GameObject shadow_object;

    protected override void Start() 
    {
        base.Start();
        state = State.scanning;
		my_foot = GetComponentInChildren<FootAltitudeControl>();
		big_foot_visible(false);

		// Invoked by name after 0.1 seconds rather than called directly.
		Invoke("disable_collider", 0.1f);
    }

    protected bool still_alive
    {
        // Zero or negative hit points count as dead, which blocks new stomps and lifts.
        get { return hit_points > 0; }
    }

    void raise_foot_slightly()
    {
        state = State.attacking;
        // Altitude is handed to the child FootAltitudeControl; 3 here, 0 when lowered again.
        my_foot.target_altitude = 3;
    }

	private void scream()
	{
		Audio.play("BigfootScream");
	}

    void lower_foot_slightly()
    {
        state = State.scanning;
        big_foot_visible(false);

        // Once the stomp count reaches the cap the Bigfoot dies. Otherwise hit points are refilled
        // from the definition, so damage dealt during one round does not carry into the next.
        if (state == State.scanning && executed_stomps >= max_allowed_stomps)
        {
            execute_death_effects();
        }
        else
        {
            my_foot.target_altitude = 0;
            hit_points = this.definition.hit_points;
        }
    }

    void execute_death_effects()
    {
        // Unparenting keeps the shadow out of the Bigfoot's hierarchy before death runs, with
        // ShrinkOut attached to it.
        shadow_object.transform.parent = null;
        ShrinkOut so = shadow_object.AddComponent<ShrinkOut>();
        death();
    }

    void start_stomp()
    {
        if (still_alive)
        {
            animationHelper.play("stomp");
            // The 0.02 second delay lets the stomp animation start before the renderers turn back
            // on.
            base.Invoke("_show_big_foot", 0.02f);   //sure would be neat to do this automatically.
            // Counted only for stomps that actually start, so a dead Bigfoot adds nothing toward
            // the cap.
            ++executed_stomps;
        }
    }

    private void start_lift_sequence()
    {
        animationHelper.play("lift");
        // The collider stays off during the lift, and lower_foot_slightly ends the sequence two
        // seconds later.
        disable_collider();
        base.Invoke("lower_foot_slightly", 2f);
    }

    void start_lift()
    {
        if (still_alive)
        {
            animationHelper.play("lift");
        }
    }

    private void enable_collider()
    {
        this.GetComponent<Collider>().enabled = true;
    }

    private void disable_collider()
    {
        this.GetComponent<Collider>().enabled = false;
    }

    private void execute_damage( string param )
    {
        Audio.play("BigfootStomp");

        ScreenEffects.instance.add_rattle(10);

        // param must parse as an integer damage amount. The radius is read from the definition's
        // "stomp_radius" entry, and the centre is stomp_center with its z flattened.
        Utility.ExecuteDamageRadius(
            stomp_center.transform.position.FlattenZ(),
            int.Parse(param),
            definition.data["stomp_radius"].ToFloat(),
            PlayerController.LAYER | Enemy.LAYER,
            0.200f,
            100,
            0
            );

        Utility.create_new_effect(stomp_effect, base.transform.position, false);
    }

    void _show_big_foot()
    {
        // yep, pure desperation.
        big_foot_visible(true);
    }

    void big_foot_visible( bool yes_or_no )
    {
        // Covers every renderer under display_obj, including nested children, so the foot is shown
        // or hidden as a whole.
        Renderer[] rs = display_obj.GetComponentsInChildren<Renderer>();
        foreach (Renderer r in rs)
        {
            r.enabled = yes_or_no;
        }
    }
}
