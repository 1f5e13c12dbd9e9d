using UnityEngine;
using System.Collections.Generic;

	/// <summary>
	/// Charging beast: prepares, rushes in a fixed direction, tramples the player once, and gets
	/// stunned if it takes enough damage during the rush.
	/// </summary>
	public class ZonbiAI : AI
	{
        public enum Phases
        { 
            normal_behavior,
            preparing,
            rushing,
            followthrough,
            stunned,
        }
        internal Phases phase = Phases.normal_behavior;
        public float    maxRushTime = 1.5f;

        private float    timeSpentRushing = 0;
        private int      run_cycles_left = 0;
        private int      prepare_cycles_left = 0;
        /// <summary>
        /// Hit points taken when the rush starts; rush_hp_left measures damage since then.
        /// </summary>
        private int      _hp_snapshot = 0;
        private int      trample_count = 0;
        private int      rush_direction;
        /// <summary>
        /// Seconds of stun left; while above zero no new rush can start.
        /// </summary>
        private float    regaining_wits;
        private float    charge_speed = 0;              // ud data
        private string   rush_prepare_anim;
        private string   rush_run_anim;
        private int      damage_to_stun = 0;
        private float    stun_duration = 0;             // ud data
        private string   rush_stun_anim;

        private int rush_hp_left
        { 
            // Goes below zero once damage since the snapshot exceeds damage_to_stun, e.g. 10 + 40
            // - 55 = -5 after 15 damage.
            get { return damage_to_stun + who.hit_points - _hp_snapshot; }
        }
        internal void stop_all_rush_logic()
        {
            phase = Phases.normal_behavior;             // drop out of the rush
            who.animationHelper.stop(rush_prepare_anim);// cancel any anim 
            who.animationHelper.stop(rush_run_anim);    // i hate animator system, who wrote such bad shit!!
            trample_count = 0;                          // not in trample
            regaining_wits = 0;                         // not stunned
        }
        internal void start_rush_sequence()
        {
            // A stunned beast refuses to start a new rush.
            if (regaining_wits > 0)
                return;
            phase = Phases.preparing;
            // Counted in think cycles, not seconds.
            prepare_cycles_left = who.definition.data["prepare_duration"].ToInt();
            who.animationHelper.play(rush_prepare_anim);
            trample_count = 0;
            // Snapshot taken here, so damage during prepare counts toward the stun too.
            _hp_snapshot = who.hit_points;
        }
        private void begin_charge()
        {
            Audio.play("ClopClop");
            trample_count = 0;
            phase = Phases.rushing;
            face_target();
            // Direction is locked at charge start; the rush doesn't track the player after this.
            rush_direction = who.flipDirection;
            who.animationHelper.stop(rush_prepare_anim);
            who.animationHelper.play(rush_run_anim);
            timeSpentRushing = 0;
        }
        private void continue_rush()
        {
            // continue the rush crappy rushy rush
            who.flipDirection = rush_direction;
            // trample_count stays above zero after the first hit, so the player is damaged at most
            // once per rush.
            who.TryMove(charge_speed, true);
            if (trample_count > 0)          // don't want to perform it twice, and
                return;                     // no clever way to tell if a move result is stale =X
            // did the attack succeeed?
            if (who.last_move_result == MoveResult.trampled)
                on_trample_success(PlayerController.Player);
        }
        private void on_trample_success(IDamageable target)
        {
            trample_count++;
            // Followthrough length is counted in think cycles by think.
            run_cycles_left = who.definition.data["after_charge_duration"].ToInt();
            phase = Phases.followthrough;
            // inflict damage to player.
            GenericDamage damage = new GenericDamage(transform.position, who.definition.data["charge_damage"].ToInt(), string.Empty);
            target.ReceiveDamage(damage, 1.0f);
            target.ReceiveKnockback(300, transform.position, false);
        }
        private void check_stun()
        {
            if (rush_hp_left < 0)   // oh noes! i got huht by something that gets my ass kicked
                end_rush_by_stun();
        }
        private void check_rush()
        {
            timeSpentRushing += Time.deltaTime;
            if (timeSpentRushing >= maxRushTime)
                end_rush_normally();
        }
        private void end_rush_by_stun()
        {
            who.animationHelper.stop(rush_run_anim);
            who.animationHelper.stop(rush_prepare_anim);
            phase = Phases.stunned;
            // Knockback source is the player, so the beast is pushed away from them.
            who.ReceiveKnockback(200, PlayerController.Player.transform.position, false);
            regaining_wits = stun_duration;
            who.animationHelper.play(rush_stun_anim);
            EventManager.PostEvent(EventManager.EType.BUFFALO_STUNNED, gameObject);
        }
        private void end_rush_normally()
        {
            who.animationHelper.stop(rush_run_anim); // i hate animator system, who wrote such bad shit!!  
            phase = Phases.normal_behavior;
            // Re-enables the collider when a rush ends normally; the stun and forced-stop paths
            // leave it as it is.
            GetComponent<Collider>().enabled = true;
        }
		protected override void think()
		{
			if (Level.current.paused) // lock entire system when game is paused.
                return;
            if (who.died) // noone cares when the brains are gone! obviously!
                return;
            if (who.frozen) // and also when the enemy is frozen.
                return;
            
            // State machine! each state has specific transition rules
            switch (phase)
            {
                // normal_behavior and stunned have no think-driven transitions; rushing ends by
                // time in check_rush.
                case Phases.normal_behavior:
                    break;
                case Phases.preparing:
                    prepare_cycles_left -= 1;
                    if (prepare_cycles_left <= 0)
                        begin_charge();
                    break;
                case Phases.followthrough:
                    run_cycles_left -= 1;
                    if (run_cycles_left <= 0)
                        end_rush_normally();
                    break;
            }
        }
        private void update_stun()
        {
            // Stun counts down in real seconds, unlike the prepare and followthrough cycles.
            regaining_wits -= Time.deltaTime;
            if (regaining_wits <= 0)
                end_stun();
        }
        private void end_stun()
        {
            who.animationHelper.stop(rush_stun_anim);
            phase = Phases.normal_behavior;
        }
        protected override void Update()
		{
			if (Level.current.paused) // lock entire system when game is paused.
                return;
            // other ums... update good.
            base.Update();

            // no thinky thinky if dead, just decomposy.
            if (who.died)
                return;
            if (who.frozen) // and also when the enemy is frozen.
                return;

            switch (phase)
            {
                case Phases.normal_behavior:
                    face_target();
                    approach_target();
                    try_attacks();
                    break;
                case Phases.stunned:
                    update_stun();
                    break;
                case Phases.preparing:
                    check_stun();
                    break;
                case Phases.rushing:
                    // In rushing, the time check runs before the stun check, so a stun can still
                    // override an ended rush the same frame.
                    check_rush();
                    check_stun();
                    continue_rush();
                    break;
                case Phases.followthrough:
                    check_stun();
                    continue_rush();
                    break;
            }
        }

        private void try_attacks()
        {
            if (who.global_attack_cooldown >= float.Epsilon) // attacks still recovering
                return;
            if (who.status[ModifierType.can_attack] <= 0)
                return;

            List<Enemy.AttackData> candidates = new List<Enemy.AttackData>();
            Enemy.AttackData spell = null;

            foreach (var attack_data in who.my_attacks)
                if (can_do_attack(attack_data))
                    candidates.Add(attack_data);

            if (candidates.Count == 0)
                return;
            spell = candidates.weighted_probability_pick();

            // if we can attack the quant is ready, do it!
            this.who.execute_attack(spell);
        }

        protected override void Start()
        {
            base.Start();
            // All rush tuning comes from the definition's data entries; each key has to be
            // present.
            charge_speed = who.definition.data["charge_speed"].ToFloat();
            rush_prepare_anim = who.definition.data["rush_prepare_anim"];
            rush_run_anim = who.definition.data["rush_run_anim"];
            rush_stun_anim = who.definition.data["stun_anim"];
            stun_duration = who.definition.data["stun_duration"].ToFloat();
            damage_to_stun = who.definition.data["damage_to_stun"].ToInt();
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
            who.TryMove(move_speed, false); // move towards player.
        }

        private float move_speed
        {
            get { return who.status.moveSpeed * who.definition.move_speed; }
        }
        
    }
