/*
 * Loads the shop catalogue and keeps per-category lists of what the player can buy now. Create
 * reads the catalogue JSON from a file in the persistent data path, else from the shopitems
 * resource, else starts empty, and indexes items by id and by store id. CategorizeItems runs when
 * persistent data is loaded. It filters items against saved purchases and weapon and power levels
 * into categorizedItems, and it groups stackable items into stack lists sorted by stack order.
 * Purchase and weapon-unlock events then edit these lists in place: a bought stack level is
 * swapped for the next one, and unlocking a weapon adds its ammo.
 */
using System.Collections.Generic;
using System;
using System.IO;

using UnityEngine;

public class ShopItems
{
    /// <summary>
    /// This is the serialized catalogue; the NonSerialized dictionaries below are rebuilt from it
    /// at runtime and are left out of the JSON.
    /// </summary>
    public List<ShopItemDefinition> items = new List<ShopItemDefinition>();
    
    /// <summary>
    /// Holds every item that passed the category and purchase checks, before the ammo and
    /// stack-level filters; OnWeaponUnlockedWithId takes newly available ammo from here.
    /// </summary>
    [NonSerialized]
    private Dictionary<ShopCategory, List<ShopItemDefinition>> allItemsCategorized = new Dictionary<ShopCategory, List<ShopItemDefinition>>(6);

    /// <summary>
    /// Holds the items offered now in each category. It stays null until CategorizeItems runs, and
    /// its being set is what stops a second run.
    /// </summary>
    [NonSerialized]
    public Dictionary<ShopCategory, List<ShopItemDefinition>> categorizedItems;

    // maps storeIDs to items
    [NonSerialized]
    public Dictionary<string, ShopItemDefinition> storeIdToItem = new Dictionary<string, ShopItemDefinition>();
    // maps item ids to items
    [NonSerialized]
    public Dictionary<string, ShopItemDefinition> idToItem = new Dictionary<string, ShopItemDefinition>();
    
    // only used during categorization
    [NonSerialized]
    public Dictionary<int, List<ShopItemDefinition>> stackIDToItems;

    /// <summary>
    /// Orders a category list by ascending sort_prio.
    /// </summary>
    private static Comparison<ShopItemDefinition> comparerFunction = delegate(ShopItemDefinition left, ShopItemDefinition right) { return left.sort_prio.CompareTo(right.sort_prio); };
    /// <summary>
    /// Orders each stack by ascending stackingOrder; OnItemPurchased relies on this to find the
    /// next level at the following index.
    /// </summary>
    private static Comparison<ShopItemDefinition> weaponComparerFunction = delegate(ShopItemDefinition left, ShopItemDefinition right) { return left.stackingOrder.CompareTo(right.stackingOrder); };

    /// <summary>
    /// Subscribes only when the event manager already exists; otherwise this instance never reacts
    /// to data loading, purchases or unlocks.
    /// </summary>
    private ShopItems() {
        if (GlobalEventManager.Events != null) {
            GlobalEventManager.Events.persistentDataLoaded += OnPersistentDataLoaded;
            GlobalEventManager.Events.itemPurchased += OnItemPurchased;
            GlobalEventManager.Events.weaponUnlockedWithId += OnWeaponUnlockedWithId;
        }
    }
    
    public static ShopItems Create()
    {
        ShopItems result = null;

        // Check if file exist in persistent data path
        string jsonToLoad = string.Empty;
        // A saved file in the persistent data path takes priority over the bundled shopitems
        // resource.
        string path = Application.persistentDataPath + "/shi.txt";

        if (File.Exists(path))
        {
            using (var stream = File.Open(path, FileMode.Open))
            {
                using (var streamReader = new StreamReader(stream))
                {
                    jsonToLoad = streamReader.ReadToEnd();
                }
            }

            result = JsonUtility.FromJson<ShopItems>(jsonToLoad);
        }
        else
        {
            TextAsset asset = Resources.Load("shopitems") as TextAsset;
            if (asset != null)
            {
                result = JsonUtility.FromJson<ShopItems>(asset.text);
            }
            else
            {
                // With neither source available, the catalogue starts with no items.
                result = new ShopItems();
            }
        }
        
        // If an id or store id appears more than once, the later item overwrites the earlier one
        // in the lookup tables.
        for (int i = 0, count = result.items.Count; i < count; i++)
        {
            ShopItemDefinition item = result.items[i];
            // for item's with real money purchase add item to storeID dictionary
            if (item.storeID.Length > 0)
            {
                // Only items with a non-empty storeID can be found by store id.
                result.storeIdToItem[item.storeID] = item;
            }
            result.idToItem[item.id] = item;
        }

        return result;
    }

