/*
 * Handles in-game shop purchases and their effects on saved player data. Purchases arrive as
 * direct calls or as requestBuy events routed through OnBuyRequest into TryPurchaseShopItem. Gold
 * and gem items are checked against the balance, applied by PurchaseItem, then paid for and saved.
 * Real-money items go to InAppPurchaser and finish later in the in-app success or failure
 * handlers, which also run PurchaseItem, as does the store-restore path. Static helpers compute
 * card states and descriptions for the shop UI and handle revives and gem promotions, while the
 * live instance is kept in Shop and subscribes to its events in Start.
 */
using System;
using UnityEngine;
using EnumExtensions;

/// <summary>
/// Shop controller. Handles purchasing of <see cref="ShopItemDefinition"/> items and upgrades.
///
/// If you are integrating store payments from other sources then you should have them call into here for proper
/// integration with the current system.
///
/// Can also respond to global events: <see cref="GlobalEventManager.Events.requestBuy"/>
/// broadcasts <see cref="GlobalEventManager.Events.itemPurchased"/> upon successful purchase.
/// </summary>
public class ShopController : MonoBehaviour, SolmeLin.ISubscribable {

    /// <see cref="Debug"/> TAG
    public const string TAG = "<color=green><b>ShopController:</b></color> ";

    #region Singleton
    /// <summary>
    /// Singleton instance of the shop controller.
    /// </summary>
    public static ShopController Shop = null;
    #endregion

    /// <summary>
    /// Pack covering every costume. It stays null until Start sizes it to the costume definition
    /// count, so the "all" scrap-pack content in PurchaseItem needs Start to have run first.
    /// </summary>
    private CostumeScrapPack costumePackAll = null;
    /// <summary>
    /// Dialog texts for the in-app flow: the blocking message shown while the store is contacted,
    /// then the failure or success confirmations shown by the in-app callbacks.
    /// </summary>
    private string contactingStoreMessage = "Contacting Store";
    private string inAppPurchaseFailMessage = "Purchase Failed";
    private string purchaseSucessfulMessage = "Purchase Successful";
    private string purchaseFailMessage = "Purchase Failed";

    /// <summary>
    /// Fixed-size packs for the "3" and "4" scrap-pack targets. Each keeps one reward array that
    /// PurchaseItem refills on every purchase, so earlier contents are overwritten.
    /// </summary>
    private CostumeScrapPack costumePack3 = new CostumeScrapPack(3);
    private CostumeScrapPack costumePack4 = new CostumeScrapPack(4);

    /// <summary>
    /// Resolves the state of a shop item.
    /// </summary>
    /// <param name="item">Item to test for state.</param>
    /// <returns>State of the item.</returns>
    public static ShopCard.State ResolveState(ShopItemDefinition item) {
        // Starts Active and only downgrades to Inactive when the matching balance is below the
        // cost. Real-money items return Active without any balance check.
        var state = ShopCard.State.Active;
        int playerCurrency = 0;

        if (item.currencyType == CurrencyType.Real) {
            return state;
        }

        if (item.currencyType == CurrencyType.Soft) {
            playerCurrency = PersistantData.Data.gold;
        }
        else if (item.currencyType == CurrencyType.Hard) {
            playerCurrency = PersistantData.Data.gems;
        }

        // Any currency type other than Real, Soft or Hard leaves the balance at 0, so such an item
        // is Inactive whenever its cost is above 0. Example: gold 90 and a Soft cost of 100 gives
        // Inactive, and gold 100 gives Active.
        if (playerCurrency < item.cost) {
            state = ShopCard.State.Inactive;
        }

        return state;
    }

