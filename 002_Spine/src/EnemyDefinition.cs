using System.Collections.Generic;

public class EnemyDefinition : VampirevilleDefinition {
	[XMLBind("",XMLBindType.single,true)]			public string prefab_id					= "(define_prefab_path)";
	
	[XMLBind("treat_as",XMLBindType.single)]		public string stats_id					= string.Empty;

	[XMLBind("",XMLBindType.single)]				public int hit_points					= 100;
	[XMLBind("",XMLBindType.single)]				public int move_speed					= 10;

	[XMLBind("",XMLBindType.single)]				public int score_points					= 10;
	[XMLBind("",XMLBindType.single)]				public int danger_level					= 6;
	[XMLBind("",XMLBindType.single)]				public bool important					= false;

	[XMLBind("name.singular",XMLBindType.single)]	public string name_singular				= "(unnamed)";
	[XMLBind("name.plural",XMLBindType.single)]		public string name_plural				= "(unnameds)";

	[XMLBind("behavior.approach_distance",XMLBindType.single)]
	public int behavior_approach_distance	= 10;
	[XMLBind("behavior.flee_distance",XMLBindType.single)]
	public int behavior_flee_distance		= -1;

	[XMLBind("attacks.attack",XMLBindType.list)]	public List<AttackDefinition> attacks	= new List<AttackDefinition>();
	[XMLBind("type",XMLBindType.list)]				public List<string> types				= new List<string> { "Regular" };
	[XMLBind("immunity",XMLBindType.list)]			public List<string> immunities			= new List<string>();

	[XMLBind("animations.stop_on_hit",XMLBindType.list)]		public List<string> anims_interrupted_on_hit = new List<string>();
	[XMLBind("animations.idle_cycle",XMLBindType.single)]		public string idle_cycle				= string.Empty;
	
	[XMLBind("animations.on_hit",XMLBindType.list)]				public List<string> hit_anims			= new List<string>();
	[XMLBind("animations.on_hit_while_attacking",XMLBindType.single)]
															public string hit_anim_while_atk		= string.Empty;
	
	// only for walk_type_kind = walk_only and blended
	[XMLBind("animations.walk_cycle",XMLBindType.single)]		public string walk_cycle				= string.Empty;

	[XMLBind("animations.walk_cycle_blend",XMLBindType.single)]	public string walk_cycle_blend_base		= string.Empty;
	
	[XMLBind("on_zero_hp.outcome",XMLBindType.list)]
	public List<OutcomeDefinition> death_choices			= new List<OutcomeDefinition>();

	[XMLBind("bodyparts.bodypart",XMLBindType.list)]		public List<BodypartDefinition>    bodyparts		= new List<BodypartDefinition>();
	[XMLBind("bodyparts.detach_group",XMLBindType.list)]	public List<DetachGroupDefinition> detach_groups
															= new List<DetachGroupDefinition>();

	[XMLBind("drop",XMLBindType.list)]						public List<DropOption> drop_options	= new List<DropOption>();

	[XMLBind("",XMLBindType.single)]						public string modifier_on_attach		= string.Empty;

	[XMLBind("",XMLBindType.single)]			public float weight							= 1.0f;

	[XMLBind("",XMLBindType.single)]			public int spawn_cluster_size				= 1;

	// seconds
	[XMLBind("",XMLBindType.single)]			public float	stun_duration				= 0f;

	[XMLBind("",XMLBindType.single)]			public bool is_swarm_enemy = false;

	[XMLBind("",XMLBindType.single)]			public string vaporize_effect				= string.Empty;
	[XMLBind("",XMLBindType.single)]			public string bleed_effect					= string.Empty;

	[XMLBind("sounds.on_hit",XMLBindType.single)]	public string sound_hit					= string.Empty;
	[XMLBind("sounds.on_death",XMLBindType.single)]	public string sound_death				= string.Empty;
	[XMLBind("sounds.on_morph",XMLBindType.single)]	public string sound_morph				= string.Empty;
	[XMLBind("sounds.on_spawn",XMLBindType.single)]	public string sound_spawn				= string.Empty;

