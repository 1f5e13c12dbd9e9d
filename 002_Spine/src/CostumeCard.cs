/*
 * Shows one costume as a shop card. AssignData stores the persisted costume data and renders it
 * through Define and RefreshLabels. RefreshLabels asks ShopController for the card state and fills
 * the name, level, stats, price label and buy button from it. The buy button upgrades an
 * affordable costume, selects it and offers a share reward, or reports missing scrap; the selector
 * saves the costume as the selected one. Define alone renders nothing until data has been
 * assigned.
 */
using SolmeLin;
using UnityEngine;
using UnityEngine.UI;

public class CostumeCard : MonoBehaviour, ISubscribable
{
    protected bool _isSubscribed;

    [Header("Level")]
    public Text itemLevel;
    public Image levelContainer;

    [Header("Description")]
    public Text itemName;

    [Header("Description")]
    public Text itemDescription;

    [Header("Description")]
    public Text itemStats;

    [Header("Buy")]
    public Button buttonBuy;
    public Text labelBuy;
    public Image iconCurrency;

    [Header("Selector")]
    public Button selector;

    private CostumeDefinition _definition;
    private PersistantData.CostumeData _data;
    /// <summary>
    /// Set by RefreshLabels from ShopController and read by OnBuyClicked, so a click acts on the
    /// state last shown.
    /// </summary>
    public State state;

    [System.Flags]
    public enum State
    {
        None = 0,
        Active = 1,
        Inactive = 2,
        Maxed = 3,
    }

    /// <summary>
    /// Both this and selfImage are filled from this GameObject in Awake.
    /// </summary>
    public RectTransform selfTransform;
    public Image selfImage;

    #region ISubscribable

    public bool Subscribe()
    {
        if (!_isSubscribed)
        {
            buttonBuy.onClick.AddListener(OnBuyClicked);

            _isSubscribed = true;
            return true;
        }

        return false;
    }

    public bool Unsubscribe()
    {
        if (_isSubscribed)
        {
            // Removes every listener on both buttons, including the selector listener that
            // RefreshLabels adds.
            buttonBuy.onClick.RemoveAllListeners();
            selector.onClick.RemoveAllListeners();

            _isSubscribed = false;
            return true;
        }

        return false;
    }

    public bool isSubscribed
    {
        get
        {
            return _isSubscribed;
        }
    }

    #endregion

    protected virtual void OnDestroy()
    {
        Unsubscribe();
    }

    public CostumeDefinition definition
    {
        get
        {
            return _definition;
        }
    }

    public string id
    {
        get
        {
            if (_definition != null)
            {
                return _definition.id;
            }
            // Empty until Define has run; RefreshLabels uses this id to look up the level count.
            return string.Empty;
        }
    }

    private void Awake()
    {
        selfTransform = GetComponent<RectTransform>();
        selfImage = GetComponent<Image>();
    }

    // Use this for initialization
    void Start()
    {
        Subscribe();
    }

    public void AssignData(PersistantData.CostumeData data)
    {
        _data = data;
        Define(_data.costumeDefinition);
    }

    /// <summary>
    /// Returns this so callers can chain calls; without data from AssignData, the refresh below
    /// returns early.
    /// </summary>
    public CostumeCard Define(CostumeDefinition definition)
    {
        _definition = definition;
        RefreshLabels();

        return this;
    }

    bool _isSelected;

