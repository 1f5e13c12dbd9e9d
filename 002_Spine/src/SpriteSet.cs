/*
 * Holds an array of sprites assigned in the inspector.
 */
using UnityEngine;

public class SpriteSet : MonoBehaviour
{
	public Sprite[] sprites;
}
