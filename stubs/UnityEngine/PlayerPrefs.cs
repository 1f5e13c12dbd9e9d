// Stand-in for the Unity engine: PlayerPrefs (kept in a file under Application.persistentDataPath).
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Text;

namespace UnityEngine
{
	public static class PlayerPrefs
	{
		const string FileName = "playerprefs.txt";
		static Dictionary<string, object> _values;
		static string _loadedFrom;

		static Dictionary<string, object> Values
		{
			get
			{
				string path = Path.Combine(Application.persistentDataPath, FileName);
				if (_values == null || _loadedFrom != path)
				{
					_values = Read(path);
					_loadedFrom = path;
				}
				return _values;
			}
		}

		static Dictionary<string, object> Read(string path)
		{
			Dictionary<string, object> values = new Dictionary<string, object>();
			if (!File.Exists(path))
			{
				return values;
			}
			foreach (string line in File.ReadAllLines(path, Encoding.UTF8))
			{
				string[] parts = line.Split('\t');
				if (parts.Length != 3)
				{
					continue;
				}
				string key = Uri.UnescapeDataString(parts[1]);
				string raw = Uri.UnescapeDataString(parts[2]);
				switch (parts[0])
				{
					case "i":
						values[key] = int.Parse(raw, CultureInfo.InvariantCulture);
						break;
					case "f":
						values[key] = float.Parse(raw, CultureInfo.InvariantCulture);
						break;
					default:
						values[key] = raw;
						break;
				}
			}
			return values;
		}

		/// <summary>Drops the values in memory; the next call reads the file again (EngineLoop.Reset).</summary>
		internal static void Unload()
		{
			_values = null;
			_loadedFrom = null;
		}

		public static void Save()
		{
			StringBuilder sb = new StringBuilder();
			foreach (KeyValuePair<string, object> pair in Values)
			{
				string kind = pair.Value is int ? "i" : pair.Value is float ? "f" : "s";
				string raw = Convert.ToString(pair.Value, CultureInfo.InvariantCulture);
				if (pair.Value is float)
				{
					raw = ((float)pair.Value).ToString("R", CultureInfo.InvariantCulture);
				}
				sb.Append(kind).Append('\t').Append(Uri.EscapeDataString(pair.Key)).Append('\t').Append(Uri.EscapeDataString(raw)).Append('\n');
			}
			File.WriteAllText(_loadedFrom, sb.ToString(), Encoding.UTF8);
		}

		static void Set(string key, object value)
		{
			Values[key] = value;
			// Every Set writes the whole file at once, whereas Unity keeps changes in memory until
			// Save is called or the application quits.
			Save();
		}

		public static void SetInt(string key, int value)
		{
			Set(key, value);
		}

		public static int GetInt(string key)
		{
			return GetInt(key, 0);
		}

		public static int GetInt(string key, int defaultValue)
		{
			object v;
			return Values.TryGetValue(key, out v) && v is int ? (int)v : defaultValue;
		}
	}
}