    public static CostumeCard.State ResolveCostumeCardState(PersistantData.CostumeData _data)
    {
        // A next level exists only while level is below the last index. Example: with 3 levels,
        // level 1 checks levels[2].scrapsRequiredToUnlock and level 2 is Maxed. A level of -1
        // checks levels[0].
        if (_data.level < _data.costumeDefinition.levels.Count - 1)
        {
            if (_data.scraps >= _data.costumeDefinition.levels[_data.level + 1].scrapsRequiredToUnlock)
            {
                return CostumeCard.State.Active;
            }
            else
            {
                return CostumeCard.State.Inactive;
            }
        }
        else
        {
            return CostumeCard.State.Maxed;
        }
    }

    public static string ResolveStats(ShopItemDefinition item, out ShopCard.State stateChange) {
        string description = string.Empty;
        stateChange = ShopCard.State.Active;

        // Reads the first content before choosing a case, so every item needs at least one
        // content. An empty array throws even for categories that never use it.
        var itemContentFirst = item.itemContents[0];

        switch (item.category) {
            case ShopCategory.None:
                break;

            case ShopCategory.Ammo:
                if (itemContentFirst.action == ShopItemDefinition.ItemContent.Action.GIVE_AMMO) {
                    // Get persistent data on weapon.
                    PersistantData.WeaponData persistentWeapon = PersistantData.Data.weapons[itemContentFirst.target];
                    var weaponDef = Definitions.weapon(itemContentFirst.target);
                    // The cap comes from the weapon definition at the player's current level, so a
                    // weapon upgrade can raise it and make a maxed ammo card active again.
                    int maxAmmo = weaponDef.levels[persistentWeapon.level].max_ammo;
                    int currentAmmo = persistentWeapon.ammo;
                    // Example: ammo 40 with a cap of 40 gives Inactive and MAXED OUT, while ammo
                    // 25 gives "You Own: 25 / 40".
                    if (maxAmmo <= currentAmmo) {
                        stateChange = ShopCard.State.Inactive;
                        description = "MAXED OUT!";
                    }
                    else {
                        description = string.Format("You Own: {0} / {1}", currentAmmo, maxAmmo);
                    }
                }
                break;

            case ShopCategory.Weapons:
                // Counts as maxed when the owned level already equals the level this item's first
                // content would set, so the item greys out once that level is reached.
                if (PersistantData.Data.weapons[item.itemContents[0].target].level == item.itemContents[0].value) {
                    stateChange = ShopCard.State.Inactive;
                    description = "MAXED OUT!";
                }
                break;

            case ShopCategory.Powers:
                if (PersistantData.Data.powers[item.itemContents[0].target].level == item.itemContents[0].value) {
                    stateChange = ShopCard.State.Inactive;
                    description = "MAXED OUT!";
                }
                break;

            case ShopCategory.Costumes:
                break;
            
            case ShopCategory.Gold:
                break;

            default:
                // Categories without a case here throw, so a new ShopCategory value needs its own
                // case.
                throw new ArgumentOutOfRangeException();
        }

        return description;
    }

