/*
 * A revive panel with two modes: a free revive by rewarded video when the ad provider has one
 * ready, and otherwise a paid revive in gems. Open rebuilds the mode before showing the panel and
 * hides the HUD; Close restores the HUD. When no video is ready, a PullRewardVideoState is pushed;
 * it checks every frameInterval frames and switches the button to video mode once a video loads.
 * Hard-currency changes redo the mode choice, so the gem label and its color stay current. The
 * revive request itself also closes the panel.
 */
using UnityEngine;
using System.Collections.Generic;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using FyberPlugin;
using SolmeLin;
using UnityEngine.Advertisements;

public class ReviveScreenView : Panel
{
    public enum Type : int
    {
        None = 0,
        Video = 1,
        Gems = 2
    }

    [Header("Buttons")]
    public Button buttonRevive;
    public Button buttonCancel;

    [Header("Button Labels")]
    public Text labelRevive;
    public Text labelCancel;
    public Text labelTitle;
    public Text labelSubtitle;

    [Header("Icon")]
    public Image iconRevive;

    [Header("Mask")]
    public EventTrigger maskTrigger;

    bool _isSetup;
    
    public PullRewardVideoState videoState;

    public override bool Subscribe()
    {
        if (base.Subscribe())
        {
            buttonCancel.onClick.AddListener(OnClickCancel);
            // Unsubscribe clears every mask trigger, not just this listener.
            maskTrigger.AddEventTriggerListener(EventTriggerType.PointerClick, OnMaskClick);

            GlobalEventManager.Events.requestReviveScreen += Open;
            // Any revive request closes the panel, whichever path raised it.
            GlobalEventManager.Events.requestPlayerRevive += Close;

            GlobalEventManager.Events.currencyChanged += OnCurrencyChanged;
            return true;
        }
        return false;
    }

    public override bool Unsubscribe()
    {
        if (base.Unsubscribe())
        {
            buttonCancel.onClick.RemoveListener(OnClickCancel);
            maskTrigger.triggers.Clear();

            GlobalEventManager.Events.requestReviveScreen -= Open;
            GlobalEventManager.Events.requestPlayerRevive -= Close;
            GlobalEventManager.Events.currencyChanged -= OnCurrencyChanged;

            return true;
        }
        return false;
    }

    public override void ConstructAvailableStates()
    {
        // One state instance is built here and reused for every Add and Remove below.
        videoState = new PullRewardVideoState(this);
    }

    public override void InitializeStateStack()
    {
        _stateStack = new List<IState>(1);
    }

    public override void Open()
    {
        Initialize();
        // Setup runs before base.Open, so the labels and handler are in place when the panel
        // appears.
        Setup();
        base.Open();
        GlobalEventManager.Events.requestHUDToggle.Invoke(false);
    }

    public override void Close()
    {
        base.Close();
        GlobalEventManager.Events.requestHUDToggle.Invoke(true);
    }

    void Setup()
    {
        if (AdsProvider.instance.HasVideo())
        {
            // With a video ready, the polling state is dropped so it stops checking.
            RemoveState(videoState);
            Setup(Type.Video);
        }
        else
        {
            AddState(videoState);
            Setup(Type.Gems);
        }
    }

    public void Setup(Type type)
    {
        // Old listeners are cleared first; otherwise switching modes would stack both click
        // handlers on the button.
        buttonRevive.onClick.RemoveAllListeners();

        switch (type)
        {
            case Type.None:
                break;

            case Type.Video:
                buttonRevive.onClick.AddListener(OnClickVideo);

                labelRevive.text = Locales.get("Watch");
                labelRevive.color = Color.white;
                labelSubtitle.text = Locales.get("Watch video for free revive!");
                labelTitle.text = Locales.get("Video Revive!");
                iconRevive.sprite = UIResourceManager.Resources.shopItems["remove_ads"];
                
                break;

            case Type.Gems:
                buttonRevive.onClick.AddListener(OnClickGems);
                // The label shows cost / balance, e.g. a price of 50 with 30 gems gives "50 / 30"
                // in red, because the price exceeds the balance.
                labelRevive.text = Definitions.game.revivePrice + " / " + PersistantData.Data.gems;
                labelRevive.color = (Definitions.game.revivePrice > PersistantData.Data.gems ? Color.red : Color.white);

                labelSubtitle.text = Locales.get("Revive for " + Definitions.game.revivePrice + " gems!");
                labelTitle.text = Locales.get("Revive for Gems!");
                iconRevive.sprite = UIResourceManager.Resources.ui["gems"];
                break;

            default:
                // Values outside the enum's three members throw.
                throw new System.ArgumentOutOfRangeException();
        }
    }

