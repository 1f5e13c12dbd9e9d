using UnityEngine;
using System.Collections.Generic;

[System.Serializable]
public class SingleModificationDefinition
{
	[XMLBind("var",XMLBindType.single)]			public ModifierType to_modify		= ModifierType.none;
	[XMLBind("",XMLBindType.single)]			public int amount					= 0;

	// if it's not allowed to stack, sets the the value, instead of increments by amount
	[XMLBind("",XMLBindType.single)]			public bool stackable				= true;
}

public class ModifierDefinition : VampirevilleDefinition
{
	[XMLBind("",XMLBindType.single)]		public ModBenefitType type						= ModBenefitType.positive;

	// how to behave when applying against players
	[XMLBind("",XMLBindType.single)]		public ModStackMode stack_mode					= ModStackMode.stackable;
	[XMLBind("",XMLBindType.single)]		public int max_stacked							= 1;

	[XMLBind("",XMLBindType.single)]		public float duration							= 5f;
	[XMLBind("permanent",XMLBindType.single)]public bool is_permanent						= false;

	[XMLBind("",XMLBindType.single)]		public string sound_while_active				= string.Empty;

	// how many modifications:
	[XMLBind("effects.effect",XMLBindType.list)]
	public List<SingleModificationDefinition> modifications					= new List<SingleModificationDefinition>();

	// what levels it has
	[XMLBind("",XMLBindType.single)]		public int max_level							= 10;
	[XMLBind("curve.level",XMLBindType.list)]
	public List<int> effect_curve											= new List<int>();
	int[] _curve;

	// response vfx to apply
	[XMLBind("",XMLBindType.single)]		public string indicator							= string.Empty;


	#region reference management
	
	/// <summary>
	/// Shared registry across all modifiers; Clear must run before re-parsing, because Add throws
	/// on a duplicate id.
	/// </summary>
	static Dictionary<string,ModifierDefinition> _dict = new Dictionary<string, ModifierDefinition>();
	
	public static ModifierDefinition find( string id )
	{
		ModifierDefinition md;
		_dict.TryGetValue( id,out md );
		if ( md == null )
			Debug.Log( "Retrieving unspecified modifier : "+ id );
		return md;
	}
	
	public static implicit operator ModifierDefinition( string by_id )
	{
		return find( by_id );			// in case for some reason the ref gets lost, it returns null
	}
	
	public static void Clear()
	{
		_dict.Clear();
	}
	
	/// <summary>
	/// Builds a lookup indexed by level 1..max_level; index 0 stays 0.
	/// </summary>
	public override void on_parse_complete()
	{
		base.on_parse_complete();

		_dict.Add( id,this );

		_curve = new int[max_level+1];
		for ( int i=0; i<max_level; ++i )	// [1..max]
		{
			// Levels without a curve entry default to their own number, e.g. max_level 3 with
			// curve [5] gives [0,5,2,3].
			_curve[ i +1 ]	= i+1;
			if ( effect_curve.Count > i )	// might add first N elements
				_curve[ i +1 ] = effect_curve[ i ];
		}
	}

	/// <summary>
	/// Level must lie within 0..max_level or the array index throws.
	/// </summary>
	public int level_effect( int level )
	{
		return _curve[ level ];
	}

	#endregion
}
