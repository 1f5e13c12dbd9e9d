/*
 * Boss enemy that moves through four stages. stage is set to 1 in Start and rises by one on each
 * morph or become_amused call. Update pins the vertical position and faces the player, then
 * dispatches to the phase routine for the current stage. Stages 1 and 2 hover at a wobbling
 * distance from the player, with stage 2 ignoring a hover target that lies at larger x. Meanwhile
 * a separate tail object chases the player, and the sting sequence locks it in place through a
 * chain of string-named Invokes. Stages 3 and 4 swap body-part visibility and textures, then fly
 * toward the player or toward a point 15 units beyond.
 */
using UnityEngine;

public class Queen : Enemy {
    private AnimationHelper _tail_animator;
    private bool tail_locked;

    private Vector3 tail_lock_pos;

    /// <summary>
    /// Ranges from 1 to 4 once Start has run; any other value makes Update skip all phase logic.
    /// </summary>
    public int stage {get; private set;}

    private bool sting_in_progress;

    public GameObject my_tail;

    /// <summary>
    /// Seconds of slowed horror flight remaining; set by launching_a_bat and counted down in
    /// horror_movement.
    /// </summary>
    float slowdown_left;

    protected override void Update()
    {
        base.Update ();
        // The vertical position is pinned after the base update, so knockback and movement stay
        // horizontal.
        transform.SetPositionY(0);
        if (died) {
            update_death ();
        } else {
            face_jane ();
            switch (stage) {
            case 1:
                update_logic_phase_1 ();
                break;
            case 2:
                update_logic_phase_2 ();
                break;
            case 3:
                update_logic_phase_3 ();
                break;
            case 4:
                update_logic_phase_4 ();
                break;
            }
        }
    }


    void update_death ()
    {

    }

    /// <summary>
    /// CancelInvoke stops any pending sting step before the base morph runs. stage then advances;
    /// reaching 3 or 4 applies that form's body-part changes, while going from 1 to 2 changes only
    /// behaviour.
    /// </summary>
    protected override void morph (string definition_id)
    {
        CancelInvoke ();
        animationHelper.stop_all ();
        base.morph(definition_id);
        stage++;
        switch (stage) {
		case 3:
			on_became_aspida ();
			break;
		case 4:
			on_became_horror ();
			break;
		}
    }


    /// <summary>
    /// Treats move_speed as a percentage: 100 keeps the requested speed and 50 halves it. The base
    /// call then applies facing and frame time.
    /// </summary>
    public override int TryMove(float per_second, bool ignore_blocking = false)
    {
        float speed_modifier = (float) status[ModifierType.move_speed]*0.01f;

        float magnitude = per_second * speed_modifier;
        return base.TryMove(magnitude, ignore_blocking);
    }
    
    /// <summary>
    /// Mathf.Sign gives 1 for 0, so a player at the same x counts as being to the right.
    /// </summary>
    void face_jane()
    {
        float x_delta = PlayerController.Player.transform.position.x - transform.position.x;
        flipDirection = Mathf.Sign(x_delta)>0?1:-1;
    }




    /// <summary>
    /// Example: the player is at 0, hover_distance is 10, there is no wobble, and the boss is on
    /// the player's right facing -1. At x 14, delta -4 doubles to 8 and facing turns it into -8, a
    /// step left toward 10. At x 4, delta 6 gives -6 and facing turns it into +6, a step right,
    /// which stage 2 zeroes instead.
    /// </summary>
    void update_hover(bool try_to_flee)
    {
        float hover_dist = definition.data["hover_distance"].ToFloat();
        float hover_wobble = definition.data["hover_wobble"].ToFloat();

        float hover_point = hover_dist + Mathf.Sin(Time.time * 1f) * hover_wobble;

        float target_x = PlayerController.Player.transform.position.x + hover_point;

        float x_delta = target_x - transform.position.x;

        // When try_to_flee is false, a target at larger x is ignored, but the boss can still move
        // toward smaller x.
        if (!try_to_flee && x_delta > 0)
            x_delta = 0;

        if (!is_anim_playing("A_idle"))
            play_anim("A_idle");

        float x_magn = -x_delta;

        // Targets at smaller x are approached at double rate.
        if (x_delta < 0)
            x_magn *= 2;
        
        // TryMove multiplies this value by the facing that face_jane set earlier in this frame.
        TryMove(x_magn);
    }



    void update_logic_phase_1 ()
    {
        update_hover(true);
        update_tail ();
        update_attacks ();
    }



    void update_logic_phase_2 ()
    {
        update_hover(false);
        update_tail ();
        update_attacks ();
    }



