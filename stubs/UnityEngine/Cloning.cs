// Stand-in for the Unity engine: serialized-field rules, Instantiate's copy of a hierarchy, and placeholders for empty references.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;
using System.Runtime.CompilerServices;

namespace UnityEngine
{
	internal static class Cloning
	{
		const BindingFlags Declared = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly;
		const int PlaceholderDepth = 2;
		const int NestingDepth = 8;

		static readonly Dictionary<Type, FieldInfo[]> _fields = new Dictionary<Type, FieldInfo[]>();
		static readonly Dictionary<Type, FieldInfo[]> _serialized = new Dictionary<Type, FieldInfo[]>();
		static readonly Dictionary<Type, FieldInfo[]> _copied = new Dictionary<Type, FieldInfo[]>();

		internal static object CreateInstance(Type type)
		{
			try
			{
				return Activator.CreateInstance(type, true);
			}
			catch (MissingMethodException)
			{
				object blank = RuntimeHelpers.GetUninitializedObject(type);
				Object uo = blank as Object;
				if (uo != null)
				{
					uo.EnsureId();
				}
				return blank;
			}
			catch (TargetInvocationException e)
			{
				throw e.InnerException ?? e;
			}
		}

		static bool IsCoreType(Type t)
		{
			return t == typeof(object) || t == typeof(ValueType) || t == typeof(Object) || t == typeof(Component)
				|| t == typeof(Behaviour) || t == typeof(MonoBehaviour) || t == typeof(Transform) || t == typeof(GameObject);
		}

		/// <summary>Instance fields from the type down to (not including) the engine's core classes.</summary>
		internal static FieldInfo[] AllFields(Type type)
		{
			FieldInfo[] result;
			if (_fields.TryGetValue(type, out result))
			{
				return result;
			}
			List<FieldInfo> list = new List<FieldInfo>();
			List<Type> chain = new List<Type>();
			for (Type t = type; t != null && !IsCoreType(t); t = t.BaseType)
			{
				chain.Add(t);
			}
			chain.Reverse();
			foreach (Type t in chain)
			{
				list.AddRange(t.GetFields(Declared));
			}
			result = list.ToArray();
			_fields[type] = result;
			return result;
		}

		/// <summary>The serialized fields of the type (see IsSerialized).</summary>
		internal static FieldInfo[] SerializedFields(Type type)
		{
			FieldInfo[] result;
			if (!_serialized.TryGetValue(type, out result))
			{
				result = Array.FindAll(AllFields(type), IsSerialized);
				_serialized[type] = result;
			}
			return result;
		}

		/// <summary>What Instantiate copies: serialized fields, and every field the engine stand-in declares.</summary>
		static FieldInfo[] CopiedFields(Type type)
		{
			FieldInfo[] result;
			if (!_copied.TryGetValue(type, out result))
			{
				result = Array.FindAll(AllFields(type), f => !f.IsStatic && (IsStandIn(f.DeclaringType) || IsSerialized(f)));
				_copied[type] = result;
			}
			return result;
		}

		static bool IsStandIn(Type t)
		{
			string ns = t.Namespace ?? "";
			return ns == "UnityEngine" || ns.StartsWith("UnityEngine.", StringComparison.Ordinal);
		}

		/// <summary>A field Unity would serialize: public or [SerializeField], instance, not [NonSerialized], of a serializable type.</summary>
		internal static bool IsSerialized(FieldInfo f)
		{
			if (f.IsStatic || f.IsLiteral || f.IsInitOnly || f.IsNotSerialized)
			{
				return false;
			}
			if (!f.IsPublic && !f.IsDefined(typeof(SerializeField), true))
			{
				return false;
			}
			return IsSerializableType(f.FieldType, true);
		}