	[XMLBind("data",XMLBindType.datalist)]			public Datalist data					= new Datalist();

	[XMLBind("",XMLBindType.single)]			public float retreat_speed_factor			= 1f;
	[XMLBind("spawn_mode",XMLBindType.list)]	public List<SpawnModeDefinition> spawn_modes = new List<SpawnModeDefinition>();

	[XMLBind("",XMLBindType.single)]			public float spawn_immunity					= -1f;

	// since the blessing node implemented, this assets are required to refer alies
	[XMLBind("",XMLBindType.single)]			public bool		is_ally						= false;
	[XMLBind("",XMLBindType.single)]			public bool		boss						= false;
	[XMLBind("",XMLBindType.single)]			public float	summon_stun					= 0f;
	[XMLBind("",XMLBindType.single)]			public string	sound_while_alive			= string.Empty;
	[XMLBind("",XMLBindType.single)]			public float	freeze_multiplier			= 1f;

	[XMLBind("hp_fake_full",XMLBindType.single)]	public string _boss_sequence_fake_full		= string.Empty;
	[XMLBind("hp_fake_empty",XMLBindType.single)]	public string _boss_sequence_fake_empty		= string.Empty;

	public int hp_bar_add_full_hp			= 0;
	public int hp_bar_add_empty_hp			= 0;
	
	public override Reservation[] reserve_assets()
	{
		return new Reservation[] { new Reservation( prefab_id,ResType.prefab ) };
	}

	public override void on_parse_complete()
	{
		if ( stats_id == string.Empty )		stats_id	= id;
		if ( idle_cycle == string.Empty )	idle_cycle	= walk_cycle;

		// make a default
		if ( spawn_modes.Count == 0 )
		{
			var sm = new SpawnModeDefinition();
			sm.mode			= SpawnModeDefinition.Mode.offscreen;
			sm.spawn_anim	= string.Empty;
			sm.weight		= 100;
			spawn_modes.Add( sm );
		}

		if ( _boss_sequence_fake_full.Length > 0 )
		{
			var ones = _boss_sequence_fake_full.Trim().Split( new char[] { ';' } );
			foreach ( var one in ones )
			{
				hp_bar_add_full_hp += Definitions.enemy( one ).hit_points;
			}
		}
		if ( _boss_sequence_fake_empty.Length > 0 )
		{
			var ones = _boss_sequence_fake_empty.Trim().Split( new char[] { ';' } );
			foreach ( var one in ones )
			{
				hp_bar_add_empty_hp += Definitions.enemy( one ).hit_points;
			}
		}

		base.on_parse_complete();
	}
}

public class OutcomeDefinition : IPickable
{
	[XMLBind("",XMLBindType.single)]	public int gold				= 0;
	[XMLBind("",XMLBindType.single)]	public int gold_random		= 0;
	[XMLBind("",XMLBindType.single)]	public bool is_death		= false;
	[XMLBind("",XMLBindType.single)]	public int weight			= 100;

	[XMLBind("",XMLBindType.single)]	public string to_call		= string.Empty;
	[XMLBind("",XMLBindType.single)]	public string call_param	= string.Empty;
	[XMLBind("",XMLBindType.single)]	public string anim			= string.Empty;

	[XMLBind("",XMLBindType.single)]	public string effect_id		= string.Empty;

	public int weighted_probability { get { return weight; } }
}

public class AttackDefinition
{
	// the reference name
	[XMLBind("",XMLBindType.single,true)]	public string id;
	// the string to pass to the animator
	[XMLBind("",XMLBindType.single)]		public string execute_anim		= string.Empty;
	// how important is it?
	[XMLBind("",XMLBindType.single)]		public int pick_weight			= 100;
	// how far can it reach
	[XMLBind("",XMLBindType.single)]		public int distance_min;
	// must be close enough
	[XMLBind("",XMLBindType.single)]		public int distance_max			= 30;
	// physically happens?
	[XMLBind("",XMLBindType.single)]		public bool contact;
	// time to wait after this attack before choosing another
	[XMLBind("",XMLBindType.single)]		public float global_cooldown	= 0.1f;
	// time to wait after this attack before attacking again
	[XMLBind("",XMLBindType.single)]		public float local_cooldown		= 0.1f;

