// Stand-in for the Unity engine: Resources and TextAsset (text files, prefab descriptions and blank art from the copied Resources folder).
using System;
using System.Collections.Generic;
using System.IO;
using System.Text;

namespace UnityEngine
{
	public class TextAsset : Object
	{
		string _text;
		byte[] _bytes;

		public TextAsset() : this("")
		{
		}

		public TextAsset(string text)
		{
			_text = text ?? "";
		}

		internal TextAsset(byte[] bytes)
		{
			_bytes = bytes;
		}

		public string text
		{
			get
			{
				if (_text == null)
				{
					_text = new UTF8Encoding(false).GetString(_bytes);
					if (_text.Length > 0 && _text[0] == '\uFEFF')
					{
						_text = _text.Substring(1);
					}
				}
				return _text;
			}
		}

		public override string ToString()
		{
			return text;
		}
	}

	/// <summary>
	/// Loads from the Resources folder beside the program: "X.prefab" (a prefab description, see PrefabReader) for
	/// GameObjects and components, "X.xml/.json/.txt/.bytes" for TextAssets, and a blank instance for art types.
	/// </summary>
	public static class Resources
	{
		/// <summary>
		/// Only these extensions load as TextAssets here, where Unity also reads other text files
		/// such as .csv.
		/// </summary>
		static readonly string[] TextExtensions = { ".xml", ".json", ".txt", ".bytes" };
		static readonly Dictionary<string, Object> _cache = new Dictionary<string, Object>();

		internal static string Root
		{
			get { return Path.Combine(AppContext.BaseDirectory, "Resources"); }
		}

		public static Object Load(string path)
		{
			return Load(path, typeof(Object));
		}

		public static T Load<T>(string path) where T : Object
		{
			return Load(path, typeof(T)) as T;
		}

		public static Object Load(string path, Type systemTypeInstance)
		{
			if (string.IsNullOrEmpty(path))
			{
				return null;
			}
			Type type = systemTypeInstance ?? typeof(Object);
			path = path.Replace('\\', '/');
			bool any = type == typeof(Object);
			if (any || type == typeof(GameObject) || typeof(Component).IsAssignableFrom(type))
			{
				GameObject template = LoadPrefab(path);
				if (template != null)
				{
					if (type == typeof(GameObject) || any)
					{
						return template;
					}
					return template.GetComponent(type);
				}
			}
			if (any || typeof(TextAsset).IsAssignableFrom(type))
			{
				TextAsset asset = LoadText(path);
				if (asset != null)
				{
					return asset;
				}
			}
			// Any path gives a blank, cached instance of a concrete art type here, where Unity
			// returns null when no such asset exists.
			if (!any && type != typeof(GameObject) && !typeof(Component).IsAssignableFrom(type)
				&& !typeof(TextAsset).IsAssignableFrom(type) && typeof(Object).IsAssignableFrom(type) && !type.IsAbstract)
			{
				string key = "art|" + type.FullName + "|" + path;
				Object art;
				if (!_cache.TryGetValue(key, out art) || !Object.IsAlive(art))
				{
					art = (Object)Cloning.CreateInstance(type);
					art.name = Path.GetFileName(path);
					_cache[key] = art;
				}
				return art;
			}
			return null;
		}

		/// <summary>Every asset of the type in the folder and its subfolders (text assets and prefabs; art files are not shipped).</summary>
		public static T[] LoadAll<T>(string path) where T : Object
		{
			List<T> found = new List<T>();
			string folder = FindFile(path ?? "", true);
			if (folder == null)
			{
				return found.ToArray();
			}
			List<string> files = new List<string>(Directory.EnumerateFiles(folder, "*", SearchOption.AllDirectories));
			files.Sort(StringComparer.Ordinal);
			HashSet<string> seen = new HashSet<string>();
			foreach (string file in files)
			{
				string relative = Path.GetRelativePath(Root, file).Replace('\\', '/');
				string assetPath = relative.Substring(0, relative.Length - Path.GetExtension(relative).Length);
				if (seen.Add(assetPath))
				{
					T asset = Load(assetPath, typeof(T)) as T;
					if (asset != null)
					{
						found.Add(asset);
					}
				}
			}
			return found.ToArray();
		}

		static GameObject LoadPrefab(string path)
		{
			string key = "prefab|" + path;
			Object cached;
			if (_cache.TryGetValue(key, out cached) && Object.IsAlive(cached))
			{
				return (GameObject)cached;
			}
			string file = FindFile(path + ".prefab");
			if (file == null)
			{
				return null;
			}
			GameObject template = PrefabReader.Build(File.ReadAllText(file, Encoding.UTF8), Path.GetFileName(path), path);
			_cache[key] = template;
			return template;
		}

		static TextAsset LoadText(string path)
		{
			string key = "text|" + path;
			Object cached;
			if (_cache.TryGetValue(key, out cached) && Object.IsAlive(cached))
			{
				return (TextAsset)cached;
			}
			foreach (string ext in TextExtensions)
			{
				string file = FindFile(path + ext);
				if (file != null)
				{
					TextAsset asset = new TextAsset(File.ReadAllBytes(file));
					asset.name = Path.GetFileName(path);
					_cache[key] = asset;
					return asset;
				}
			}
			return null;
		}

		/// <summary>The file under the Resources folder, matching names without regard to case like Unity does.</summary>
		static string FindFile(string relative, bool folder = false)
		{
			string exact = Path.Combine(Root, relative);
			if (folder ? Directory.Exists(exact) : File.Exists(exact))
			{
				return exact;
			}
			string current = Root;
			string[] parts = relative.Split('/');
			for (int i = 0; i < parts.Length; i++)
			{
				if (!Directory.Exists(current))
				{
					return null;
				}
				bool last = i == parts.Length - 1;
				string match = null;
				IEnumerable<string> entries = last && !folder ? Directory.EnumerateFiles(current) : Directory.EnumerateDirectories(current);
				foreach (string entry in entries)
				{
					if (string.Equals(Path.GetFileName(entry), parts[i], StringComparison.OrdinalIgnoreCase))
					{
						match = entry;
						break;
					}
				}
				if (match == null)
				{
					return null;
				}
				current = match;
			}
			return current;
		}

		/// <summary>
		/// Frees nothing here, and returns void where Unity returns an AsyncOperation.
		/// </summary>
		public static void UnloadUnusedAssets()
		{
		}

		internal static void ClearCache()
		{
			_cache.Clear();
		}
	}
}
