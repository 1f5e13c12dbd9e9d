// Stand-in for the Unity engine: the frame loop that drives scenes, the MonoBehaviour lifecycle, Invoke, coroutines and messages.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using UnityEngine.SceneManagement;

namespace UnityEngine
{
	/// <summary>
	/// Plays the engine's part: the start and the tests register scenes and step frames.
	/// Each frame: pending scene load, Awake/Start of new behaviours, FixedUpdate steps with
	/// Physics.Simulate, Update, due Invokes, coroutines, LateUpdate, end-of-frame coroutines,
	/// destroys, and the input's Down/Up flags cleared. A frame lasts 1/30 s (scaled by Time.timeScale).
	/// </summary>
	public static class EngineLoop
	{
		public const float FrameTime = 1f / 30f;

		sealed class Invocation
		{
			public MonoBehaviour owner;
			public string method;
			public float due;
			public float repeat;
			public int frame;
			public bool cancelled;
		}

		static readonly Dictionary<string, Action> _scenes = new Dictionary<string, Action>();
		static string _pendingScene;
		static string _loadedScene = "";
		static readonly List<GameObject> _objects = new List<GameObject>();
		static readonly List<MonoBehaviour> _behaviours = new List<MonoBehaviour>();
		static readonly List<Invocation> _invokes = new List<Invocation>();
		static readonly List<Coroutine> _coroutines = new List<Coroutine>();
		static readonly List<KeyValuePair<Object, float>> _destroyQueue = new List<KeyValuePair<Object, float>>();
		static readonly HashSet<Object> _dying = new HashSet<Object>();
		static readonly Dictionary<(Type, string), MethodInfo> _methods = new Dictionary<(Type, string), MethodInfo>();
		static readonly Dictionary<Type, int> _executionOrder = new Dictionary<Type, int>();
		static int _buildDepth;
		static List<Component> _built;
		static bool _fillBuilt;
		static float _fixedAccumulator;

		const BindingFlags Declared = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly;

		/// <summary>Name of the scene loaded last ("" before the first load).</summary>
		public static string LoadedScene
		{
			get { return _loadedScene; }
		}

		/// <summary>Registers what a scene holds: the build action creates its root objects and components.</summary>
		public static void RegisterScene(string sceneName, Action build)
		{
			_scenes[sceneName] = build;
		}

		/// <summary>Script Execution Order (a project setting): behaviours of the type run their Update, LateUpdate and
		/// FixedUpdate after (order above 0) or before (below 0) the others, which keep their creation order.</summary>
		public static void SetExecutionOrder(Type type, int order)
		{
			_executionOrder[type] = order;
		}

		/// <summary>Runs the given number of frames.</summary>
		public static void Step(int frames = 1)
		{
			for (int i = 0; i < frames; i++)
			{
				Frame();
			}
		}

		/// <summary>Destroys every object (prefab templates included), drops Invokes, coroutines and a pending
		/// scene load, sets time back to 0, clears the input and the loaded resources and PlayerPrefs in memory.
		/// Registered scenes stay registered.</summary>
		public static void Reset()
		{
			foreach (GameObject go in _objects.ToArray())
			{
				if (Object.IsAlive(go) && go._transform._parent == null)
				{
					DestroyNow(go);
				}
			}
			_objects.Clear();
			_behaviours.Clear();
			_invokes.Clear();
			_coroutines.Clear();
			_destroyQueue.Clear();
			_dying.Clear();
			_pendingScene = null;
			_loadedScene = "";
			_buildDepth = 0;
			_built = null;
			_fixedAccumulator = 0f;
			Resources.ClearCache();
			PlayerPrefs.Unload();
			Time.ResetClock();
			Input.ResetState();
		}

		static void Frame()
		{
			if (_pendingScene != null)
			{
				LoadPendingScene();
			}
			Time.BeginFrame(FrameTime);
			RunStarts();
			if (Time.fixedDeltaTime > 0f)
			{
				_fixedAccumulator += Time.deltaTime;
				while (_fixedAccumulator >= Time.fixedDeltaTime - 1e-6f)
				{
					_fixedAccumulator -= Time.fixedDeltaTime;
					Time._inFixedStep = true;
					CallAll("FixedUpdate");
					Physics.Simulate(Time.fixedDeltaTime);
					ResumeCoroutines(Coroutine.Wait.FixedUpdate);
					Time._inFixedStep = false;
				}
			}
			CallAll("Update");
			RunInvokes();
			ResumeCoroutines(Coroutine.Wait.NextFrame);
			CallAll("LateUpdate");
			ResumeCoroutines(Coroutine.Wait.EndOfFrame);
			RunDestroyQueue();
			Input.EndFrame();
		}

