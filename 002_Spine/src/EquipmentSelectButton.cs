/*
 * Base class for buttons that choose a weapon or power for a loadout slot. Subclasses answer
 * whether the item is unlocked, in use, or has a free slot. Start loads the icon named by itemId
 * and computes the state. Every itemPurchased event recomputes the state, because a purchase can
 * change what is unlocked.
 */
using UnityEngine;
using UnityEngine.UI;
using SolmeLin;

public abstract class EquipmentSelectButton : ButtonView
{
    [Header("Images")]
    public Image iconLock;
    public Image icon;
    public Image selector;
    [Header("Texts")]
    public Text itemLevel;

    public RectTransform levelContainer;

    /// <summary>
    /// Key into the UI sprite table. It must be set before Start runs, which
    /// EquipmentSelectionScreen does right after instantiating the button.
    /// </summary>
    public string itemId;

    public abstract bool unlocked { get; }
    public abstract bool inUse { get; }
    public abstract bool slotAvailable { get; }
    public abstract int level{ get; }

    public State state;

    public enum State
    {
        Inactive,
        Locked,
        Unlocked,
        Selected
    }

    public override bool Subscribe()
    {
        if (base.Subscribe())
        {
            GlobalEventManager.Events.itemPurchased += OnItemPurchased;
            return true;
        }
        return false;
    }

    public override bool Unsubscribe()
    {
        if (base.Unsubscribe())
        {
            GlobalEventManager.Events.itemPurchased -= OnItemPurchased;
            return true;
        }
        return false;
    }

    private void OnItemPurchased(ShopItemDefinition item)
    {
        UpdateState();
    }

    protected override void Start()
    {
        base.Start();
        icon.sprite = UIResourceManager.Resources.ui[itemId];
        UpdateState();
    }

    public virtual void UpdateState()
    {
        // Every visual is reset first so nothing carries over from an earlier state. For example,
        // the lock icon would otherwise stay visible after the item is bought. The level container
        // is hidden here and is not shown again by this method.
        iconLock.enabled = false;
        selector.enabled = false;
        _image.material = null;
        icon.material = null;
        levelContainer.gameObject.SetActive(false);
        _image.sprite = UIResourceManager.Resources.ui["plain_button"];

        // A locked item greys out both the button and the icon and shows the lock.
        if (!unlocked)
        {
            state = State.Locked;
            iconLock.enabled = true;
            _image.material = UIResourceManager.Resources.inactiveMaterial;
            icon.material = UIResourceManager.Resources.inactiveMaterial;
        }
        else
        {
            if (inUse)
            {
                state = State.Selected;
                _image.sprite = UIResourceManager.Resources.ui["plain_button_pressed"];
                selector.enabled = true;
            }
            else
            {
                // An unlocked item that is not in use becomes Inactive and greyed out when no slot
                // is free. It stays a plain Unlocked button when a slot is free.
                if (slotAvailable)
                {
                    state = State.Unlocked;
                }
                else
                {
                    state = State.Inactive;
                    _image.material = UIResourceManager.Resources.inactiveMaterial;
                    icon.material = UIResourceManager.Resources.inactiveMaterial;
                }
            }
        }
    }
}
