/// <summary>
/// Effect definition looked up by id; the implicit string conversion lets config fields name
/// effects directly.
/// </summary>
public class FXDefinition : VampirevilleDefinition
{
	[XMLBind("",XMLBindType.single,true)]			public string prefab_id			= null;
	
	// draw to the backdrop or the mid-ground layer?
	[XMLBind("",XMLBindType.single)]				public bool background			= false;
	[XMLBind("",XMLBindType.single)]				public string play_sound		= string.Empty;

	public static implicit operator FXDefinition( string source )
	{
		return Definitions.effect( source );
	}
}
