// = = = = = = = = = = = = = = = = = = = = = = = = = = = = = = = = = = = = //

using System.Collections.Generic;

using UnityEngine;

// = = = = = = = = = = = = = = = = = = = = = = = = = = = = = = = = = = = = //

public class WeaponDefinition : VampirevilleDefinition {
    // a weapon identifier has a name
    [XMLBind("", XMLBindType.single, true)]
    public string name;

    
    // most weapons have a firing sound, but some dont ;)
    [XMLBind("", XMLBindType.single, false)]
    public string click_sound = string.Empty;

    /// <summary>
    /// The sound fields hold empty strings rather than null when nothing is assigned.
    /// </summary>
    [XMLBind("", XMLBindType.single, false)]
    public string shoot_sound = string.Empty;

    [XMLBind("", XMLBindType.single, false)]
    public string reload_sound = string.Empty;

    [XMLBind("", XMLBindType.single, false)]
    public string autofire_sound = string.Empty;

    [XMLBind("", XMLBindType.single, false)]
    public string overheat_sound = string.Empty;

    [XMLBind("", XMLBindType.single, false)]
    public string select_sound = string.Empty;
    

    [XMLBind("", XMLBindType.single, true)]
    public string bullet;

    
    // internal representation of the dominating attributes indetified by 'level'
    internal WLevel[] levels;

    /// <summary>
    /// default_level becomes level 0, and each raw_levels entry is an increment on the level before
    /// it; on_parse_complete folds them into the levels array.
    /// </summary>
    [XMLBind("default", XMLBindType.single, false)]
    public WLevel default_level = new WLevel();

    [XMLBind("level", XMLBindType.list, false)]
    public List<WLevel> raw_levels = new List<WLevel>();
    
    /// <summary>
    /// Holds the stats for one level. In raw_levels the numbers are increments, while in the levels
    /// array they are running totals built with operator+.
    /// </summary>
    public class WLevel {
        [XMLBind("", XMLBindType.single, false)]
        public int max_ammo;
        [XMLBind("", XMLBindType.single, false)]
        public int clip_size;
        [XMLBind("", XMLBindType.single, false)]
        public float reload_time;
        [XMLBind("", XMLBindType.single, false)]
        public float cooldown;
        [XMLBind("", XMLBindType.single, false)]
        public int fire_rate;
        
        [XMLBind("", XMLBindType.single, false)]
        public float heat_per_bullet;
        [XMLBind("", XMLBindType.single, false)]
        public float heat_cool_rate;

        [XMLBind("", XMLBindType.single, false)]
        public int damage;
        [XMLBind("", XMLBindType.single, false)]
        public int heat_bonus_damage;

        [XMLBind("", XMLBindType.single, false)]
        public int upgrade_cost;

        // these will only show in the store
        [XMLBind("", XMLBindType.single, false)]
        public string upgrade_caption;
        [XMLBind("", XMLBindType.single, false)]
        public string upgrade_description;

        [XMLBind("", XMLBindType.single, false)]
        public float effect_duration;

        /// <summary>
        /// Sums the numeric stats but takes upgrade_cost and the caption from b alone.
        /// The description is inherited from a when b's is empty or missing.
        /// </summary>
        public static WLevel operator+(WLevel a, WLevel b) {
            // Example: a.damage 10 plus b.damage 5 gives 15, while an upgrade_cost of 200 in b
            // stays 200 whatever a holds.
            WLevel ret = new WLevel();
            ret.max_ammo        = a.max_ammo + b.max_ammo;
            ret.clip_size       = a.clip_size + b.clip_size;
            ret.reload_time     = a.reload_time + b.reload_time;
            ret.cooldown        = a.cooldown + b.cooldown;
            ret.fire_rate       = a.fire_rate + b.fire_rate;
            ret.heat_per_bullet = a.heat_per_bullet + b.heat_per_bullet;
            ret.heat_cool_rate  = a.heat_cool_rate + b.heat_cool_rate;
            ret.damage          = a.damage + b.damage;
            ret.heat_bonus_damage = a.heat_bonus_damage + b.heat_bonus_damage;
            ret.effect_duration = a.effect_duration + b.effect_duration;
            ret.upgrade_cost    = b.upgrade_cost;
            ret.upgrade_caption = b.upgrade_caption;
            // Starts from a's description, so an upgrade with no text of its own keeps showing the
            // previous one.
            ret.upgrade_description = a.upgrade_description;
            if (!string.IsNullOrEmpty(b.upgrade_description)) {
                ret.upgrade_description = b.upgrade_description;
            }
            return ret;
        }
    }


