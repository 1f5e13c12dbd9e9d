/*
 * Shows a scrollable list of missions. The panel opens on a global request event and rebuilds its
 * cards from MissionController.instance.allMissions each time it opens. It also rebuilds when a
 * mission is added, removed or completed, or a reward is claimed, but only while the panel is
 * active. Subscribe and Unsubscribe attach and detach the same handlers, and only when the base
 * Panel call succeeds, so the two must stay paired.
 */
using UnityEngine;
using UnityEngine.UI;

using SolmeLin;
using System.Collections;

public class MissionView : Panel
{
    public Text labelTitle;
    public ScrollRect scrollRect;
    public Button buttonClose;

    public MissionCard cardPrefab;

    public override bool Subscribe()
    {
        if(base.Subscribe())
        {
            GlobalEventManager.Events.requestMissionView += Open;
            GlobalEventManager.Events.rewardClaimed += OnMissionRewardClaimed;
            GlobalEventManager.Events.missionAdded += OnMissionDataEvent;
            GlobalEventManager.Events.missionRemoved += OnMissionDataEvent;
            GlobalEventManager.Events.missionCompleted += OnMissionDataEvent;

            buttonClose.onClick.AddListener(OnCloseClick);

            return true;
        }
        else
        {
            return false;
        }
    }

    public override bool Unsubscribe()
    {
        if(base.Unsubscribe())
        {
            GlobalEventManager.Events.requestMissionView -= Open;
            GlobalEventManager.Events.rewardClaimed -= OnMissionRewardClaimed;
            GlobalEventManager.Events.missionAdded -= OnMissionDataEvent;
            GlobalEventManager.Events.missionRemoved -= OnMissionDataEvent;
            GlobalEventManager.Events.missionCompleted -= OnMissionDataEvent;

            buttonClose.onClick.RemoveListener(OnCloseClick);

            return true;
        }
        else
        {
            return false;
        }
    }

    public override void Open()
    {
        base.Open();

        RefreshList();
    }

    /// <summary>
    /// Any card-adding coroutine still running is stopped before the content is cleared, so a
    /// rebuild that interrupts an earlier one does not end up with cards from both passes.
    /// </summary>
    private void RefreshList()
    {
        StopAllCoroutines();

        scrollRect.StopMovement();

        scrollRect.content.ClearChildren();

        StartCoroutine(AddMissionCards());
    }

    /// <summary>
    /// Adds one card per non-null mission and waits 0.1 seconds after each, so ten missions take
    /// about a second to fill in. Null entries are skipped without a wait.
    /// </summary>
    private IEnumerator AddMissionCards()
    {
        foreach (PersistantData.MissionData missionData in MissionController.instance.allMissions)
        {
            if (missionData == null)
                continue;

            var newCard = Instantiate(cardPrefab);
            newCard.selfTransform.SetParent(scrollRect.content);

            // SetParent keeps world position by default, so local scale and position are reset
            // here to fit the card to the scroll content.
            newCard.selfTransform.localScale = Vector3.one;
            newCard.selfTransform.localPosition = Vector3.zero;

            newCard.AssignData(missionData);

            yield return new WaitForSeconds(0.1f);
        }
    }

    private void OnCloseClick()
    {
        // Stopping coroutines first keeps cards from being added to a panel that is closing.
        StopAllCoroutines();
        Close();
    }

    private void OnMissionRewardClaimed(IRewardable rewardable)
    {
        // Refreshes only while the panel is visible in the hierarchy. A hidden panel picks up the
        // change on its next Open instead.
        if(gameObject.activeInHierarchy)
        {
            RefreshList();
        }
    }

    private void OnMissionDataEvent(PersistantData.MissionData data)
    {
        if (gameObject.activeInHierarchy)
        {
            RefreshList();
        }
    }
}
