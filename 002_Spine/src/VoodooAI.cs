using System;
using UnityEngine;
using System.Collections.Generic;

	[AddComponentMenu("AI/Voodoo Brain")]
	public class VoodooAI : AI
	{
        private enum State
        { 
            approaching,
            stab_time,
            running_away,
        }

        private State   my_state    = State.approaching;
        private int     my_own_approach_distance;
        private int     my_own_retreat_distance;


		protected override void think()
		{
			if (Level.current.paused) // lock entire system when game is paused.
                return;
            if (who.died) // noone cares when the brains are gone! obviously!
                return;
            if (who.frozen)     // and also when the enemy is frozen.
                return;

            // State machine!
            my_state = State.stab_time;

            // Inside retreat range the enemy holds ground only if some attack is ready, otherwise
            // it flees.
            if (distance_to_target < my_own_retreat_distance)
                if (can_any_attack())
                    my_state = State.stab_time;
                else
                    my_state = State.running_away;

            // Past the approach distance it always closes in, even if the retreat check above set
            // a state.
            if (distance_to_target > my_own_approach_distance)
                my_state = State.approaching;

            if (fear)
                my_state = State.running_away;
        }

        private bool fear
        { 
            // Any positive fear modifier forces running away.
            get { return who.status[ModifierType.fear] > 0; }
        }
        protected override void Start()
        { 
            base.Start();

            // occasional hackish kick to ensure enemy starts up at all sometimes..
            Invoke("kickstart", 0.1f);

            // randomize own retreat by up to 3pxs for organic action.
            my_own_approach_distance = who.definition.behavior_approach_distance + UnityEngine.Random.Range(-3, 3);
            my_own_retreat_distance = who.definition.behavior_flee_distance + UnityEngine.Random.Range(-3, 3);
        }

        private void kickstart()
        {
            // Toggling standing on then off pushes a change through even if it was already false.
            who.standing = true;
            who.standing = false;
            my_state = State.approaching;

            // and then, force an immediate think cycle.
            think();
        }


        protected override void Update()
		{
			if (Level.current.paused) // lock entire system when game is paused.
                return;
            if (who.frozen)     // and also when the enemy is frozen.
                return;

            // others do work on the current state..
            base.Update();

            // no thinky thinky if dead, just decomposy.
            if (who.died)
                return;

            // do work depending on our state.
            if (my_state == State.running_away)
            {
                // flee from player!
                who.standing = false;
                flee_target();
            }
            else if (my_state == State.stab_time)
            {
                // if we can attack, we should.
                who.standing = true;
                face_target();
                try_attacks();
            }
            else if (my_state == State.approaching)
            {
                // approach the player!
                who.standing = false;
                face_target();
                approach_target();
            }
        }

        private bool can_any_attack()
        {
            foreach (var d in who.my_attacks)
                if (can_do_attack(d))
                    return true;
            return false;
        }

        private void try_attacks()
        {
            if (Level.current.isFinshed) // dont shoot when game is ending
                return;
            // Any cooldown left at or above float.Epsilon blocks all attacks.
            if (who.global_attack_cooldown >= float.Epsilon) // attacks still recovering
                return;
            if (who.status[ModifierType.can_attack] <= 0 )
                return;

            List<Enemy.AttackData> candidates = new List<Enemy.AttackData>();
            Enemy.AttackData spell = null;

            foreach (var attack_data in who.my_attacks)
                if (can_do_attack(attack_data))
                    candidates.Add(attack_data);

            if (candidates.Count == 0)
                return;
            // Picks among only the attacks that are ready, weighted, so a cooling attack never
            // gets chosen.
            spell = candidates.weighted_probability_pick();

            // if we can attack the quant is ready, do it!
            this.who.execute_attack(spell);
        }

        private void face_target()
        {
            if (!target)
                return;
            if (who.died)               // dead guys are unable to turn around.
                return;
            float diff = target.transform.position.x - transform.position.x;                
            who.flipDirection = (Mathf.Sign(diff) > 0) ? 1 : -1;
            return;
        }
       
        private void approach_target()
        {
            if (!target)
                return;
            face_target();
            if (who == null) // should only occur in unit tests?
                return;

            // Undo the slowed walk animation set by flee_target, once per switch from fleeing back
            // to approaching.
            if (anim_speeds_flagged_for_retreat)
            {
                anim_speeds_flagged_for_retreat = false;
                who.animationHelper.set_speed(who.definition.walk_cycle, 1.0f);
                who.animationHelper.set_speed(who.definition.walk_cycle_blend_base, 1.0f);
            }
            who.TryMove(move_speed, false); // move towards player.
        }

        private float move_speed
        {
            get { return who.status.moveSpeed * who.definition.move_speed; }
        }

        private bool anim_speeds_flagged_for_retreat = false;
        private void flee_target()
        {
            float diff = target.transform.position.x - transform.position.x;                
            who.flipDirection = (Mathf.Sign(diff) > 0) ? -1 : 1;

            // The flag makes the animation speed change run once per flee, not every frame.
            if (! anim_speeds_flagged_for_retreat )
            {
                anim_speeds_flagged_for_retreat = true;
                who.animationHelper.set_speed(who.definition.walk_cycle, who.definition.retreat_speed_factor);
                who.animationHelper.set_speed(who.definition.walk_cycle_blend_base, who.definition.retreat_speed_factor);
            }
            // Flee speed ignores status.moveSpeed, so slowing effects don't slow the retreat,
            // unlike approach.
            who.TryMove(who.definition.move_speed * who.definition.retreat_speed_factor, false);
        }
	}
