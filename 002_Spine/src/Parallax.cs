using UnityEngine;

/// <summary>
/// Moves a background plan with the camera: 1 scrolls with the level, below 1 lags behind (far
/// plans), above 1 runs ahead (near plans).
/// </summary>
public class Parallax : MonoBehaviour
{
	public float parallax_amount = 1f;

	private float _startX;

	void Start()
	{
		_startX = transform.localPosition.x;
	}

	void LateUpdate()
	{
		Vector3 position = transform.localPosition;
		position.x = _startX + (1f - parallax_amount) * TestCamControl.x_coord;
		transform.localPosition = position;
	}
}
