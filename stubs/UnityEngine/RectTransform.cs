// Stand-in for the Unity engine: RectTransform (a UI object's transform, plain state).
namespace UnityEngine
{
	public sealed class RectTransform : Transform
	{
		internal RectTransform()
		{
		}

		public Vector2 anchoredPosition
		{
			get { return new Vector2(localPosition.x, localPosition.y); }
			set { localPosition = new Vector3(value.x, value.y, localPosition.z); }
		}
	}
}
