using UnityEngine;

/// <summary>
/// One day button of the old location screen: its number label, star marks and background.
/// </summary>
public class LevelButton : MonoBehaviour
{
	public TextMesh label;
	public GameObject[] stars;
	public Renderer background;
}
