/*
 * Serializable data for one costume: its ids, texts, icon and a list of levels. Each level holds
 * an unlock scrap cost, a share reward and a list of stat buffs. Costumes fills these from JSON.
 */
using System.Collections.Generic;

[System.Serializable]
public class CostumeBuffDefinition
{
    public Type type;
    public float amount;
    public string targetId;

    /// <summary>
    /// JsonUtility stores enum fields as numbers, so saved data depends on each member keeping its
    /// value.
    /// </summary>
    public enum Type
    {
        NONE = 0,
        MOVING_SPEED = 1,
        HEALTH = 2,
        FIRE_RATE_GENERAL = 3,
        FIRE_RATE_SPECIFIC_WEAPON = 4,
        DAMAGE_OVERALL_PERCENT = 5,
        DAMAGE_SPECIFIC_WEAPON_PERCENT = 6,
        DAMAGE_REDUCTION_PERCENT = 7,
        BOSS_DAMAGE = 8,
        GOLD_PER_KILL_INCREASE = 9,
        GOLD_DROP_CHANCE = 10,
        KICK_DAMAGE_PERCENT = 11,
        KICK_RATE_PERCENT = 12,
        DAMAGE_SPECIFIC_POWER_PERCENT = 13,
        DAMAGE_OVERALL_WEAPON_PERCENT = 14,
        DAMAGE_OVERALL_POWER_PERCENT = 15,
        REVIVE_DAMAGE_PERCENT = 16,
        COOLDOWN_REDUCTION_OVERALL_POWER_PERCENT = 17,
        COOLDOWN_REDUCTION_SPECIFIC_POWER_PERCENT = 18,
    }
}

[System.Serializable]
public class CostumeDefinition
{
    public string id = string.Empty;
    public string prefabId = string.Empty;
    public string title = string.Empty;
    public string description = string.Empty;
    public string iconId = string.Empty;
    public List<Level> levels = new List<Level>();

    [System.Serializable]
    public class Level
    {
        /// <summary>
        /// Costumes.Create sorts levels by this, so index n in levels is the n-th upgrade step that
        /// CostumeCard reads.
        /// </summary>
        public int order;
        public int scrapsRequiredToUnlock;
        public string description = string.Empty;
        /// <summary>
        /// Gold offered on the share panel when this level is reached; 100 unless set.
        /// </summary>
        public int shareRewardGold = 100;
        public List<CostumeBuffDefinition> buffs = new List<CostumeBuffDefinition>();
    }
}
