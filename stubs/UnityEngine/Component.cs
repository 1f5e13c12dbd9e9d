// Stand-in for the Unity engine: Component and Behaviour.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
	public enum SendMessageOptions
	{
		RequireReceiver = 0,
		DontRequireReceiver = 1,
	}

	public class Component : Object
	{
		internal GameObject _gameObject;

		public GameObject gameObject
		{
			get { return _gameObject; }
		}

		public Transform transform
		{
			get { return _gameObject == null ? null : _gameObject._transform; }
		}

		public override string name
		{
			get { return _gameObject == null ? base.name : _gameObject.name; }
			set
			{
				if (_gameObject == null)
				{
					base.name = value;
				}
				else
				{
					_gameObject.name = value;
				}
			}
		}

		public T GetComponent<T>()
		{
			return _gameObject.GetComponent<T>();
		}

		public Component GetComponent(Type type)
		{
			return _gameObject.GetComponent(type);
		}

		public T GetComponentInChildren<T>()
		{
			return _gameObject.GetComponentInChildren<T>();
		}

		public T GetComponentInChildren<T>(bool includeInactive)
		{
			return _gameObject.GetComponentInChildren<T>(includeInactive);
		}

		public T[] GetComponentsInChildren<T>()
		{
			return _gameObject.GetComponentsInChildren<T>();
		}

		public T[] GetComponentsInChildren<T>(bool includeInactive)
		{
			return _gameObject.GetComponentsInChildren<T>(includeInactive);
		}

		public void GetComponentsInChildren<T>(bool includeInactive, List<T> result)
		{
			_gameObject.GetComponentsInChildren<T>(includeInactive, result);
		}

		public T GetComponentInParent<T>()
		{
			return _gameObject.GetComponentInParent<T>();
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

		public Camera camera
		{
			get { return GetComponent<Camera>(); }
		}

		// Messages

		public void SendMessage(string methodName)
		{
			_gameObject.SendMessage(methodName);
		}

		public void SendMessage(string methodName, object value)
		{
			_gameObject.SendMessage(methodName, value);
		}

		public void SendMessage(string methodName, object value, SendMessageOptions options)
		{
			_gameObject.SendMessage(methodName, value, options);
		}

		public void BroadcastMessage(string methodName, object parameter, SendMessageOptions options)
		{
			_gameObject.BroadcastMessage(methodName, parameter, options);
		}

		public void SendMessageUpwards(string methodName)
		{
			_gameObject.SendMessageUpwards(methodName);
		}

	}

	public class Behaviour : Component
	{
		internal bool _enabled = true;

		public bool enabled
		{
			get { return _enabled; }
			set
			{
				if (_enabled == value)
				{
					return;
				}
				_enabled = value;
				// Only a MonoBehaviour reacts to the change, through Refresh; for other Behaviours
				// here, such as AudioSource, only the flag changes, whereas in Unity disabling an
				// AudioSource stops its playback.
				MonoBehaviour mb = this as MonoBehaviour;
				if (mb != null)
				{
					EngineLoop.Refresh(mb);
				}
			}
		}

		public bool isActiveAndEnabled
		{
			get { return _enabled && _gameObject != null && _gameObject.activeInHierarchy; }
		}
	}
}
