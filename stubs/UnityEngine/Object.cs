// Stand-in for the Unity engine: Object (names, destruction, Instantiate, Find).
using System;
using System.Collections.Generic;

namespace UnityEngine
{
	public class Object
	{
		static int _nextId = 1;
		internal int _id;
		internal bool _destroyed;
		string _name = "";

		public Object()
		{
			_id = _nextId++;
		}

		/// <summary>For an instance made without running its constructor.</summary>
		internal void EnsureId()
		{
			if (_id == 0)
			{
				_id = _nextId++;
			}
		}

		public virtual string name
		{
			get { return _name ?? ""; }
			set { _name = value ?? ""; }
		}

		public int GetInstanceID()
		{
			return _id;
		}

		public override string ToString()
		{
			return name + " (" + GetType().FullName + ")";
		}

		public override bool Equals(object other)
		{
			Object o = other as Object;
			if (other != null && ReferenceEquals(o, null))
			{
				return false;
			}
			return this == o;
		}

		public override int GetHashCode()
		{
			return _id;
		}

		internal static bool IsAlive(Object o)
		{
			return !ReferenceEquals(o, null) && !o._destroyed;
		}

		public static bool operator ==(Object a, Object b)
		{
			if (ReferenceEquals(a, b))
			{
				return true;
			}
			bool aAlive = IsAlive(a);
			bool bAlive = IsAlive(b);
			if (!aAlive && !bAlive)
			{
				return true;
			}
			return false;
		}

		public static bool operator !=(Object a, Object b)
		{
			return !(a == b);
		}

		public static implicit operator bool(Object o)
		{
			return IsAlive(o);
		}

		internal Object ShallowCopy()
		{
			Object copy = (Object)MemberwiseClone();
			copy._id = _nextId++;
			copy._destroyed = false;
			return copy;
		}

		public static void Destroy(Object obj)
		{
			Destroy(obj, 0f);
		}

		public static void Destroy(Object obj, float t)
		{
			if (!IsAlive(obj))
			{
				return;
			}
			EngineLoop.QueueDestroy(obj, t);
		}

		public static void DestroyImmediate(Object obj)
		{
			if (!IsAlive(obj))
			{
				return;
			}
			EngineLoop.DestroyNow(obj);
		}

		public static void DontDestroyOnLoad(Object target)
		{
			GameObject go = target as GameObject;
			if (go == null && target is Component)
			{
				go = ((Component)target).gameObject;
			}
			if (go != null)
			{
				// Unity's DontDestroyOnLoad only logs a warning for an object that is not a root;
				// this stub marks the root of that object's hierarchy instead.
				go.transform.root.gameObject._dontDestroy = true;
			}
		}

		public static Object Instantiate(Object original)
		{
			return EngineLoop.Clone(original);
		}

		public static T Instantiate<T>(T original) where T : Object
		{
			return (T)EngineLoop.Clone(original);
		}

		public static Object FindObjectOfType(Type type)
		{
			Object[] all = FindObjectsOfType(type);
			return all.Length > 0 ? all[0] : null;
		}

		public static T FindObjectOfType<T>() where T : Object
		{
			return (T)FindObjectOfType(typeof(T));
		}

		public static Object[] FindObjectsOfType(Type type)
		{
			List<Object> found = new List<Object>();
			foreach (GameObject go in EngineLoop.LiveObjects())
			{
				if (!go.activeInHierarchy)
				{
					continue;
				}
				if (type.IsInstanceOfType(go))
				{
					found.Add(go);
				}
				foreach (Component c in go._components)
				{
					if (type.IsInstanceOfType(c) && IsAlive(c))
					{
						found.Add(c);
					}
				}
			}
			return found.ToArray();
		}

		public static T[] FindObjectsOfType<T>() where T : Object
		{
			Object[] all = FindObjectsOfType(typeof(T));
			T[] result = new T[all.Length];
			for (int i = 0; i < all.Length; i++)
			{
				result[i] = (T)all[i];
			}
			return result;
		}
	}
}
