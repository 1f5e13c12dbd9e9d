/*
 * Turns a pickup into one randomly chosen option when it starts. Options whose required_var is
 * empty, or names a persisted value above zero, are picked by their selection_weight. The chosen
 * option supplies the kind, definition and amount overrides. No pick, or a pick of kind none,
 * destroys the object; otherwise the option's sticker, or its definition's default texture, is
 * applied to the renderer.
 */
using UnityEngine;
using System.Collections.Generic;

public class MultiPickup : Pickup
{
	[System.Serializable]
	public class Option : IPickable
	{
		public Pickup.Kind kind;
		public string id;
		public int amount;
		public string sticker_id;
		public int selection_weight;
		public string required_var;
		
		public int weighted_probability
		{
		  	get
		  	{
		  		return selection_weight;
		  	}
		}
	}
	
	public Option[] options;
	private Option selected_option;
	
	/// <summary>
	/// These overrides read selected_option, so they only hold values after select_one has made a
	/// pick.
	/// </summary>
	public override int amount
	{
		get 
		{
			return selected_option.amount;
		}
	}
	public override string definition
	{
		get
		{
			return selected_option.id;
		}
	}
	public override Pickup.Kind kind
	{
		get
		{
			return selected_option.kind;
		}
	}
	
	protected override void Start()
	{
		base.Start();
		
		select_one();
	}
	
	private void select_one()
	{
		List<Option> eligible = new List<Option>();
		foreach(Option o in options)
		{
			if (o.required_var == string.Empty || Persistence.vars[o.required_var] > 0)
			{
				eligible.Add(o);
			}	
		}
		
		selected_option = Utility.weighted_probability_pick<Option>(eligible);
		
		if (selected_option == null)
		{
			Debug.Log(name + " could not pick any eligible options, will self-destruct");
			Destroy(gameObject);
			return;
		}
		
		// Destroy takes effect later in the frame, so a none pick still runs the sticker steps
		// below.
		if (selected_option.kind == Kind.none)
		{
			Destroy(gameObject);
		}
		else
		{
			Debug.Log ("MultiPickup selected : " + kind.ToString() + " " + definition + " " + amount.ToString());
		}
		
		string sticker = selected_option.sticker_id;
		// An empty sticker_id falls back to the power's drop texture or the weapon's ammo pickup
		// texture; other kinds keep it empty, and the renderer is left as it is.
		if (sticker == string.Empty)
		{
			if (selected_option.kind == Kind.powerup)
			{
				sticker = Definitions.power(selected_option.id).drop_texture;
			}
			if (selected_option.kind == Kind.weapon)
			{
				sticker = Definitions.weapon(selected_option.id).ammo_pickup_texture;
			}
		}
		
		if (sticker != string.Empty)
		{
			Texer.enforce(_renderer, sticker);
		}
		
	}
}