    /// <summary>
    /// Tries to purchase shop item.
    /// </summary>
    /// <returns>True if could purchase. Otherwise false.</returns>
    /// <param name="item">Item to purchase.</param>
    public bool TryPurchaseShopItem(ShopItemDefinition item) {

        // Only the Soft and Hard cases fall through to the balance check below. Every other
        // currency type starts a store purchase or returns straight away.
        int playerCurrency = 0;

        // Check if we have enough currency.
        switch (item.currencyType) {
            case CurrencyType.Soft:
                playerCurrency = PersistantData.Data.gold;
                break;
            case CurrencyType.Hard:
                playerCurrency = PersistantData.Data.gems;
                break;
            case CurrencyType.Real:
                // For real money, true only means the store request was sent. The two handlers are
                // attached first so the result is caught, and each handler detaches both, so one
                // callback ends the request.
                if (Application.internetReachability != NetworkReachability.NotReachable)
                {
                    GlobalEventManager.Events.InAppPurchaseFailed += OnInAppPurchaseFailed;
                    GlobalEventManager.Events.InAppPurchaseSuceeded += OnInAppPurchaseSuceeded;
                    GlobalEventManager.Events.requestDialog.Invoke(contactingStoreMessage, DialogView.Type.Block);
                    InAppPurchaser.BuyProductID(item.storeID);
                    return true;
                }
                else
                {
                    GlobalEventManager.Events.requestNotification.Invoke("Check Internet connection and try again!");
                    return false;
                }
            default:
                // Currency types other than Soft, Hard and Real take the same store path as Real,
                // but without the connectivity check.
                GlobalEventManager.Events.InAppPurchaseFailed += OnInAppPurchaseFailed;
                GlobalEventManager.Events.InAppPurchaseSuceeded += OnInAppPurchaseSuceeded;
                GlobalEventManager.Events.requestDialog.Invoke(contactingStoreMessage, DialogView.Type.Block);
                InAppPurchaser.BuyProductID(item.storeID);
                return true;
        }

        // Items are applied before currency is deducted, so a FAIL result from PurchaseItem, such
        // as ammo already full, costs nothing.
        if (playerCurrency >= item.cost) {
            PurchaseResult result = PurchaseItem(item);
            if (result.Has(PurchaseResult.SUCCESS)) 
            {
                // Deduct softcurrency or hardcurrency.
                if (item.currencyType == CurrencyType.Soft) {
                    PersistantData.Data.gold = PersistantData.Data.gold - item.cost;
                }
                else if (item.currencyType == CurrencyType.Hard) {
                    PersistantData.Data.gems = PersistantData.Data.gems - item.cost;
                }
                
                // Save data.
                PersistantData.Data.Save();

                // Broadcast success.
                GlobalEventManager.Events.itemPurchased.Invoke(item);

                // The generic success notice is skipped when a content already showed its own
                // message, and for every ammo purchase.
                if (!(result.Has(PurchaseResult.HAS_MESSAGE) || item.category == ShopCategory.Ammo)) {
                    GlobalEventManager.Events.requestNotification.Invoke(purchaseSucessfulMessage);
                }

                return true;
            }
            // Reached when PurchaseItem did not report SUCCESS. Nothing was deducted or saved.
            Audio.play("Cancel");
        }
        else
        {
            // if it's gems, maybe they should buy more gems.
            if (item.currencyType == CurrencyType.Hard) {
                // Being short on gems opens gem promotions. Being short on gold only plays the
                // cancel sound.
                OfferGemItems();
            }
            Audio.play("Cancel");
        }

        return false;
    }

    /// <summary>
    /// Restores an owned store purchase from its store ID, and IDs missing from storeIdToItem are
    /// ignored. Each costume ID unlocks its costume at level 0 and removes ads only while that
    /// costume's level is below 0, so restoring an unlocked costume changes nothing. Nothing here
    /// saves data or deducts currency.
    /// </summary>
    public void AutoRestoreItem(string storeItemID)
    {
        ShopItemDefinition shopItemDefinition = null;
        if(Definitions.shop.storeIdToItem.TryGetValue(storeItemID, out shopItemDefinition))
        {
            if (storeItemID == "velvenia.costume1") {
                if (PersistantData.Data.costumes["Nurse"].level < 0)
                {
                    PersistantData.Data.costumes["Nurse"].level = 0;

                    RemoveAds();
                }
            }
            else if (storeItemID == "velvenia.costume3")
            {
                if (PersistantData.Data.costumes["Mistress"].level < 0)
                {
                    PersistantData.Data.costumes["Mistress"].level = 0;

                    RemoveAds();
                }
            }
            else if (storeItemID == "velvenia.costume2")
            {
                if (PersistantData.Data.costumes["DJane"].level < 0)
                {
                    PersistantData.Data.costumes["DJane"].level = 0;
                    RemoveAds();
                }
            }
            else if (storeItemID == "velvenia.costume16")
            {
                if (PersistantData.Data.costumes["IronMaiden"].level < 0)
                {
                    PersistantData.Data.costumes["IronMaiden"].level = 0;
                    RemoveAds();
                }
            }
            else if (storeItemID == "velvenia.healthinsurance") {
                // This ID applies the full item contents, but only while the Nurse costume's level
                // is below 0, so it is skipped once that costume is unlocked.
                if (PersistantData.Data.costumes["Nurse"].level < 0)
                {
                    PurchaseItem(shopItemDefinition);
                    RemoveAds();
                }
            }
            else if (storeItemID == "velvenia.removeads")
            {
                // The remove-ads restore reapplies its contents on every call and is the only
                // branch that broadcasts itemPurchased.
                PurchaseItem(shopItemDefinition);
                GlobalEventManager.Events.itemPurchased.Invoke(shopItemDefinition);
            }
        }
    }