    bool is_anim_playing(string id)
    {
        return animationHelper.is_anim_playing(id);
    }


    /// <summary>
    /// The tail mirrors body animations only in stages 1 and 2.
    /// </summary>
    void play_anim(string id)
    {
        animationHelper.play(id);
        if (stage <= 2)
            tail_anim8or.play(id);
    }

    /// <summary>
    /// Looked up in my_tail's children on first use and cached.
    /// </summary>
    internal AnimationHelper tail_anim8or { 
        get {
            if (_tail_animator == null) _tail_animator = my_tail.GetComponentInChildren<AnimationHelper>(); 
            return _tail_animator;
        }
    }



    /// <summary>
    /// Ignored while a sting is already running. The chain is: this call, sting_stab after
    /// sting_delay seconds, sting_damage 0.2 s later, then unlock_tail 0.5 s after that. The tail
    /// stays at its recorded world position throughout.
    /// </summary>
    void start_sting ()
    {
        if (sting_in_progress) return;

        sting_in_progress = true;

        Debug.Log("Starting sting");
        tail_locked = true;
        tail_lock_pos = my_tail.transform.position;

        animationHelper.play("A_sting_prepare");
        tail_anim8or.play("A_sting_start");
        Invoke ("sting_stab", definition.data["sting_delay"].ToFloat());
    }



    void sting_stab ()
    {
        tail_anim8or.stop("A_sting_start");
        tail_anim8or.play("A_sting_stab");
        animationHelper.play("A_sting");
        Invoke ("sting_damage", 0.2f);
        Audio.play("Calamity1Attack");
    }



    void sting_damage ()
    {
        animationHelper.stop ("A_sting_prepare");
        Audio.play("BigfootStomp");
        ScreenEffects.instance.add_rattle(10);
        // Damage is centred on the tail's position and hits layers 20 and 21; damage and radius
        // come from the definition's data.
        Utility.ExecuteDamageRadius(my_tail.transform.position.FlattenZ (), 
                                    definition.data["tail_damage"].ToInt(),
                                    definition.data["sting_radius"].ToInt(),
                                    (1 << 20) + (1 << 21),
                                    0.2f);
        Invoke ("unlock_tail", 0.5f);
    }



    /// <summary>
    /// Clearing both flags lets update_tail chase again and lets a new sting start.
    /// </summary>
    void unlock_tail ()
    {
        sting_in_progress = false;
        tail_locked = false;
    }



    void start_brush ()
    {
        play_anim("A_tail_brush");
    }



    /// <summary>
    /// A locked tail is reset to the saved position every frame. Otherwise it steps 30 units per
    /// second toward the player's x and copies the body's world scale, so its mirroring follows the
    /// body.
    /// </summary>
    void update_tail ()
    {
        if (tail_locked) {
            my_tail.transform.position = tail_lock_pos;
        } else {
            float player_delta_x = PlayerController.Player.transform.position.x - my_tail.transform.position.x;
            my_tail.transform.Translate (Mathf.Sign (player_delta_x) * 30 * Time.deltaTime, 0, 0);
            my_tail.transform.localScale = display_obj.lossyScale;
        }
    }
    #region PhaseTwo

    void update_logic_phase_3 ()
    {
        aspida_movement ();
        update_attacks ();
    }
    
    void update_logic_phase_4 ()
    {
        horror_movement ();
        update_attacks ();
    }

    /// <summary>
    /// Until this runs, stage is 0 and Update does no phase work.
    /// </summary>
    protected override void Start ()
    {
        base.Start ();
        stage = 1;
    }



    /// <summary>
    /// Soft morph: advances stage and inherits the named definition without calling morph, so there
    /// is no CancelInvoke and no body-part swap. It then applies a knockback away from the player
    /// scaled by weight times 18.
    /// </summary>
    void become_amused (string id)
    {
        stage++;
        EnemyDefinition aspida_def = Definitions.enemy (id);
        specimen_count--;
        inherit_definition (aspida_def, true);
        Debug.Log ("soft morph complete, entity id is now " + definition.id);
        ReceiveKnockback(definition.weight * 18, PlayerController.Player.transform.position);
    }



    /// <summary>
    /// Hides the tail mesh and the early head parts, then shows the jaw and blood parts; all paths
    /// are under body/compensator/calamity.
    /// </summary>
    void on_became_aspida ()
    {
        Debug.Log ("Became aspida");

        my_tail.GetComponentInChildren <SkinnedMeshRenderer>().enabled = false;
        make_bodypart_invisible ("joint1");
        make_bodypart_invisible ("ca08_head");
        make_bodypart_invisible ("ca01_rep_start");

        make_bodypart_visible ("ca25_jaw_up");
        make_bodypart_visible ("ca26_jaw_down");
        make_bodypart_visible ("ca27_rep_blood");
        set_bodypart_sticker("ca11_chest", "ca11_chest_blood");
        set_bodypart_sticker("ca16_legA", "ca16_legA_blood");
        set_bodypart_sticker("ca22_legB", "ca22_legB_blood");
    }



