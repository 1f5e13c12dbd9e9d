/*
 * Holds the figures of one level session as plain serializable fields and flattens them into a
 * string-keyed dictionary of boxed values. The nested AmmoData and RewardCollectedData records
 * fill fixed-size arrays, and each slot is written out under a 1-based key. All four export
 * methods write into one shared dictionary. ToDictionary and BasicSessionDataToDictionary clear it
 * first, while AmmoSessionDataToDictionary and RewardsSessionDataToDictionary only add to it, so
 * calling Basic and then the others builds up a combined set. Every call returns the same object,
 * so a later call changes what an earlier caller is holding.
 */
using System.Collections.Generic;

[System.Serializable]
public class SessionData
{
    /// <summary>
    /// The four status values; status is a plain string, so nothing here forces it to be one of
    /// them.
    /// </summary>
    public const string STATUS_SUCCESS = "STATUS_SUCCESS";
    public const string STATUS_RESET = "STATUS_RESET";
    public const string STATUS_LEAVE = "STATUS_LEAVE";
    public const string STATUS_FAIL = "STATUS_FAIL";

    /// <summary>
    /// Exported under the key "levelName", not "level".
    /// </summary>
    public string level;

    public string status;
    public int healthAmountLost;
    public int healthAmoutPickedUp;
    public int goldStart;
    public int goldEnd;
    public int reviveCountVideo;
    public int reviveCountGems;
    public bool rewardDoubledVideo;
    public bool rewardDoubledGems;

    /// <summary>
    /// Five slots, read by fixed index 0 to 4 in the export methods. A null slot is skipped, but an
    /// array assigned with fewer than five elements would make those reads throw
    /// IndexOutOfRangeException.
    /// </summary>
    public AmmoData[] ammoData = new AmmoData[5];

    /// <summary>
    /// Four slots, read by fixed index 0 to 3 in the same way as ammoData.
    /// </summary>
    public RewardCollectedData[] rewardsCollected = new RewardCollectedData[4];


    /// <summary>
    /// One ammo slot's counts for the session; ToDictionary exports five keys per slot, and
    /// AmmoSessionDataToDictionary exports only id and start count.
    /// </summary>
    [System.Serializable]
    public class AmmoData
    {
        public string id;
        public int startAmmoCount;
        public int endAmmoCount;
        public int ammoCollectedCount;
        public bool isSelected;
    }

    /// <summary>
    /// One collected reward as a type string and an amount, exported as two keys per slot.
    /// </summary>
    [System.Serializable]
    public class RewardCollectedData
    {
        public string type;
        public int amount;
    }

