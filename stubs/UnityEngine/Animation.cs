// Stand-in for the Unity engine: legacy Animation/AnimationState/AnimationClip and Animator (state kept by name, nothing drawn).
using System.Collections;
using System.Collections.Generic;

namespace UnityEngine
{
	public enum AnimationBlendMode { Additive = 1 }

	public enum WrapMode { Loop = 2, PingPong = 4, ClampForever = 8 }

	/// <summary>No clip data exists (it is art): a clip is known by its name and lasts one second.</summary>
	public class AnimationClip : Object
	{
		public float length
		{
			get { return 1f; }
		}
	}

	/// <summary>Play state of one clip; its time runs with Time.time while enabled, and a clip that does not loop
	/// stops (time back to 0) when it reaches its end.</summary>
	public class AnimationState
	{
		private bool m_Enabled;
		private float m_Time;
		private float m_Stamp;
		private float m_Speed = 1f;

		internal AnimationState(AnimationClip clip)
		{
			this.clip = clip;
		}

		public AnimationClip clip { get; private set; }
		public string name { get { return clip.name; } }
		public float length { get { return clip.length; } }
		public int layer;
		public float weight;
		public AnimationBlendMode blendMode;
		public WrapMode wrapMode;

		public static implicit operator bool(AnimationState state)
		{
			return state != null;
		}

		private void Advance()
		{
			if (m_Enabled)
			{
				m_Time += (Time.time - m_Stamp) * m_Speed;
				if (wrapMode != WrapMode.Loop && wrapMode != WrapMode.PingPong && wrapMode != WrapMode.ClampForever &&
					(m_Time >= length || m_Time < 0f))
				{
					m_Enabled = false;
					m_Time = 0f;
				}
			}
			m_Stamp = Time.time;
		}

		public bool enabled
		{
			get { Advance(); return m_Enabled; }
			set { Advance(); m_Enabled = value; }
		}

		public float speed
		{
			get { return m_Speed; }
			set { Advance(); m_Speed = value; }
		}

		public float time
		{
			get { Advance(); return m_Time; }
			set { Advance(); m_Time = value; }
		}

		public float normalizedTime
		{
			get { return time / length; }
			set { time = value * length; }
		}
	}

	/// <summary>Legacy animation player; any clip name asked for exists.</summary>
	public class Animation : Behaviour, IEnumerable
	{
		private readonly List<AnimationState> m_States = new List<AnimationState>();

		public AnimationState this[string name]
		{
			get
			{
				AnimationState state = m_States.Find(s => s.name == name);
				if (state == null)
				{
					state = new AnimationState(new AnimationClip { name = name });
					m_States.Add(state);
				}
				return state;
			}
		}

		public bool isPlaying
		{
			get { return m_States.Exists(s => s.enabled); }
		}

		public bool IsPlaying(string name)
		{
			AnimationState state = m_States.Find(s => s.name == name);
			return state != null && state.enabled;
		}

		/// <summary>Starts the clip from its beginning and stops the others on its layer.</summary>
		public bool Play(string animation)
		{
			AnimationState state = this[animation];
			StopLayer(state);
			state.time = 0f;
			state.weight = 1f;
			state.enabled = true;
			return true;
		}

		/// <summary>Like Play, without the blend: a clip already playing goes on from where it is.</summary>
		public void CrossFade(string animation, float fadeLength)
		{
			AnimationState state = this[animation];
			StopLayer(state);
			if (!state.enabled)
			{
				state.time = 0f;
				state.enabled = true;
			}
			state.weight = 1f;
		}

		public void Stop()
		{
			foreach (AnimationState state in m_States)
			{
				state.enabled = false;
				state.time = 0f;
			}
		}

		public void Stop(string name)
		{
			AnimationState state = m_States.Find(s => s.name == name);
			if (state != null)
			{
				state.enabled = false;
				state.time = 0f;
			}
		}

		public AnimationClip GetClip(string name)
		{
			return this[name].clip;
		}

		public IEnumerator GetEnumerator()
		{
			return m_States.ToArray().GetEnumerator();
		}

		private void StopLayer(AnimationState keep)
		{
			foreach (AnimationState state in m_States)
			{
				if (state != keep && state.layer == keep.layer)
				{
					state.enabled = false;
					state.time = 0f;
				}
			}
		}
	}

	/// <summary>Bool parameters and triggers, kept as set; no controller runs.</summary>
	public class Animator : Behaviour
	{
		private readonly Dictionary<string, bool> m_Bools = new Dictionary<string, bool>();

		/// <summary>A trigger stays set (GetBool reads it) since no controller consumes it.</summary>
		public void SetTrigger(string name) { m_Bools[name] = true; }
		public void SetBool(string name, bool value) { m_Bools[name] = value; }
		public bool GetBool(string name) { bool v; return m_Bools.TryGetValue(name, out v) && v; }
		public void SetInteger(string name, int value) { }
		public void SetFloat(string name, float value) { }

		public void Play(string stateName)
		{
		}
	}
}
