/*
 * A UI card shows one level reward. Define stores the reward, fills the icon and amount, and
 * returns the card for chaining. The icon depends on the reward type: gold and gems use fixed
 * sprites, costume scraps are looked up by item id, and ammo uses the weapon definition's pickup
 * texture. Any other type leaves the icon unchanged. The amount shown is the reward amount times
 * its multiplier.
 */
using UnityEngine;
using UnityEngine.UI;

public class RewardCard : MonoBehaviour
{
    private LevelReward _definition;

    [Header("Definition")]
    public Image icon;
    public Text amount;

    [Header("Root")]
    public RectTransform selfTransform;
    public Image selfImage;

    void Awake()
    {
        // Awake replaces any values assigned in the inspector with the components on this object.
        selfTransform = GetComponent<RectTransform>();
        selfImage = GetComponent<Image>();
    }

    public RewardCard Define(LevelReward definition)
    {
        _definition = definition;
        RefreshLabels();
        return this;
    }

    void RefreshLabels()
    {
        // With no definition, the labels keep whatever they showed before.
        if (_definition == null) return;

        // A missing icon skips only the sprite; the amount is still filled.
        if (icon)
        {
            Sprite _sprite = null;
            switch (_definition.rewardType)
            {
                case LevelReward.Type.GOLD:
                    icon.sprite = UIResourceManager.Resources.ui["coin_shadow"];
                    break;

                case LevelReward.Type.COSTUME_SCRAPS:
                    // Unrecognised item ids fall back to the Jane scrap sprite.
                    switch (_definition.rewardItemId)
                    {
                        case "Jane":
                            icon.sprite = UIResourceManager.Resources.ui["scrap_jane"];
                            break;
                        case "DJane":
                            icon.sprite = UIResourceManager.Resources.ui["scrap_djane"];
                            break;
                        case "Mistress":
                            icon.sprite = UIResourceManager.Resources.ui["scrap_mistress"];
                            break;
                        case "Nurse":
                            icon.sprite = UIResourceManager.Resources.ui["scrap_nurse"];
                            break;
                        case "IronMaiden":
                            icon.sprite = UIResourceManager.Resources.ui["scrap_iron_maiden"];
                            break;
                        case "Biker":
                            icon.sprite = UIResourceManager.Resources.ui["scrap_biker"];
                            break;
                        case "WonderWoman":
                            icon.sprite = UIResourceManager.Resources.ui["scrap_ww"];
                            break;

                        default:
                            icon.sprite = UIResourceManager.Resources.ui["scrap_jane"];
                            break;
                    }
                    break;

                case LevelReward.Type.GEMS:
                    icon.sprite = UIResourceManager.Resources.ui["gems"];
                    break;

                case LevelReward.Type.AMMO:
                    var wep = Definitions.weapon(_definition.rewardItemId);
                    // The sprite is set only when the texture name is non-empty and present in the
                    // dictionary; otherwise the icon keeps its previous sprite. The other branches
                    // use the indexer, which throws KeyNotFoundException on a missing key.
                    if(!string.IsNullOrEmpty(wep.ammo_pickup_texture))
                    if (UIResourceManager.Resources.ui.TryGetValue(wep.ammo_pickup_texture, out _sprite))
                    {
                        icon.sprite = _sprite;
                    }
                    break;

                default:
                    break;
            }
        }
        if (amount)
        {
            // The shown value is the product, e.g. amount 5 with multiplier 3 displays "15".
            amount.text = (_definition.amount * _definition.multiplier).ToString();
        }
    }
}
