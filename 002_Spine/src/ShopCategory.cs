/// <summary>
/// Stored as an int in the shop items JSON. Unknown marks an invalid category.
/// </summary>
public enum ShopCategory
{
	None = 0,
	Ammo = 1,
	Weapons = 2,
	Powers = 3,
	Costumes = 4,
	Gold = 5,
	Unknown = 6
}
