/*
 * Map button for one campaign location. It looks up the location's descriptor by id, shows its
 * sprite, and locks itself when the required previous level is not completed. A click broadcasts
 * the selected id. The first time SALOON or PARIS is chosen, it also records a tutorial step,
 * saves persistent data and asks for a hint dialog. It listens for game mode selection to show or
 * hide its socket image.
 */
using System;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Assertions;
using EnumExtensions;
using SolmeLin;

public class LocationButtonView : ButtonView
{
    public string locationId;
    
    public Image visual;

    public Image socket;

    public Image lockIcon;
    
    private Campaign.LocationDescriptor _descriptor;

    protected override void OnClick()
    {
        // The selection event is raised before the tutorial checks, so listeners see every click.
        GlobalEventManager.Events.locationSelected(locationId);

        if (!PersistantData.Data.tutorialSteps.Has(TutorialStep.Mexico) && locationId == "SALOON")
        {
            PersistantData.Data.tutorialSteps =
                PersistantData.Data.tutorialSteps.Add(TutorialStep.Mexico);
            
            // The step is saved right away, so the hint is not repeated in a later session.
            PersistantData.Data.Save();
            
            GlobalEventManager.Events.requestJaneDialog("if this is your first time, i recommend starting with the easier levels.");
        }
        
        if (!PersistantData.Data.tutorialSteps.Has(TutorialStep.Paris) && locationId == "PARIS")
        {
            PersistantData.Data.tutorialSteps =
                PersistantData.Data.tutorialSteps.Add(TutorialStep.Paris);
            
            PersistantData.Data.Save();
            
            GlobalEventManager.Events.requestJaneDialog("if this is your first time, i recommend starting with the easier levels.");
        }
    }

    protected override void Awake()
    {
        base.Awake();

        // Buttons given a locationId in the scene define themselves on wake; others wait for an
        // explicit Define call.
        if (!string.IsNullOrEmpty(locationId))
            Define(locationId);
    }

    public override bool Subscribe()
    {
        if (base.Subscribe())
        {
            GlobalEventManager.Events.commandGameMode += OnGameModeCommand;
            return true;
        }

        return false;
    }

    public override bool Unsubscribe()
    {
        if (base.Unsubscribe())
        {
            GlobalEventManager.Events.commandGameMode -= OnGameModeCommand;
            return true;
        }
        return false;
    }

    public void Define(Campaign.LocationDescriptor descriptor)
    {
        if (descriptor == null)
            return;

        Initialize();

        _descriptor = descriptor;

        // The sprite is looked up by locationId, not by the descriptor, so locationId must already
        // be set, and the indexer throws for an id with no sprite.
        visual.sprite = UIResourceManager.Resources.locations[locationId];

        // The lock is only ever switched on here; nothing re-enables the button or hides the lock
        // later.
        if (!Campaign.instance.CheckUnlockConditions(_descriptor.requiredPreviousLevelCompletedID))
        {
            lockIcon.gameObject.SetActive(true);
            visual.material = UIResourceManager.Resources.inactiveMaterial;
            _button.interactable = false;
        }
    }

    public void Define(string id)
    {
        locationId = id;
        
        // Only the first successful lookup defines the button; once _descriptor is set, later
        // calls just change locationId and do not refresh the visuals.
        if (_descriptor == null && Campaign.instance.locationDictionary.TryGetValue(id, out _descriptor))
        {
            Define(_descriptor);    
        }
    }

    public void Define()
    {
        // Re-runs Define with the current locationId and does nothing when it is empty.
        if (string.IsNullOrEmpty(locationId))
            return;
        
        Define(locationId);
    }

    private void OnGameModeCommand(GameMode mode, GameModeCommand command)
    {
        // Only Select commands matter. NORMAL hides the socket, SURVIVAL and HARD show it, ANY
        // leaves it as it is, and any other mode throws.
        if (command == GameModeCommand.Select)
        {
            switch (mode)
            {
                case GameMode.NORMAL:
                    socket.enabled = false;
                    break;
                case GameMode.SURVIVAL:
                    socket.enabled = true;
                    break;
                case GameMode.HARD:
                    socket.enabled = true;
                    break;
                case GameMode.ANY:
                    break;
                default:
                    throw new ArgumentOutOfRangeException();
            }
        }
    }
}
