/*
 * UI card for one mission. AssignData stores the player's progress record and Define stores the
 * mission definition. RefreshLabels then fills the title, description, icons, difficulty, progress
 * and claim button from both, writing each widget only if it is assigned. The button either claims
 * the reward through MissionController or opens a display-only reward offer, depending on
 * readyToCollect. Subscribe and Unsubscribe only flip a flag and attach no events.
 */
using System;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Assertions;
using SolmeLin;

public class MissionCard : MonoBehaviour, ISubscribable
{
    public MissionDefinition _definition;
    public PersistantData.MissionData _data;

    [Header("Definition")]
    public Text title;
    public Text description;

    public Image icon;
    public Image iconBackground;
    public Text level;

    [Header("Data")]
    public Button buttonClaim;
    public Text labelClaim;
    
    public Image fillBarProgress;
    public Text labelProgress;
    
    [Header("Root")]
    public RectTransform selfTransform;
    public Image selfImage;
    
    protected bool _isSubscribed;

    private void Awake()
    {
        selfTransform = GetComponent<RectTransform>();
        selfImage = GetComponent<Image>();
    }

    private void Start()
    {
        Subscribe();
    }

    public void AssignData(PersistantData.MissionData data)
    {
        _data = data;

        // The record is stored before Define, so RefreshLabels reads this mission's progress
        // rather than the old one.
        Define(data.missionDefinition);
    }

    public MissionCard Define(MissionDefinition definition)
    {
        _definition = definition;

        RefreshLabels();

        return this;
    }

    private void RefreshLabels()
    {
        if (_definition == null)
            return;

        if (title)
            title.text = Locales.get(_definition.title);


        if (description)
            description.text = Locales.get(_definition.description);
        

        if (iconBackground)
        {
            // The background sprite follows the game mode, and a value outside the four known
            // modes throws.
            switch (_definition.gameMode)
            {
                case GameMode.NORMAL:
                    iconBackground.sprite = UIResourceManager.Resources.missions["icon_mission_bg_normal"];
                    break;
                case GameMode.SURVIVAL:
                    iconBackground.sprite = UIResourceManager.Resources.missions["icon_mission_bg_survival"];
                    break;
                case GameMode.HARD:
                    iconBackground.sprite = UIResourceManager.Resources.missions["icon_mission_bg_hard"];
                    break;
                case GameMode.ANY:
                    iconBackground.sprite = UIResourceManager.Resources.missions["icon_mission_bg_any"];
                    break;
                default:
                    throw new ArgumentOutOfRangeException();
            }
        }

        if (icon)
        {
            Sprite sprite = null;

            // An empty iconId falls back to the mission type's name as the sprite key, for example
            // "KILL_ENEMY". A key with no sprite leaves the current icon unchanged.
            if (string.IsNullOrEmpty(_definition.iconId))
            {
                if (UIResourceManager.Resources.missions.TryGetValue(_definition.missionType.ToString(), out sprite))
                    icon.sprite = sprite;
            }
            else
            {
                if (UIResourceManager.Resources.missions.TryGetValue(_definition.iconId, out sprite))
                    icon.sprite = sprite;
            }
        }

        if (level)
            level.text = _definition.missionDifficulty.ToString();

        if (labelProgress)
            labelProgress.text = _data.count + " / " + _definition.count;

        if (fillBarProgress)
            fillBarProgress.fillAmount = _data.count / (float) _definition.count;

        if (selfImage)
            selfImage.sprite = _data.readyToCollect ? UIResourceManager.Resources.ui["promoCard_dark"] : UIResourceManager.Resources.ui["promoCard"];

        if (buttonClaim)
        {
            // A ready mission gets the claim handler and label; otherwise the button only shows
            // the reward and switches to the inactive material.
            if (_data.readyToCollect)
            {
                buttonClaim.onClick.AddListener(OnClaimClick);
                labelClaim.text = Locales.get("Claim Reward!");
            }
            else
            {
                buttonClaim.onClick.AddListener(OnShowRewardClick);
                labelClaim.text = Locales.get("See Reward");
                buttonClaim.image.material = UIResourceManager.Resources.inactiveMaterial;
            }
        }
    }

    public bool Subscribe()
    {
        if (!_isSubscribed)
        {
            _isSubscribed = true;

            return true;
        }

        return false;
    }

    public bool Unsubscribe()
    {
        if (_isSubscribed)
        {
            _isSubscribed = false;

            return true;
        }

        return false;
    }

    public bool isSubscribed { get { return _isSubscribed; } }

    protected virtual void OnDestroy()
    {
        Unsubscribe();
    }

    private void OnClaimClick()
    {
        MissionController.instance.CollectRewardForMission(_data);
    }

    private void OnShowRewardClick()
    {
        GlobalEventManager.Events.requestRewardOffer(_definition, RewardOfferType.OnlyDisplay);
    }
}