    /// <summary>
    /// Every MeshRenderer under display_obj is disabled first, then only the listed parts are
    /// re-enabled and retextured.
    /// </summary>
    void on_became_horror ()
    {
        Debug.Log ("Became horror");

        MeshRenderer[] all_the_mina_renderers = display_obj.GetComponentsInChildren<MeshRenderer>();
        foreach (var mr in all_the_mina_renderers) {
            mr.enabled = false;
        }
        make_bodypart_visible ("ca10_neck");
        make_bodypart_visible ("ca11_chest");

        make_bodypart_visible ("ca19_wing1");
        make_bodypart_visible ("ca19_wing2");
        make_bodypart_visible ("ca25_jaw_up");
        make_bodypart_visible ("ca26_jaw_down");
        set_bodypart_sticker("ca19_wing1", "ca19_wing_shot");
        set_bodypart_sticker("ca19_wing2", "ca19_wing_shot");
        set_bodypart_sticker("ca25_jaw_up", "ca25_jaw_up_shot");
    }



    /// <summary>
    /// Expects the part to carry a MeshRenderer; a missing part only logs a message.
    /// </summary>
    void set_bodypart_sticker (string bp_name, string sticker_id)
    {
        Transform bp_transform = transform.Find("body/compensator/calamity/" + bp_name);
        if (bp_transform) {
            MeshRenderer bp_renderer = bp_transform.GetComponent<MeshRenderer>();
            Texer.enforce(bp_renderer, sticker_id);
        }
        else {
            Debug.Log ("Bodypart " + bp_name + "not found!");
        }
    }



    /// <summary>
    /// Affects every Renderer on the part and on its children.
    /// </summary>
    void make_bodypart_invisible (string bp_name)
    {
        Transform bp_transform = transform.Find("body/compensator/calamity/" + bp_name);
        
        if (bp_transform != null) {
            foreach (var r in bp_transform.GetComponentsInChildren<Renderer>())
                r.enabled = false;
            
        }
        else {
            Debug.Log ("Bodypart " + bp_name + "not found!");
        }
    }



    void make_bodypart_visible (string bp_name)
    {
        Transform bp_transform = transform.Find("body/compensator/calamity/" + bp_name);

        if (bp_transform != null) {
            foreach (var r in bp_transform.GetComponentsInChildren<Renderer>())
                r.enabled = true;
        }
        else {
            Debug.Log ("Bodypart " + bp_name + "not found!");
        }
    }



    /// <summary>
    /// Speed scales with distance: a boss 8 units away requests 8 units per second, and facing
    /// turns that into a step toward the player.
    /// </summary>
    void aspida_movement ()
    {
        float x = PlayerController.Player.transform.position.x;

        float x_delta = x - transform.position.x;

        if (!is_anim_playing ("B_fly"))
            play_anim ("B_fly");

        TryMove(-x_delta * 1);

    }



    /// <summary>
    /// Aims 15 units past the player at larger x. The requested speed is 0.4 times the distance per
    /// second, or 0.07 times while slowdown_left lasts; for example, 10 units short requests 4, or
    /// 0.7 when slowed.
    /// </summary>
    void horror_movement ()
    {
        float x = PlayerController.Player.transform.position.x + 15;
        
        float x_delta = x - transform.position.x;
        
        if (!is_anim_playing ("B_fly"))
            play_anim ("B_fly");

        var slow_mod = 0.4f;
        if (slowdown_left > 0) {
            slowdown_left -= Time.deltaTime;
            slow_mod = 0.07f;
        }

        TryMove(-x_delta * slow_mod);     
    }


    /// <summary>
    /// Runs the shared death, forces the death animation immediately and posts the kill on both
    /// event channels.
    /// </summary>
    void final_death ()
    {
        death ();
        animationHelper.play_immediate("C_death");
        EventManager.PostEvent(EventManager.EType.ENEMY_KILLED, definition);
        GlobalEventManager.Events.enemyKilled.Invoke (definition);
    }
    #endregion


    /// <summary>
    /// Slows horror_movement for 1.4 seconds.
    /// </summary>
    void launching_a_bat ()
    {
        slowdown_left = 1.4f;
    }
}
