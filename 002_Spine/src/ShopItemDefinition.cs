using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// Shop entry loaded with JsonUtility; localizedPrice is filled at runtime and never saved.
/// </summary>
[System.Serializable]
public class ShopItemDefinition
{
    public string      id;                                                 // unique ID, doesn't show up in game
    public int         cost;                                               // cost in game's soft currency
    public string      title                        = "(title here)";      // game UI
    public string      description                  = "(description here)";// full description of the item
    public CurrencyType      currencyType     = CurrencyType.Soft;
    [System.NonSerialized] public         string localizedPrice           = "-";
    public int         sort_prio                    = 10;  // the lower, the higher in the list
    public string      icon                         = string.Empty;
    public ShopCategory     category;
    public bool        nonConsumable;
    public string      storeID                      = string.Empty;     // ID in the online store
    public string      sound                        = string.Empty;
    /// <summary>
    /// Const fields are never serialized anyway; the attribute here changes nothing.
    /// </summary>
    [System.NonSerialized]
    public const int   NON_STACKABLE                = -1;
    /// <summary>
    /// Items sharing a stackingID overwrite each other; stackingOrder decides which tier wins.
    /// </summary>
    public int         stackingID                   = NON_STACKABLE;    // results of items with the same stackingID won't stack, but rather overwrite one another
    public int         stackingOrder;                                   // let's us manage whether a higher or lower tiered item wins the stacking battle
    public StackEnding stackEnding;
    public List<Condition> displayConditions;
    /// <summary>
    /// Each content entry applies one action, with value and target read according to that action.
    /// </summary>
    public ItemContent [] itemContents;

    [System.Serializable]
    public class ItemContent
    {
        public Action        action;
        public int           value;
        public string        target = string.Empty;
        /// <summary>
        /// Enum values are stored as integers in serialized data, so append new actions only at the
        /// end.
        /// </summary>
        public enum Action
        {
            NONE, 
            GIVE_AMMO, 
            UNLOCK_WEAPON, 
            UNLOCK_POWER, 
            UPGRADE_WEAPON, 
            UPGRADE_POWER, 
            UNLOCK_COSTUME, 
            GIVE_COSTUME_SCRAPS,
            FB_LIKE,
            GIVE_GOLD,
            GIVE_GEMS,
            REMOVE_ADS,
            UNLOCK_HARD_MODE,
            GIVE_COSTUME_SCRAPS_PACK
        }
    }

    public enum StackEnding
    {
        REMOVE, 
        KEEP_FOREVER
    }
}
