/*
 * Drives Jane's modal dialog and tutorial popups: it listens to global game events, decides
 * whether a tutorial step can show now or must wait in the persistent queue, and pauses the game
 * while open. Open resets onConfirm to Close, and each step then appends its own action.
 * Confirming by button or by clicking the mask therefore closes the panel first and then runs that
 * action, which usually records the step as done and saves. Queued steps are replayed one per map
 * load, after the first-run and upgrade checks.
 */
using System;
using UnityEngine;
using UnityEngine.UI;
using SolmeLin;
using EnumExtensions;
using UnityEngine.EventSystems;

public class JaneDialogView : Panel
{
    /// <summary>
    /// Multicast callback run by Confirm; Open replaces it with Close, discarding any callbacks
    /// left from an earlier step.
    /// </summary>
    public VoidDelegate onConfirm = GlobalEventManager.VoidIdle;

    [Header("Dialog Message")]
    public Image janeImage;
    public Image dialogBubble;
    public Text dialogMessage;
    public Button buttonConfirm;
    public EventTrigger maskTrigger;

    [Space]
    [Header("Yellow Label")]
    public RectTransform tutorialContainer;

    [Header("TutorialSteps")]
    public RectTransform tutorialSwitchPrefab;

    [Header("TutorialSteps")]
    public RectTransform tutorialShakePrefab;

    [Header("TutorialSteps")]
    public RectTransform tutorialPowerPrefab;

    [Header("TutorialSteps")]
    public RectTransform tutorialMissionsPrefab;

    [Header("TutorialSteps")]
    public RectTransform tutorialShopPrefab;

    [Header("TutorialSteps")]
    public RectTransform tutorialFirstRunPrefab;

    /// <summary>
    /// Events are hooked only when the base subscription succeeds; the costume-scrap and
    /// enemy-attach handlers are added only while their steps are still undone, and each removes
    /// itself after firing once.
    /// </summary>
    public override bool Subscribe()
    {
        if(base.Subscribe())
        {
            GlobalEventManager.Events.requestJaneDialog += OnJaneDialogRequest;
            GlobalEventManager.Events.requestTutorialStep += OnTutorialStepRequest;
            GlobalEventManager.Events.requestTutorialStepQueue += OnTutorialStepQueueRequest;
            GlobalEventManager.Events.mapLoaded += new VoidDelegate(OnMapLoaded);

            if(!PersistantData.Data.tutorialSteps.Has<TutorialStep>(TutorialStep.UpgradeCostume))
                GlobalEventManager.Events.costumeScrapsGained += OnCostumeScrapGained;

            if(!PersistantData.Data.tutorialSteps.Has<TutorialStep>(TutorialStep.Shake))
                GlobalEventManager.Events.enemyAttachedToPlayer += OnEnemyAttachedToPlayer;

            // These listeners are undone by RemoveAllListeners and triggers.Clear in Unsubscribe,
            // which also drop any other listeners on those components.
            buttonConfirm.onClick.AddListener(Confirm);
            maskTrigger.AddEventTriggerListener(EventTriggerType.PointerClick, OnMaskClick);
            return true;
        }

        return false;
    }

    public override bool Unsubscribe()
    {
        if(base.Unsubscribe())
        {
            GlobalEventManager.Events.requestJaneDialog -= OnJaneDialogRequest;
            GlobalEventManager.Events.requestTutorialStep -= OnTutorialStepRequest;
            GlobalEventManager.Events.requestTutorialStepQueue -= OnTutorialStepQueueRequest;
            GlobalEventManager.Events.mapLoaded -= OnMapLoaded;
            // Removing a handler that was never added, or that already removed itself, has no
            // effect on a C# event.
            GlobalEventManager.Events.costumeScrapsGained -= OnCostumeScrapGained;
            GlobalEventManager.Events.enemyAttachedToPlayer -= OnEnemyAttachedToPlayer;

            buttonConfirm.onClick.RemoveAllListeners();
            maskTrigger.triggers.Clear();
            return true;
        }

        return false;
    }

