/*
 * Shows the current level's timer, rewriting the text only after the timer has moved more than
 * half a second past the last value shown. It removes itself in gameMode 1. The static StartTimer
 * and StopTimer act on the single shared instance and do nothing when there is none.
 */
using UnityEngine;

public class LevelTimer : MonoBehaviour {
	
	
	private float timeElapsed;
	private bool started;
	private float lastDisplayedTime;
	
	private static LevelTimer sharedTimer = null;
	
	public InterfaceText caption;
	public InterfaceText timeDisplay;
	
	void Awake()
	{
		// In gameMode 1 it returns before registering, so sharedTimer stays null and the static
		// calls do nothing.
		if( Persistence.vars["gameMode"] == 1 )
		{
			Destroy(this.gameObject);
			return;
		}
		
		sharedTimer = this;
	}
	
	void OnDestroy()
	{
		sharedTimer = null;
	}
	
	void Update () 
	{
		// For example, with the last shown value at 10.0, a timer of 10.4 leaves the text alone,
		// and 10.6 updates it.
		if( (Level.current.levelTimer - lastDisplayedTime) > 0.5f )
		{
			lastDisplayedTime =  Level.current.levelTimer;
			timeDisplay.SetTextNoLocalisation(Utility.formatTime(Level.current.levelTimer));
		}
	}
	
	//Static methods
	public static void StartTimer()
	{
		if(sharedTimer == null)
			return;

		sharedTimer.started = true;
		// Resetting to 0 lets the display refresh again after the level timer starts over from a
		// low value.
		sharedTimer.lastDisplayedTime = 0;
		sharedTimer.timeElapsed = 0;

	}
	
	public static void StopTimer()
	{
		if(sharedTimer == null)
			return;

		sharedTimer.started = false;
	}
}