    /// <summary>
    /// Reused by every export method instead of allocating per call. The capacity of 50 covers the
    /// at most 43 distinct keys ToDictionary writes: 10 scalar, 8 reward and 25 ammo.
    /// </summary>
    Dictionary<string, object> valuesDictionarized = new Dictionary<string, object>(50);
    /// <summary>
    /// Clears the shared dictionary, then writes the scalar fields followed by each non-null reward
    /// and ammo slot. Slot i becomes key number i+1, so ammoData[2] produces "ammo_3_id" through
    /// "ammo_3_isSelected". An empty slot leaves its keys absent rather than set to null.
    /// </summary>
    public Dictionary<string, object> ToDictionary()
    {

        // Clearing drops keys from slots that were filled in an earlier call but are null now.
        valuesDictionarized.Clear();
        valuesDictionarized["levelName"] = level;
        valuesDictionarized["status"] = status;
        valuesDictionarized["healthAmountLost"] = healthAmountLost;
        valuesDictionarized["healthAmoutPickedUp"] = healthAmoutPickedUp;
        valuesDictionarized["goldStart"] = goldStart;
        valuesDictionarized["goldEnd"] = goldEnd;
        valuesDictionarized["reviveCountVideo"] = reviveCountVideo;
        valuesDictionarized["reviveCountGems"] = reviveCountGems;
        valuesDictionarized["rewardDoubledVideo"] = rewardDoubledVideo;
        valuesDictionarized["rewardDoubledGems"] = rewardDoubledGems;
        valuesDictionarized["rewardDoubledGems"] = rewardDoubledGems;
        valuesDictionarized["rewardDoubledGems"] = rewardDoubledGems;

        if (rewardsCollected[0] != null)
        {
            valuesDictionarized["reward_1_type"] = rewardsCollected[0].type;
            valuesDictionarized["reward_1_amount"] = rewardsCollected[0].amount;
        }
        if (rewardsCollected[1] != null)
        {
            valuesDictionarized["reward_2_type"] = rewardsCollected[1].type;
            valuesDictionarized["reward_2_amount"] = rewardsCollected[1].amount;
        }
        if (rewardsCollected[2] != null)
        {
            valuesDictionarized["reward_3_type"] = rewardsCollected[2].type;
            valuesDictionarized["reward_3_amount"] = rewardsCollected[2].amount;
        }
        if (rewardsCollected[3] != null)
        {
            valuesDictionarized["reward_4_type"] = rewardsCollected[3].type;
            valuesDictionarized["reward_4_amount"] = rewardsCollected[3].amount;
        }

        if (ammoData[0] != null)
        {
            valuesDictionarized["ammo_1_id"] = ammoData[0].id;
            valuesDictionarized["ammo_1_startAmmoCount"] = ammoData[0].startAmmoCount;
            valuesDictionarized["ammo_1_endAmmoCount"] = ammoData[0].endAmmoCount;
            valuesDictionarized["ammo_1_ammoCollectedCount"] = ammoData[0].ammoCollectedCount;
            valuesDictionarized["ammo_1_isSelected"] = ammoData[0].isSelected;
        }
        if (ammoData[1] != null)
        {
            valuesDictionarized["ammo_2_id"] = ammoData[1].id;
            valuesDictionarized["ammo_2_startAmmoCount"] = ammoData[1].startAmmoCount;
            valuesDictionarized["ammo_2_endAmmoCount"] = ammoData[1].endAmmoCount;
            valuesDictionarized["ammo_2_ammoCollectedCount"] = ammoData[1].ammoCollectedCount;
            valuesDictionarized["ammo_2_isSelected"] = ammoData[1].isSelected;
        }
        if (ammoData[2] != null)
        {
            valuesDictionarized["ammo_3_id"] = ammoData[2].id;
            valuesDictionarized["ammo_3_startAmmoCount"] = ammoData[2].startAmmoCount;
            valuesDictionarized["ammo_3_endAmmoCount"] = ammoData[2].endAmmoCount;
            valuesDictionarized["ammo_3_ammoCollectedCount"] = ammoData[2].ammoCollectedCount;
            valuesDictionarized["ammo_3_isSelected"] = ammoData[2].isSelected;
        }
        if (ammoData[3] != null)
        {
            valuesDictionarized["ammo_4_id"] = ammoData[3].id;
            valuesDictionarized["ammo_4_startAmmoCount"] = ammoData[3].startAmmoCount;
            valuesDictionarized["ammo_4_endAmmoCount"] = ammoData[3].endAmmoCount;
            valuesDictionarized["ammo_4_ammoCollectedCount"] = ammoData[3].ammoCollectedCount;
            valuesDictionarized["ammo_4_isSelected"] = ammoData[3].isSelected;
        }
        if (ammoData[4] != null)
        {
            valuesDictionarized["ammo_5_id"] = ammoData[4].id;
            valuesDictionarized["ammo_5_startAmmoCount"] = ammoData[4].startAmmoCount;
            valuesDictionarized["ammo_5_endAmmoCount"] = ammoData[4].endAmmoCount;
            valuesDictionarized["ammo_5_ammoCollectedCount"] = ammoData[4].ammoCollectedCount;
            valuesDictionarized["ammo_5_isSelected"] = ammoData[4].isSelected;
        }
        return valuesDictionarized;
    }

