using UnityEngine;

/// <summary>
/// Destroys its object once lifespan seconds have run out.
/// </summary>
public class TimedDeath : MonoBehaviour {
	public float lifespan;
	
	
	// Update is called once per frame
	void Update ()
	{
		lifespan -= Time.deltaTime;
		if (lifespan <= 0f)
		{
			Object.Destroy(gameObject);
		}
	}
}