    // categorize shop items
    public void CategorizeItems() {
        // A repeat call is ignored, so the lists are built only once per instance.
        if (categorizedItems != null) {
            Debug.LogWarning("Shop Item Definitions already categorized!");
            return;
        }

        categorizedItems = new Dictionary<ShopCategory, List<ShopItemDefinition>>(6);
        stackIDToItems = new Dictionary<int, List<ShopItemDefinition>>();

        List<ShopItemDefinition> category;
        List<ShopItemDefinition> stacks;

        {
            // categorize all items
            int count = items.Count;
            for (int i = 0; i < count; i++)
            {
                ShopItemDefinition item = items[i];
                // Turns each <> marker into a line break; this edits the item itself, so running
                // it a second time is prevented by the guard above.
                item.description = item.description.Replace("<>", "\n");
                ShopCategory shopCategory = item.category;

                if (shopCategory == ShopCategory.Unknown)
                {
                    Debug.LogWarningFormat("Item id: {0} has invalid category: {1}!", item.id, item.category);
                    // Only this item is skipped; the items after it are still categorized.
                    continue;
                }

                // skip non-consumables already purchased
                if (item.nonConsumable)
                {
                    bool allBought = false;
                    // allBought is set as soon as any one content target has a purchase count
                    // above zero, and the whole item is then dropped.
                    for (int contentIndex = 0; contentIndex < item.itemContents.Length; contentIndex++)
                    {
                        int boughtCount = -1;
                        if (PersistantData.Data.shop.TryGetValue(item.itemContents[contentIndex].target, out boughtCount) && boughtCount > 0)
                        {
                            // found a content that was already bought -> remove all
                            allBought = true;
                            break;
                        }
                    }

                    if (allBought)
                    {
                        // all contents bought
                        continue;
                    }
                }

                // map all items to its category
                if (!allItemsCategorized.TryGetValue(shopCategory, out category)) {
                    category = new List<ShopItemDefinition>();
                    allItemsCategorized[shopCategory] = category;
                }
                // Items are added here before the ammo filter, so ammo for locked weapons stays
                // available for a later unlock.
                category.Add(item);

                // The category list is created even if the item is filtered out below, so a
                // category can exist with an empty list.
                if (!categorizedItems.TryGetValue(shopCategory, out category)) {
                    category = new List<ShopItemDefinition>();
                    categorizedItems[shopCategory] = category;
                }

                // filter out ammo referencing non-unlocked weapons
                if (item.category == ShopCategory.Ammo)
                {
                    bool filtered = false;
                    // An ammo item is hidden if any of its GIVE_AMMO contents targets a weapon
                    // saved as locked; weapons missing from the saved data do not hide it.
                    for (int contentIndex = 0; contentIndex < item.itemContents.Length; contentIndex++)
                    {
                        if (item.itemContents[contentIndex].action == ShopItemDefinition.ItemContent.Action.GIVE_AMMO)
                        {
                            PersistantData.WeaponData weapon;
                            if (PersistantData.Data.weapons.TryGetValue(item.itemContents[contentIndex].target, out weapon))
                            {
                                if (!weapon.unlocked)
                                {
                                    // weapon reference not unlocked, so filter out
                                    filtered = true;
                                    break;
                                }
                            }
                        }
                    }

                    if (filtered)
                    {
                        continue;
                    }
                }
                
                // if the item is stackable, treat stackings specially by only adding the ones with the right stackingOrder
                if (item.stackingID != ShopItemDefinition.NON_STACKABLE)
                {
                    // add item to stack dict (for categorizing / next stacking level)
                    if (!stackIDToItems.TryGetValue(item.stackingID, out stacks)) {
                        stacks = new List<ShopItemDefinition>(10);
                        stackIDToItems[item.stackingID] = stacks;
                    }
                    // Every stackable item goes into its stack list whether or not it is offered
                    // now, so a later purchase can step to the next level.
                    stacks.Add(item);

                    switch (shopCategory)
                    {
                        // Items with several contents are always offered. A single-content item is
                        // offered only at the level after the weapon's current one, or at the
                        // current level when it is KEEP_FOREVER. Example: at weapon level 2,
                        // stackingOrder 3 is shown, and stackingOrder 2 is shown too if it is
                        // KEEP_FOREVER; a weapon missing from the saved data shows neither.
                        case ShopCategory.Weapons:
                            // allow multi weapon upgrades
                            if (item.itemContents.Length > 1)
                            {
                                category.Add(item);
                            }
                            else
                            {
                                PersistantData.WeaponData weapon;
                                if (PersistantData.Data.weapons.TryGetValue(item.itemContents[0].target, out weapon))
                                {
                                    if (item.stackingOrder == weapon.level + 1 || (item.stackingOrder == weapon.level && item.stackEnding == ShopItemDefinition.StackEnding.KEEP_FOREVER))
                                    {
                                        category.Add(item);
                                    }
                                }
                            }
                            break;

                        // A gold item is offered only until its own id has a purchase count above
                        // zero.
                        case ShopCategory.Gold:
                            {
                                // special handling for gold item "MORE_GOLD"
                                int boughtCount = -1;
                                bool valid = true;
                                if (PersistantData.Data.shop.TryGetValue(item.id, out boughtCount) && boughtCount > 0)
                                {
                                    valid = false;
                                }

                                if (valid)
                                {
                                    category.Add(item);
                                }
                            }
                            break;

                        // Powers follow the same level rule as weapons, using the power's saved
                        // level.
                        case ShopCategory.Powers:
                            if (item.itemContents.Length > 1)
                            {
                                // power refill upgrade
                                category.Add(item);
                            }
                            else
                            {
                                PersistantData.PowerData power;
                                power = PersistantData.Data.powers[item.itemContents[0].target];
                                if (item.stackingOrder == power.level + 1 || (item.stackingOrder == power.level && item.stackEnding == ShopItemDefinition.StackEnding.KEEP_FOREVER))
                                {
                                    category.Add(item);
                                }
                            }
                            break;

                        // default case: unknown category, add item as dictated by stackEnding
                        default:
                            // Any other stackable category offers every level at once.
                            category.Add(item);
                            break;
                    }
                    
                }
                else
                {
                    // add all unstackable items to its category
                    category.Add(item);
                }
            }
        }

        // sort all categorized items
        foreach (KeyValuePair<ShopCategory, List<ShopItemDefinition>> pair in categorizedItems) {
            // Sorting happens once here; later additions re-sort only the ammo list.
            pair.Value.Sort(comparerFunction);
        }
     
        // sort all weapon stackings with weapon stacking comparer
        foreach (KeyValuePair<int, List<ShopItemDefinition>> pair in stackIDToItems) {
            // Sorting each stack puts its levels in order, so the next level is always the
            // following entry.
            pair.Value.Sort(weaponComparerFunction);
        }
    }