	[XMLBind("",XMLBindType.single)]		public int max_uses				= -1;

	[XMLBind("effect",XMLBindType.list)]	public List<AttackEffectDefinition> effects = new List<AttackEffectDefinition>();

	[XMLBind("",XMLBindType.single)]		public float recuperation		= 0f; // no recuperation time yet
}

public class AttackEffectDefinition
{
	public enum Kind { none, mellee, bullet_shot, bite, spawn, ubound }
	[XMLBind("",XMLBindType.single)]	public Kind kind 				= Kind.none;
	
	// mellee attack
	[XMLBind("",XMLBindType.single)]	public string point;			// hitboxmount0, or attackpoint

	// shooting effect
	[XMLBind("",XMLBindType.single)]	public string bullet_id;		// bullet to spawn
	
	// bite effect
	[XMLBind("",XMLBindType.single)]	public int knockback			= 0;			// what force the attack has

	[XMLBind("",XMLBindType.single)]	public float delay				= 0.01f;				// seconds into the animation when the attack happens

	[XMLBind("",XMLBindType.single)]	public int damage				= 1;			// how much damage to deal

	#if UNITY_EDITOR
	[UnityEngine.Multiline]
	#endif
	[XMLBind("",XMLBindType.single)]	public string muzzle_effect		= string.Empty;
	
	[XMLBind("",XMLBindType.single)]	public string sound				= string.Empty;

	[XMLBind("",XMLBindType.single)]	public string to_call			= string.Empty;
	[XMLBind("",XMLBindType.single)]	public string call_param		= string.Empty;

	[XMLBind("requires_bodypart",XMLBindType.list)]
	public List<string> requires_bodypart = new List<string>();
}

public class BodypartDefinition
{
	[XMLBind("",XMLBindType.single,true)]	public string id;
	[XMLBind("hp",XMLBindType.single,true)]	public int hit_points				= 1;

	// doesn't catch the eye of the player if/when it detaches
	[XMLBind("",XMLBindType.single)]		public int prominence				= 100;
}

public class DetachGroupDefinition
{
	[XMLBind("part",XMLBindType.list,true)]	public List<string> part_id;

	[XMLBind("on_all_detached.outcome",XMLBindType.list)]	public List<OutcomeDefinition> on_all_detached
																						= new List<OutcomeDefinition>();
	[XMLBind("on_single_detached.outcome",XMLBindType.list)]public List<OutcomeDefinition> on_single_detached
																						= new List<OutcomeDefinition>();
}

public class DropOption : IPickable
{
	[XMLBind("",XMLBindType.single,true)]	public string item;				// which item to drop
	[XMLBind("",XMLBindType.single,false)]	public int amount;				// how much of that item to drop
	[XMLBind("",XMLBindType.single)]		public int weight			= 100;	// chance to be chosen
	
	public int weighted_probability { get { return weight; } }
}

public class SpawnModeDefinition : IPickable
{
	public enum Mode { none, offscreen, at_distance }
	[XMLBind("",XMLBindType.single,true)]	public Mode mode				= Mode.none;

	[XMLBind("",XMLBindType.single)]		public int min_distance;
	[XMLBind("",XMLBindType.single)]		public int max_distance;
	[XMLBind("",XMLBindType.single)]		public float individual_offset;

	[XMLBind("",XMLBindType.single)]		public int count_min			= 1;
	[XMLBind("",XMLBindType.single)]		public int count_max			= 1;

	[XMLBind("",XMLBindType.single)]		public string spawn_anim		= string.Empty;

	[XMLBind("",XMLBindType.single)]		public int weight				= 100;		// chance to be chosen

	[XMLBind("",XMLBindType.single)]		public string effect_id			= string.Empty;
	[XMLBind("",XMLBindType.single)]		public string sound				= string.Empty;

	public int weighted_probability { get { return weight; } }
}