    /// <summary>
    /// Applies each content of the item in array order to the saved data, then plays the item's
    /// sound (or Coin) and adds SUCCESS to the result. It neither checks nor deducts currency and
    /// does not save, so callers do both. A GIVE_AMMO content on a full weapon returns FAIL at
    /// once, leaving earlier contents applied and skipping the sound.
    /// </summary>
    private PurchaseResult PurchaseItem(ShopItemDefinition item) {
        var itemPurchaseResult = PurchaseResult.NONE;
        int itemContentLen = item.itemContents.Length;

        for (int i = 0; i < itemContentLen; ++i) {

            PersistantData.WeaponData weapon;
            WeaponDefinition weaponDef;
            PersistantData.PowerData power;
            PersistantData.CostumeData costume;

            ShopItemDefinition.ItemContent c = item.itemContents[i];

            switch (c.action) {
                case ShopItemDefinition.ItemContent.Action.GIVE_AMMO:
                    weapon = PersistantData.Data.weapons[c.target];
                    weaponDef = Definitions.weapon(weapon.id);
                    // Only checks that ammo is below the cap before adding the whole value. With a
                    // cap of 10, ammo 8 and value 5, ammo becomes 13.
                    if (weaponDef.levels[weapon.level].max_ammo > weapon.ammo) {
                        weapon.ammo = weapon.ammo + c.value;
                    }
                    else {
                        return PurchaseResult.FAIL;
                    }
                    break;

                case ShopItemDefinition.ItemContent.Action.UNLOCK_WEAPON:
                    weapon = PersistantData.Data.weapons[c.target];
                    bool wasUnlocked = weapon.unlocked;
                    weapon.unlocked = true;
                    // An owned weapon keeps its upgrades.
                    weapon.level = Mathf.Max(weapon.level, 0);
                    
                    // The ammo refill and unlock events happen only on the first unlock. A
                    // negative level was raised to 0 just above, so a first unlock refills from
                    // levels[0].
                    if (!wasUnlocked) {
                        weaponDef = Definitions.weapon(weapon.id);
                        weapon.ammo = weaponDef.levels[weapon.level].max_ammo;
                        EventManager.PostEvent(EventManager.EType.WEAPON_UNLOCKED, c.target);
                        GlobalEventManager.Events.weaponUnlockedWithId.Invoke(c.target);
                    }
                    
                    // Auto apply weapon to loadout if room for it.
                    PersistantData.Data.TryAutoEquipWeapon(weapon.id);
                    break;

                case ShopItemDefinition.ItemContent.Action.UNLOCK_POWER:
                    power = PersistantData.Data.powers[c.target];
                    power.unlocked = true;
                    // A negative level becomes 0 on unlock. Unlike weapons, POWER_UNLOCKED is
                    // posted even when the power was already unlocked.
                    power.level = Mathf.Max(power.level, 0);
                    EventManager.PostEvent(EventManager.EType.POWER_UNLOCKED, c.target);
                    PersistantData.Data.TryAutoEquipPower(power.id);
                    break;

                case ShopItemDefinition.ItemContent.Action.UPGRADE_WEAPON:
                    weapon = PersistantData.Data.weapons[c.target];
                    weaponDef = Definitions.weapon(weapon.id);
                    // Sets the level to the content's value rather than adding to it, so the item
                    // itself decides the target level.
                    weapon.level = c.value;
                    wasUnlocked = weapon.unlocked;
                    weapon.unlocked = true;
                    if (!wasUnlocked) {
                        GlobalEventManager.Events.weaponUnlockedWithId.Invoke(c.target);
                    }
                    // Maxed means the new level is the last definition index. Example: with 5
                    // levels, value 4 posts WEAPON_MAXED and value 2 posts WEAPON_UPGRADED.
                    if (weaponDef.levels.Length == (weapon.level + 1)) {
                        EventManager.PostEvent(EventManager.EType.WEAPON_MAXED, c.target);
                    }
                    else {
                        EventManager.PostEvent(EventManager.EType.WEAPON_UPGRADED, c.target);
                    }
                    break;

                case ShopItemDefinition.ItemContent.Action.UPGRADE_POWER:
                    power = PersistantData.Data.powers[c.target];
                    power.unlocked = true;
                    // Unlike weapon upgrades, a power upgrade adds exactly one level per content
                    // and ignores the content value.
                    power.level++;
                    break;

                case ShopItemDefinition.ItemContent.Action.UNLOCK_COSTUME:
                    // Here target is the shop flag key and value is an index into the costume
                    // definitions, whose id selects the saved costume. A costume with a level of 0
                    // or more keeps it.
                    PersistantData.Data.shop[c.target] = 1;
                    costume = PersistantData.Data.costumes[Definitions.costumes.costumes[c.value].id];
                    costume.level = Mathf.Max(costume.level, 0);
                    break;

                case ShopItemDefinition.ItemContent.Action.GIVE_COSTUME_SCRAPS:
                    costume = PersistantData.Data.costumes[c.target];
                    costume.scraps += c.value;
                    break;

                case ShopItemDefinition.ItemContent.Action.GIVE_GOLD:
                    // Gold and gem contents add to the balance. For a Soft or Hard purchase,
                    // TryPurchaseShopItem subtracts the cost after this returns.
                    PersistantData.Data.gold += c.value;
                    break;

                case ShopItemDefinition.ItemContent.Action.GIVE_GEMS:
                    PersistantData.Data.gems += c.value;
                    break;

                case  ShopItemDefinition.ItemContent.Action.REMOVE_ADS:
                    PersistantData.Data.shop[c.target] = 1;
                    RemoveAds();
                    break;

                case ShopItemDefinition.ItemContent.Action.FB_LIKE:
                    var message = Locales.get("YOU_WON_GOLD");
                    // The message shows the negated cost, so an item with a cost of -50 inserts 50
                    // for "#X". The item's own id is then flagged in the shop data.
                    message = message.Replace("#X", (-item.cost).ToString());
                    FacebookController.LikePage();
                    GlobalEventManager.Events.requestDialog.Invoke(message, DialogView.Type.Confirm);
                    // HAS_MESSAGE stops the caller's generic success notice from appearing over
                    // this dialog.
                    itemPurchaseResult = itemPurchaseResult.Add(PurchaseResult.HAS_MESSAGE);
                    PersistantData.Data.shop[item.id] = 1;
                    break;

                case ShopItemDefinition.ItemContent.Action.UNLOCK_HARD_MODE:
                    PersistantData.Data.hardModeUnlocked = true;
                    GlobalEventManager.Events.commandGameMode.Invoke(GameMode.HARD, GameModeCommand.Unlock);
                    break;

                case ShopItemDefinition.ItemContent.Action.GIVE_COSTUME_SCRAPS_PACK:
                    int costumeLevelLen = Definitions.costumes.costumes.Count;
                    LevelReward[] rewards = null;
                    IRewardable rewardGiver = null;

                    // for all costumes
                    if(c.target == "all")
                    {
                        // The "all" pack holds one reward per costume, filled in definition order
                        // so entry j names costume j, each with the content value as its amount.
                        rewards = costumePackAll.GetReward();
                        rewardGiver = costumePackAll;
                        
                        for(int j = 0; j < rewards.Length; ++j)
                        {
                            CostumeDefinition costumeDef = Definitions.costumes.costumes[j];
                            rewards[j].rewardItemId = costumeDef.id;
                            rewards[j].amount = c.value;
                        }
                    }
                    else
                    {
                        // The "3" and "4" packs pick a random costume for each slot. The upper
                        // bound is exclusive, so every index is valid, and the same costume can
                        // appear more than once.
                        if (c.target == "3")
                        {
                            rewards = costumePack3.GetReward();
                            rewardGiver = costumePack3;
                        }
                        else if (c.target == "4")
                        {
                            rewards = costumePack4.GetReward();
                            rewardGiver = costumePack4;
                        }

                        for (int j = 0; j < rewards.Length; ++j)
                        {
                            int costumeId = UnityEngine.Random.Range(0, costumeLevelLen);
                            CostumeDefinition costumeDef = Definitions.costumes.costumes[costumeId];
                            rewards[j].rewardItemId = costumeDef.id;
                            rewards[j].amount = c.value;
                        }
                    }

                    // The scraps are not added to costume data here. The pack object is handed to
                    // a reward offer to claim, and HAS_MESSAGE marks that a screen was shown.
                    itemPurchaseResult = itemPurchaseResult.Add(PurchaseResult.HAS_MESSAGE);
                    GlobalEventManager.Events.requestRewardOffer.Invoke(rewardGiver, RewardOfferType.Claim);

                    break;

                default:
                    break;
            }
        }

        if (!string.IsNullOrEmpty(item.sound)) {
            Audio.play(item.sound);
        }
        else {
            Audio.play("Coin");
        }

        // SUCCESS is added only after every content has run, so an early return never carries it.
        itemPurchaseResult = itemPurchaseResult.Add(PurchaseResult.SUCCESS);

        return itemPurchaseResult;
    }

