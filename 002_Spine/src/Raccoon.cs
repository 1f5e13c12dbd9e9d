/*
 * Enemy that, once launched, flies in an arc toward the player, and that can latch onto an attach
 * point by parenting itself to it. Its own Update is empty; LateUpdate runs the inherited update
 * instead and then steps the jump while it is soaring, unlatched and alive. FixedUpdate bends the
 * vertical speed downward during flight.
 */
using UnityEngine;

public class Raccoon : Enemy {

    /// <summary>
    /// Records whether this object is currently parented to its latch target, so parenting and
    /// unparenting each happen only once.
    /// </summary>
    bool _already_parented;

    public float delta_y;
    float delta_delta_y;

    public float delta_x;

    bool soar;

    public float flight_time = 3f;

    public override void process_latch (SwarmAttachPoint target_point)
    {
        base.process_latch (target_point);

    }



    public override void latch_unsuccessful ()
    {
        death ();
    }


    /// <summary>
    /// While latched, the local position is zeroed every frame, and the first latched frame also
    /// parents to the target and resets rotation and scale. Once latched_onto becomes null, the
    /// parent is dropped once.
    /// </summary>
    protected override void update_latch ()
    {
        if (latched_onto == null) {
            if (_already_parented) {
                transform.parent = null;
                _already_parented = false;
            }
            return;
        }

        transform.localPosition = Vector3.zero;

        if (!_already_parented) {
            transform.parent = latched_onto.transform;
            transform.localRotation = Quaternion.identity;
            transform.localScale = Vector3.one;
            _already_parented = true;
        }
    }

    /// <summary>
    /// Detaches, resets rotation and places the object at y 0 and z 0, keeping its world x.
    /// </summary>
    void on_entity_death ()
    {
        if (_already_parented) {
            transform.parent = null;
            Vector3 pos = transform.position;
            transform.localRotation = Quaternion.identity;
            pos.y = 0;
            pos.z = 0;
            transform.position = pos;
            _already_parented = false;
        }
    }

    #region implemented abstract members of Enemy

    /// <summary>
    /// Always refuses to move, so all motion comes from the jump.
    /// </summary>
    public override int TryMove (float per_second, bool plow_through = false)
    {
        return 0;
    }


    void LateUpdate ()
    {
        base.Update ();

        if (soar && !died && latched_onto == null) {
            racoon_homing_juuuump ();
        }
    }
    #endregion

    /// <summary>
    /// Example: delta_y 6 and flight_time 3 give delta_delta_y -4, so vertical speed reaches 0
    /// after 1.5 s and -6 at 3 s, bringing the raccoon back to its start height. delta_x covers
    /// distance_to_player in flight_time.
    /// </summary>
    protected override void Start ()
    {
        base.Start ();
        delta_x = distance_to_player / flight_time;
        delta_delta_y = -delta_y/flight_time*2;
    }

    protected override void FixedUpdate ()
    {
        base.FixedUpdate ();
        if (soar) {
            delta_y += delta_delta_y * Time.fixedDeltaTime;
        }
    }

    void racoon_homing_juuuump ()
    {
        float sign = Mathf.Sign (transform.position.x-PlayerController.Player.transform.position.x);
        transform.Translate (0, delta_y * Time.deltaTime, 0);
        transform.Translate (-sign*Time.deltaTime*delta_x, 0, 0);
        // Reaching or passing y 0 ends the jump with death.
        if (transform.position.y <= 0) {
            death ();
        }

    }

    protected override void Update ()
    {
    }

    protected override void launched ()
    {
        soar = true;
        base.launched ();

    }
}
