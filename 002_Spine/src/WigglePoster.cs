/*
 * At Start, gives the child Animation's "idle" state a random normalized time and a speed between
 * 0.95 and 1, then stops and plays it.
 */
using UnityEngine;

public class WigglePoster : MonoBehaviour 
{
	private Animation anim;
	
	private void selected()
	{

	}
	
	private void reset()
	{
		Debug.Log("resetting " + name);
		if (!anim)
		{
			anim = GetComponentInChildren<Animation>();
		}
		
		anim["idle"].normalizedTime = Random.Range(0.01f, 0.99f);
		anim["idle"].speed = Random.Range(0.95f, 1f);
		
		anim.Stop();
		anim.Play("idle");
	}
	
	void Start()
	{
		reset();
	}
}