    void RefreshLabels()
    {
        if (_definition == null || _data == null)
        {
            return;
        }

        state = ShopController.ResolveCostumeCardState(_data);

        if (itemName)
        {
            itemName.text = Locales.get(_definition.title);
        }

        if (itemDescription)
        {
            itemDescription.text = Locales.get(_definition.description);
        }

        // Reset
        if (levelContainer)
        {
            // A level of -1 means not owned: the container stays hidden then and is shown for any
            // owned level.
            levelContainer.gameObject.SetActive(false);

            if (_data.level != -1)
            {
                levelContainer.gameObject.SetActive(true);
            }
        }

        if (itemLevel)
        {
            // Stays zero when the id is not in Definitions.costumes.
            int maxLevels = 0;
            CostumeDefinition definition = null;
            if (Definitions.costumes.idToCostume.TryGetValue(id, out definition))
            {
                maxLevels = definition.levels.Count;
            }

            // Shows the one-based level over the level count: level 1 of 3 levels gives 2/3, and
            // an unowned costume gives 0/3.
            itemLevel.text = (_data.level + 1).ToString() + "/" + maxLevels;
        }

        // Only owned costumes can be selected; the currently selected one gets the dark card and
        // no selector listener.
        if (_data.level >= 0)
        {
            if (PersistantData.Data.selectedCostume == _definition.id)
            {
                selfImage.sprite = UIResourceManager.Resources.ui["promoCard_dark"];
                _isSelected = true;
            }
            else
            {
                // Removed first, so repeated refreshes keep a single OnCardSelected listener.
                selector.onClick.RemoveListener(OnCardSelected);
                selector.onClick.AddListener(OnCardSelected);
            }
        }

        if (icon)
        {
            icon.sprite = UIResourceManager.Resources.shopItems[_definition.id];
        }

        if (iconCurrency)
        {
            iconCurrency.gameObject.SetActive(true);
            iconCurrency.sprite = UIResourceManager.Resources.ui[_definition.iconId];
        }

        if (labelBuy)
        {
            switch (state)
            {
                case State.Active:
                    if (_data.level == -1)
                    {
                        labelBuy.text = Locales.get("Unlock!");
                    }
                    else
                    {
                        labelBuy.text = Locales.get("Upgrade!");
                    }
                    break;
                case State.Inactive:
                    // Scrap held over scrap needed for the next level: 40 scraps at level 0, with
                    // 100 required for level 1, shows 40 / 100.
                    labelBuy.text = _data.scraps + " / " + _definition.levels[_data.level + 1].scrapsRequiredToUnlock;
                    break;
                case State.Maxed:
                    labelBuy.text = Locales.get("MAXED!");
                    break;
                default:
                    break;
            }
        }

        if (itemStats)
        {
            // Shows the next level's text while there is one: with 3 levels, levels 0 and 1 show
            // it and level 2 hides the stats.
            if (_data.level < _definition.levels.Count - 1)
            {
                itemStats.text = _definition.levels[_data.level + 1].description;
            }
            else
            {
                itemStats.gameObject.SetActive(false);
            }
        }

        if (buttonBuy)
        {
            // Inactive and Maxed use the red button sprite; Active keeps whatever sprite it
            // already has.
            switch (state)
            {
                case State.Active:
                    buttonBuy.gameObject.SetActive(true);
                    break;
                case State.Inactive:
                    buttonBuy.gameObject.SetActive(true);
                    buttonBuy.image.sprite = UIResourceManager.Resources.ui["button_default_red"];
                    break;
                case State.Maxed:
                    buttonBuy.gameObject.SetActive(true);
                    buttonBuy.image.sprite = UIResourceManager.Resources.ui["button_default_red"];
                    break;
                default:
                    break;
            }
        }
    }

    public Image icon;

    public void OnBuyClicked()
    {
        if (_data != null)
        {
            switch (state)
            {
                case State.None:
                    break;
                case State.Active:
                    // Upgrades first, so the refresh, the selection and the share reward all use
                    // the new level.
                    PersistantData.Data.UpgradeCostume(_data);
                    RefreshLabels();
                    OnCardSelected();
                    // The level reached offers its share reward (shareRewardGold) on the share panel.
                    GlobalEventManager.Events.requestFacebookShareView(new RewardController.LevelRewardOffer() { rewards = new[] { new LevelReward() { amount = _data.currentLevel.shareRewardGold } } }, Locales.get(_definition.title), Locales.get(_definition.description), "http://studio.example/game/costumes/" + _definition.id + ".png");
                    break;
                case State.Inactive:
                    // The notification uses the costume's currency icon.
                    GlobalEventManager.Events.requestNotification("Not enough scrap!", UIResourceManager.Resources.ui[_definition.iconId], 0f);
                    break;
                case State.Maxed:
                    break;
                default:
                    break;
            }
        }
    }

    public void OnCardSelected()
    {
        // Marks this card dark and saves the choice at once.
        selfImage.sprite = UIResourceManager.Resources.ui["promoCard_dark"];
        PersistantData.Data.selectedCostume = definition.id;
        PersistantData.Data.Save();

        GlobalEventManager.Events.requestNotification("Costume Selected!", UIResourceManager.Resources.shopItems[_definition.id], 0f);
        GlobalEventManager.Events.requestShopCategory(ShopCategory.Costumes);
    }
}