		// Scenes

		internal static void RequestLoad(string sceneName)
		{
			_pendingScene = sceneName;
		}

		static void LoadPendingScene()
		{
			string sceneName = _pendingScene;
			_pendingScene = null;
			// Objects are destroyed before the scene name is looked up, so an unregistered name
			// still empties the scene, sets LoadedScene and raises sceneLoaded; Unity only logs
			// the error and keeps the current scene.
			foreach (GameObject go in _objects.ToArray())
			{
				if (Object.IsAlive(go) && go._transform._parent == null && !go._templateRoot && !go._dontDestroy)
				{
					DestroyNow(go);
				}
			}
			_loadedScene = sceneName;
			Action build;
			if (_scenes.TryGetValue(sceneName, out build))
			{
				BeginBuild(true);
				try
				{
					build();
				}
				catch (Exception e)
				{
					Debug.LogException(e);
				}
				finally
				{
					EndBuild();
				}
			}
			else
			{
				Debug.LogError("Scene '" + sceneName + "' couldn't be loaded because it has not been added to the build settings.");
			}
			SceneManager.RaiseSceneLoaded(sceneName);
		}

		// Objects and components

		internal static void Register(GameObject go)
		{
			_objects.Add(go);
		}

		internal static GameObject[] LiveObjects()
		{
			return _objects.ToArray();
		}

		internal static void BeginBuild(bool fillPlaceholders)
		{
			if (_buildDepth++ == 0)
			{
				_built = new List<Component>();
				_fillBuilt = fillPlaceholders;
			}
		}

		internal static void EndBuild()
		{
			if (_buildDepth > 1)
			{
				_buildDepth--;
				return;
			}
			List<Component> list = _built;
			try
			{
				if (_fillBuilt)
				{
					Cloning.FillPlaceholders(list);
				}
			}
			finally
			{
				_buildDepth = 0;
				_built = null;
			}
			foreach (Component c in list)
			{
				MonoBehaviour mb = c as MonoBehaviour;
				if (mb != null)
				{
					mb._pendingBuild = false;
				}
			}
			foreach (Component c in list)
			{
				MonoBehaviour mb = c as MonoBehaviour;
				if (mb != null)
				{
					Refresh(mb);
				}
			}
		}

		internal static Component AddComponent(GameObject go, Type type, bool withRequired)
		{
			if (type == null || !typeof(Component).IsAssignableFrom(type) || type.IsAbstract)
			{
				Debug.LogError("AddComponent: " + (type == null ? "null" : type.FullName) + " is not a component type that can be added.");
				return null;
			}
			if (type == typeof(Transform))
			{
				return go._transform;
			}
			if (type == typeof(RectTransform))
			{
				ConvertToRect(go);
				return go._transform;
			}
			if (withRequired)
			{
				foreach (RequireComponent req in type.GetCustomAttributes(typeof(RequireComponent), true))
				{
					foreach (Type t in new Type[] { req.m_Type0, req.m_Type1, req.m_Type2 })
					{
						if (t != null && go.GetComponent(t) == null)
						{
							AddComponent(go, t, true);
						}
					}
				}
			}
			if (IsUiType(type))
			{
				ConvertToRect(go);
			}
			Component c = (Component)Cloning.CreateInstance(type);
			c._gameObject = go;
			go._components.Add(c);
			MonoBehaviour mb = c as MonoBehaviour;
			if (_buildDepth > 0)
			{
				_built.Add(c);
				if (mb != null)
				{
					mb._pendingBuild = true;
				}
			}
			if (mb != null)
			{
				_behaviours.Add(mb);
				Refresh(mb);
			}
			return c;
		}

		static bool IsUiType(Type type)
		{
			for (Type t = type; t != null && t != typeof(Component); t = t.BaseType)
			{
				string ns = t.Namespace ?? "";
				if (ns == "UnityEngine.UI" || ns == "UnityEngine.EventSystems" || t.FullName == "UnityEngine.Canvas" || t.FullName == "UnityEngine.CanvasGroup")
				{
					return true;
				}
			}
			return false;
		}