    void OnClickVideo()
    {
        // Handlers are attached on each click and removed in both the success and failure
        // callbacks, so they never pile up across clicks.
        AdsProvider.instance.onVideoFailedToDisplay += OnRewardVideoFail;
        AdsProvider.instance.onVideoRewarded += OnRewardVideoSuccess;
        // The blocking dialog stays up while the video plays and is removed in either callback.
        GlobalEventManager.Events.requestDialog.Invoke("Playing Video...", DialogView.Type.Block, null);
        AdsProvider.instance.ShowVideo(string.Empty);
    }
    
    void OnRewardVideoSuccess()
    {
        GlobalEventManager.Events.requestDialogRemoval.Invoke();
        AdsProvider.instance.onVideoFailedToDisplay -= OnRewardVideoFail;
        AdsProvider.instance.onVideoRewarded -= OnRewardVideoSuccess;
        // Video revives are counted in the session data.
        DataLoader.Data.sessionData.reviveCountVideo++;

        // requestPlayerRevive is also subscribed to Close, so the panel closes through that path
        // as well.
        Close();
        GlobalEventManager.Events.requestPlayerRevive.Invoke();
        GlobalEventManager.Events.requestNotification("You have revived!", UIResourceManager.Resources.ui["frenzy"], 0f);
    }

    void OnRewardVideoFail()
    {
        GlobalEventManager.Events.requestDialogRemoval.Invoke();
        GlobalEventManager.Events.requestNotification("Show Video Failed", UIResourceManager.Resources.ui["notificationIcon32"], 0f);
        AdsProvider.instance.onVideoFailedToDisplay -= OnRewardVideoFail;
        AdsProvider.instance.onVideoRewarded -= OnRewardVideoSuccess;

    }

    void OnClickGems()
    {
        ShopController.ResolveRevivePurchase();
    }

    void OnClickCancel()
    {
        Close();
        // Cancelling closes the panel and opens the objective screen in its death state.
        GlobalEventManager.Events.requestObjectiveScreen.Invoke(ObjectiveScreenView.State.Death);
    }

    public void OnMaskClick(BaseEventData data)
    {
    }

    void OnCurrencyChanged(CurrencyType type, int amount)
    {
        // Only hard-currency changes re-run the mode choice.
        if (type == CurrencyType.Hard) Setup();
    }
}

public class PullRewardVideoState : SolmeLin.StateObject<ReviveScreenView>
{
    /// <summary>
    /// Number of frames between video checks; it must be nonzero, because UpdateState takes the
    /// frame count modulo it.
    /// </summary>
    public int frameInterval = 60;

    public PullRewardVideoState() { InitializeState(); }

    public PullRewardVideoState(ReviveScreenView co)
    {
        _controlledObject = co;
        InitializeState();
    }

    public override void InitializeState()
    {
        _hasUpdate = true;
    }

    public override bool UpdateState()
    {
        // The check runs only on frames divisible by the interval, e.g. once every 60 frames. On
        // success it switches the button to video mode and returns true.
        if (Time.frameCount % frameInterval == 0 && AdsProvider.instance.HasVideo())
        {
            _controlledObject.Setup(ReviveScreenView.Type.Video);
            return true;
        }
        return false;
    }

}
