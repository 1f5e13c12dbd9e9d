/*
 * Serializable mission entry read from the missions JSON. It holds what to do (type, target id and
 * count), where and in which game mode progress counts, how the mission is displayed, and the
 * rewards it returns through IRewardable.
 */
using System;

[Serializable]
public class MissionDefinition : IRewardable
{
    public enum Type : int
    {
        NONE,
        KILL_ENEMY,
        EARN_GOLD,
        SPEND_GOLD,
        COLLECT_COSTUME_SCRAPS,
        USE_POWER,
        COMPLETE_LEVEL,
        KILL_ANY_BOSS
    }
    
    public string id = string.Empty;

    public Type missionType;

    public string title = string.Empty;
    public string description = string.Empty;
    public string iconId = string.Empty;

    public int missionDifficulty = 1;
    public int count;

    public string targetId = string.Empty;

    public string location = string.Empty;

    public GameMode gameMode = GameMode.ANY;

    public LevelReward[] rewards;

    public LevelReward[] GetReward()
    {
        return rewards;
    }

    /// <summary>
    /// ANY means no restriction; any other mode limits the mission to that mode.
    /// </summary>
    public bool hasGameModeRestriction
    {
        get
        {
            return gameMode != GameMode.ANY;
        }
    }
    
    public bool hasLocationRestriction
    {
        get
        {
            // A location equal to ResourceMapper.locationNone means no location restriction.
            return location != ResourceMapper.locationNone;
        }
    }
}
