/// <summary>
/// Bullet backed by a spawned prefab; prefab and speed are required by the binding.
/// </summary>
public class MaterialBulletDefinition : BulletDefinition
{
	[XMLBind("",XMLBindType.single,true)]	public string prefab;					// prefab path

	[XMLBind("",XMLBindType.single,true)]	public float speed;						// units per second at which the bullets travel
	[XMLBind("",XMLBindType.single)]		public float life					= 2f;	// how long can it fly around

	[XMLBind("",XMLBindType.single)]		public float penetration			= 0f;	// how many things may a bullet go through
	[XMLBind("",XMLBindType.single)]		public float knockback				= 0f;	// force to push targets away we the bullet hits them

	// *(JK-75)*	needed for the temporary hell arch indicator
	[XMLBind("",XMLBindType.single)]		public float delta_y				= 0f;	// shift the bullet up and down the Y axis
												// assuming the bullet always travels horizontally
	[XMLBind("",XMLBindType.single)]		public float gravity				= 0f;	// gravity pushing prefetching bullets down

	/// <summary>
	/// Zero for variation, standstill, rotation and spread keeps the bullet on a straight, constant
	/// path.
	/// </summary>
	[XMLBind("",XMLBindType.single)]		public float variation				= 0f;	// explodes into random direction
	[XMLBind("",XMLBindType.single)]		public float standstill				= 0f;	// it stops for a time

	[XMLBind("",XMLBindType.single)]		public int rotation					= 0;	// degrees per second to rotate the sprite around Z axis
	[XMLBind("",XMLBindType.single)]		public int spread					= 0;	// degrees off the incoming direction
}