    /// <summary>
    /// Writes the catalogue, without the NonSerialized lookups, to a path relative to the working
    /// directory.
    /// </summary>
    public void SaveJSON()
    {
        string jsonEncode = JsonUtility.ToJson(this);
        using (var stream = new FileStream("Assets/Resources/shopitems.json", FileMode.Create))
        {
            using (var streamWriter = new StreamWriter(stream))
            {
                streamWriter.Write(jsonEncode);
            }
        }
    }

    /// <summary>
    /// An item passes only if every display condition holds. MAX fails when the count is above
    /// value, MIN when it is below, and EXACTLY when it differs; for example, MAX 2 with 3
    /// purchases returns false. WEAPON needs the weapon unlocked, and other requirement types are
    /// not checked.
    /// </summary>
    public bool CheckConditionsForItem(ShopItemDefinition itemDefinition) {
        int count = itemDefinition.displayConditions.Count;
        for (int idx = 0; idx < count; ++idx) {
            Condition condition = itemDefinition.displayConditions[idx];
            if (condition.required == Condition.RequireType.SHOP_ITEM) {
                // check condition based on limit type and value
                int itemCount = PersistantData.Data.shop[condition.requirementID];
                if (condition.limitType == Condition.LimitType.MAX && itemCount > condition.value) {
                    return false;
                }
                if (condition.limitType == Condition.LimitType.MIN && itemCount < condition.value) {
                    return false;
                }
                if (condition.limitType == Condition.LimitType.EXACTLY && itemCount != condition.value) {
                    return false;
                }
            } else if (condition.required == Condition.RequireType.WEAPON_LEVEL) {
                // check condition based on limit type and value
                PersistantData.WeaponData weaponData = PersistantData.Data.weapons[condition.requirementID];
                if (condition.limitType == Condition.LimitType.MAX && weaponData.level > condition.value) {
                    return false;
                }
                if (condition.limitType == Condition.LimitType.MIN && weaponData.level < condition.value) {
                    return false;
                }
                if (condition.limitType == Condition.LimitType.EXACTLY && weaponData.level != condition.value) {
                    return false;
                }
            } else if (condition.required == Condition.RequireType.WEAPON) {
                // check condition based on limit type and value
                PersistantData.WeaponData weaponData = PersistantData.Data.weapons[condition.requirementID];
                if (!weaponData.unlocked) {
                    return false;
                }
            }
        }
    	return true;
    }

