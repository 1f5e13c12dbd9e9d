/*
 * Eases the object's local height toward target_altitude with SmoothDamp over about move_time
 * seconds, and holds local x and z at zero.
 */
using UnityEngine;

public class FootAltitudeControl : MonoBehaviour 
{
	public float target_altitude;
	public float current_altitude;
	public float move_time;
	
	private float _vel;
	
	void Update() 
	{
		current_altitude = Mathf.SmoothDamp(current_altitude, target_altitude, ref _vel, move_time);
		transform.localPosition = new Vector3(0f, current_altitude, 0f);
	}
}
