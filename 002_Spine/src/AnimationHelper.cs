/*
 * Drives the legacy Animation component by clip name, and passes each requested name through an
 * alias table first. Each clip's layer, speed, weight and blend mode from clip_data are written
 * into the matching AnimationState at Start, and again every frame while dynamic_reassign is set.
 * The playback calls share _anim, which is cached in Start, and pausing stores each clip's speed
 * so that resume_all can restore it.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

[AddComponentMenu("Animation Helper")]
public class AnimationHelper : MonoBehaviour
{
	/// <summary>
	/// Maps an alias name to the clip name that validate returns for it.
	/// </summary>
	private Dictionary<string, string> _aliases = new Dictionary<string, string>();

	[System.Serializable]
	public class SingleAnim
	{
		public string animation_name = "(name here)";
		public float weight = 1f;
		public float speed_modifier = 1f;
		public int layer;
		public AnimationBlendMode blend_mode;
		
		public SingleAnim()
		{
			animation_name = "(name here)";
			weight = 1f;
			speed_modifier = 1f;
			layer = 0;
			blend_mode = AnimationBlendMode.Additive;
		}
	}
	
	public SingleAnim[] clip_data;
	
	public bool crossfade = true;
	public float crossfade_duration = 0.1f;
	
	public bool dynamic_reassign = false;
	
	private Animation _anim;
	
	private bool _paused;
	
	void Start ()
	{
		// assign fetches the Animation component itself, because _anim is not cached yet at this
		// point.
		assign();
		_anim = GetComponent<Animation>();
	}
	
	private void assign()
	{
		foreach (SingleAnim single_anim in clip_data)
		{
			// A missing clip logs an error and is skipped, so the remaining entries are still
			// applied.
			AnimationState clip = gameObject.GetComponent<Animation>()[single_anim.animation_name];
			if (clip == null)
			{
				Debug.LogError(gameObject.name + ".AnimationHelper references nonexistent clip : " + single_anim.animation_name);
				continue;
			}
			
			clip.layer = single_anim.layer;
			clip.speed = single_anim.speed_modifier;
			clip.weight = single_anim.weight;
			clip.blendMode = single_anim.blend_mode;
		}
	}
	
	void Update()
	{
		// While this is set, it overwrites every frame any speed set at runtime by set_speed or
		// pause_all with the clip's speed_modifier.
		if (dynamic_reassign)
		{
			assign();
		}
	}
	
	#region public api
		
	public void stop_all()
	{
		_anim.Stop();
	}
	
	public void stop(string anim_id)
	{
		if (anim_id.Length == 0)
		{
			return;
		}

		_anim.Stop(validate(anim_id));
	}
	
	public void play(string anim_id)
	{
		if (anim_id.Length == 0 || _anim == null)
		{
			return;
		}
		
		if (crossfade)
		{
			_anim.CrossFade(validate(anim_id), crossfade_duration);
		}
		else
		{
			_anim.Play(validate(anim_id));
		}
	}
	
	//sets all clips to 0
	public void pause_all()
	{
		// The guard keeps a second pause from replacing the stored speeds with the zeros written
		// by the first.
		if (_paused)
		{
			return;
		}
		
		_remembered_speeds = new Dictionary<string, float>();
		
		foreach (AnimationState st in _anim)
		{
			_remembered_speeds[st.name] = st.speed;
			st.speed = 0f;
		}
		
		_paused = true;
		
	}

	public void resume_all()
	{
		if (!_paused)
		{
			return;
		}
		
		foreach (KeyValuePair<string, float> pair in _remembered_speeds)
		{
			_anim[pair.Key].speed = pair.Value;
		}
		
		_remembered_speeds = null;
		_paused = false;
	}
	
	private Dictionary<string, float> _remembered_speeds;

	//does not use crossfade
	public void play_immediate(string anim_id)
	{
		if (anim_id.Length == 0)
		{
			return;
		}
		_anim.Play(validate(anim_id));
	}
	
	public void set_speed(string anim_id, float new_speed)
	{
		// The final speed is scaled by the clip's speed_modifier, so a modifier of 1.5 and a
		// new_speed of 2 give a speed of 3. The clip must appear in clip_data under its
		// alias-resolved name.
		_anim[validate(anim_id)].speed = get_clip_index(anim_id).speed_modifier * new_speed;
	}
	
	private SingleAnim get_clip_index(string anim_id)
	{
		string id = validate(anim_id);
		foreach (SingleAnim anim in this.clip_data)
		{
			if (anim.animation_name == id)
			{
				return anim;
			}
		}
		return null;
	}

	#endregion
	
	public bool idle
	{
		get
		{
			if (_anim == null)
			{
				return false;
			}
			return !_anim.isPlaying;
		}
	}
	
	public bool is_anim_playing(string id)
	{
		if (_anim == null)
		{
			return false;
		}
		
		string validated = validate(id);
		return _anim.IsPlaying(validated);
	}
	
	public bool set_time(string id, float normalized_time)
	{
		string which = validate(id);
		// The AnimationState converts to false when no clip has that name, and then nothing is
		// changed.
		if (!_anim[which])
		{
			return false;
		}
		_anim[which].normalizedTime = normalized_time;
		return true;
	}
	
	public void substitute(string old, string new_anim)
	{
		if (!is_anim_playing(old))
		{
			return;
		}
		     
		// The new clip starts at the same fraction of its length, so an old clip at 0.4 starts the
		// new one at 0.4.
		float elapsed = _anim[validate(old)].normalizedTime;
		stop(old);
		play_immediate(new_anim);
		_anim[validate(new_anim)].normalizedTime = elapsed;
	}
	
	internal IEnumerator queue_substitution(string what, string with_what, float delay)
	{
		// The caller must run this with StartCoroutine; if the old clip has stopped by then,
		// substitute does nothing.
		yield return new WaitForSeconds(delay);
		substitute(what, with_what);
	}
	
	public void set_alias(string alias_name, string target_anim)
	{
		if (!_aliases.ContainsKey(alias_name))
		{
			_aliases.Add(alias_name, target_anim);
		}
		else
		{
			_aliases[alias_name] = target_anim;
		}
	}
	
	private string validate(string str)
	{
		if (str == null)
		{
			return string.Empty;
		}
		
		string new_str = null;
		
		// Only one level of aliasing is followed. With "run" mapped to "run_fast", "run" yields
		// "run_fast", and any unmapped name passes through unchanged.
		_aliases.TryGetValue(str, out new_str);
		
		if (new_str == null)
		{
			new_str = str;
		}

		_last_validated_anim = new_str;
		return new_str;
	}
	
	private string _last_validated_anim;
	public string last_validated_anim
	{
		get
		{
			return _last_validated_anim;
		}
	}
}