    /// <summary>
    /// Requests at most one tutorial per map load. In the first session only FirstRun is offered;
    /// later, UpgradeWeapon comes first if the player still has one weapon and enough gold, then
    /// UpgradePower if no power is unlocked, and otherwise the oldest queued step is taken.
    /// </summary>
    private void OnMapLoaded()
    {
        if(PersistantData.Data.playSessionCount <= 1)
        {
            if(!PersistantData.Data.tutorialSteps.Has<TutorialStep>(TutorialStep.FirstRun))
            {
                OnTutorialStepRequest(TutorialStep.FirstRun);
            }
        }
        else
        {
            if(!PersistantData.Data.tutorialSteps.Has<TutorialStep>(TutorialStep.UpgradeWeapon))
            {
                // Example: with one weapon unlocked and gold at least the shotgun's first-level
                // upgrade cost, the weapon upgrade tutorial is requested and the queue is left
                // untouched.
                if(PersistantData.Data.unlockedWeaponCount <= 1 && PersistantData.Data.gold >= Definitions.weapon("shotgun").levels[0].upgrade_cost)
                {
                    OnTutorialStepRequest(TutorialStep.UpgradeWeapon);
                    return;
                }
            }

            if(!PersistantData.Data.tutorialSteps.Has<TutorialStep>(TutorialStep.UpgradePower))
            {
                if(PersistantData.Data.unlockedPowerCount == 0 && PersistantData.Data.gold >= Definitions.shop.idToItem["unlock_powerup_frenzy"].cost)
                {
                    OnTutorialStepRequest(TutorialStep.UpgradePower);
                    return;
                }
            }

            // The head of the queue is removed before the check, so a step already completed is
            // dropped and Save persists the shorter queue; if a dialog is still showing,
            // OnTutorialStepRequest may queue the step again.
            if(PersistantData.Data._stepQueue.Count > 0)
            {
                TutorialStep step = PersistantData.Data._stepQueue[0];
                PersistantData.Data._stepQueue.RemoveAt(0);

                if(!PersistantData.Data.tutorialSteps.Has<TutorialStep>(step))
                    OnTutorialStepRequest(step);
                else
                    PersistantData.Data.Save();
            }
        }
    }

    /// <summary>
    /// One-shot trigger for the Shake tutorial: it raises the request through the global event and
    /// then unsubscribes, so later attachments do nothing.
    /// </summary>
    private void OnEnemyAttachedToPlayer(Enemy enemy)
    {
        GlobalEventManager.Events.requestTutorialStep(TutorialStep.Shake);
        GlobalEventManager.Events.enemyAttachedToPlayer -= OnEnemyAttachedToPlayer;
    }

    private void OnCostumeScrapGained(PersistantData.CostumeData costume, int ammount)
    {
        GlobalEventManager.Events.requestTutorialStep(TutorialStep.UpgradeCostume);
        GlobalEventManager.Events.costumeScrapsGained -= OnCostumeScrapGained;
    }

    /// <summary>
    /// Shows a free-form message with the speech bubble; since Open sets onConfirm to Close,
    /// confirming only closes the panel and resumes time.
    /// </summary>
    private void OnJaneDialogRequest(string message)
    {
        dialogMessage.text = message;
        gameObject.SetActive(true);
        dialogBubble.gameObject.SetActive(true);
        Open();
    }