		internal static void ConvertToRect(GameObject go)
		{
			Transform old = go._transform;
			if (old is RectTransform)
			{
				return;
			}
			RectTransform rt = new RectTransform();
			rt._gameObject = go;
			rt.CopyFrom(old);
			rt._parent = old._parent;
			if (old._parent != null)
			{
				List<Transform> siblings = old._parent._children;
				siblings[siblings.IndexOf(old)] = rt;
			}
			rt._children = old._children;
			foreach (Transform child in rt._children)
			{
				child._parent = rt;
			}
			old._children = new List<Transform>();
			old._parent = null;
			old._destroyed = true;
			go._components[go._components.IndexOf(old)] = rt;
			go._transform = rt;
		}

		// Lifecycle

		/// <summary>Brings a behaviour in line with its object's active state: Awake once, then OnEnable/OnDisable.</summary>
		internal static void Refresh(MonoBehaviour mb)
		{
			if (mb._destroyed || mb._pendingBuild || mb._gameObject == null)
			{
				return;
			}
			GameObject go = mb._gameObject;
			if (!mb._awoken && go.activeInHierarchy)
			{
				mb._awoken = true;
				Call(mb, "Awake");
				if (mb._destroyed)
				{
					return;
				}
			}
			bool active = go.activeInHierarchy;
			bool shouldBeEnabled = mb._awoken && active && mb._enabled;
			if (shouldBeEnabled && !mb._onEnabled)
			{
				mb._onEnabled = true;
				Call(mb, "OnEnable");
			}
			else if (!shouldBeEnabled && mb._onEnabled)
			{
				mb._onEnabled = false;
				Call(mb, "OnDisable");
			}
			if (!active)
			{
				StopCoroutines(mb);
			}
		}

		internal static void RefreshActive(GameObject go)
		{
			foreach (Component c in go._components.ToArray())
			{
				MonoBehaviour mb = c as MonoBehaviour;
				if (mb != null)
				{
					Refresh(mb);
				}
			}
			foreach (Transform child in go._transform._children.ToArray())
			{
				RefreshActive(child._gameObject);
			}
		}

		static void RunStarts()
		{
			foreach (MonoBehaviour mb in _behaviours.ToArray())
			{
				if (mb._started || !mb._awoken || mb._destroyed || !mb._enabled || !mb._gameObject.activeInHierarchy)
				{
					continue;
				}
				mb._started = true;
				IEnumerator routine = Call(mb, "Start") as IEnumerator;
				if (routine != null)
				{
					StartCoroutine(mb, routine);
				}
			}
		}

		static void CallAll(string method)
		{
			foreach (MonoBehaviour mb in _behaviours.OrderBy(b => _executionOrder.TryGetValue(b.GetType(), out int order) ? order : 0).ToArray())
			{
				if (!mb._started || mb._destroyed || !mb._enabled || !mb._gameObject.activeInHierarchy)
				{
					continue;
				}
				MethodInfo m = FindMethod(mb.GetType(), method);
				if (m != null)
				{
					InvokeMethod(mb, m, null);
				}
			}
		}

		internal static object Call(MonoBehaviour mb, string method)
		{
			MethodInfo m = FindMethod(mb.GetType(), method);
			return m == null ? null : InvokeMethod(mb, m, null);
		}

		static object InvokeMethod(object target, MethodInfo m, object[] args)
		{
			try
			{
				return m.Invoke(target, BindingFlags.DoNotWrapExceptions, null, args, null);
			}
			catch (Exception e)
			{
				Debug.LogException(e);
				return null;
			}
		}

		/// <summary>The most derived method of that name without parameters, public or not.</summary>
		static MethodInfo FindMethod(Type type, string name)
		{
			(Type, string) key = (type, name);
			MethodInfo found;
			if (_methods.TryGetValue(key, out found))
			{
				return found;
			}
			for (Type t = type; t != null && t != typeof(MonoBehaviour); t = t.BaseType)
			{
				foreach (MethodInfo m in t.GetMethods(Declared))
				{
					if (m.Name == name && m.GetParameters().Length == 0 && !m.IsGenericMethodDefinition)
					{
						found = m;
						break;
					}
				}
				if (found != null)
				{
					break;
				}
			}
			_methods[key] = found;
			return found;
		}

		// Messages