    /// <summary>
    /// Categorizing waits for this event so that saved purchases and levels exist to filter
    /// against.
    /// </summary>
    private void OnPersistentDataLoaded() {
        CategorizeItems();
    }

    /// <summary>
    /// Updates the offered lists in step with a purchase, without categorizing again.
    /// </summary>
    private void OnItemPurchased(ShopItemDefinition itemDefinition) {
        // remove non-consumables from active list
        if (itemDefinition.nonConsumable) {
            categorizedItems[itemDefinition.category].Remove(itemDefinition);
        }

        if (itemDefinition.stackingID == ShopItemDefinition.NON_STACKABLE) {
            return;
        }

        List<ShopItemDefinition> stackList = stackIDToItems[itemDefinition.stackingID];
        ShopItemDefinition nextLevelItem = null;
        // The next entry in the sorted stack is the next level; for example, buying the second of
        // three levels brings up the third.
        int idx = stackList.IndexOf(itemDefinition);
        ++idx;
        if (idx < stackList.Count) {
            nextLevelItem = stackList[idx];
        }

        List<ShopItemDefinition> activeList = categorizedItems[itemDefinition.category];
        if (nextLevelItem != null) {
            idx = activeList.IndexOf(itemDefinition);
            // The next level takes the bought item's slot, so the list keeps its order without
            // sorting again.
            activeList[idx] = nextLevelItem;
        }
        else if (itemDefinition.stackEnding == ShopItemDefinition.StackEnding.REMOVE) {
            // With no next level, REMOVE drops the item, and any other ending leaves the last
            // level on offer.
            activeList.Remove(itemDefinition);
        }
    }

    /// <summary>
    /// Puts each ammo item that gives ammo to the unlocked weapon into the offered Ammo list, and
    /// creates that list if there is none.
    /// </summary>
    private void OnWeaponUnlockedWithId(string weaponID) {
        List<ShopItemDefinition> ammoList = null;
        if (!categorizedItems.TryGetValue(ShopCategory.Ammo, out ammoList)) {
            ammoList = new List<ShopItemDefinition>();
            categorizedItems[ShopCategory.Ammo] = ammoList;
        }

        int old_count = ammoList.Count;
        // Expects CategorizeItems to have recorded at least one Ammo item; otherwise the
        // Dictionary indexer throws KeyNotFoundException.
        List<ShopItemDefinition> allAmmoList = allItemsCategorized[ShopCategory.Ammo];

        int count = allAmmoList.Count;
        for (int i = 0; i < count; i++)
        {
            ShopItemDefinition item = allAmmoList[i];
            for (int itemContentIndex = 0; itemContentIndex < item.itemContents.Length; itemContentIndex++)
            {
                // The Contains check stops an item from being added twice, whether it has several
                // matching contents or is already offered.
                if (item.itemContents[itemContentIndex].action == ShopItemDefinition.ItemContent.Action.GIVE_AMMO &&
                    item.itemContents[itemContentIndex].target == weaponID && !ammoList.Contains(item))
                {
                    ammoList.Add(item);
                }
            }
        }

        // Sorts again by sort_prio only when something was added.
        if (old_count != ammoList.Count) {
            ammoList.Sort(comparerFunction); 
        }

    }

}
