// Stand-in for the Unity engine: Camera (orthographic screen/world maths, nothing drawn) and Screen.
using System.Collections.Generic;

namespace UnityEngine
{
	public static class Screen
	{
		public static int width
		{
			get { return 1280; }
		}

		public static int height
		{
			get { return 720; }
		}
	}

	/// <summary>Maps screen pixels to the world as an orthographic camera at its position looking along +z.</summary>
	public class Camera : Behaviour
	{
		private static readonly List<Camera> s_Cameras = new List<Camera>();

		public float orthographicSize = 5f;

		public Camera()
		{
			s_Cameras.Add(this);
		}

		/// <summary>The first enabled, active camera tagged MainCamera, else the first enabled, active camera.</summary>
		public static Camera main
		{
			get
			{
				s_Cameras.RemoveAll(c => c == null);
				Camera first = null;
				foreach (Camera c in s_Cameras)
				{
					if (!c.enabled || !c.gameObject.activeInHierarchy)
					{
						continue;
					}
					if (c.gameObject.tag == "MainCamera")
					{
						return c;
					}
					if (first == null)
					{
						first = c;
					}
				}
				return first;
			}
		}

		private float unitsPerPixel
		{
			get { return 2f * orthographicSize / Screen.height; }
		}

		public Vector3 ScreenToWorldPoint(Vector3 position)
		{
			Vector3 p = transform.position;
			float u = unitsPerPixel;
			return new Vector3(p.x + (position.x - Screen.width / 2f) * u, p.y + (position.y - Screen.height / 2f) * u, p.z + position.z);
		}

		public Vector3 WorldToScreenPoint(Vector3 position)
		{
			Vector3 p = transform.position;
			float u = unitsPerPixel;
			return new Vector3((position.x - p.x) / u + Screen.width / 2f, (position.y - p.y) / u + Screen.height / 2f, position.z - p.z);
		}

		public Ray ScreenPointToRay(Vector3 position)
		{
			return new Ray(ScreenToWorldPoint(new Vector3(position.x, position.y, 0f)), Vector3.forward);
		}
	}
}
