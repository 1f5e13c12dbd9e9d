// Stand-in for the Unity engine: GameObject (components, hierarchy, active state, messages).
using System;
using System.Collections.Generic;

namespace UnityEngine
{
	public sealed class GameObject : Object
	{
		internal List<Component> _components = new List<Component>();
		internal Transform _transform;
		internal bool _activeSelf = true;
		internal bool _templateRoot;
		internal bool _dontDestroy;

		/// <summary>
		/// Any string can be assigned in this stub, while Unity throws when the tag being set is
		/// not defined in the project's tag list.
		/// </summary>
		public string tag = "Untagged";
		/// <summary>
		/// Any integer is accepted here, while Unity reports an error for a layer outside 0 to 31.
		/// </summary>
		public int layer;

		public GameObject() : this("New Game Object")
		{
		}

		public GameObject(string name)
		{
			this.name = name;
			_transform = new Transform();
			_transform._gameObject = this;
			_components.Add(_transform);
			EngineLoop.Register(this);
		}

		public Transform transform
		{
			get { return _transform; }
		}

		public GameObject gameObject
		{
			get { return this; }
		}

		internal bool isTemplate
		{
			get { return _transform.root.gameObject._templateRoot; }
		}

		public bool activeSelf
		{
			get { return _activeSelf; }
		}

		public bool activeInHierarchy
		{
			get
			{
				if (_destroyed || !_activeSelf)
				{
					return false;
				}
				Transform p = _transform._parent;
				if (p == null)
				{
					return !_templateRoot;
				}
				return p._gameObject.activeInHierarchy;
			}
		}

		/// <summary>Unity 4 name for activeSelf / SetActive.</summary>
		public bool active
		{
			get { return _activeSelf; }
			set { SetActive(value); }
		}

		public void SetActive(bool value)
		{
			if (_activeSelf == value)
			{
				return;
			}
			_activeSelf = value;
			EngineLoop.RefreshActive(this);
		}

		public void SetActiveRecursively(bool state)
		{
			SetActiveFlags(this, state);
			EngineLoop.RefreshActive(this);
		}

		static void SetActiveFlags(GameObject go, bool state)
		{
			go._activeSelf = state;
			foreach (Transform child in go._transform._children.ToArray())
			{
				SetActiveFlags(child._gameObject, state);
			}
		}

		// Components

		public T AddComponent<T>() where T : Component
		{
			return (T)AddComponent(typeof(T));
		}

		public Component AddComponent(Type componentType)
		{
			return EngineLoop.AddComponent(this, componentType, true);
		}

		public T GetComponent<T>()
		{
			foreach (Component c in _components)
			{
				if (c is T)
				{
					return (T)(object)c;
				}
			}
			return default(T);
		}

		public Component GetComponent(Type type)
		{
			foreach (Component c in _components)
			{
				if (type.IsInstanceOfType(c))
				{
					return c;
				}
			}
			return null;
		}

		public Component GetComponent(string type)
		{
			foreach (Component c in _components)
			{
				if (c.GetType().Name == type || c.GetType().FullName == type)
				{
					return c;
				}
			}
			return null;
		}

		public T[] GetComponents<T>()
		{
			List<T> list = new List<T>();
			Collect(this, list, false, false);
			return list.ToArray();
		}

		public T GetComponentInChildren<T>()
		{
			return GetComponentInChildren<T>(false);
		}

		public T GetComponentInChildren<T>(bool includeInactive)
		{
			List<T> list = new List<T>();
			Collect(this, list, true, includeInactive);
			return list.Count > 0 ? list[0] : default(T);
		}

		public T[] GetComponentsInChildren<T>()
		{
			return GetComponentsInChildren<T>(false);
		}

		public T[] GetComponentsInChildren<T>(bool includeInactive)
		{
			List<T> list = new List<T>();
			Collect(this, list, true, includeInactive);
			return list.ToArray();
		}

		public void GetComponentsInChildren<T>(bool includeInactive, List<T> result)
		{
			result.Clear();
			Collect(this, result, true, includeInactive);
		}

		public T GetComponentInParent<T>()
		{
			for (Transform t = _transform; t != null; t = t._parent)
			{
				GameObject go = t._gameObject;
				if (!go.activeInHierarchy && !(go.isTemplate && go.ActiveSelfChain()))
				{
					continue;
				}
				T found = go.GetComponent<T>();
				if (found != null)
				{
					return found;
				}
			}
			return default(T);
		}

		/// <summary>A prefab template is never in the scene; queries on it treat it as active by its own flags.</summary>
		internal bool ActiveSelfChain()
		{
			for (Transform t = _transform; t != null; t = t._parent)
			{
				if (!t._gameObject._activeSelf)
				{
					return false;
				}
			}
			return true;
		}

		static void Collect<T>(GameObject go, List<T> list, bool children, bool includeInactive)
		{
			if (children && !includeInactive && !go.activeInHierarchy && !(go.isTemplate && go.ActiveSelfChain()))
			{
				return;
			}
			foreach (Component c in go._components)
			{
				if (c is T)
				{
					list.Add((T)(object)c);
				}
			}
			if (!children)
			{
				return;
			}
			foreach (Transform child in go._transform._children)
			{
				Collect(child._gameObject, list, true, includeInactive);
			}
		}

		// Unity 4 shortcuts

		public Renderer renderer
		{
			get { return GetComponent<Renderer>(); }
		}

		public Collider collider
		{
			get { return GetComponent<Collider>(); }
		}

		public Animation animation
		{
			get { return GetComponent<Animation>(); }
		}

		// Messages

		public void SendMessage(string methodName)
		{
			EngineLoop.Send(this, methodName, null, false, SendMessageOptions.RequireReceiver);
		}

		public void SendMessage(string methodName, object value)
		{
			EngineLoop.Send(this, methodName, value, true, SendMessageOptions.RequireReceiver);
		}

		public void SendMessage(string methodName, SendMessageOptions options)
		{
			EngineLoop.Send(this, methodName, null, false, options);
		}

		public void SendMessage(string methodName, object value, SendMessageOptions options)
		{
			EngineLoop.Send(this, methodName, value, true, options);
		}

		public void BroadcastMessage(string methodName, SendMessageOptions options)
		{
			EngineLoop.Broadcast(this, methodName, null, false, options);
		}

		public void BroadcastMessage(string methodName, object parameter, SendMessageOptions options)
		{
			EngineLoop.Broadcast(this, methodName, parameter, true, options);
		}

		public void SendMessageUpwards(string methodName)
		{
			EngineLoop.Upwards(this, methodName, null, false, SendMessageOptions.RequireReceiver);
		}

		// Finding

		public static GameObject Find(string name)
		{
			string[] parts = name.Split('/');
			foreach (GameObject go in EngineLoop.LiveObjects())
			{
				if (go.activeInHierarchy && MatchesPath(go, parts))
				{
					return go;
				}
			}
			return null;
		}

		static bool MatchesPath(GameObject go, string[] parts)
		{
			Transform t = go._transform;
			for (int i = parts.Length - 1; i >= 0; i--)
			{
				if (parts[i].Length == 0 && i == 0)
				{
					return t == null;
				}
				if (t == null || t._gameObject.name != parts[i])
				{
					return false;
				}
				t = t._parent;
			}
			return true;
		}
	}
}
