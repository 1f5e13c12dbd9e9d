using System.Collections;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Sound effects, looping ambient families and one music track, played through AudioSources on
/// a GameObject that survives scene loads. Clips load from Resources: audio/sfx/&lt;id&gt;,
/// audio/ambient/&lt;family&gt; and audio/music/&lt;track&gt;. Volumes come from the old profile's
/// AUDIO:sfx_volume / AUDIO:music_volume (per mille) when it is loaded, else from the game
/// definitions' defaults.
/// </summary>
public static class Audio
{
	static GameObject _host;
	static Runner _runner;
	static AudioSource _sfx;
	static AudioSource _pitched;
	static AudioSource _delayed;
	static AudioSource _music;
	static readonly Dictionary<string, AudioSource> _ambients = new Dictionary<string, AudioSource>();
	static readonly Dictionary<string, string> _substitutes = new Dictionary<string, string>();
	static readonly Dictionary<string, AudioClip> _clips = new Dictionary<string, AudioClip>();

	/// <summary>The music track last started, or -1.</summary>
	static int _musicTrack = -1;
	static bool _musicPlaying;
	static bool _musicPaused;
	static bool _ambientsPaused;
	static float _soundVolume = 1f;
	static float _musicVolume = 1f;

	public static void play(string id)
	{
		AudioClip clip = sfx_clip(id);
		if (clip != null)
			_sfx.PlayOneShot(clip);
	}

	public static void play_pitched(string id, float pitch)
	{
		AudioClip clip = sfx_clip(id);
		if (clip == null)
			return;
		_pitched.pitch = pitch;
		_pitched.PlayOneShot(clip);
	}

	public static void play_delayed(string id, float delay)
	{
		AudioClip clip = sfx_clip(id);
		if (clip != null)
			_runner.StartCoroutine(play_after(clip, delay));
	}

	static IEnumerator play_after(AudioClip clip, float delay)
	{
		yield return new WaitForSeconds(delay);
		_delayed.PlayOneShot(clip);
	}

	/// <summary>
	/// Starts the family looping; a family that is already on keeps playing.
	/// </summary>
	public static void play_ambient(string family)
	{
		if (string.IsNullOrEmpty(family))
			return;
		ensure_host();
		if (_ambients.ContainsKey(family))
			return;
		AudioSource source = _host.AddComponent<AudioSource>();
		source.clip = clip("audio/ambient/" + family);
		source.loop = true;
		source.volume = _soundVolume;
		_ambients[family] = source;
		if (!_ambientsPaused)
			source.Play();
	}

	public static void stop_ambient(string family)
	{
		ensure_host();
		AudioSource source;
		if (string.IsNullOrEmpty(family) || !_ambients.TryGetValue(family, out source))
			return;
		_ambients.Remove(family);
		source.Stop();
		Object.Destroy(source);
	}

	public static void stop_all_ambient()
	{
		foreach (string family in new List<string>(_ambients.Keys))
			stop_ambient(family);
		_ambientsPaused = false;
	}

	public static void ambients_pause()
	{
		ensure_host();
		_ambientsPaused = true;
		foreach (AudioSource source in _ambients.Values)
			source.Pause();
	}

	public static void ambients_resume()
	{
		ensure_host();
		_ambientsPaused = false;
		foreach (AudioSource source in _ambients.Values)
			source.UnPause();
	}

	/// <summary>
	/// Switches the music to track. The track already playing goes on unless restart is set;
	/// fade_time is the cross-fade the device would do (the switch here is immediate).
	/// </summary>
	public static void transit_music(int track, bool restart = false, float fade_time = 0.5f)
	{
		ensure_host();
		if (track == _musicTrack && _musicPlaying && !restart)
			return;
		_musicTrack = track;
		_music.Stop();
		_music.clip = clip("audio/music/" + track);
		_music.loop = true;
		_music.volume = _musicVolume;
		_music.Play();
		_musicPlaying = true;
		_musicPaused = false;
	}

	public static void pause_music()
	{
		ensure_host();
		if (!_musicPlaying || _musicPaused)
			return;
		_music.Pause();
		_musicPaused = true;
	}

	public static void resume_music()
	{
		ensure_host();
		if (!_musicPaused)
			return;
		_music.UnPause();
		_musicPaused = false;
	}

	public static void stop_music()
	{
		ensure_host();
		_music.Stop();
		_musicPlaying = false;
		_musicPaused = false;
	}

	/// <summary>
	/// Stops the music and forgets the track, so the next transit_music starts afresh.
	/// </summary>
	public static void clear_music()
	{
		stop_music();
		_music.clip = null;
		_musicTrack = -1;
	}

	public static void clear_substitutes()
	{
		_substitutes.Clear();
	}

	public static void update_sound_volume()
	{
		ensure_host();
		_soundVolume = read_volume("AUDIO:sfx_volume", Definitions.game != null ? Definitions.game.defaultSoundVolume : 1000);
		_sfx.volume = _soundVolume;
		_pitched.volume = _soundVolume;
		_delayed.volume = _soundVolume;
		foreach (AudioSource source in _ambients.Values)
			source.volume = _soundVolume;
	}

	public static void update_music_volume()
	{
		ensure_host();
		_musicVolume = read_volume("AUDIO:music_volume", Definitions.game != null ? Definitions.game.defalutMusicVolume : 1000);
		_music.volume = _musicVolume;
	}

	static float read_volume(string key, int default_per_mille)
	{
		int per_mille = (Persistence.varsLoaded && Persistence.vars != null) ? Persistence.vars[key] : default_per_mille;
		return Mathf.Clamp(per_mille / 1000f, 0f, 1f);
	}

	static AudioClip sfx_clip(string id)
	{
		if (string.IsNullOrEmpty(id))
			return null;
		ensure_host();
		string substitute;
		if (_substitutes.TryGetValue(id, out substitute))
			id = substitute;
		return clip("audio/sfx/" + id);
	}

	static AudioClip clip(string path)
	{
		AudioClip found;
		if (!_clips.TryGetValue(path, out found) || found == null)
		{
			found = Resources.Load<AudioClip>(path);
			_clips[path] = found;
		}
		return found;
	}

	/// <summary>
	/// Creates the audio object on first use, and again after it was destroyed (which also
	/// silences everything that was on).
	/// </summary>
	static void ensure_host()
	{
		if (_host != null)
			return;
		_host = new GameObject("Audio");
		Object.DontDestroyOnLoad(_host);
		_runner = _host.AddComponent<Runner>();
		_sfx = _host.AddComponent<AudioSource>();
		_pitched = _host.AddComponent<AudioSource>();
		_delayed = _host.AddComponent<AudioSource>();
		_music = _host.AddComponent<AudioSource>();
		_ambients.Clear();
		_clips.Clear();
		_musicTrack = -1;
		_musicPlaying = false;
		_musicPaused = false;
		_ambientsPaused = false;
		update_sound_volume();
		update_music_volume();
	}

	/// <summary>
	/// Runs the delayed sounds on the audio object.
	/// </summary>
	class Runner : MonoBehaviour
	{
	}
}
