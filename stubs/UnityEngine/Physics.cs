// Stand-in for the Unity engine: Physics (queries over live colliders, rigidbody motion, trigger messages).
using System.Collections.Generic;

namespace UnityEngine
{
	public static class Physics
	{
		public const int IgnoreRaycastLayer = 1 << 2;
		public const int DefaultRaycastLayers = ~IgnoreRaycastLayer;
		public const int AllLayers = ~0;

		public static Vector3 gravity = new Vector3(0f, -9.81f, 0f);

		// Trigger contacts of the last step, by pair key.
		static Dictionary<long, Collider[]> s_Contacts = new Dictionary<long, Collider[]>();

		public static bool Raycast(Ray ray, out RaycastHit hitInfo, float maxDistance = Mathf.Infinity, int layerMask = DefaultRaycastLayers)
		{
			return Raycast(ray.origin, ray.direction, out hitInfo, maxDistance, layerMask);
		}

		public static bool Raycast(Vector3 origin, Vector3 direction, out RaycastHit hitInfo, float maxDistance = Mathf.Infinity, int layerMask = DefaultRaycastLayers)
		{
			List<RaycastHit> hits = CastAll(origin, direction, maxDistance, layerMask);
			hitInfo = hits.Count > 0 ? hits[0] : new RaycastHit();
			return hits.Count > 0;
		}

		public static RaycastHit[] RaycastAll(Ray ray, float maxDistance = Mathf.Infinity, int layerMask = DefaultRaycastLayers)
		{
			return CastAll(ray.origin, ray.direction, maxDistance, layerMask).ToArray();
		}

		public static RaycastHit[] RaycastAll(Vector3 origin, Vector3 direction, float maxDistance = Mathf.Infinity, int layerMask = DefaultRaycastLayers)
		{
			return CastAll(origin, direction, maxDistance, layerMask).ToArray();
		}

		// Triggers count, as with Unity's default query settings.
		public static Collider[] OverlapSphere(Vector3 position, float radius, int layerMask = AllLayers)
		{
			Collider.Shape probe = new Collider.Shape();
			probe.sphere = true;
			probe.center = position;
			probe.radius = radius;
			List<Collider> found = new List<Collider>();
			foreach (Collider c in Live())
				if (InMask(c, layerMask) && Collider.Overlap(probe, c.WorldShape()))
					found.Add(c);
			return found.ToArray();
		}

		// One fixed step: move the non-kinematic bodies, then send OnTriggerEnter/Stay/Exit.
		// As in Unity, a pair reports only if one collider is a trigger and one has a Rigidbody.
		public static void Simulate(float step)
		{
			// Bodies here only fall, slow down under drag and move: colliders that are not
			// triggers never block one another and get no OnCollision messages, unlike Unity's
			// simulation.
			foreach (Object o in Object.FindObjectsOfType(typeof(Rigidbody)))
			{
				Rigidbody body = (Rigidbody)o;
				if (body.isKinematic)
					continue;
				if (body.useGravity)
					body.velocity += gravity * step;
				if (body.drag > 0f)
					body.velocity *= 1f / (1f + body.drag * step);
				body.transform.position += body.velocity * step;
			}

			List<Collider> live = Live();
			Collider.Shape[] shapes = new Collider.Shape[live.Count];
			Rigidbody[] bodies = new Rigidbody[live.Count];
			for (int i = 0; i < live.Count; i++)
			{
				shapes[i] = live[i].WorldShape();
				bodies[i] = live[i].attachedRigidbody;
			}
			Dictionary<long, Collider[]> contacts = new Dictionary<long, Collider[]>();
			List<KeyValuePair<string, Collider[]>> events = new List<KeyValuePair<string, Collider[]>>();
			for (int i = 0; i < live.Count; i++)
			{
				for (int j = i + 1; j < live.Count; j++)
				{
					Collider a = live[i];
					Collider b = live[j];
					if (!a.isTrigger && !b.isTrigger)
						continue;
					if ((object)bodies[i] == null && (object)bodies[j] == null)
						continue;
					if ((object)bodies[i] == (object)bodies[j] || (object)a.gameObject == (object)b.gameObject)
						continue;
					if (!Collider.Overlap(shapes[i], shapes[j]))
						continue;
					Collider[] pair = a.GetInstanceID() < b.GetInstanceID() ? new Collider[] { a, b } : new Collider[] { b, a };
					long key = ((long)pair[0].GetInstanceID() << 32) | (uint)pair[1].GetInstanceID();
					contacts[key] = pair;
					events.Add(new KeyValuePair<string, Collider[]>(s_Contacts.ContainsKey(key) ? "OnTriggerStay" : "OnTriggerEnter", pair));
				}
			}
			foreach (KeyValuePair<long, Collider[]> old in s_Contacts)
				if (!contacts.ContainsKey(old.Key) && IsLive(old.Value[0]) && IsLive(old.Value[1]))
					events.Add(new KeyValuePair<string, Collider[]>("OnTriggerExit", old.Value));
			s_Contacts = contacts;

			// A handler may switch a collider off or destroy it; later messages for it are dropped.
			foreach (KeyValuePair<string, Collider[]> e in events)
			{
				Collider a = e.Value[0];
				Collider b = e.Value[1];
				bool exit = e.Key == "OnTriggerExit";
				if (!exit && !(IsLive(a) && IsLive(b)))
					continue;
				Send(a, e.Key, b);
				if (!exit && !(IsLive(a) && IsLive(b)))
					continue;
				Send(b, e.Key, a);
			}
		}

		// To the collider's object, and to its Rigidbody's object when that is another one.
		static void Send(Collider self, string message, Collider other)
		{
			if (self == null)
				return;
			GameObject target = self.gameObject;
			Rigidbody body = self.attachedRigidbody;
			target.SendMessage(message, other, SendMessageOptions.DontRequireReceiver);
			if (body != null && (object)body.gameObject != (object)target && body.gameObject.activeInHierarchy)
				body.gameObject.SendMessage(message, other, SendMessageOptions.DontRequireReceiver);
		}

		static bool InMask(Collider c, int layerMask)
		{
			return ((1 << c.gameObject.layer) & layerMask) != 0;
		}

		static bool IsLive(Collider c)
		{
			return c != null && (object)c.gameObject != null && c.enabled && c.gameObject.activeInHierarchy;
		}

		// Enabled colliders on active objects.
		static List<Collider> Live()
		{
			List<Collider> live = new List<Collider>();
			foreach (Object o in Object.FindObjectsOfType(typeof(Collider)))
			{
				Collider c = (Collider)o;
				if (c.enabled)
					live.Add(c);
			}
			return live;
		}

		static List<RaycastHit> CastAll(Vector3 origin, Vector3 direction, float maxDistance, int layerMask)
		{
			List<RaycastHit> hits = new List<RaycastHit>();
			Vector3 dir = direction.normalized;
			if (dir == Vector3.zero)
				return hits;
			foreach (Collider c in Live())
			{
				float distance;
				if (!InMask(c, layerMask) || !Collider.Cast(c.WorldShape(), origin, dir, out distance) || distance > maxDistance)
					continue;
				RaycastHit hit = new RaycastHit();
				hit.point = origin + dir * distance;
				hit.distance = distance;
				hit.collider = c;
				hits.Add(hit);
			}
			hits.Sort((x, y) => x.distance.CompareTo(y.distance));
			return hits;
		}
	}
}
