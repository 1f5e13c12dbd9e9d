/*
 * Describes powers as JSON-serializable data. Each PowerDefinition has an id, a title and a list
 * of PowerLevel entries, and each level carries uses, cooldown, upgrade cost, currency and a list
 * of PowerEffect actions. PowerDefinitions.Create loads the whole set from a persistent pd.txt,
 * else from the bundled powerdefinitions resource, else starts empty, and then indexes it by id.
 * SaveJSON writes the set back to the Resources folder.
 */
using UnityEngine;
using System.Collections.Generic;
using System.IO;

[System.Serializable]
public class PowerDefinition : IPickable
{
	public string		id				= string.Empty;	// reference id
	public string		title			= string.Empty;	// UI name
	public List<PowerLevel> levels		= new List<PowerLevel>();

	/// <summary>
	/// JsonUtility skips NonSerialized fields, so these keep their initializer values after loading
	/// and are not written by SaveJSON.
	/// </summary>
	[System.NonSerialized]	public int max_uses				= 3;
	[System.NonSerialized]	public int uses_gained_on_drop	= 1;

	[System.NonSerialized]	public string drop_texture		= string.Empty;
	[System.NonSerialized]	public string interface_texture = string.Empty;
	[System.NonSerialized]	public int rarity				= 100;

	[System.Serializable]
	public class PowerLevel
	{
		public int				order;
		public int 				max_uses				= 3;		// amount of times this power can be used
		public float			cooldown;							// in seconds
		public int				upgradeCost;						// upgrade cost
		public CurrencyType		currency				= CurrencyType.Soft;
		public string 			description				= string.Empty;		// power upgrade description		
		public List<PowerEffect> effects				= new List<PowerEffect>();

		/// <summary>
		/// Deep copy: each PowerEffect is cloned as well, so editing the copy's effects leaves this
		/// level's effects untouched.
		/// </summary>
		public PowerLevel Clone()
		{
			PowerLevel res = new PowerLevel();
			res.order		= order;
			res.max_uses	= max_uses;
			res.cooldown	= cooldown;
			res.upgradeCost	= upgradeCost;
			res.currency	= currency;
			res.description	= description;
			for ( int i=0,l=effects.Count; i<l; ++i )
			{
				res.effects.Add( effects[ i ].Clone() );
			}

			return res;
		}
	}

	/// <summary>
	/// Exposes rarity as the IPickable weight.
	/// </summary>
	public int weighted_probability { get { return rarity; } }
}


[System.Serializable]
public class PowerEffect
{
	public PowerDoesWhat 	do_what					= PowerDoesWhat.spawn_effect;
	public string			prefab_to_spawn			= string.Empty;
	public string			modifier_id				= string.Empty;
	public int				modifier_level			= 1;
	public float			modifier_duration		= -1f;
	public float			apply_range				= 100f;

	public PowerEffect Clone()
	{
		return new PowerEffect()
		{
			do_what					= do_what,
			prefab_to_spawn 		= prefab_to_spawn,
			modifier_id				= modifier_id,
			modifier_level			= modifier_level,
			modifier_duration		= modifier_duration,
			apply_range				= apply_range
		};
	}
}


[System.Serializable]
public class PowerDefinitions
{
	public List<PowerDefinition> definitions		= new List<PowerDefinition>();
	/// <summary>
	/// JsonUtility does not serialize Dictionary fields, so this index starts empty after
	/// deserialization and Create rebuilds it.
	/// </summary>
	public Dictionary<string,PowerDefinition> idToPower 
													= new Dictionary<string, PowerDefinition>();

	private PowerDefinitions(){}		// can't create normally

	public static PowerDefinitions Create()
	{
		PowerDefinitions powerDefinitions = null;

		string json = System.String.Empty;
		var fullPath = Application.persistentDataPath + "/pd.txt";
		
		if (File.Exists(fullPath))
		{
			using (FileStream stream = new FileStream(fullPath, FileMode.Open)) {
				using (StreamReader reader = new StreamReader (stream)) {
					json = reader.ReadToEnd ();
				}
			}
			powerDefinitions = JsonUtility.FromJson<PowerDefinitions> (json);
		}
		else
		{
			TextAsset textAsset = Resources.Load ("powerdefinitions") as TextAsset;
			if (textAsset != null)
				powerDefinitions = JsonUtility.FromJson<PowerDefinitions> (textAsset.text);
			else
				powerDefinitions = new PowerDefinitions ();
		}

		// Indexing by assignment keeps the later definition when an id repeats instead of
		// throwing. For example, two entries with id "x" leave idToPower["x"] pointing at the
		// second one.
		for (int i = 0, l = powerDefinitions.definitions.Count; i < l; ++i) {
			var p = powerDefinitions.definitions [i];
			powerDefinitions.idToPower [p.id] = p;
		}

		return powerDefinitions;
	}

	public void SaveJSON()
	{
		string json = JsonUtility.ToJson(this);

		using (FileStream stream = new FileStream("Assets/Resources/powerdefinitions.json", FileMode.Create)) {
			using (StreamWriter writer = new StreamWriter (stream)) {
				writer.Write (json);
			}
		}
	}

}
