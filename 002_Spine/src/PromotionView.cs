/*
 * A panel lists promoted shop items as cards in a scroll view. A promotion request opens the panel
 * if it is hidden, clearing any leftovers first. It records whether cards should be interactable
 * and adds a card only for items not yet listed. Selecting any shop card closes the panel. Buying
 * a listed item removes it when one of its contents is an unlock, upgrade, hard mode or like
 * action; the cards are then rebuilt, and the panel closes once the list is empty. Optional random
 * backgrounds never repeat the previous pick.
 */
using UnityEngine;
using System.Collections.Generic;
using UnityEngine.UI;
using SolmeLin;

public class PromotionView : Panel
{
    public Sprite[] availableBackgrounds;
    public ScrollRect scrollRect;
    public ShopCard cardPrefab;
    public Button closeButton;
    public bool useRandomSprites;

    bool _lastLinkState;

    List<ShopItemDefinition> _list = new List<ShopItemDefinition>();

    protected override void Awake()
    {
        base.Awake();
        // Falls back to the first ScrollRect among the children, including inactive ones, when
        // none was assigned.
        if (scrollRect == null) scrollRect = GetComponentInChildren<ScrollRect>(true);
    }
    public override bool Subscribe()
    {
        if(base.Subscribe())
        {
            GlobalEventManager.Events.requestPromotion += OnPromotionRequest;
            GlobalEventManager.Events.shopCardSelected += OnShopCardSelected;
            GlobalEventManager.Events.itemPurchased += OnItemPurchased;
            closeButton.onClick.AddListener(Close);
            return true;
        }
        return false;
    }
    
    public override bool Unsubscribe()
    {
        if (base.Unsubscribe())
        {
            GlobalEventManager.Events.requestPromotion -= OnPromotionRequest;
            GlobalEventManager.Events.shopCardSelected -= OnShopCardSelected;
            GlobalEventManager.Events.itemPurchased -= OnItemPurchased;
            // RemoveAllListeners also drops any listener added by other code, not only Close.
            closeButton.onClick.RemoveAllListeners();
            return true;
        }
        return false;
    }

    /// <summary>
    /// -1 matches no index, so the first pick can be any background.
    /// </summary>
    int _lastIndex = -1;
    public Sprite GetRandomSprite()
    {
        int _index = 0;

        // The reroll runs only with more than one sprite; with one it could never differ, so the
        // index stays 0. Example: with 3 sprites and a last pick of 1, it rerolls until it gets 0
        // or 2.
        if (availableBackgrounds.Length > 1)
            do
                _index = UnityEngine.Random.Range(0, availableBackgrounds.Length);
            while (_index == _lastIndex);

        _lastIndex = _index;

        return availableBackgrounds[_index];
    }

    void ClearView()
    {
        scrollRect.content.ClearChildren();
        _list.Clear();
    }

    void AddCard(ShopItemDefinition item)
    {
        var card = GameObject.Instantiate(cardPrefab);
        card.Define(item);
        card.selfTransform.SetParent(scrollRect.content);
        card.selfTransform.localPosition = Vector3.zero;
        card.selfTransform.localScale = Vector3.one;

        if (useRandomSprites)
        {
            card.selfImage.sprite = GetRandomSprite();
        }

        // Interactivity follows the link flag of the most recent request, so a Refresh applies
        // that flag to every rebuilt card.
        card.selector.interactable = _lastLinkState;
    }

    void Refresh()
    {
        scrollRect.content.ClearChildren();
        // Close is called for an empty list; the loop below then adds nothing.
        if (_list.Count == 0) Close();
        foreach(var item in _list)
        {
            AddCard(item);
        }
    }

    void OnPromotionRequest(ShopItemDefinition item, bool linkToShop)
    {
        // The view is cleared only when the panel was hidden, so requests arriving while it is
        // open accumulate.
        if (!gameObject.activeInHierarchy)
        {
            ClearView();
            gameObject.SetActive(true);
        }

        _lastLinkState = linkToShop;

        // A duplicate request adds no card but still updates the stored link flag.
        if (!_list.Contains(item))
        {
            _list.Add(item);
            AddCard(item);
        }
    }

    void OnShopCardSelected(ShopItemDefinition item)
    {
        Close();
    }

    void OnItemPurchased(ShopItemDefinition itemDefinition)
    {
        var index = _list.IndexOf(itemDefinition);
        if (index != -1)
        {
            var item = _list[index];

            foreach(var content in item.itemContents)
            {
                // Items whose contents include none of these actions stay in the list and are only
                // redrawn.
                if(
                    content.action == ShopItemDefinition.ItemContent.Action.UNLOCK_WEAPON     ||
                    content.action == ShopItemDefinition.ItemContent.Action.UPGRADE_WEAPON    ||
                    content.action == ShopItemDefinition.ItemContent.Action.UNLOCK_POWER      ||
                    content.action == ShopItemDefinition.ItemContent.Action.UPGRADE_POWER     ||
                    content.action == ShopItemDefinition.ItemContent.Action.UNLOCK_COSTUME    ||
                    content.action == ShopItemDefinition.ItemContent.Action.UNLOCK_HARD_MODE  ||
                    content.action == ShopItemDefinition.ItemContent.Action.FB_LIKE
                )
                {
                    _list.RemoveAt(index);
                    break;
                }
            }

            // Refresh runs even when nothing was removed, rebuilding every card from the list.
            Refresh();
        }
    }
}
