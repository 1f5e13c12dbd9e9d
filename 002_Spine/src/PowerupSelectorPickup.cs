/*
 * Becomes a powerup drop when it starts. It picks, by weight, one power whose persisted unlocked
 * value is positive, destroys itself if none is unlocked, and sets draw_object's texture to that
 * power's drop texture.
 */
using UnityEngine;
using System.Collections.Generic;

public class PowerupSelectorPickup : Pickup
{
	public MeshRenderer draw_object;
	
	protected override void Start ()
	{
		List<PowerDefinition> defs = new List<PowerDefinition>();
		foreach (PowerDefinition d in Definitions.all_powers)
		{
			if (Persistence.vars["POWER:" + d.id + ":unlocked"] > 0)
			{
				defs.Add(d);
			}
		}
		
		PowerDefinition def = Utility.weighted_probability_pick<PowerDefinition>(defs);
		if (def == null)
		{
			Debug.Log ("Wanted to drop powerup, but none was available!");
			Destroy(gameObject);
			return;
		}
		
		// These are set before base.Start runs, unlike MultiPickup, which calls base.Start first.
		kind = Kind.powerup;
		amount = def.uses_gained_on_drop;
		definition = def.id;
		
		draw_object.material.mainTexture = ResourceManager.get_resource(def.drop_texture) as Texture2D;

		base.Start();
	}
}