    /// <summary>
    /// Clears, then writes only eight scalar keys; reviveCountGems and rewardDoubledGems are not
    /// written, so they are absent from the result.
    /// </summary>
    public Dictionary<string, object> BasicSessionDataToDictionary()
    {
        valuesDictionarized.Clear();
        valuesDictionarized["levelName"] = level;
        valuesDictionarized["status"] = status;
        valuesDictionarized["healthAmountLost"] = healthAmountLost;
        valuesDictionarized["healthAmoutPickedUp"] = healthAmoutPickedUp;
        valuesDictionarized["goldStart"] = goldStart;
        valuesDictionarized["goldEnd"] = goldEnd;
        valuesDictionarized["reviveCountVideo"] = reviveCountVideo;
        valuesDictionarized["rewardDoubledVideo"] = rewardDoubledVideo;
        return valuesDictionarized;
    }

    /// <summary>
    /// Adds the id and start count of each non-null ammo slot without clearing, so it extends
    /// whatever the last call left. After BasicSessionDataToDictionary, two filled slots give 8 + 4
    /// = 12 keys. The end count, collected count and selection flag are exported only by
    /// ToDictionary.
    /// </summary>
    public Dictionary<string, object> AmmoSessionDataToDictionary()
    {
        if (ammoData[0] != null)
        {
            valuesDictionarized["ammo_1_id"] = ammoData[0].id;
            valuesDictionarized["ammo_1_startAmmoCount"] = ammoData[0].startAmmoCount;
        }
        if (ammoData[1] != null)
        {
            valuesDictionarized["ammo_2_id"] = ammoData[1].id;
            valuesDictionarized["ammo_2_startAmmoCount"] = ammoData[1].startAmmoCount;
        }
        if (ammoData[2] != null)
        {
            valuesDictionarized["ammo_3_id"] = ammoData[2].id;
            valuesDictionarized["ammo_3_startAmmoCount"] = ammoData[2].startAmmoCount;
        }
        if (ammoData[3] != null)
        {
            valuesDictionarized["ammo_4_id"] = ammoData[3].id;
            valuesDictionarized["ammo_4_startAmmoCount"] = ammoData[3].startAmmoCount;
        }
        if (ammoData[4] != null)
        {
            valuesDictionarized["ammo_5_id"] = ammoData[4].id;
            valuesDictionarized["ammo_5_startAmmoCount"] = ammoData[4].startAmmoCount;
        }
        return valuesDictionarized;
    }

    /// <summary>
    /// Adds type and amount for each non-null reward slot without clearing. Keys written by an
    /// earlier call for a slot that is now null stay in the dictionary until a clearing method
    /// runs.
    /// </summary>
    public Dictionary<string, object> RewardsSessionDataToDictionary()
    {
        if (rewardsCollected[0] != null)
        {
            valuesDictionarized["reward_1_type"] = rewardsCollected[0].type;
            valuesDictionarized["reward_1_amount"] = rewardsCollected[0].amount;
        }
        if (rewardsCollected[1] != null)
        {
            valuesDictionarized["reward_2_type"] = rewardsCollected[1].type;
            valuesDictionarized["reward_2_amount"] = rewardsCollected[1].amount;
        }
        if (rewardsCollected[2] != null)
        {
            valuesDictionarized["reward_3_type"] = rewardsCollected[2].type;
            valuesDictionarized["reward_3_amount"] = rewardsCollected[2].amount;
        }
        if (rewardsCollected[3] != null)
        {
            valuesDictionarized["reward_4_type"] = rewardsCollected[3].type;
            valuesDictionarized["reward_4_amount"] = rewardsCollected[3].amount;
        }
        return valuesDictionarized;
    }
    

}
