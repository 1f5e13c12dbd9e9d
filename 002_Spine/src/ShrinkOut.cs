using UnityEngine;

public class ShrinkOut : MonoBehaviour
{
	public float speed = 1f;
	public float scale = 1f;
	
	// Update is called once per frame
	void Update ()
	{
		// Shrinks speed units per second, so a scale of 1 at speed 1 vanishes after one second.
		scale -= Time.deltaTime * speed;
		
		transform.localScale = Vector3.one * scale;
		
		if (scale <= float.Epsilon)
		{
			Object.Destroy(gameObject);
		}
	}
}