		internal static bool IsSerializableType(Type t, bool allowCollections)
		{
			if (t.IsPrimitive || t.IsEnum || t == typeof(string))
			{
				return true;
			}
			if (typeof(Object).IsAssignableFrom(t))
			{
				return true;
			}
			if (typeof(Delegate).IsAssignableFrom(t) || t.IsPointer)
			{
				return false;
			}
			if (t.IsArray)
			{
				return allowCollections && t.GetArrayRank() == 1 && IsSerializableType(t.GetElementType(), false);
			}
			if (t.IsGenericType && t.GetGenericTypeDefinition() == typeof(List<>))
			{
				return allowCollections && IsSerializableType(t.GetGenericArguments()[0], false);
			}
			if (t.IsInterface || t.IsAbstract || t.ContainsGenericParameters)
			{
				return false;
			}
			string ns = t.Namespace ?? "";
			if (ns == "System" || ns.StartsWith("System.", StringComparison.Ordinal))
			{
				return false;
			}
			if (IsStandIn(t))
			{
				return true;
			}
			return (t.Attributes & TypeAttributes.Serializable) != 0;
		}

		internal static bool IsListType(Type t)
		{
			return t.IsGenericType && t.GetGenericTypeDefinition() == typeof(List<>);
		}

		// Instantiate

		internal static GameObject CloneTree(GameObject source, Dictionary<object, object> map)
		{
			GameObject go = new GameObject(source.name);
			if (source._transform is RectTransform)
			{
				EngineLoop.ConvertToRect(go);
			}
			go.tag = source.tag;
			go.layer = source.layer;
			go._activeSelf = source._activeSelf;
			map[source] = go;
			foreach (Component c in source._components.ToArray())
			{
				if (c is Transform || !Object.IsAlive(c))
				{
					continue;
				}
				Component copy = EngineLoop.AddComponent(go, c.GetType(), false);
				if (copy != null)
				{
					map[c] = copy;
				}
			}
			go._transform.CopyFrom(source._transform);
			map[source._transform] = go._transform;
			foreach (Transform child in source._transform._children.ToArray())
			{
				GameObject childCopy = CloneTree(child._gameObject, map);
				childCopy._transform.SetParentRaw(go._transform);
			}
			return go;
		}

		internal static void CopyComponents(Dictionary<object, object> map)
		{
			List<KeyValuePair<object, object>> pairs = new List<KeyValuePair<object, object>>(map);
			foreach (KeyValuePair<object, object> pair in pairs)
			{
				Component src = pair.Key as Component;
				if (src == null || src is Transform)
				{
					continue;
				}
				Behaviour b = src as Behaviour;
				if (b != null)
				{
					((Behaviour)pair.Value)._enabled = b._enabled;
				}
				CopyFields(src, pair.Value, src.GetType(), map, 0);
			}
		}

		static void CopyFields(object src, object dst, Type type, Dictionary<object, object> map, int depth)
		{
			foreach (FieldInfo f in CopiedFields(type))
			{
				f.SetValue(dst, CopyValue(f.GetValue(src), f.FieldType, map, depth));
			}
		}

		static object CopyValue(object value, Type declared, Dictionary<object, object> map, int depth)
		{
			// A null stays null even where the field is a string, array, list or serializable
			// class, which Unity's serialized copy would turn into an empty value or a new
			// instance.
			if (value == null)
			{
				return null;
			}
			Object uo = value as Object;
			if (uo != null)
			{
				object mapped;
				return map.TryGetValue(uo, out mapped) ? mapped : value;
			}
			Type t = value.GetType();
			if (t.IsPrimitive || t.IsEnum || value is string || value is decimal)
			{
				return value;
			}
			if (value is Delegate)
			{
				return null;
			}
			// A struct is returned as it is, so arrays or class instances held in its fields are
			// shared with the source, while Unity's serialized copy gives the clone its own.
			if (t.IsValueType)
			{
				return value;
			}
			object existing;
			// Repeated references to one plain object map to a single copy, so sharing survives
			// the clone; Unity's default serialization gives each referencing field its own
			// instance.
			if (map.TryGetValue(value, out existing))
			{
				return existing;
			}
			if (depth > NestingDepth)
			{
				return value;
			}
			if (t.IsArray)
			{
				Array a = (Array)value;
				Type element = t.GetElementType();
				bool dropAll = typeof(Delegate).IsAssignableFrom(element);
				Array copy = Array.CreateInstance(element, dropAll ? 0 : a.Length);
				map[value] = copy;
				for (int i = 0; i < copy.Length; i++)
				{
					copy.SetValue(CopyValue(a.GetValue(i), element, map, depth + 1), i);
				}
				return copy;
			}
			if (IsListType(t))
			{
				IList list = (IList)CreateInstance(t);
				map[value] = list;
				if (!typeof(Delegate).IsAssignableFrom(t.GetGenericArguments()[0]))
				{
					foreach (object item in (IList)value)
					{
						list.Add(CopyValue(item, null, map, depth + 1));
					}
				}
				return list;
			}
			if (value is IDictionary)
			{
				IDictionary dict = (IDictionary)CreateInstance(t);
				map[value] = dict;
				foreach (DictionaryEntry e in (IDictionary)value)
				{
					dict[e.Key] = CopyValue(e.Value, null, map, depth + 1);
				}
				return dict;
			}
			if (IsStandIn(t) || IsSerializableType(t, false))
			{
				object copy = CreateInstance(t);
				map[value] = copy;
				CopyFields(value, copy, t, map, depth + 1);
				return copy;
			}
			return value;
		}

