// Stand-in for the Unity engine: Collider, SphereCollider and BoxCollider (axis-aligned, rotation ignored).
using System;

namespace UnityEngine
{
	// Abstract as in practice in Unity: only its shapes can be added (and no placeholder is made for a Collider field).
	public abstract class Collider : Component
	{
		// Fields, so a prefab description can set them.
		public bool enabled = true;
		public bool isTrigger;

		// The Rigidbody on this object or the nearest parent that has one.
		public Rigidbody attachedRigidbody
		{
			get
			{
				for (Transform t = transform; t != null; t = t.parent)
				{
					Rigidbody body = t.GetComponent<Rigidbody>();
					if (body != null)
						return body;
				}
				return null;
			}
		}

		// The shape in world space: a sphere, or a box given by its half size.
		internal struct Shape
		{
			public bool sphere;
			public Vector3 center;
			public Vector3 half;
			public float radius;
		}

		internal abstract Shape WorldShape();

		internal Vector3 WorldCenter(Vector3 localCenter)
		{
			Transform t = transform;
			return t.position + Vector3.Scale(localCenter, t.lossyScale);
		}

		internal static bool Overlap(Shape a, Shape b)
		{
			if (a.sphere && b.sphere)
			{
				float r = a.radius + b.radius;
				return (a.center - b.center).sqrMagnitude <= r * r;
			}
			if (a.sphere || b.sphere)
			{
				Shape sphere = a.sphere ? a : b;
				Shape box = a.sphere ? b : a;
				Vector3 closest = Vector3.Min(Vector3.Max(sphere.center, box.center - box.half), box.center + box.half);
				return (closest - sphere.center).sqrMagnitude <= sphere.radius * sphere.radius;
			}
			Vector3 d = a.center - b.center;
			return Math.Abs(d.x) <= a.half.x + b.half.x && Math.Abs(d.y) <= a.half.y + b.half.y && Math.Abs(d.z) <= a.half.z + b.half.z;
		}

		// Where a ray (unit direction) enters the shape; a ray starting inside does not hit.
		internal static bool Cast(Shape s, Vector3 origin, Vector3 dir, out float distance)
		{
			distance = 0f;
			if (s.sphere)
			{
				Vector3 m = origin - s.center;
				float b = Vector3.Dot(m, dir);
				float c = m.sqrMagnitude - s.radius * s.radius;
				if (c <= 0f || b > 0f)
					return false;
				float disc = b * b - c;
				if (disc < 0f)
					return false;
				distance = -b - (float)Math.Sqrt(disc);
				return true;
			}
			float near = float.NegativeInfinity;
			float far = float.PositiveInfinity;
			int axis = -1;
			for (int i = 0; i < 3; i++)
			{
				float o = i == 0 ? origin.x : i == 1 ? origin.y : origin.z;
				float d = i == 0 ? dir.x : i == 1 ? dir.y : dir.z;
				float lo = (i == 0 ? s.center.x - s.half.x : i == 1 ? s.center.y - s.half.y : s.center.z - s.half.z);
				float hi = (i == 0 ? s.center.x + s.half.x : i == 1 ? s.center.y + s.half.y : s.center.z + s.half.z);
				if (d == 0f)
				{
					if (o < lo || o > hi)
						return false;
					continue;
				}
				float t1 = (lo - o) / d;
				float t2 = (hi - o) / d;
				if (t1 > t2)
				{
					float tmp = t1;
					t1 = t2;
					t2 = tmp;
				}
				if (t1 > near)
				{
					near = t1;
					axis = i;
				}
				if (t2 < far)
					far = t2;
				if (near > far)
					return false;
			}
			if (axis < 0 || near < 0f)
				return false;
			distance = near;
			return true;
		}
	}

	public class SphereCollider : Collider
	{
		public Vector3 center;
		public float radius = 0.5f;

		internal override Shape WorldShape()
		{
			Vector3 scale = transform.lossyScale;
			Shape s = new Shape();
			s.sphere = true;
			s.center = WorldCenter(center);
			s.radius = radius * Math.Max(Math.Abs(scale.x), Math.Max(Math.Abs(scale.y), Math.Abs(scale.z)));
			return s;
		}
	}

	public class BoxCollider : Collider
	{
		public Vector3 center;
		public Vector3 size = Vector3.one;

		internal override Shape WorldShape()
		{
			Vector3 scaled = Vector3.Scale(size, transform.lossyScale);
			Shape s = new Shape();
			s.center = WorldCenter(center);
			s.half = new Vector3(Math.Abs(scaled.x), Math.Abs(scaled.y), Math.Abs(scaled.z)) * 0.5f;
			return s;
		}
	}
}
