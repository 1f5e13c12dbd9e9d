/*
 * Button for one campaign level: Define fills the number label and earned stars from saved level
 * data and greys the button out when locked. A click opens equipment selection or starts the
 * level.
 */
using UnityEngine;
using UnityEngine.UI;
using SolmeLin;

public class LevelButtonView : ButtonView
{
    public RectTransform selfTransform;
    public Image selfImage;
    public Text levelNumberLabel;
    public Campaign.LevelItemDescriptor descriptor;

    [Header("Stars")]
    public Image[] stars;

    protected override void Awake()
    {
        base.Awake();
        // These lookups overwrite any references set in the inspector; passing true also finds an
        // inactive Text.
        selfTransform = (RectTransform)transform;
        selfImage = GetComponent<Image>();
        levelNumberLabel = GetComponentInChildren<Text>(true);
    }

    public void Define(Campaign.LevelItemDescriptor descriptor)
    {
        this.descriptor = descriptor;
        PersistantData.LevelData levelData;

        if(PersistantData.Data.levels.TryGetValue(this.descriptor.levelID, out levelData))
        {
            levelData = PersistantData.Data.levels[this.descriptor.levelID];
        }

        // Order is zero-based, so order 0 is shown as level 1.
        levelNumberLabel.text = (this.descriptor.order+1).ToString();

        // Each star slot i with a positive saved value gets the filled star sprite; other slots
        // keep their current sprite.
        for(int i = 0; i < levelData.stars.Length; i++)
        {
            if(levelData.stars[i] > 0)
            {
                this.stars[i].sprite = UIResourceManager.Resources.ui["star"];
            }
        }

        if(!Campaign.instance.CheckUnlockConditions(descriptor))
        {
            _button.interactable = false;

            selfImage.material = UIResourceManager.Resources.inactiveMaterial;

            foreach(Image image in this.stars)
            {
                image.gameObject.SetActive(false);
            }
        }
    }

    protected override void OnClick()
    {
        Campaign.instance.currentLevel = descriptor;

        // More than three unlocked weapons or powers sends the player to equipment selection
        // first; otherwise the chosen level starts directly.
        if(PersistantData.Data.unlockedWeaponCount > 3 || PersistantData.Data.unlockedPowerCount > 3)
        {
            GlobalEventManager.Events.requestEquipmentSelectionScreen();
        }
        else
        {
            GlobalEventManager.Events.requestLevelStart(Campaign.instance.currentLevel);
        }
    }
}