		/// <summary>Instantiate of an asset (mesh, material ...): its arrays are the copy's own.</summary>
		internal static void CopyArraysOf(Object copy)
		{
			foreach (FieldInfo f in AllFields(copy.GetType()))
			{
				Array a = f.GetValue(copy) as Array;
				if (a != null)
				{
					f.SetValue(copy, a.Clone());
				}
			}
		}

		// Placeholders

		/// <summary>
		/// Components created by a scene build or a prefab: each serialized field of a component or GameObject
		/// type that is still null gets a blank child object carrying that component; arrays and lists become
		/// empty, strings "", serializable classes an instance. Runs before Awake.
		/// </summary>
		internal static void FillPlaceholders(List<Component> built)
		{
			Dictionary<Component, int> depthOf = new Dictionary<Component, int>();
			for (int i = 0; i < built.Count; i++)
			{
				Component c = built[i];
				if (!Object.IsAlive(c) || c is Transform)
				{
					continue;
				}
				int depth;
				depthOf.TryGetValue(c, out depth);
				Fill(c, c.GetType(), c, depth, depthOf, 0);
			}
		}

		static void Fill(object target, Type type, Component owner, int depth, Dictionary<Component, int> depthOf, int nesting)
		{
			foreach (FieldInfo f in SerializedFields(type))
			{
				Type ft = f.FieldType;
				object value = f.GetValue(target);
				if (value != null)
				{
					if (!(value is Object) && !ft.IsValueType && !ft.IsArray && !IsListType(ft) && ft != typeof(string) && nesting < NestingDepth && !IsStandIn(ft))
					{
						Fill(value, value.GetType(), owner, depth, depthOf, nesting + 1);
					}
					continue;
				}
				if (ft == typeof(string))
				{
					f.SetValue(target, "");
				}
				else if (ft.IsArray)
				{
					f.SetValue(target, Array.CreateInstance(ft.GetElementType(), 0));
				}
				else if (IsListType(ft))
				{
					f.SetValue(target, CreateInstance(ft));
				}
				else if (ft == typeof(GameObject))
				{
					// Unity leaves an unassigned reference field null; this stub hangs a new child
					// object there instead, at most PlaceholderDepth placeholder levels below the
					// built components.
					if (depth < PlaceholderDepth)
					{
						f.SetValue(target, Placeholder(f.Name, owner));
					}
				}
				else if (typeof(Component).IsAssignableFrom(ft))
				{
					if (depth < PlaceholderDepth && !ft.IsAbstract)
					{
						GameObject go = Placeholder(f.Name, owner);
						Component c = EngineLoop.AddComponent(go, ft, true);
						foreach (Component added in go._components)
						{
							depthOf[added] = depth + 1;
						}
						f.SetValue(target, c);
					}
				}
				else if (!typeof(Object).IsAssignableFrom(ft) && !ft.IsValueType && nesting < NestingDepth)
				{
					object instance = CreateInstance(ft);
					f.SetValue(target, instance);
					if (!IsStandIn(ft))
					{
						Fill(instance, ft, owner, depth, depthOf, nesting + 1);
					}
				}
			}
		}

		static GameObject Placeholder(string name, Component owner)
		{
			GameObject go = new GameObject(name);
			go._transform.SetParentRaw(owner._gameObject._transform);
			return go;
		}
	}
}