		static bool Deliver(GameObject go, string name, object value, bool hasValue)
		{
			bool handled = false;
			foreach (Component c in go._components.ToArray())
			{
				MonoBehaviour mb = c as MonoBehaviour;
				if (mb == null || mb._destroyed)
				{
					continue;
				}
				MethodInfo best = null;
				object[] args = null;
				for (Type t = mb.GetType(); t != null && t != typeof(MonoBehaviour) && best == null; t = t.BaseType)
				{
					foreach (MethodInfo m in t.GetMethods(Declared))
					{
						if (m.Name != name || m.IsGenericMethodDefinition)
						{
							continue;
						}
						ParameterInfo[] ps = m.GetParameters();
						if (ps.Length == 1)
						{
							object arg;
							if (TryConvertArg(value, hasValue, ps[0].ParameterType, out arg))
							{
								best = m;
								args = new object[] { arg };
								break;
							}
						}
						else if (ps.Length == 0 && best == null)
						{
							best = m;
							args = null;
						}
					}
				}
				if (best != null)
				{
					handled = true;
					InvokeMethod(mb, best, args);
				}
			}
			return handled;
		}

		static bool TryConvertArg(object value, bool hasValue, Type type, out object arg)
		{
			arg = null;
			if (!hasValue || value == null)
			{
				if (type.IsValueType)
				{
					if (hasValue)
					{
						return false;
					}
					arg = Activator.CreateInstance(type);
				}
				return true;
			}
			if (type.IsInstanceOfType(value))
			{
				arg = value;
				return true;
			}
			if (value is IConvertible && (type.IsPrimitive || type.IsEnum))
			{
				try
				{
					arg = type.IsEnum ? Enum.ToObject(type, value) : Convert.ChangeType(value, type, System.Globalization.CultureInfo.InvariantCulture);
					return true;
				}
				catch (Exception)
				{
					return false;
				}
			}
			return false;
		}

		static void NoReceiver(GameObject go, string name, bool handled, SendMessageOptions options)
		{
			if (!handled && options == SendMessageOptions.RequireReceiver)
			{
				Debug.LogError("SendMessage " + name + " has no receiver! (object '" + go.name + "')");
			}
		}

		internal static void Send(GameObject go, string name, object value, bool hasValue, SendMessageOptions options)
		{
			NoReceiver(go, name, Deliver(go, name, value, hasValue), options);
		}

		internal static void Broadcast(GameObject go, string name, object value, bool hasValue, SendMessageOptions options)
		{
			NoReceiver(go, name, BroadcastTo(go, name, value, hasValue, true), options);
		}

		static bool BroadcastTo(GameObject go, string name, object value, bool hasValue, bool first)
		{
			if (!first && !go.activeInHierarchy)
			{
				return false;
			}
			bool handled = Deliver(go, name, value, hasValue);
			foreach (Transform child in go._transform._children.ToArray())
			{
				handled |= BroadcastTo(child._gameObject, name, value, hasValue, false);
			}
			return handled;
		}

		internal static void Upwards(GameObject go, string name, object value, bool hasValue, SendMessageOptions options)
		{
			bool handled = false;
			for (Transform t = go._transform; t != null; t = t._parent)
			{
				handled |= Deliver(t._gameObject, name, value, hasValue);
			}
			NoReceiver(go, name, handled, options);
		}

		// Invoke

		internal static void AddInvoke(MonoBehaviour mb, string method, float time, float repeat)
		{
			Invocation inv = new Invocation();
			inv.owner = mb;
			inv.method = method;
			inv.due = Time.time + time;
			inv.repeat = repeat;
			inv.frame = Time.frameCount;
			_invokes.Add(inv);
		}

		internal static void CancelInvokes(MonoBehaviour mb, string method)
		{
			foreach (Invocation inv in _invokes)
			{
				if (inv.owner == (object)mb && (method == null || inv.method == method))
				{
					inv.cancelled = true;
				}
			}
			_invokes.RemoveAll(i => i.cancelled);
		}

