/*
 * Turns a held HUD button into a stream of movement requests. A press sends one requestMovement
 * with the button's movement and pushes a DetectHoldState. That state sends another request on
 * each late update while the button reports it is clicked, until release removes the state again.
 */
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

using System.Collections.Generic;

using SolmeLin;

/// <summary>
/// Button that dispatches its input as movement
/// </summary>
public class MovementButtonView : HUDButtonView
{
    public bool isClicked { get { return _isClicked; } }

    public Movement movement;

    public DetectHoldState detectHoldState;

    public override void OnPointerDown(BaseEventData eventData)
    {
        base.OnPointerDown(eventData);

        AddState(detectHoldState);

        GlobalEventManager.Events.requestMovement(movement);
    }

    public override void OnPointerUp(BaseEventData eventData)
    {
        base.OnPointerUp(eventData);

        RemoveState(detectHoldState);
    }

    /// <summary>
    /// Entering the button while the left mouse button is held counts as a press, so dragging
    /// across buttons switches movement without lifting.
    /// </summary>
    public override void OnPointerEnter(BaseEventData eventData)
    {
        if(Input.GetMouseButton(0))
        {
            OnPointerDown(eventData);
        }
    }

    private void DetectHold()
    {
        if(_isClicked)
        {
            GlobalEventManager.Events.requestMovement(movement);
        }
    }

    public override void ConstructAvailableStates()
    {
        base.ConstructAvailableStates();

        detectHoldState = new DetectHoldState(this);
    }

    /// <summary>
    /// Starts a fresh stack with capacity for two states. The hold state is the only one this class
    /// adds.
    /// </summary>
    public override void InitializeStateStack()
    {
        _stateStack = new List<IState>(2);
    }
}

public class DetectHoldState : SolmeLin.StateObject<MovementButtonView>
{
    public DetectHoldState() : base()
    {
        _hasUpdate = true;
        InitializeState();
    }

    public DetectHoldState(MovementButtonView controlledObject) : base()
    {
        _controlledObject = controlledObject;
        _hasUpdate = true;
        InitializeState();
    }

    /// <summary>
    /// Runs each late update while the state is on the stack. It repeats the request only when
    /// isClicked is true, so no request goes out once the button no longer reports a click.
    /// </summary>
    public override bool LateUpdateState()
    {
        if (_controlledObject.isClicked)
        {
            GlobalEventManager.Events.requestMovement(_controlledObject.movement);
        }

        return false;
    }
}
