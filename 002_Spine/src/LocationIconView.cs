/*
 * Shows the icon of the currently selected location and fades it in whenever the selection
 * changes. At Start it shows the stored selection. Each locationSelected event then swaps the
 * sprite and restarts the IconFadeState through the actor's state stack.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Assertions;
using SolmeLin;

public class LocationIconView : StateableActor
{
    [Header("Images")]
    public Image background;
    
    public Image icon;

    public Image socket;
    
    [Header("Fade Parameters")]
    public float fadeDuration = 1.0f;
    
    public IconFadeState fadeState;

    protected override void Start()
    {
        base.Start();
        
        OnLocationSelected(PersistantData.Data.selectedLocation);
    }

    public override bool Subscribe()
    {
        if (base.Subscribe())
        {
            GlobalEventManager.Events.locationSelected += OnLocationSelected;
            return true;
        }

        return false;
    }

    public override bool Unsubscribe()
    {
        if (base.Unsubscribe())
        {
            GlobalEventManager.Events.locationSelected -= OnLocationSelected;
            return true;
        }

        return false;
    }
    
    private void OnLocationSelected(string locationId)
    {
        // Removing the fade before adding it again restarts it from alpha 0, even if a fade is
        // still running.
        RemoveState(fadeState);

        // Ids missing from the location table fall back to the "EMPTY" sprite instead of keeping
        // the previous icon.
        Sprite sprite = UIResourceManager.Resources.locations["EMPTY"];
        icon.sprite = sprite;
        if (UIResourceManager.Resources.locations.TryGetValue(locationId, out sprite))
            icon.sprite = sprite;
        
        AddState(fadeState);
    }
    public override void ConstructAvailableStates()
    {
        fadeState = new IconFadeState(this);
    }

    public override void InitializeStateStack()
    {
        // A capacity of 1 matches the single fade state this view pushes.
        _stateStack = new List<IState>(1);
    }
}
