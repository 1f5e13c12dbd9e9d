/*
 * Destroys every child of a transform, walking from the last index down to the first.
 */
using UnityEngine;

namespace SolmeLin
{
	public static class TransformExtensions
	{
		public static void ClearChildren(this Transform transform)
		{
			Transform child = null;
			for (int i = transform.childCount - 1; i >= 0; i--)
			{
				child = transform.GetChild(i);
				GameObject.Destroy(child.gameObject);	
			}
		}
	}
}