    /// <summary>
    /// Tries to purchase weapon upgrade.
    /// </summary>
    /// <returns>True if weapon got purchased, otherwise false.</returns>
    /// <param name="weapon">Weapon to try upgrade.</param>
    public bool TryPurchaseWeapon(WeaponDefinition weapon) {

        return false;
    }

    /// <summary>
    /// Keeps the first instance as Shop. Any later copy destroys its whole game object and returns.
    /// </summary>
    private void Awake() {
        if (Shop == null) {
            Shop = this;
        }
        else if (Shop != this) {
            Destroy(gameObject);
            return;
        }
    }

    /// <summary>
    /// Subscribes to the buy and restore events. The all-costume pack is created here because its
    /// size comes from the loaded costume definitions.
    /// </summary>
    private void Start() {
        // Subscribe to game events.
        Subscribe();
        AchievementsManager.Init();

        // Create card packs for costumes
        if (costumePackAll == null)
        {
            costumePackAll = new CostumeScrapPack(Definitions.costumes.costumes.Count);
        }
    }

    /// <summary>
    /// Writes a fixed ads value into the saved data and tells GameDefinitions to remove ads. It
    /// does not save.
    /// </summary>
    private void RemoveAds()
    {
        PersistantData.Data.ads = 256;
        GameDefinitions.RemoveAds();
    }

