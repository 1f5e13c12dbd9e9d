/// <summary>
/// Extends BulletDefinition with XML-bound hit tuning: damage falloff, penetration, knockback, a
/// fire cone, camera shake, beam count, spawn and hit sounds, and a range window that defaults to
/// -10 through 60.
/// </summary>
public class ImmediateBulletDefinition : BulletDefinition
{
	[XMLBind("",XMLBindType.single)]	public float damage_falloff		= 0f;
	[XMLBind("",XMLBindType.single)]	public float penetration		= 0f;
	[XMLBind("",XMLBindType.single)]	public float knockback			= 0f;
	[XMLBind("",XMLBindType.single)]	public float fire_cone_degrees	= 0f;
	[XMLBind("",XMLBindType.single)]	public float cam_shake			= 0f;
	
	[XMLBind("",XMLBindType.single)]	public int num_beams			= 1;
		
	[XMLBind("",XMLBindType.single)]	public float min_range			= -10f;
	[XMLBind("",XMLBindType.single)]	public float max_range			= 60f;

	[XMLBind("",XMLBindType.single)]	public string sound_on_spawn	= string.Empty;
	[XMLBind("",XMLBindType.single)]	public string sound_on_hit		= string.Empty;
}
