/*
 * Panel that offers a reward for sharing on Facebook. A requestFacebookShareView event stores the
 * reward and the share content, then opens the panel. The share button shows a blocking dialog,
 * listens for the result of that attempt, and calls FacebookController.Share. On success, the
 * panel offers the reward with doubling allowed and closes. On failure, it shows a notification
 * and stays open.
 */
using UnityEngine;
using UnityEngine.UI;
using SolmeLin;

public class FacebookShareView : Panel
{
    [Header("UI Components")]
    public Button buttonShare;
    public Button buttonView;
    public Button buttonCancel;
    public Image icon;

    IRewardable _lastRewardable;
    string _lastTitle;
    string _lastDescription;
    string _lastImageURI;

    public override bool Subscribe()
    {
        if (base.Subscribe())
        {
            GlobalEventManager.Events.requestFacebookShareView += OnShareRequested;

            buttonShare.onClick.AddListener(OnShareClick);
            buttonView.onClick.AddListener(OnInfoClick);
            buttonCancel.onClick.AddListener(OnCancelClick);

            return true;
        }
        return false;
    }

    public override bool Unsubscribe()
    {
        if (base.Unsubscribe())
        {
            GlobalEventManager.Events.requestFacebookShareView -= OnShareRequested;

            buttonShare.onClick.RemoveListener(OnShareClick);
            buttonView.onClick.RemoveListener(OnInfoClick);
            buttonCancel.onClick.RemoveListener(OnCancelClick);

            return true;
        }
        return false;
    }

    private void OnShareRequested(IRewardable shareReward, string title, string description, string imageURI)
    {
        _lastRewardable = shareReward;
        _lastTitle = title;
        _lastDescription = description;
        _lastImageURI = imageURI;
        Open();
    }

    private void OnShareClick()
    {
        GlobalEventManager.Events.requestDialog("Sharing on Facebook...", DialogView.Type.Block);
        // These handlers are attached for each share and detached in both result handlers, so
        // later share results do not reach this view.
        GlobalEventManager.Events.FacebookShareSucceeded += OnFacebookShareSucces;
        GlobalEventManager.Events.FacebookShareFailed += OnFacebookShareFail;
        // Message and name are empty and no callback is passed. The outcome arrives only through
        // the global events above.
        FacebookController.Share(string.Empty, _lastTitle, _lastDescription, string.Empty, _lastImageURI, null);
    }

    private void OnCancelClick()
    {
        Close();
    }

    private void OnInfoClick()
    {
        if (_lastRewardable != null)
        {
            GlobalEventManager.Events.requestRewardOffer(_lastRewardable, RewardOfferType.OnlyDisplay);
        }
    }

    private void OnFacebookShareSucces()
    {
        GlobalEventManager.Events.requestDialogRemoval();
        GlobalEventManager.Events.FacebookShareSucceeded -= OnFacebookShareSucces;
        GlobalEventManager.Events.FacebookShareFailed -= OnFacebookShareFail;

        // The offer must come before Close, because Close clears _lastRewardable.
        GlobalEventManager.Events.requestRewardOffer(_lastRewardable, RewardOfferType.AllowDouble);
        Close();
    }

    private void OnFacebookShareFail()
    {
        GlobalEventManager.Events.requestDialogRemoval();
        GlobalEventManager.Events.FacebookShareSucceeded -= OnFacebookShareSucces;
        GlobalEventManager.Events.FacebookShareFailed -= OnFacebookShareFail;

        GlobalEventManager.Events.requestNotification("Failed to share on Facebook...", icon.sprite);
    }

    public override void Close()
    {
        _lastRewardable = null;
        base.Close();
    }

    public override void Open()
    {
        // The info button responds only when a reward is stored.
        buttonView.enabled = _lastRewardable != null;
        base.Open();
    }
}