    /// <summary>
    /// While another dialog or the campaign view is showing, steps are triaged: Shake, Switch,
    /// UsePower and Mexico still show at once, the upgrade and Mission steps are queued for a later
    /// map load, FirstRun is marked done and saved without showing, and any other step is dropped.
    /// </summary>
    private void OnTutorialStepRequest(TutorialStep step)
    {
        if(DialogService.IsDialogShowing || CampaignController.IsViewShowing)
        {
            switch(step)
            {
            case TutorialStep.Shake:
            case TutorialStep.Switch:
            case TutorialStep.UsePower:
                break;
            case TutorialStep.Mission:
                OnTutorialStepQueueRequest(step);
                return;
            case TutorialStep.UpgradeWeapon:
                OnTutorialStepQueueRequest(step);
                return;
            case TutorialStep.UpgradePower:
                OnTutorialStepQueueRequest(step);
                return;
            case TutorialStep.UpgradeCostume:
                OnTutorialStepQueueRequest(step);
                return;
            case TutorialStep.Mexico:
                break;
            case TutorialStep.FirstRun:
                PersistantData.Data.tutorialSteps = PersistantData.Data.tutorialSteps.Add<TutorialStep>(step);
                PersistantData.Data.Save();
                return;
            default:
                return;
            }
        }

        // The bubble is hidden by default, and steps that speak turn it back on below. Open pauses
        // time and resets onConfirm, so step callbacks must be appended after it.
        dialogBubble.gameObject.SetActive(false);
        Open();

        RectTransform popupTransform = null;

        switch(step)
        {
        case TutorialStep.Shake:
            // Appended after Close, so on confirm the panel closes and time resumes before the
            // melee attack is requested and the step is recorded.
            onConfirm += () => 
            {
                GlobalEventManager.Events.requestMeleeAttack();
                PersistantData.Data.tutorialSteps = PersistantData.Data.tutorialSteps.Add<TutorialStep>(step);
                PersistantData.Data.Save();
            };

            popupTransform = Instantiate(tutorialShakePrefab);
            popupTransform.SetParent(tutorialContainer, false);
            popupTransform.localScale = Vector3.one;
            popupTransform.localPosition = Vector3.zero;
            break;
        case TutorialStep.Switch:
            onConfirm += () => 
            {
                GlobalEventManager.Events.requestWeaponSwitch();
                PersistantData.Data.tutorialSteps = PersistantData.Data.tutorialSteps.Add<TutorialStep>(step);
                PersistantData.Data.Save();
            };

            popupTransform = Instantiate(tutorialSwitchPrefab);
            popupTransform.SetParent(tutorialContainer, false);
            popupTransform.localScale = Vector3.one;
            popupTransform.localPosition = Vector3.zero;
            break;
        case TutorialStep.UsePower:
            onConfirm += () => 
            {
                PersistantData.Data.tutorialSteps = PersistantData.Data.tutorialSteps.Add<TutorialStep>(step);
                PersistantData.Data.Save();
            };

            popupTransform = Instantiate(tutorialPowerPrefab);
            popupTransform.SetParent(tutorialContainer, false);
            popupTransform.localScale = Vector3.one;
            popupTransform.localPosition = Vector3.zero;
            break;
        case TutorialStep.Mission:
            dialogBubble.gameObject.SetActive(true);
            dialogMessage.text = "hard working deputies make me happy...\ndon't forget to check your missions!";
            // Undoes the pause that Open just applied, so the game keeps running behind this
            // message; Shake, Switch and UsePower leave the time scale at 0.
            Time.timeScale = 1f;
            onConfirm += () => 
            {
                GlobalEventManager.Events.requestMissionView();
                PersistantData.Data.tutorialSteps = PersistantData.Data.tutorialSteps.Add<TutorialStep>(step);
                PersistantData.Data.Save();
            };

            popupTransform = Instantiate(tutorialMissionsPrefab);
            popupTransform.SetParent(tutorialContainer, false);
            popupTransform.localScale = Vector3.one;
            popupTransform.localPosition = Vector3.zero;
            break;
        case TutorialStep.UpgradeWeapon:
            dialogBubble.gameObject.SetActive(true);
            dialogMessage.text = "let's make you bang harder.\ntime to get a bigger gun!";
            Time.timeScale = 1f;
            onConfirm += () => 
            {
                GlobalEventManager.Events.requestShopCategory(ShopCategory.Weapons);
                PersistantData.Data.tutorialSteps = PersistantData.Data.tutorialSteps.Add<TutorialStep>(step);
                PersistantData.Data.Save();
            };

            popupTransform = Instantiate(tutorialShopPrefab);
            popupTransform.SetParent(tutorialContainer, false);
            popupTransform.localScale = Vector3.one;
            popupTransform.localPosition = Vector3.zero;
            break;
        case TutorialStep.UpgradePower:
            dialogBubble.gameObject.SetActive(true);
            dialogMessage.text = "no shame in using enhancements to improve your performance...\nlet's get some powerups!";
            Time.timeScale = 1f;
            onConfirm += () => 
            {
                GlobalEventManager.Events.requestShopCategory(ShopCategory.Powers);
                PersistantData.Data.tutorialSteps = PersistantData.Data.tutorialSteps.Add<TutorialStep>(step);
                PersistantData.Data.Save();
            };

            popupTransform = Instantiate(tutorialShopPrefab);
            popupTransform.SetParent(tutorialContainer, false);
            popupTransform.localScale = Vector3.one;
            popupTransform.localPosition = Vector3.zero;
            break;
        // No popup prefab is added for this step, so only the bubble text is shown.
        case TutorialStep.UpgradeCostume:
            dialogBubble.gameObject.SetActive(true);
            dialogMessage.text = "you have just collected a costume scrap!\nUse them to unlock and upgrade Jane's costumes!";
            Time.timeScale = 1f;
            onConfirm += () => 
            {
                PersistantData.Data.tutorialSteps = PersistantData.Data.tutorialSteps.Add<TutorialStep>(step);
                PersistantData.Data.Save();
            };
            break;
        case TutorialStep.FirstRun:
            Time.timeScale = 1f;
            onConfirm += () => 
            {
                PersistantData.Data.tutorialSteps = PersistantData.Data.tutorialSteps.Add<TutorialStep>(step);
                PersistantData.Data.Save();
            };

            popupTransform = Instantiate(tutorialFirstRunPrefab);
            popupTransform.SetParent(tutorialContainer, false);
            popupTransform.localScale = Vector3.one;
            popupTransform.localPosition = Vector3.zero;
            break;
        // Other steps, Mexico among them, close at once through Confirm, since onConfirm holds
        // only Close at this point.
        default:
            Confirm();
            break;
        }
    }

    /// <summary>
    /// Duplicates are ignored, so a step sits in the persistent queue at most once; nothing is
    /// saved here.
    /// </summary>
    private void OnTutorialStepQueueRequest(TutorialStep step)
    {
        if(!PersistantData.Data._stepQueue.Contains(step))
            PersistantData.Data._stepQueue.Add(step);
    }

    /// <summary>
    /// Every open pauses the game, drops callbacks from a previous step and removes any popup left
    /// in the container before the base panel opens.
    /// </summary>
    public override void Open()
    {
        Time.timeScale = 0f;
        onConfirm = Close;
        tutorialContainer.ClearChildren();
        base.Open();
    }

    private void Confirm()
    {
        onConfirm();
    }

    /// <summary>
    /// Does not call the base Close; it only deactivates the object and restores the normal time
    /// scale.
    /// </summary>
    public override void Close()
    {
        gameObject.SetActive(false);
        Time.timeScale = 1f;
    }

    /// <summary>
    /// Clicking the background mask counts as confirming.
    /// </summary>
    private void OnMaskClick(BaseEventData data)
    {
        Confirm();
    }
}
