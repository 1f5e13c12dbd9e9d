/*
 * A menu button shows a badge with the number of completed missions. It opens the mission view
 * when any mission exists and shows a dialog otherwise. Refresh runs at Start and on every mission
 * add, remove or completion event. When completed missions exist and the mission tutorial step has
 * not been recorded, it requests that step directly, or queues it while a dialog or the campaign
 * view is showing.
 */
using SolmeLin;
using UnityEngine;
using UnityEngine.UI;
using EnumExtensions;

public class RequestMissionScreenButtonView : ButtonView
{
    public Image imageNotification;
    public Text labelNotification;

    protected override void Start()
    {
        base.Start();

        Refresh();
    }

    public void Refresh()
    {
        if(MissionController.instance.completedMissions.Count == 0)
        {
            // With zero completed missions the badge is hidden and no tutorial request is made.
            imageNotification.gameObject.SetActive(false);
        }
        else
        {
            imageNotification.gameObject.SetActive(true);
            labelNotification.text = MissionController.instance.completedMissions.Count.ToString();

            if (!PersistantData.Data.tutorialSteps.Has(TutorialStep.Mission))
            {
                // The step is shown at once only when neither a dialog nor the campaign view is
                // up; otherwise it goes into the tutorial queue.
                if (!DialogService.IsDialogShowing && !CampaignController.IsViewShowing)
                {
                    GlobalEventManager.Events.requestTutorialStep(TutorialStep.Mission);
                }
                else GlobalEventManager.Events.requestTutorialStepQueue(TutorialStep.Mission);
            }
        }
    }

    public override bool Subscribe()
    {
        if (base.Subscribe())
        {
            GlobalEventManager.Events.missionRemoved += OnMissionDataEvent;
            GlobalEventManager.Events.missionAdded += OnMissionDataEvent;
            GlobalEventManager.Events.missionCompleted += OnMissionDataEvent;
            return true;
        }
        return false;
    }

    public override bool Unsubscribe()
    {
        if (base.Unsubscribe())
        {
            GlobalEventManager.Events.missionRemoved -= OnMissionDataEvent;
            GlobalEventManager.Events.missionAdded -= OnMissionDataEvent;
            GlobalEventManager.Events.missionCompleted -= OnMissionDataEvent;
            return true;
        }
        return false;
    }

    protected override void OnClick()
    {
        // Opening depends on all missions, not just completed ones.
        if(MissionController.instance.allMissions.Count != 0)
        {
            GlobalEventManager.Events.requestMissionView();
        }
        else
        {
            GlobalEventManager.Events.requestDialog("There are no missions available.", DialogView.Type.Confirm, null);
        }
    }

    /// <summary>
    /// The mission data is ignored; every event triggers a full Refresh.
    /// </summary>
    void OnMissionDataEvent(PersistantData.MissionData data)
    {
        Refresh();
    }
    
}
