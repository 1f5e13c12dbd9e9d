/*
 * Spawns a random prefab from spawn_pool at Start, then again after each random interval between
 * interval_min and interval_max seconds. Each spawn is offset from this position by up to
 * deviation on each axis.
 */
using UnityEngine;

public class SmokeSpawner : MonoBehaviour 
{
	public float interval_min;
	public float interval_max;
	
	public GameObject[] spawn_pool;
	private float _timeleft;
	
	public Vector3 deviation;
	
	public bool random_rot = false;

	void Start ()
	{
		puff();
	}
	
	void Update () 
	{
		_timeleft -= Time.deltaTime;
		
		if (_timeleft <= 0f)
		{
			puff();
		}
	}
	
	private void puff()
	{
		GameObject model = spawn_pool.GetRandom();
		GameObject spawn = GameObject.Instantiate(model);
		spawn.transform.localRotation = Quaternion.identity;
		spawn.transform.position = transform.position + new Vector3(Random.Range(-deviation.x, deviation.x), Random.Range(-deviation.y, deviation.y), Random.Range(-deviation.z, deviation.z));
	
		if (random_rot)
		{
			// The random spin is only about the z axis.
			spawn.transform.Rotate(0f, 0f, Random.Range(0f, 360f));	
		}
		
		_timeleft = Random.Range(interval_min, interval_max);
	}
}
