/*
 * Scenery that spawns at startingOffset relative to the player's x and scrolls left at a random
 * speed between minSpeed and maxSpeed. It is destroyed once it passes x = -40 or when a positive
 * lifeTime runs out.
 */
using UnityEngine;


public class Weed : MonoBehaviour
{

	
	public Animation targetAnim;
	public float minSpeed = 1f;
	public float maxSpeed = 30f;
	float speed = 1f;
	
	Transform myTransform;
	
	public bool move = true;
	public float lifeTime = -1f;
	public Vector3 startingOffset = Vector3.zero;
	public float animSpeed = 1f;
	
	void Awake ()
	{
		speed = Random.Range(minSpeed, maxSpeed);
		myTransform = gameObject.transform;
		if (PlayerController.Player != null) {
			myTransform.position = new Vector3(PlayerController.Player.transform.position.x + startingOffset.x, startingOffset.y, startingOffset.z);
		}
		
		if (targetAnim != null) {
			targetAnim["Take 001"].speed = animSpeed;
		}
	}
	
	// Update is called once per frame
	void Update ()
	{
		if (move) {
			myTransform.position = new Vector3(myTransform.position.x - speed * Time.deltaTime, myTransform.position.y, startingOffset.z);
			if (myTransform.position.x < -40f) {
				Destroy (gameObject);
			}
		}
		
		// A negative lifeTime, the default, means there is no time limit.
		if (lifeTime > 0f) {
			lifeTime -= Time.deltaTime;
			if (lifeTime <= 0f) {
				Destroy (gameObject);
			}
		}
	}
}