		static void RunInvokes()
		{
			for (int i = 0; i < _invokes.Count; i++)
			{
				Invocation inv = _invokes[i];
				int fired = 0;
				// An Invoke runs at the earliest in the frame after the one that asked for it.
				while (!inv.cancelled && inv.due <= Time.time && inv.frame < Time.frameCount && fired < 100)
				{
					if (inv.owner._destroyed)
					{
						inv.cancelled = true;
						break;
					}
					if (inv.repeat < 0f)
					{
						inv.cancelled = true;
					}
					else
					{
						inv.due += Math.Max(inv.repeat, 1e-4f);
					}
					fired++;
					MethodInfo m = FindMethod(inv.owner.GetType(), inv.method);
					if (m == null)
					{
						Debug.LogError("Trying to Invoke method: " + inv.owner.GetType().Name + "." + inv.method + " couldn't be called.");
						inv.cancelled = true;
						break;
					}
					InvokeMethod(inv.owner, m, null);
				}
			}
			_invokes.RemoveAll(i => i.cancelled);
		}

		// Coroutines

		internal static Coroutine StartCoroutine(MonoBehaviour mb, IEnumerator routine)
		{
			if (routine == null)
			{
				Debug.LogError("StartCoroutine: the routine is null.");
				return null;
			}
			if (mb._gameObject == null || !mb._gameObject.activeInHierarchy)
			{
				Debug.LogError("Coroutine couldn't be started because the game object '" + mb.name + "' is inactive!");
				return null;
			}
			Coroutine co = new Coroutine();
			co._owner = mb;
			co._stack.Push(routine);
			_coroutines.Add(co);
			Advance(co);
			return co;
		}

		static void Finish(Coroutine co)
		{
			co._done = true;
			_coroutines.Remove(co);
		}

		static void Advance(Coroutine co)
		{
			co._frame = Time.frameCount;
			while (!co._done)
			{
				if (co._stack.Count == 0)
				{
					Finish(co);
					return;
				}
				IEnumerator top = co._stack.Peek();
				bool moved;
				try
				{
					moved = top.MoveNext();
				}
				catch (Exception e)
				{
					Debug.LogException(e);
					Finish(co);
					return;
				}
				if (co._done)
				{
					return;
				}
				if (!moved)
				{
					co._stack.Pop();
					continue;
				}
				object y = top.Current;
				co._waitFor = null;
				if (y is WaitForSeconds)
				{
					co._wait = Coroutine.Wait.Seconds;
					co._until = Time.time + ((WaitForSeconds)y)._seconds;
				}
				else if (y is WaitForEndOfFrame)
				{
					co._wait = Coroutine.Wait.EndOfFrame;
				}
				else if (y is WaitForFixedUpdate)
				{
					co._wait = Coroutine.Wait.FixedUpdate;
				}
				else if (y is Coroutine)
				{
					if (((Coroutine)y)._done)
					{
						continue;
					}
					co._wait = Coroutine.Wait.Routine;
					co._waitFor = (Coroutine)y;
				}
				else if (y is IEnumerator)
				{
					co._stack.Push((IEnumerator)y);
					continue;
				}
				else
				{
					co._wait = Coroutine.Wait.NextFrame;
				}
				return;
			}
		}

		static void ResumeCoroutines(Coroutine.Wait phase)
		{
			foreach (Coroutine co in _coroutines.ToArray())
			{
				if (co._done)
				{
					continue;
				}
				MonoBehaviour owner = co._owner;
				if (owner._destroyed || owner._gameObject == null || !owner._gameObject.activeInHierarchy)
				{
					Finish(co);
					continue;
				}
				bool resume;
				switch (co._wait)
				{
					case Coroutine.Wait.NextFrame:
						resume = phase == Coroutine.Wait.NextFrame && co._frame < Time.frameCount;
						break;
					case Coroutine.Wait.Seconds:
						resume = phase == Coroutine.Wait.NextFrame && co._frame < Time.frameCount && Time.time >= co._until;
						break;
					case Coroutine.Wait.Routine:
						resume = phase == Coroutine.Wait.NextFrame && co._waitFor._done;
						break;
					default:
						resume = phase == co._wait;
						break;
				}
				if (resume)
				{
					Advance(co);
				}
			}
		}

		internal static void StopCoroutine(MonoBehaviour mb, Coroutine co)
		{
			if (co != null && co._owner == (object)mb)
			{
				Finish(co);
			}
		}

		internal static void StopCoroutines(MonoBehaviour mb)
		{
			foreach (Coroutine co in _coroutines.ToArray())
			{
				if (co._owner != (object)mb)
				{
					continue;
				}
				Finish(co);
			}
		}

		// Destroy

		internal static void QueueDestroy(Object obj, float delay)
		{
			_destroyQueue.Add(new KeyValuePair<Object, float>(obj, Time.time + delay));
		}

