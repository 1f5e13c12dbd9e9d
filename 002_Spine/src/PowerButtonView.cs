/*
 * A HUD button fires a power and then shows its cooldown through a CooldownState. AssignData must
 * run first: it stores the power record, hides the countdown label, builds the state bound to this
 * button and sets the icon. A press that passes the threshold check pushes that state and raises a
 * power-use request. On each update the state counts down. It writes the remaining seconds into
 * the power record, the button's fill fraction and the label, and returns true at zero.
 */
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

using System.Collections.Generic;

public class PowerButtonView : HUDCooldownButtonView
{
    public Text count;
    public PersistantData.PowerData _data;

    CooldownState cooldownState;
    
    public override void OnPointerDown(BaseEventData eventData)
    {
        // cooldown is the fraction CooldownState writes, falling from 1 toward 0. A press is
        // accepted only once that fraction is at or below activationRequirements.
        if (cooldown <= activationRequirements)
        {
            base.OnPointerDown(eventData);
            AddState(cooldownState);
            GlobalEventManager.Events.requestPowerUse.Invoke(_data);
        }
    }

    public override void OnCooldownChanged(float cooldown)
    {
        if (_isClicked)
        {
            // While the button is held, every cooldown change retries the press, so the power
            // fires again as soon as the fraction reaches the threshold.
            OnPointerDown(null);
        }
    }

    public void AssignData(PersistantData.PowerData data)
    {
        _data = data;

        count.gameObject.SetActive(false);
        // One state instance is created per assignment and reused for every press. Building it
        // also zeroes the stored cooldown.
        cooldownState = new CooldownState(this);

        Define(_data.definition);
    }

    public void Define(PowerDefinition definition)
    {
        this.icon.sprite = UIResourceManager.Resources.ui[definition.id];
    }

    public override void InitializeStateStack()
    {
        _stateStack = new List<SolmeLin.IState>(2);
    }

}

public class CooldownState : SolmeLin.StateObject<PowerButtonView>
{
    private float _timer;
    private float _duration;

    public CooldownState() { }

    public CooldownState(PowerButtonView co)
    {
        _controlledObject = co;
        InitializeState();
    }

    public override void InitializeState()
    {
        _hasUpdate = true;
        // The persisted cooldown starts at 0, so a freshly assigned power reads as ready.
        _controlledObject._data.cooldown = 0;
    }

    /// <summary>
    /// Duration is the level cooldown cut by the player's buff fraction, e.g. 10s with a 0.2 buff
    /// gives 8s; a buff of 1 gives 0, and a zero duration leaves the fill at 0.
    /// </summary>
    public override void EnterState()
    {
        _duration = _controlledObject._data.definition.levels[_controlledObject._data.level].cooldown * (1f - PlayerController.Player.powerCooldownBuffs[_controlledObject._data.id]);
        _timer = _duration;
        _controlledObject.count.gameObject.SetActive(true);
    }

    public override bool UpdateState()
    {
        _timer -= Time.deltaTime;
        // Clamping stops a frame overshoot from writing a negative time into the record or the
        // label.
        if (_timer < 0) _timer = 0f;
        _controlledObject._data.cooldown = _timer;
        _controlledObject.cooldown = _duration > 0 ? _timer / _duration : 0f;
        // One decimal place is shown, e.g. 2.345 remaining seconds displays as "2.3".
        _controlledObject.count.text = _timer.ToString("F1");
        // Returns true only on the frame the clamped timer reaches zero.
        if (_timer <= 0) return true;

        return false;
    }

    public override void ExitState()
    {
        _controlledObject.count.gameObject.SetActive(false);
    }


}
