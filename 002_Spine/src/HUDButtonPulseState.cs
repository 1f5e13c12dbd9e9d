using SolmeLin;
using UnityEngine;

public class HUDButtonPulseState : StateObject<HUDButtonView> 
{
    // time value used for handling the state
	private float _timer;	

    // Curve that will scale the visual
	public AnimationCurve curve;

    // The maximum scale the visual will reach
	public float maxScale = 0.2f;

    // The duration of the state
	public float duration = 0.3f;

    /// <summary>
    /// "empty" constructor used for object pooling 
    /// </summary>        
    public HUDButtonPulseState()
    {        
        _hasUpdate = true;
        InitializeState();
    }

    /// <summary>
    /// Sets up this state without adding it to the controlled object (don't use this constructor unless you know what you're doing)
    /// </summary>
    /// <param name="controlledObject">Controlled object for this state</param>       
    public HUDButtonPulseState(HUDButtonView controlledObject, AnimationCurve curve)
    {
        _controlledObject = controlledObject;
		_hasUpdate = true;
		this.curve = curve;
		
        InitializeState();        
    }

    /// <summary>
    /// This method is run when the state enters the state stack
    /// </summary>
    public override void EnterState()
    {
        _timer = duration;
        _controlledObject.visual.localScale = Vector3.one;
    }
	
    /// <summary>
    /// This method is called every frame, returns TRUE if the state finished its job and can be exited
    /// </summary>
    /// <returns>returns TRUE if the state finished its job and can be exited</returns>
    public override bool UpdateState()
    {
		// Unscaled time keeps the pulse running while the game's time scale is zero, such as
		// behind a pause screen.
		_timer -= Time.unscaledDeltaTime;
		if (_timer < 0)
		{
			_timer = 0;
		}
		
		// Runs from 0 to 1 over the state, so duration must be above zero. With duration 0.3, fill
		// is 0.5 after 0.15 s.
		float fill = 1 - _timer / duration;
		
		float scaleDelta = curve.Evaluate(fill) * maxScale;

		// With the curve at 1 and maxScale 0.2, the visual reaches 1.2 times its size.
		_controlledObject.visual.localScale = Vector3.one * (1 + scaleDelta);
		
        if (_timer <= 0)
		{
			return true;
		}        
		
        return false;
    }

    /// <summary>
    /// This method is run when the state exits the state stack
    /// </summary>
    public override void ExitState()
    {
		// Resetting the size means a pulse cut short never leaves the visual scaled.
		_controlledObject.visual.localScale = Vector3.one;
    }    
}
