/// <summary>
/// Picks the asset type ResourceManager loads, GameObject or Texture2D, and prefixes its cache key.
/// </summary>
public enum ResType
{
	prefab,
	texture
}
