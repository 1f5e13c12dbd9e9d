/*
 * Weapon tracks one weapon's ammo, heat and muzzle cycling for a chosen level definition, and
 * mirrors its ammo to saved data. Datalist and ScriptedInvoker are string containers that the XML
 * binder fills.
 */
using UnityEngine;
using System.Collections.Generic;

[AddComponentMenu("Weapons/Weapon")]
public class Weapon
{
	public readonly WeaponDefinition definition;
	public readonly WeaponDefinition.WLevel level_def;
	int _ammo;
	
	public Weapon(WeaponDefinition definition, int level)
	{
		this.definition = definition;
		// The level is clamped to a valid index: with three levels, 5 picks index 2 and -1 picks
		// 0.
		level_def = definition.levels[ Mathf.Clamp( level, 0, definition.levels.Length-1)];
		// Goes through the setter, so construction also writes to saved data and fires
		// ammoCountChanged.
		current_ammo_count = PersistantData.Data.weapons[definition.id].ammo;
		
		fired_since_last_reload = 0;
	}
	
	public int current_ammo_count 
	{ 
		get { return _ammo; }
		// Every set writes saved data and fires the event, even when the value is unchanged.
		set { _ammo = value; PersistantData.Data.weapons[definition.id].ammo = _ammo; GlobalEventManager.Events.ammoCountChanged.Invoke(this); }
	}
	
	
	public int fired_since_last_reload;
	public bool is_firing = false;
	public int weapon_level = 0;
	
	public void time_passed(float time)
	{
		if (definition.overheats)
		{
			if (!this.is_firing)
				heat -= time * level_def.heat_cool_rate;
			// Overheat clears once heat falls to 0.5, without resetting heat, so heat continues
			// from 0.5.
			if (overheated && heat <= 0.5f)
				end_overheat(false);
			heat = Mathf.Clamp01(heat);
			GlobalEventManager.Events.weaponCooldownChanged.Invoke(this.heat);
		}
	}
	
	public void on_fired_bullet()
	{
		if (definition.overheats)
		{
			// With heat_per_bullet 0.25, the fourth shot reaches 1 and overheats.
			heat += level_def.heat_per_bullet;
			if (heat >= 1f)
				start_overheat();
		}
	}
	
	public float heat {get; private set;}
	public bool overheated {get; private set;}
	
	void start_overheat()
	{
		if (overheated)
			return;
		heat = 1.0f;
		overheated = true;
		Audio.play(definition.overheat_sound);	
	}
	
	void end_overheat(bool resetHeat = true)
	{
		if (resetHeat)
			heat = 0;
		overheated = false;	
	}
	
	public BulletDefinition bullet
	{
		get {
			return Definitions.bullet(definition.bullet);
		}
	}
	
	int shotid = -1;
	
	// this allows cyclical muzzle point.
	public string next_muzzle_point
	{
		get
		{
			var mp = definition.muzzle_points.Count;
			if (mp == 0) return null;
			// shotid starts at -1, so with three points the order is 0, 1, 2, 0.
			shotid++;
			return definition.muzzle_points[shotid % mp];
		}
	}
}

public class Datalist
{
	Dictionary<string,string> _data;
	
	public Datalist()
	{
		_data = new Dictionary<string,string>();
	}
	
	public string this[string id]
	{
		get
		{
			string rval;
			_data.TryGetValue(id, out rval);
			// A missing key reads as an empty string rather than null.
			if (rval == null)
				rval = string.Empty;
			return rval;
		}
		set
		{
			// Assigning null deletes the key instead of storing null, which keeps the getter's
			// empty-string rule.
			if (value==null)
				_data.Remove(id);
			else if (_data.ContainsKey(id))
				_data[id] = value;
			else _data.Add(id,value);
		}
	}
}


public class ScriptedInvoker
{
	[XMLBind (bind_type : XMLBindType.single, mandatory : true)]
	public string method = string.Empty;
	
	[XMLBind (source: "params", bind_type : XMLBindType.datalist)]
	public Datalist parameters = new Datalist();
}
