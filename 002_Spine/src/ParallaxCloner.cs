using UnityEngine;

/// <summary>
/// Repeats a prop along a plan: clone(from, to) places copies of template every spacing units
/// between the two x values (local to this object) and hides the template.
/// </summary>
public class ParallaxCloner : MonoBehaviour
{
	/// <summary>
	/// The prop copied; the first child when not set.
	/// </summary>
	public GameObject template;
	public float spacing = 20f;

	public void clone(float from, float to)
	{
		if (template == null && transform.childCount > 0)
		{
			template = transform.GetChild(0).gameObject;
		}
		if (template == null || spacing <= 0f)
		{
			return;
		}

		Vector3 position = template.transform.localPosition;
		for (float x = from; x <= to; x += spacing)
		{
			GameObject copy = Instantiate(template);
			copy.transform.SetParent(transform);
			position.x = x;
			copy.transform.localPosition = position;
			copy.SetActive(true);
		}
		template.SetActive(false);
	}
}
