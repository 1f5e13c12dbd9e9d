/*
 * Two state objects let a state machine drive a PlayerController. OldPlayerCharacterSet forwards
 * update, late update and fixed update to the controller's own routines and returns their results
 * unchanged. InputState only polls keyboard input on each update. Both call the base
 * initialization first and then set _hasUpdate, so the machine's update hooks reach them.
 */
using UnityEngine;

public class OldPlayerCharacterSet : SolmeLin.StateObject<PlayerController>
{
    public OldPlayerCharacterSet()
    {
        InitializeState();
    }

    public OldPlayerCharacterSet(PlayerController co)
    {
        _controlledObject = co;
        InitializeState();
    }

    public override void InitializeState()
    {
        base.InitializeState();

        _hasUpdate = true;
    }

    public override bool UpdateState()
    {
        return _controlledObject.UpdatePC();
    }
    public override bool LateUpdateState()
    {
        return _controlledObject.LateUpdatePC();
    }
    public override bool FixedUpdateState()
    {
        return _controlledObject.MovementBlockerChecker();
    }
}

public class InputState : SolmeLin.StateObject<PlayerController>
{
    public InputState() { InitializeState();}

    public InputState(PlayerController co)
    {
        _controlledObject = co;
        InitializeState();
    }

    public override void InitializeState()
    {
        base.InitializeState();

        _hasUpdate = true;
    }

    public override bool UpdateState()
    {
        _controlledObject.ProccessKeyboardInput();
        // InputState returns false after every poll, whatever the input did.
        return false;
    }
}
