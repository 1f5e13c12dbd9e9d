// Stand-in for the Unity engine: reads a prefab description (JSON) into an inactive template hierarchy for Instantiate.
using System;
using System.Collections.Generic;
using System.Reflection;
using System.Text.Json;

namespace UnityEngine
{
	/// <summary>
	/// Format: { "name", "tag", "layer", "active", "position": [x,y,z], "rotation": [x,y,z] (euler), "scale": [x,y,z],
	/// "components": [ { "type": "Full.Name", "enabled": bool, "fields": { ... } } ], "children": [ ... ] }.
	/// Field values are read like JsonUtility; for object references "@" is the prefab root, "@a/b" a child by path,
	/// "@a/b:TypeName" a component on it, and "res:path" Resources.Load(path) of the field's type.
	/// </summary>
	internal static class PrefabReader
	{
		static Dictionary<string, Type> _types;

		internal static GameObject Build(string json, string defaultName, string path)
		{
			GameObject root = null;
			using (JsonDocument doc = JsonUtility.Parse(json))
			{
				List<KeyValuePair<Component, JsonElement>> pending = new List<KeyValuePair<Component, JsonElement>>();
				EngineLoop.BeginBuild(true);
				try
				{
					root = CreateNode(doc.RootElement, null, defaultName, path, pending);
					GameObject prefabRoot = root;
					JsonUtility.ObjectResolver resolver = (text, type) => Resolve(prefabRoot, text, type, path);
					foreach (KeyValuePair<Component, JsonElement> entry in pending)
					{
						SetFields(entry.Key, entry.Value, resolver, path);
					}
				}
				finally
				{
					EngineLoop.EndBuild();
				}
			}
			return root;
		}

		static GameObject CreateNode(JsonElement e, GameObject parent, string defaultName, string path, List<KeyValuePair<Component, JsonElement>> pending)
		{
			JsonElement v;
			string name = e.TryGetProperty("name", out v) && v.ValueKind == JsonValueKind.String ? v.GetString() : defaultName;
			GameObject go = new GameObject(name);
			if (parent == null)
			{
				go._templateRoot = true;
			}
			else
			{
				go._transform.SetParentRaw(parent._transform);
			}
			if (e.TryGetProperty("tag", out v) && v.ValueKind == JsonValueKind.String)
			{
				go.tag = v.GetString();
			}
			if (e.TryGetProperty("layer", out v))
			{
				go.layer = v.ValueKind == JsonValueKind.String ? LayerMask.NameToLayer(v.GetString()) : v.GetInt32();
			}
			if (e.TryGetProperty("active", out v) && (v.ValueKind == JsonValueKind.False || v.ValueKind == JsonValueKind.True))
			{
				go._activeSelf = v.GetBoolean();
			}
			if (e.TryGetProperty("components", out v) && v.ValueKind == JsonValueKind.Array)
			{
				HashSet<Component> listed = new HashSet<Component>(ReferenceEqualityComparer.Instance);
				foreach (JsonElement c in v.EnumerateArray())
				{
					JsonElement tv;
					string typeName = c.TryGetProperty("type", out tv) ? tv.GetString() : null;
					Type type = ResolveType(typeName);
					if (type == null)
					{
						Debug.LogError("Prefab '" + path + "': unknown component type '" + typeName + "' on '" + name + "'.");
						continue;
					}
					// A component that an earlier one's [RequireComponent] already added is the listed one.
					Component comp = null;
					foreach (Component existing in go._components)
					{
						if (existing.GetType() == type && !listed.Contains(existing) && !(existing is Transform))
						{
							comp = existing;
							break;
						}
					}
					if (comp == null)
					{
						comp = EngineLoop.AddComponent(go, type, true);
					}
					if (comp != null)
					{
						listed.Add(comp);
					}
					if (comp == null)
					{
						continue;
					}
					if (c.TryGetProperty("enabled", out tv) && tv.ValueKind == JsonValueKind.False && comp is Behaviour)
					{
						((Behaviour)comp)._enabled = false;
					}
					if (c.TryGetProperty("fields", out tv) && tv.ValueKind == JsonValueKind.Object)
					{
						pending.Add(new KeyValuePair<Component, JsonElement>(comp, tv));
					}
				}
			}
			// After the components: a UI component turns the transform into a RectTransform.
			Transform t = go._transform;
			if (e.TryGetProperty("position", out v))
			{
				t._localPosition = (Vector3)JsonUtility.ReadValue(v, typeof(Vector3), t._localPosition, null, 0);
			}
			if (e.TryGetProperty("rotation", out v))
			{
				t._localRotation = Quaternion.Euler((Vector3)JsonUtility.ReadValue(v, typeof(Vector3), Vector3.zero, null, 0));
			}
			if (e.TryGetProperty("scale", out v))
			{
				t._localScale = (Vector3)JsonUtility.ReadValue(v, typeof(Vector3), t._localScale, null, 0);
			}
			if (e.TryGetProperty("children", out v) && v.ValueKind == JsonValueKind.Array)
			{
				foreach (JsonElement child in v.EnumerateArray())
				{
					CreateNode(child, go, "GameObject", path, pending);
				}
			}
			return go;
		}

