using System;
using UnityEngine;

	[AddComponentMenu("AI/Swarm Brain")]
	public class SwarmAI : AI
	{
        public float 				min_speed_mod;			//random between these values for the swarm.
        public float 				max_speed_mod;
        public float                attach_distance = 5.0f;

        /// <summary>
        /// Rolled once in Start from [min_speed_mod, max_speed_mod), so each swarm enemy keeps its
        /// own multiplier; defaults to 1 before Start runs.
        /// </summary>
        private float               calced_speed = 1;       //cached so all swarm enemies don't have the same speed mod.
        /// <summary>
        /// Passed to FindEmptyAttachPoint, so only attach points with this identity are candidates.
        /// </summary>
        public string               target_point_identity = "normal"; //for modders who wanna be assholes.
        private SwarmAttachPoint    _latched_onto;

		protected override void think()
		{
			if (Level.current.paused) // lock entire system when game is paused.
                return;
            if (who.frozen)     // and also when the enemy is frozen.
                return;
            
            // otherwise face target
            face_target();
        }

        protected override void Start()
        {
	        base.Start();

            // init speed mod.
            calced_speed = UnityEngine.Random.Range(min_speed_mod, max_speed_mod);

            // hack to set anim speed after init is complete.
            Invoke("_set_anim_speed", 0.1f);
        }

        private void _set_anim_speed()
        {
            who.animationHelper.set_speed(who.definition.walk_cycle, calced_speed);
        }

        private void face_target()
        {
            if (!target)
                return;
            if (who.died)               // dead guys are unable to turn around.
                return;
            // A latched enemy keeps the facing it had when it attached.
            if (latched)                // icky! you can't turn around if you're already latched on
                return;

            float diff = target.transform.position.x - transform.position.x;                
            // Mathf.Sign returns 1 for zero, so a target at the exact same x counts as on the
            // right.
            who.flipDirection = (Mathf.Sign(diff) > 0) ? 1 : -1;
            return;
        }

        private void approach_target()
        {
            if (!target)
                return;
            if (who.frozen)
                return;
            if (who == null) // should only occur in unit tests?
                return;

            face_target();
            // The move is unconditional; the distance check afterwards only decides whether to
            // latch.
            who.TryMove(move_speed, false); // move towards player.
            
            // close enough?
            if (distance_to_target < attach_distance)
                try_latch_onto_target(target_point_identity);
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

            // approach normally for now.
            approach_target();

            // do we need to do attack on someone?
            if (latched)
                try_damage();
        }

        private float move_speed
        {
            // Product of three factors, e.g. 1.2 * 0.5 * 4 = 2.4; a slow status of 0 stops the
            // enemy entirely.
            get { return calced_speed * who.status.moveSpeed * who.definition.move_speed; }
        }

        private void flee_target()
        {
            // do a flee move.
            float diff = target.transform.position.x - transform.position.x;                
            who.flipDirection = (Mathf.Sign(diff) > 0) ? -1 : 1;
            who.TryMove(who.definition.move_speed, false);
        }

        #region Latching
        public bool latched
        {
            get { return _latched_onto != null; }
        }

        private void try_latch_onto_target(string id)
        {
            // if we have an attach point available get latched onto it.
            if (latched)
                return;
            var ap = target.FindEmptyAttachPoint(id);
            // On failure latch_unsuccessful is called each frame the enemy stays in range and no
            // point is free.
            if (ap == null)// can't latch to anything! flamepoint! save us RAAAAAAA
            {
                who.latch_unsuccessful();
                return;
            }
            // The point is claimed before _latched_onto is set, so latched turns true only once
            // the point holds this enemy.
            ap.on_attach(who);
            _latched_onto = ap;

            // anim doesn't rotate.
            who.process_latch(ap);

            // hmm, this might be the wrong place to raise the event!
            GlobalEventManager.Events.enemyAttachedToPlayer.Invoke(who);
            // Both event systems are notified; listeners on either one see the same attach.
            EventManager.PostEvent(EventManager.EType.ENEMY_ATTACHED_TO_PLAYER, who);
        }
        public void try_unlatch()
        {
            if (!latched)
                return;

            // Release the attach point before clearing the reference, or it would stay occupied.
            _latched_onto.on_unattach();
            _latched_onto = null;
            who.process_latch(null);
        }

        private void on_entity_death()
        { 
            // try_unlatch is a no-op when not latched, so calling it on every death is fine.
            try_unlatch();  // just in case
        }

        private void try_damage()
        {
            // try to damage whever we're latched onto.
            var attack_data = who.my_attacks[0];

            if (attack_data.cooldown_left > 0)
                return;
            // if we can attack the quant is ready, do it!
            this.who.execute_attack(attack_data);
        }
        #endregion
    }