    private void PurchaseWeapon(WeaponDefinition weapon) {

    }

    /// <summary>
    /// Handles requestBuy events. For real-money items, a logged success only means the store
    /// request was sent.
    /// </summary>
    private void OnBuyRequest(ShopItemDefinition item) {
        if (TryPurchaseShopItem(item)) {
            Debug.Log(TAG + item.id + " successfully purchased.");
        }
        else {
            Debug.Log(TAG + item.id + " purchase failed.");
        }
        
    }
    
    /// <summary>
    /// Detaches both in-app handlers so the next purchase starts with fresh subscriptions, then
    /// shows the failure confirmation.
    /// </summary>
    private void OnInAppPurchaseFailed() {
        GlobalEventManager.Events.InAppPurchaseFailed -= OnInAppPurchaseFailed;
        GlobalEventManager.Events.InAppPurchaseSuceeded -= OnInAppPurchaseSuceeded;
        GlobalEventManager.Events.requestDialog.Invoke(inAppPurchaseFailMessage, DialogView.Type.Confirm);
    }
    
    /// <summary>
    /// Finishes a real-money purchase: looks the item up by its shop id rather than its store id,
    /// applies it with PurchaseItem, and saves only on SUCCESS. No currency is deducted here, and
    /// the success dialog is skipped when a content already showed a message.
    /// </summary>
    private void OnInAppPurchaseSuceeded(string itemID) {
        GlobalEventManager.Events.InAppPurchaseFailed -= OnInAppPurchaseFailed;
        GlobalEventManager.Events.InAppPurchaseSuceeded -= OnInAppPurchaseSuceeded;
        var itemDef = Definitions.shop.idToItem[itemID];
        PurchaseResult result = PurchaseItem(itemDef);
        if(result.Has(PurchaseResult.SUCCESS))
        {
            // Save data.
            PersistantData.Data.Save();

            if (!result.Has(PurchaseResult.HAS_MESSAGE))
            {
                GlobalEventManager.Events.requestDialog.Invoke(purchaseSucessfulMessage, DialogView.Type.Confirm);
            }

            // Broadcast success.
            GlobalEventManager.Events.itemPurchased.Invoke(itemDef);
        }
        else
        {
            GlobalEventManager.Events.requestDialog.Invoke(purchaseFailMessage, DialogView.Type.Confirm);
        }
    }


