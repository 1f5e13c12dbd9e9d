using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// The UI's sprite tables and shared materials. Sprites load by key from Resources
/// (ui/&lt;key&gt;, ui/missions/&lt;key&gt;, ui/bosses/&lt;key&gt;, ui/locations/&lt;key&gt;,
/// ui/shopItems/&lt;key&gt;) and stay cached.
/// </summary>
public class UIResourceManager
{
	static UIResourceManager _resources;

	public static UIResourceManager Resources
	{
		get
		{
			if (_resources == null)
				_resources = new UIResourceManager();
			return _resources;
		}
	}

	public readonly SpriteTable ui = new SpriteTable("ui/");
	public readonly SpriteTable missions = new SpriteTable("ui/missions/");
	public readonly SpriteTable bosses = new SpriteTable("ui/bosses/");
	public readonly SpriteTable locations = new SpriteTable("ui/locations/");
	public readonly SpriteTable shopItems = new SpriteTable("ui/shopItems/");

	Material _inactiveMaterial;

	/// <summary>
	/// The greyed-out material put on disabled buttons and locked icons.
	/// </summary>
	public Material inactiveMaterial
	{
		get
		{
			if (_inactiveMaterial == null)
				_inactiveMaterial = UnityEngine.Resources.Load<Material>("ui/inactiveMaterial");
			return _inactiveMaterial;
		}
	}

	/// <summary>
	/// Sprites of one folder looked up by key.
	/// </summary>
	public class SpriteTable
	{
		readonly string _folder;
		readonly Dictionary<string, Sprite> _sprites = new Dictionary<string, Sprite>();

		public SpriteTable(string folder)
		{
			_folder = folder;
		}

		/// <summary>
		/// The sprite for key; null when there is none.
		/// </summary>
		public Sprite this[string key]
		{
			get
			{
				Sprite sprite;
				TryGetValue(key, out sprite);
				return sprite;
			}
		}

		public bool TryGetValue(string key, out Sprite sprite)
		{
			if (key == null)
				key = string.Empty;
			if (!_sprites.TryGetValue(key, out sprite) || sprite == null)
			{
				sprite = UnityEngine.Resources.Load<Sprite>(_folder + key);
				_sprites[key] = sprite;
			}
			return sprite != null;
		}
	}
}
