using UnityEngine;

/// <summary>
/// The blob shadow under a character: it stays at the ground height it woke at while its owner
/// jumps or is knocked around. Its Renderer is switched off when the owner dies.
/// </summary>
public class Shadow : MonoBehaviour
{
	public float groundY;

	void Awake()
	{
		groundY = transform.position.y;
	}

	void LateUpdate()
	{
		Vector3 position = transform.position;
		position.y = groundY;
		transform.position = position;
	}
}
