using UnityEngine;

/// <summary>
/// Marks a child that its LevelObject finds by name (find_named_child): on wake it registers with
/// the nearest LevelObject above it.
/// </summary>
public class NamedChild : MonoBehaviour
{
	void Awake()
	{
		for (Transform t = transform.parent; t != null; t = t.parent)
		{
			LevelObject owner = t.GetComponent<LevelObject>();
			if (owner != null)
			{
				owner.register_named_child(this);
				return;
			}
		}
	}
}