    [XMLBind("", XMLBindType.single, false)]
    public bool overheats;
    [XMLBind("", XMLBindType.single, false)]
    public bool automatic;

    [XMLBind("muzzle_point", XMLBindType.list, false)]
    public List<string> muzzle_points = new List<string>();


    [XMLBind("", XMLBindType.single, false)]
    public string muzzle_effect = string.Empty;
    
    [XMLBind("", XMLBindType.single, false)]
    public string ammo_pickup_texture = string.Empty;

    /// These atributes apply exclusively for the Hud
    /// ---------------------------------------------

    [XMLBind("", XMLBindType.single, false)]
    public bool cooldown_display = true;
    [XMLBind("button_texture", XMLBindType.single, false)]
    public string hud_button_tex = string.Empty;
    [XMLBind("cool_texture", XMLBindType.single, false)]
    public string hud_button_cooldown_tex = string.Empty;

    [XMLBind("", XMLBindType.single, false)]
    public string shop_icon = string.Empty;

    [XMLBind("response", XMLBindType.list, false)]
    public List<WEmotion> emotional_reactions = new List<WEmotion>();
    public class WEmotion {
        [XMLBind("", XMLBindType.single, false)]
        public Emotion emotion;
        [XMLBind("", XMLBindType.single, false)]
        public float duration;
        /// <summary>
        /// A reaction with no chance given keeps the default of 1.0.
        /// </summary>
        [XMLBind("", XMLBindType.single, false)]
        public float chance = 1.0f;
    }
    /// ---------------------------------------------


    [XMLBind("", XMLBindType.single, false)]
    public string sprite_profile = string.Empty;
    [XMLBind("", XMLBindType.single, false)]
    public bool interrupt_fire_anim = true;
    /// <summary>
    /// Each entry's asset becomes a texture reservation in reserve_assets.
    /// </summary>
    [XMLBind("sprite_overrides.sprite", XMLBindType.list, false)]
    public List<AssetDefinition> sprite_overrides = new List<AssetDefinition>();


    /// Weapon firing sequence
    /// ---------------------------------------------
    [XMLBind("", XMLBindType.single, false)]
    public int sort_index = 0;
    [XMLBind("", XMLBindType.single, false)]
    public int starting_ammo = 30;

    [XMLBind("firing_sequence.use_sequence", XMLBindType.single, false)]
    public bool use_fire_sequence;
    [XMLBind("", XMLBindType.single, false)]
    public bool additional_layers;
    [XMLBind("firing_sequence.sprite", XMLBindType.single, false)]
    public string fire_sequence_sprite = string.Empty;
    [XMLBind("firing_sequence.sequence", XMLBindType.list, false)]
    public List<string> sequence = new List<string>();

    /// <summary>
    /// Nullable, so the field stays null unless a value is assigned, which keeps it apart from an
    /// explicit 0.
    /// </summary>
    [XMLBind("", XMLBindType.single, false)]
    public int? draw_target_at;

    /// <summary>
    /// Lets a weapon id string be used wherever a WeaponDefinition is expected; it is looked up
    /// through Definitions.weapon at each conversion.
    /// </summary>
    public static implicit operator WeaponDefinition(string id) {
        return Definitions.weapon(id);
    }
    
    public override void on_parse_complete() {
        // The array has one slot more than raw_levels so that index 0 holds the default level.
        // Example: default damage 10 with raw damage +5 and +3 gives levels with damage 10, 15 and
        // 18.
        levels = new WLevel[raw_levels.Count+1]; // +1 because the first level is the one at default
        // levels[0] is the default_level object itself, while every later slot is a new object
        // made by operator+.
        levels[0] = default_level; // assign first because will take the order of the default level
        for (int i = 0; i < raw_levels.Count; i++) { // add the rest of the level's upon its previous
            // Each level is summed onto the already summed previous one, so increments accumulate,
            // while upgrade_cost and caption come from the raw entry alone.
            levels[i+1] = levels[i] + raw_levels[i];
        }
    }
    /// <summary>
    /// Returns an empty array unless use_fire_sequence is set, so sprite overrides are reserved
    /// only for weapons that use the firing sequence.
    /// </summary>
    public override Reservation[] reserve_assets() {
        // Duplicate assets in sprite_overrides produce duplicate reservations, because the list
        // does no equality check.
        List<Reservation> reservations = new List<Reservation>();
        if (use_fire_sequence) {
            foreach (AssetDefinition resource in sprite_overrides) {
                reservations.Add(new Reservation(resource.asset, ResType.texture));
            }
        }
        return reservations.ToArray();
    }
}

// = = = = = = = = = = = = = = = = = = = = = = = = = = = = = = = = = = = = //
