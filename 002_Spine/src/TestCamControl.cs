using UnityEngine;

/// <summary>
/// The level camera: it follows the player's x until unlink fixes it, and publishes its x in
/// x_coord for spawns, despawns and parallax.
/// </summary>
public class TestCamControl : MonoBehaviour
{
	public static TestCamControl instance;
	public static float x_coord;

	/// <summary>
	/// Distance kept between the player and the camera centre.
	/// </summary>
	public float offset_x;

	private bool _linked = true;

	void Awake()
	{
		instance = this;
		x_coord = transform.position.x;
	}

	void LateUpdate()
	{
		if (_linked && PlayerController.Player != null)
		{
			Vector3 position = transform.position;
			position.x = PlayerController.Player.transform.position.x + offset_x;
			transform.position = position;
		}
		x_coord = transform.position.x;
	}

	/// <summary>
	/// Stops following the player and holds the camera at x.
	/// </summary>
	public void unlink(float x)
	{
		_linked = false;
		Vector3 position = transform.position;
		position.x = x;
		transform.position = position;
		x_coord = x;
	}

	void OnDestroy()
	{
		if (instance == this)
		{
			instance = null;
		}
	}
}
