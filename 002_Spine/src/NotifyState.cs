/*
 * Counts down a notification's display time in unscaled seconds, so it keeps running while
 * timeScale is zero, and can fill its progress image along the way. EnterState marks the view
 * Active and loads the duration; UpdateState returns true once the timer reaches zero, and
 * ExitState closes the view.
 */
using UnityEngine;
using SolmeLin;

public class NotifyState: StateObject<NotificationView>
{
    private float _timer;
    private float _duration;

    public NotifyState()
    {
        InitializeState();
    }

    public NotifyState(NotificationView co)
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
        _controlledObject.state = NotificationView.State.Active;
        _duration = _controlledObject.duration;
        _timer = _duration;
    }

    public override bool UpdateState()
    {
        _timer -= Time.unscaledDeltaTime;

        // Clamping keeps the fill ratio at 1 or below.
        if (_timer < 0.0f)
            _timer = 0.0f;

        if (_controlledObject.animateProgress)
        {
            float p = 1 - (_timer / _duration);
            // The 1.33 factor fills to the target by about 75% of the duration: with duration 4
            // and timer 1, p is 0.75 and t is 0.9975, and Lerp caps t at 1.
            _controlledObject.progress.fillAmount = Mathf.Lerp(0, _controlledObject._progressTarget, p * 1.33f);
        }

        if (_timer <= 0.0f)
            return true;

        return false;
    }

    public override void ExitState()
    {
        _controlledObject.Close();
    }

}
