/*
 * Holds a slide's image, texts and sound id; Awake finds the image and texts itself when they are
 * not assigned.
 */
using UnityEngine;
using UnityEngine.UI;

public class Slide : MonoBehaviour
{
	public Text[] texts;

	public Image image;

	[Header("Slide Audio Clip Id")]
	public string soundId;

	private void Awake()
	{
		if (image == null)
		{
			image = GetComponent<Image>();
		}

		if (texts == null || texts.Length == 0)
		{
			texts = GetComponentsInChildren<Text>(true);
		}
	}
}
