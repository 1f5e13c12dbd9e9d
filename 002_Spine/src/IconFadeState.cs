/*
 * Fades a location icon's alpha from 0 to 1 over the owner's fadeDuration. It uses unscaled time,
 * so the fade also runs while the game is paused. EnterState resets the timer and hides the icon,
 * and UpdateState raises the alpha each frame and returns true once the timer reaches zero.
 * ExitState forces full opacity.
 */
using UnityEngine;
using UnityEngine.Assertions;
using SolmeLin;

public class IconFadeState : StateObject<LocationIconView>
{
    private Color _iconColor;
    private float _duration;
    private float _timer;

    public IconFadeState() : base()
    {
        InitializeState();
    }

    public IconFadeState(LocationIconView co) : base()
    {
        _controlledObject = co;
        InitializeState();
    }

    public override void InitializeState()
    {
        _hasUpdate = true;
    }

    public override void EnterState()
    {
        _duration = _controlledObject.fadeDuration;
        _timer = _duration;

        _iconColor = new Color(1, 1, 1, 0);
        _controlledObject.icon.color = _iconColor;
    }

    public override bool UpdateState()
    {
        _timer -= Time.unscaledDeltaTime;

        if (_timer < 0)
            _timer = 0;
        
        // Progress runs from 0 to 1 as the timer drains; with fadeDuration 1 and 0.25 s left, t is
        // 0.75.
        float t = 1 - (_timer / _duration);
        _iconColor.a = t;
        _controlledObject.icon.color = _iconColor;
        
        if (_timer <= 0)
            return true;
        else
            return false;
    }

    public override void ExitState()
    {
        _iconColor.a = 1;
        _controlledObject.icon.color = _iconColor;
    }
}
