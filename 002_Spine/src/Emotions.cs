/*
 * Keeps a list of timed emotional states for a player and shows the strongest one on the face
 * renderer. Awake adds a permanent normal state, so the list is never empty. emote adds a timed
 * state, and each frame counts the states down. Every add or removal picks again the state with
 * the highest Emotion value and applies its sticker through Texer.enforce.
 */
using System.Collections.Generic;
using UnityEngine;

[RequireComponent(typeof(PlayerController))]
public class Emotions : MonoBehaviour
{
	private PlayerController _who;
	public PlayerController who
	{
		get
		{
			if (_who == null)
			{
				_who = GetComponent<PlayerController>();
			}
			return _who;
		}
	}
	
	public MeshRenderer face;
	
	public string[] state_stickers;
	
	private OngoingEmotionalState active_state;
	
	//State part
	
	private class OngoingEmotionalState
	{
		public readonly bool immortal;
		public readonly Emotion emotion;
		public readonly Emotions parent;
		
		public float time_left;
		
		public OngoingEmotionalState(Emotions parent, Emotion emotion, bool immortal, float duration)
		{
			this.parent = parent;
			this.immortal = immortal;
			this.emotion = emotion;
			this.time_left = duration;
		}
		
		public void time_advanced(float time)
		{
			if (immortal)
			{
				return;
			}
			
			time_left -= time;
			
			if (time_left <= 0f)
			{
				die();
			}
		}
		
		private void die()
		{
			parent.remove_state(this);
		}
	}
	
	private List<OngoingEmotionalState> states;

	void Update () 
	{
		// Iterates backwards because time_advanced can remove the current state from the list.
		for (int i = states.Count - 1; i >= 0; --i)
		{
			states[i].time_advanced(Time.deltaTime);
		}
	}

	void Awake()
	{
		states = new List<OngoingEmotionalState>();
		// This state is immortal, so its -1 duration is never counted down and states[0] always
		// exists.
		OngoingEmotionalState normal_state = new OngoingEmotionalState(this, Emotion.normal, true, -1);
		states.Add(normal_state);
		
		recalculate();
	}
	
	private void recalculate()
	{
		active_state = states[0];
		
		for (int i = 0; i < states.Count; ++i)
		{
			// The strict comparison keeps the earliest of equal emotions.
			if (states[i].emotion > active_state.emotion)
			{
				active_state = states[i];
			}
		}
		
		apply_state(active_state);
	}
	
	public void emote(Emotion emotion, float duration)
	{
		OngoingEmotionalState st = new OngoingEmotionalState(this, emotion, false, duration);
		states.Add(st);
		recalculate();
	}

	private void remove_state(OngoingEmotionalState s)
	{
		states.Remove(s);
		recalculate();
	}
	
	private void apply_state(OngoingEmotionalState s)
	{
		// state_stickers is indexed by the Emotion's integer value, so it needs an entry for each
		// value used.
		Texer.enforce(face, state_stickers[(int)s.emotion]);
	}
}
