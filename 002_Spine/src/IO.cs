using System.IO;
using UnityEngine;

/// <summary>
/// Files of the old key/value profiles, kept as &lt;persistentDataPath&gt;/&lt;profile&gt;.txt.
/// </summary>
public static class IO
{
	/// <summary>
	/// The file that holds the profile.
	/// </summary>
	public static string path_of(string profile)
	{
		return Path.Combine(Application.persistentDataPath, profile + ".txt");
	}

	/// <summary>
	/// The profile's lines; none for a profile never saved; null when the file cannot be read.
	/// </summary>
	public static string[] read_file(string profile)
	{
		string path = path_of(profile);
		try
		{
			return File.Exists(path) ? File.ReadAllLines(path) : new string[0];
		}
		catch (System.Exception e)
		{
			Debug.LogWarning("IO: cannot read " + path + ": " + e.Message);
			return null;
		}
	}
}