    #region ISubscribable implementation

    /// <summary>
    /// Guards Subscribe and Unsubscribe so the handlers are added at most once. Both methods return
    /// whether the state changed.
    /// </summary>
    protected bool _isSubscribed = false;

    public bool Subscribe() {
        if (!_isSubscribed) {
            GlobalEventManager.Events.requestBuy += OnBuyRequest;
            GlobalEventManager.Events.InAppPurchaseTryAutoRestoreItem += AutoRestoreItem;
            _isSubscribed = true;
            return true;
        }
        return false; // could not subscribe
    }

    public bool Unsubscribe() {
        if (_isSubscribed) {
            GlobalEventManager.Events.requestBuy -= OnBuyRequest;
            GlobalEventManager.Events.InAppPurchaseTryAutoRestoreItem -= AutoRestoreItem;
            _isSubscribed = false;
            return true;
        }
        return false; // was not subscribed
    }

    public bool isSubscribed {
        get {
            return _isSubscribed;
        }
    }

    /// <summary>
    /// Removes the event handlers so the global events stop calling into this destroyed object.
    /// </summary>
    protected virtual void OnDestroy() {
        if (_isSubscribed) {
            Unsubscribe();
        }
    }

    #endregion

    #region Revive

    /// <summary>
    /// Resolves the revive purchase.
    /// </summary>
    /// <returns><c>true</c> if gem payment successful otherwise, <c>false</c> and open gem store page.</returns>
    public static bool ResolveRevivePurchase()
    {
        // Pays for a revive in gems and saves before requesting it, and the session counter only
        // counts gem revives. Without enough gems nothing is deducted and gem promotions open
        // instead.
        if (PersistantData.Data.gems >= Definitions.game.revivePrice)
        {
            PersistantData.Data.gems -= Definitions.game.revivePrice;
            PersistantData.Data.Save();
            DataLoader.Data.sessionData.reviveCountGems++;
            GlobalEventManager.Events.requestPlayerRevive.Invoke();
            return true;
        }
        else
        {
            ShopController.OfferGemItems();
            return false;
        }
    }