		static void RunDestroyQueue()
		{
			KeyValuePair<Object, float>[] queue = _destroyQueue.ToArray();
			_destroyQueue.Clear();
			foreach (KeyValuePair<Object, float> entry in queue)
			{
				if (entry.Value <= Time.time)
				{
					DestroyNow(entry.Key);
				}
				else if (Object.IsAlive(entry.Key))
				{
					_destroyQueue.Add(entry);
				}
			}
		}

		internal static void DestroyNow(Object obj)
		{
			if (!Object.IsAlive(obj) || _dying.Contains(obj))
			{
				return;
			}
			GameObject go = obj as GameObject;
			if (go != null)
			{
				DestroyGameObject(go);
				return;
			}
			if (obj is Transform)
			{
				Debug.LogError("Destroying the transform component is not allowed; destroy the GameObject instead.");
				return;
			}
			Component c = obj as Component;
			if (c != null)
			{
				_dying.Add(c);
				MonoBehaviour mb = c as MonoBehaviour;
				if (mb != null)
				{
					if (mb._onEnabled)
					{
						mb._onEnabled = false;
						Call(mb, "OnDisable");
					}
					if (mb._awoken)
					{
						Call(mb, "OnDestroy");
					}
					Forget(mb);
				}
				if (c._gameObject != null)
				{
					RemoveRef(c._gameObject._components, c);
				}
				c._destroyed = true;
				_dying.Remove(c);
				return;
			}
			obj._destroyed = true;
		}

		static void DestroyGameObject(GameObject root)
		{
			List<GameObject> all = new List<GameObject>();
			Collect(root, all);
			foreach (GameObject go in all)
			{
				_dying.Add(go);
			}
			foreach (GameObject go in all)
			{
				foreach (Component c in go._components.ToArray())
				{
					MonoBehaviour mb = c as MonoBehaviour;
					if (mb != null && mb._onEnabled && !mb._destroyed)
					{
						mb._onEnabled = false;
						Call(mb, "OnDisable");
					}
				}
			}
			foreach (GameObject go in all)
			{
				foreach (Component c in go._components.ToArray())
				{
					MonoBehaviour mb = c as MonoBehaviour;
					if (mb != null && mb._awoken && !mb._destroyed)
					{
						Call(mb, "OnDestroy");
					}
				}
			}
			root._transform.SetParentRaw(null);
			foreach (GameObject go in all)
			{
				foreach (Component c in go._components)
				{
					MonoBehaviour mb = c as MonoBehaviour;
					if (mb != null)
					{
						Forget(mb);
					}
					c._destroyed = true;
				}
				go._destroyed = true;
				RemoveRef(_objects, go);
				_dying.Remove(go);
			}
		}

		/// <summary>Removes by reference: a destroyed Object equals every other destroyed one.</summary>
		static void RemoveRef<T>(List<T> list, T item) where T : class
		{
			int i = list.FindIndex(x => ReferenceEquals(x, item));
			if (i >= 0)
			{
				list.RemoveAt(i);
			}
		}

		static void Collect(GameObject go, List<GameObject> list)
		{
			list.Add(go);
			foreach (Transform child in go._transform._children.ToArray())
			{
				Collect(child._gameObject, list);
			}
		}

		static void Forget(MonoBehaviour mb)
		{
			RemoveRef(_behaviours, mb);
			CancelInvokes(mb, null);
			StopCoroutines(mb);
		}

		// Instantiate

		internal static Object Clone(Object original)
		{
			if (!Object.IsAlive(original))
			{
				throw new ArgumentException("The Object you want to instantiate is null.");
			}
			GameObject source = original as GameObject;
			if (source == null && original is Component)
			{
				source = ((Component)original)._gameObject;
			}
			if (source == null)
			{
				Object copy = original.ShallowCopy();
				Cloning.CopyArraysOf(copy);
				copy.name = original.name + "(Clone)";
				return copy;
			}
			Dictionary<object, object> map = new Dictionary<object, object>(ReferenceEqualityComparer.Instance);
			GameObject clone;
			BeginBuild(false);
			try
			{
				clone = Cloning.CloneTree(source, map);
				clone.name = source.name + "(Clone)";
				clone._transform.position = source._transform.position;
				clone._transform.rotation = source._transform.rotation;
				Cloning.CopyComponents(map);
			}
			finally
			{
				EndBuild();
			}
			return original is GameObject ? clone : (Object)map[original];
		}
	}
}
