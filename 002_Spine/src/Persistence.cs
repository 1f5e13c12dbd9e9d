/*
 * Keeps one profile's integer variables in memory and stores them as key=value text lines in a
 * file for that profile. select_profile loads the file through IO.read_file into a Vars map.
 * Writes through vars mark it as changed, and serialize_now writes the map back only after a
 * change. find_vars and check_conditions query the loaded map. The Base64 helpers are separate and
 * encode text as UTF-16 bytes.
 */
using UnityEngine;
using System.Collections.Generic;
using System.Text.RegularExpressions;

public static class Persistence
{
    static string _profile = string.Empty;
    static public bool varsLoaded = false;

    static internal Vars vars
	{
        get;
        private set;
    }

	/// <summary>
	/// Reloads only when name refers to a different profile, so reselecting the current profile
	/// keeps unsaved values in memory.
	/// </summary>
	static public void select_profile_no_override(string name)
	{
		if (name == null || name == string.Empty)
			name = "DEFAULT";
		
		if (_profile != name)
			select_profile(name);
	}
	
	static public void select_profile(string name)
	{
		// Null or empty names become DEFAULT. When the file cannot be read, vars becomes null and
		// varsLoaded becomes false.
		if (name == null || name == string.Empty) name = "DEFAULT";
		_profile = name;
		varsLoaded = true;
		vars = serialized_vars;
		
		if (vars == null)
		{
			varsLoaded = false;
		}
	}

	static Vars serialized_vars
	{
		get
		{
			return deserialize_vars(_profile);
		}
	}

    static Vars deserialize_vars( string profile )
    {
        Vars v = new Vars();
        // The empty profile yields an empty map without reading the disk.
        if ( profile == string.Empty )
            return v;

        string[] lines = IO.read_file(profile);
        if (lines == null) 
        {
            Debug.LogWarning("old save loading failed");
            return null;
        }
        foreach ( string line in lines )
        {
            string key;
            int val;
            // Blank or malformed lines give an empty key and 0. The setter ignores 0 for an absent
            // key, so such lines add nothing. Only the first two pieces around = count: "a=5=6"
            // stores a as 5.
            parse( line, out key, out val );
            v[key] = val;
        }

        return v;        
    }

	static void parse(string raw, out string key, out int val)
	{
		key = string.Empty;
		val = 0;
		if (raw.Trim() == string.Empty) return;

		string[] arr = raw.Split('=');
		if (arr.Length < 2)
		{
			Debug.Log("Parse error in line : " + raw);
			key = string.Empty;
			val = 0;
			return;
		}

		key = arr[0].Trim();
		// A value that does not parse leaves val at 0, so that line stores nothing.
		int.TryParse(arr[1].Trim(), out val);
	}

    static internal KeyValuePair<string, int>[] find_vars(string pattern)
	{
        List<KeyValuePair<string, int>> list = new List<KeyValuePair<string, int>>();

        // Turns * into .+ and escapes colons, then matches with Regex.IsMatch, which searches
        // anywhere in the key. For example, "lvl:*" becomes "lvl\:.+", which matches "lvl:3" and
        // also "xlvl:3".
        pattern = pattern.Replace("*", ".+");
        pattern = pattern.Replace(":", "\\:");

        foreach (var item in vars.contents)
        {
            if (Regex.IsMatch(item.Key, pattern)) list.Add(item);
        }

        return list.ToArray();
    }

	/// <summary>
	/// True when every condition holds for vars: at_least, at_most or precisely, whichever is set.
	/// </summary>
	static internal bool check_conditions(IEnumerable<VariableCondition> conditions)
	{
		// A null or empty list passes, and a missing variable reads as 0.
		if (conditions == null) return true;
		foreach (VariableCondition c in conditions)
		{
			int val = vars[c.variable];
			if (c.at_least.HasValue && val < c.at_least.Value) return false;
			if (c.at_most.HasValue && val > c.at_most.Value) return false;
			if (c.precisely.HasValue && val != c.precisely.Value) return false;
		}
		return true;
	}

	/// <summary>
	/// Writes the profile back, one key=value line each, to the file IO.read_file reads (IO.path_of).
	/// </summary>
	static public void serialize_now()
	{
		// Skips writing when nothing is loaded, nothing has changed or no profile is selected.
		if (vars == null || !vars.changed || _profile == string.Empty) return;
		List<string> lines = new List<string>();
		foreach (var item in vars.contents)
			lines.Add(item.Key + "=" + item.Value);
		System.IO.File.WriteAllLines(IO.path_of(_profile), lines.ToArray());
		// Clears changed so the next write happens only after another change.
		vars.on_serialized();
	}

	#region Local Storage

    public static string EncodeTo64(string toEncode) 
    {
        byte[] toEncodeAsBytes = System.Text.Encoding.Unicode.GetBytes(toEncode);
        string returnValue = System.Convert.ToBase64String(toEncodeAsBytes);
        return returnValue;
    }

    public static string DecodeFrom64(string encodedData)
    {
        byte[] encodedDataAsBytes = System.Convert.FromBase64String(encodedData);
        string returnValue = System.Text.Encoding.Unicode.GetString(encodedDataAsBytes);
        return returnValue;
    }

	#endregion

    #region Vars

    /// <summary>
    /// Maps variable names to ints, where 0 means the variable is absent.
    /// </summary>
    internal class Vars
	{
        public Dictionary<string, int> _dict = new Dictionary<string, int>();

        internal bool changed
		{
			get;
			private set;
		}

        internal void on_serialized()
        {
            changed = false;
        }
        
        public int this[string index]
        {
            get
            {
                int val = 0;
                _dict.TryGetValue(index, out val);
                return val;
            }
            set
            {

                // Setting a variable to its current value does nothing and leaves changed as it
                // was. Writing 0 removes the key, so contents and the saved file hold only nonzero
                // values.
                if (this[index] == value)
                    return;

                if ( value == 0 )
                    _dict.Remove( index );
                else if ( _dict.ContainsKey( index ) )
                    _dict[ index ] = value;
                else 
                    _dict.Add( index, value );

                changed = true;
            }
        }

        /// <summary>
        /// Returns a copy, so callers can iterate over it while the map changes.
        /// </summary>
        public KeyValuePair<string, int>[] contents
        {
            get
            {
                List<KeyValuePair<string, int>> list = new List<KeyValuePair<string, int>>();
                foreach (var item in _dict)
                    list.Add(item);

                return list.ToArray();
            }
        }
    }

    #endregion

}