    /// <summary>
    /// Offer gem items.
    /// </summary>
    public static void OfferGemItems()
    {
        // Each Gold-category item with any GIVE_GEMS content gets one promotion request. The break
        // stops a second gem content of the same item from offering it again.
        foreach (var item in Definitions.shop.categorizedItems[ShopCategory.Gold])
        {
            var itemContentLen = item.itemContents.Length;
            for(int i = 0; i < itemContentLen; ++i)
            {
                var content = item.itemContents[i];
                if (content.action == ShopItemDefinition.ItemContent.Action.GIVE_GEMS)
                {
                    GlobalEventManager.Events.requestPromotion.Invoke(item, false);
                    break;
                }
            }
        }
    }

    /// <summary>
    /// Offers the item.
    /// </summary>
    /// <param name="id">Identifier.</param>
    /// <param name="category">Category.</param>
    public static void OfferItem(string id, ShopCategory category = ShopCategory.None)
    {
        // Matches on the first content's target. Without a category every item is scanned and the
        // last match wins; with a category the first match wins. If nothing matches, the promotion
        // request gets null.
        ShopItemDefinition itemDefinition = null;
        if (category == ShopCategory.None)
        {
            foreach (var item in Definitions.shop.items)
            {
                if (item.itemContents[0].target == id)
                {
                    itemDefinition = item;
                }
            }
        }
        else
        {
            foreach (var item in Definitions.shop.categorizedItems[category])
            {
                if (item.itemContents[0].target == id)
                {
                    itemDefinition = item;
                    break;
                }
            }
        }

        GlobalEventManager.Events.requestPromotion.Invoke(itemDefinition, false);
    }

    public static bool TryRewardDoubleUpForGem()
    {
        // Always takes one gem, then wins when the random value is above 0.333, about two times in
        // three. It does not save.
        PersistantData.Data.gems--;
        return UnityEngine.Random.Range(0f, 1f) > 0.333f;
    }

    #endregion

    #region Purchase Result

    /// <summary>
    /// The result of an attempted purchase.
    /// </summary>
    public enum PurchaseResult
    {
        /// <summary>
        /// No result flags set.
        /// </summary>
        NONE = 0x0,

        /// <summary>
        /// Purchase happened.
        /// </summary>
        SUCCESS = int.MinValue, // = 0x80000000

        /// <summary>
        /// The purchase attempt failed.
        /// </summary>
        FAIL = 0x40000000,

        /// <summary>
        /// The purchase attempt has produced a message (0x800).
        /// </summary>
        HAS_MESSAGE = 0x00000800,

        /// <summary>
        /// A reward was given (0x400).
        /// </summary>
        REWARDED = 0x00000400,
    }

    #endregion

}

/// <summary>
/// Reusable reward container with one COSTUME_SCRAPS entry per slot, all created once in the
/// constructor. GetReward returns the same array every time, so callers fill in costume ids and
/// amounts in place and each use overwrites the last. A size of 0 gives an empty array.
/// </summary>
public class CostumeScrapPack : IRewardable
{
    private int costumePackSize;
    LevelReward[] rewards;

    /// <summary>
    /// Constructor
    /// </summary>
    public CostumeScrapPack(int numberOfCostumes)
    {

        // update based on size of card pack
        costumePackSize = numberOfCostumes;
        rewards = new LevelReward[costumePackSize];

        // setup card types LevelReward of type costume
        for (int i = 0; i < costumePackSize; ++i)
        {
            LevelReward reward = new LevelReward();
            reward.rewardType = LevelReward.Type.COSTUME_SCRAPS;
            rewards[i] = reward;
        }
    }

    /// <summary>
    /// Gets the reward.
    /// </summary>
    public LevelReward[] GetReward()
    {
        return rewards;
    }
}
