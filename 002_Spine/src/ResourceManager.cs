using System.Collections.Generic;
using System.Xml;
using UnityEngine;

/// <summary>
/// Loads assets through Resources and keeps them until ClearCache (Transitioner clears it on
/// every scene load). Fallback options are folder prefixes tried in the order they were added,
/// before the plain path.
/// </summary>
public static class ResourceManager
{
	static readonly Dictionary<string, Object> _cache = new Dictionary<string, Object>();
	static readonly List<string> _fallbacks = new List<string>();

	public static void AddFallBackOption(string option)
	{
		if (!string.IsNullOrEmpty(option) && !_fallbacks.Contains(option))
			_fallbacks.Add(option);
	}

	public static void ClearCache()
	{
		_cache.Clear();
	}

	/// <summary>
	/// Any asset at path, whatever its kind (prefab, texture, material, text); null when absent.
	/// </summary>
	public static Object get_resource(string path)
	{
		return load(path, null);
	}

	public static Object get_resource(string path, ResType type)
	{
		return load(path, type);
	}

	/// <summary>
	/// The text asset at path parsed as XML; null when there is no such text.
	/// </summary>
	public static XmlDocument get_xml_resource(string path)
	{
		TextAsset text = string.IsNullOrEmpty(path) ? null : Resources.Load<TextAsset>(path);
		if (text == null)
		{
			Debug.LogWarning("ResourceManager: no xml resource " + path);
			return null;
		}
		var doc = new XmlDocument();
		doc.LoadXml(text.text);
		return doc;
	}

	/// <summary>
	/// The contents of every text asset under folder.
	/// </summary>
	public static string[] load_all_texts(string folder)
	{
		TextAsset[] assets = Resources.LoadAll<TextAsset>(folder);
		var texts = new string[assets.Length];
		for (int i = 0; i < assets.Length; i++)
			texts[i] = assets[i].text;
		return texts;
	}

	static Object load(string path, ResType? type)
	{
		if (string.IsNullOrEmpty(path))
			return null;

		string key = type.HasValue ? type.Value + ":" + path : path;
		Object found;
		// A cached asset that has since been destroyed compares equal to null and is loaded again.
		if (_cache.TryGetValue(key, out found) && found != null)
			return found;

		found = null;
		for (int i = 0; i < _fallbacks.Count && found == null; i++)
			found = load_typed(_fallbacks[i] + "/" + path, type);
		if (found == null)
			found = load_typed(path, type);

		if (found != null)
			_cache[key] = found;
		else
			_cache.Remove(key);
		return found;
	}

	static Object load_typed(string path, ResType? type)
	{
		if (type == ResType.prefab)
			return Resources.Load<GameObject>(path);
		if (type == ResType.texture)
			return Resources.Load<Texture2D>(path);
		return Resources.Load(path);
	}
}