		static void SetFields(Component comp, JsonElement fields, JsonUtility.ObjectResolver resolver, string path)
		{
			Type type = comp.GetType();
			foreach (JsonProperty p in fields.EnumerateObject())
			{
				FieldInfo field = null;
				foreach (FieldInfo f in Cloning.AllFields(type))
				{
					if (f.Name == p.Name)
					{
						field = f;
					}
				}
				if (field != null)
				{
					field.SetValue(comp, JsonUtility.ReadValue(p.Value, field.FieldType, field.GetValue(comp), resolver, 0));
					continue;
				}
				// Unity's serialization sets fields only; falling back to a writable property with
				// the same name is something this reader adds.
				PropertyInfo prop = type.GetProperty(p.Name, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic);
				if (prop != null && prop.CanWrite && prop.GetIndexParameters().Length == 0)
				{
					object current = prop.CanRead ? prop.GetValue(comp) : null;
					prop.SetValue(comp, JsonUtility.ReadValue(p.Value, prop.PropertyType, current, resolver, 0));
					continue;
				}
				Debug.LogWarning("Prefab '" + path + "': " + type.Name + " has no field '" + p.Name + "'.");
			}
		}

		static object Resolve(GameObject root, string text, Type type, string path)
		{
			if (text.StartsWith("res:", StringComparison.Ordinal))
			{
				return Resources.Load(text.Substring(4), type);
			}
			if (!text.StartsWith("@", StringComparison.Ordinal))
			{
				Debug.LogWarning("Prefab '" + path + "': reference '" + text + "' is neither '@path' nor 'res:path'.");
				return null;
			}
			string target = text.Substring(1);
			string componentName = null;
			int colon = target.LastIndexOf(':');
			if (colon >= 0)
			{
				componentName = target.Substring(colon + 1);
				target = target.Substring(0, colon);
			}
			Transform t = target.Length == 0 ? root._transform : root._transform.Find(target);
			if (t == null)
			{
				Debug.LogError("Prefab '" + path + "': no child '" + target + "' for reference '" + text + "'.");
				return null;
			}
			GameObject go = t._gameObject;
			if (componentName != null)
			{
				Component c = go.GetComponent(componentName);
				if (c == null)
				{
					Type ct = ResolveType(componentName);
					c = ct == null ? null : go.GetComponent(ct);
				}
				return c != null && type.IsInstanceOfType(c) ? c : null;
			}
			if (type.IsInstanceOfType(go))
			{
				return go;
			}
			return go.GetComponent(type);
		}

		internal static Type ResolveType(string name)
		{
			if (string.IsNullOrEmpty(name))
			{
				return null;
			}
			if (_types == null)
			{
				Dictionary<string, Type> types = new Dictionary<string, Type>();
				Dictionary<string, Type> shortNames = new Dictionary<string, Type>();
				foreach (Type t in typeof(Object).Assembly.GetTypes())
				{
					if (!typeof(Component).IsAssignableFrom(t) || t.FullName == null)
					{
						continue;
					}
					types[t.FullName] = t;
					Type known;
					if (!shortNames.TryGetValue(t.Name, out known) || Rank(t) < Rank(known))
					{
						shortNames[t.Name] = t;
					}
				}
				foreach (KeyValuePair<string, Type> pair in shortNames)
				{
					if (!types.ContainsKey(pair.Key))
					{
						types[pair.Key] = pair.Value;
					}
				}
				_types = types;
			}
			Type found;
			return _types.TryGetValue(name, out found) ? found : null;
		}

		static int Rank(Type t)
		{
			string ns = t.Namespace;
			if (ns == null)
			{
				return 0;
			}
			if (ns == "UnityEngine")
			{
				return 1;
			}
			return ns.StartsWith("UnityEngine", StringComparison.Ordinal) ? 2 : 3;
		}
	}
}
