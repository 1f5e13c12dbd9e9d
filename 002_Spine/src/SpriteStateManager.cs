/*
 * Switches a sprite rig between named profiles. Each profile enables some renderers, disables
 * others and redirects animation names through AnimationHelper aliases. Start indexes profiles and
 * named sprites by id, so lookups only work after Start has run. Every activation applies
 * default_profile first and then the requested one, so the requested profile wins wherever both
 * touch the same renderer or alias.
 */
using System.Collections.Generic;
using UnityEngine;

[AddComponentMenu("Sprite State Manager")]
public class SpriteStateManager : MonoBehaviour
{
	[System.Serializable]
	public class Alias
	{
		public string id;
		public string target;
	}
	
	[System.Serializable]
	public class NamedSprite
	{
		public string id;
		public GameObject go;
	}
	
	[System.Serializable]
	public class Profile
	{
		public string id;
		public Renderer[] to_activate;
		public Renderer[] to_inactivate;
		public Alias[] animation_overrides;
	}
	
	public Profile default_profile;
	public Profile[] states;
	public NamedSprite[] named_sprites;
		
	private Dictionary<string, Profile> _profiledict = new Dictionary<string, Profile>();
    private Dictionary<string, NamedSprite> _namedspritedict = new Dictionary<string, NamedSprite>();
		
	void Start () 
	{
		foreach (Profile p in this.states)
		{
			// Dictionary.Add throws on a repeated id, so every id in states and named_sprites must
			// be unique.
			_profiledict.Add(p.id, p);
		}
        foreach (NamedSprite ns in this.named_sprites)
        {
            _namedspritedict.Add(ns.id, ns);
        }
	}
	
	public void activate_profile(string id)
	{
		Profile profile = get_profile_by_id(id);
		
		if (profile == null)
		{
			// An unknown id leaves renderers and aliases as they are.
			Debug.Log(gameObject.name + " trying to set invalid state in SpriteStateManager : " + id);
			return;
		}
		
		_apply_profile(default_profile);
		_apply_profile(profile);
	}
	
	private void _apply_profile(Profile p)
	{
		foreach (Renderer n in p.to_activate)
		{
			n.enabled = true;
		}
		foreach (Renderer n in p.to_inactivate)
		{
			n.enabled = false;
		}
		
		AnimationHelper anim = GetComponent<AnimationHelper>();
		
		foreach (Alias a in p.animation_overrides)
		{
			// Aliases are only added or overwritten, never cleared, so an alias set by an earlier
			// profile stays unless the default or the new profile sets it again.
			anim.set_alias(a.id, a.target);
		}
	}
	
	private Profile get_profile_by_id(string id)
	{
		Profile retv;
		_profiledict.TryGetValue(id, out retv);
		
		return retv;
	}

    public void override_sprite(string id, string asset_id)
    {
        NamedSprite ns = get_named_sprite_by_id(id);

        if (ns == null)
        {
            Debug.Log("no named sprite by name of " + id + " in gameobject " + gameObject.name);
            return;
        }
		
		Texer.enforce(ns.go.GetComponent<Renderer>() as MeshRenderer, asset_id);
    }
    
    private NamedSprite get_named_sprite_by_id(string id)
    {
        NamedSprite retv;
        _namedspritedict.TryGetValue(id, out retv);

        return retv;
    }

    public Texture2D[] list_potential_textures()
    {
        List<Texture2D> list = new List<Texture2D>();

        return list.ToArray();
    }
}
