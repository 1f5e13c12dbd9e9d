using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// The game's text table, one language: Resources/locales/en.txt, one "KEY=text" per line.
/// The key ends at the first '='; blank lines and lines starting with '#' are skipped;
/// "\n" in a text stands for a line break.
/// </summary>
public static class Locales
{
	public const string TABLE_PATH = "locales/en";

	static readonly Dictionary<string, string> _texts = new Dictionary<string, string>();

	public static void init()
	{
		_texts.Clear();
		TextAsset table = Resources.Load<TextAsset>(TABLE_PATH);
		if (table == null)
		{
			Debug.LogWarning("Locales: no text table at " + TABLE_PATH);
			return;
		}
		foreach (string raw in table.text.Split('\n'))
		{
			string line = raw.TrimEnd('\r');
			int split = line.IndexOf('=');
			if (line.Trim().Length == 0 || line.StartsWith("#") || split <= 0)
				continue;
			_texts[line.Substring(0, split).Trim()] = line.Substring(split + 1).Trim().Replace("\\n", "\n");
		}
	}

	/// <summary>
	/// The text for key, or the key itself when the table lacks it.
	/// </summary>
	public static string get(string key)
	{
		string text;
		if (key != null && _texts.TryGetValue(key, out text))
			return text;
		return key;
	}
}
