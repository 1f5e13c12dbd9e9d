/*
 * Holds one level's settings read from XML through XMLBind attributes: scalar values, spawn points
 * with enemy rosters, insert triggers, star criteria and audio substitutions. After parsing,
 * on_parse_complete links each spawn point back to the level and lets it mark itself when a roster
 * enemy is important. reserve_assets gathers the reservations of every weapon definition, whatever
 * the level contains.
 */
using System;
using System.Collections.Generic;
using System.Xml.Serialization;

public class LevelDefinition : VampirevilleDefinition
{
    [XMLBind("",XMLBindType.single)]
    public string name;
    [XMLBind("",XMLBindType.single)]
    public int spawn_x;
    [XMLBind("",XMLBindType.single)]
    public bool infinite;
	
	// Associated with spawn_point tag
    [XMLBind("spawn_point",XMLBindType.list, true)]
    public List<SpawnpointDefinition> spawn_points = new List<SpawnpointDefinition>();
	
	// Associated with inserts.trigger tag
    [XMLBind("inserts.trigger",XMLBindType.list)]
    public List<TriggerDefinition> insert_triggers = new List<TriggerDefinition>();
	
	// Associated with  spawns.enemy_test_mode tag
    [XMLBind("spawns.enemy_test_mode",XMLBindType.single)]
    public string enemy_test_mode = string.Empty;
	
    [XMLBind("",XMLBindType.single)]
    public int leftmost_x = -50;
    [XMLBind("",XMLBindType.single)]
    public int rightmost_x = 100;
	
	[XMLBind("",XMLBindType.single)]
	public int music_id = -1;
    [XMLBind("",XMLBindType.single)]
    public int max_danger_level =80;
	
	// Associated with star_award tag
    [XMLBind("star_award",XMLBindType.list)]
    public List<StarCriterion> star_criteria = new List<StarCriterion>();
	
	// Associated with audio_substitutes tag
    [XMLBind("audio_substitutes", XMLBindType.list)]
    public List<AudioSubstitute> audio_substitutes = new List<AudioSubstitute>();
	
    public LevelDefinition()
    {
    }

    public override void on_parse_complete()
    {
        // parent is set before process, because its error log reads parent.id.
        foreach( SpawnpointDefinition sp in spawn_points )
        {
            sp.parent = this;
            sp.process();
        }
    }

    public override VampirevilleDefinition.Reservation[] reserve_assets()
    {
        List<VampirevilleDefinition.Reservation> reservations = new List<Reservation>();
        // Covers every weapon in Definitions, not only weapons used by this level.
        foreach( WeaponDefinition def in Definitions.all_weapons )
            reservations.AddRange(def.reserve_assets());
        return reservations.ToArray();
    }

    /// <summary>
    /// One spawn point, with its timing, position, wave size and the enemies it may spawn.
    /// </summary>
    public class SpawnpointDefinition
    {
        public LevelDefinition parent;
        
        [XMLBind("",XMLBindType.single,true)]
        public string identity;
        [XMLBind("",XMLBindType.single)]
        public float spawn_offset = 3.0f;
        [XMLBind("",XMLBindType.single)]
        public int spawns_per_wave = 1;
        /// <summary>
        /// Nullable fields can stay unset, which is distinct from 0.
        /// </summary>
        [XMLBind("",XMLBindType.single)]
        public int? trigger_time;
        [XMLBind("location",XMLBindType.single)]
        public int? x_coord;
        [XMLBind("retrigger_time",XMLBindType.single)]
        public float retrigger_interval = 5.0f;
        [XMLBind("retrigger_distance",XMLBindType.single)]
        public int? retrigger_distance;
        [XMLBind("",XMLBindType.single)]
        public bool first_trigger = true;
        [XMLBind("right_bias",XMLBindType.single)]
        public int spawn_location_bias = 10;
        /// <summary>
        /// int.MaxValue leaves the enemy count effectively uncapped unless the XML sets one.
        /// </summary>
        [XMLBind("",XMLBindType.single)]
        public int max_enemies = int.MaxValue;
        [XMLBind("enemy",XMLBindType.list,true)]
        public List<SpawnpointRoster> enemies = new List<SpawnpointRoster>();

        internal bool ignores_danger_rating = false;

        public SpawnpointDefinition()
        {
        }

        internal void process()
        {
        	// An exception anywhere in the loop is logged with the spawn point identity and the
        	// level id. It ends the scan and leaves ignores_danger_rating as it stood.
        	try 
        	{
            	foreach( SpawnpointRoster roster in enemies )
            	{
                	// The first important enemy is enough, so the scan stops there.
                	if( Definitions.enemy(roster.id).important )
                	{
                    	ignores_danger_rating = true;
                    	break;
                	}
            	}
            }catch(Exception)	{
            	UnityEngine.Debug.Log("Spawnpoint exception in spawnpoint " + identity + " of level " + parent.id);
            }
        }
    }

    /// <summary>
    /// One roster entry: an enemy id with a base chance and a chance gain.
    /// </summary>
    public class SpawnpointRoster
    {
        [XMLBind("",XMLBindType.single, true)]
        public string id = string.Empty;
        [XMLBind("",XMLBindType.single)]
        public int chance = 100;
        [XMLBind("",XMLBindType.single)]
        public int chance_gain = 0;

        public SpawnpointRoster()
        {
        }
    }
    
    /// <summary>
    /// Maps one audio name to another for this level.
    /// </summary>
    public class AudioSubstitute
    {
    	[XMLBind("what",XMLBindType.single)]
    	public string replace_what;
    	[XMLBind("with",XMLBindType.single)]
    	public string replace_with;
    	public AudioSubstitute()
    	{
    	}
    }
}
