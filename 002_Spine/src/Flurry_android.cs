/*
 * Sends each analytics event name to a static method of the Android Java activity, and logs the
 * integer that method returns.
 */
using UnityEngine;

public class Flurry_android: Flurry {
	
    public override void PostEvent(string eventName) {
		Debug.Log("flurry log "+ eventName);
		AndroidJavaClass _JaneClass = new AndroidJavaClass( "norvinor.JaneActivity" );
		Debug.Log("Proso find flurry  ");
		int result = _JaneClass.CallStatic<int>("flurryLogEvent",eventName);
		Debug.Log("Prosao klik "+result);
	}
}
