// Stand-in for the Unity engine: AudioSource and AudioClip (play state kept, no sound).
namespace UnityEngine
{
	/// <summary>No sound data exists (it is art): a clip lasts one second.</summary>
	public class AudioClip : Object
	{
		public float length
		{
			get { return 1f; }
		}
	}

	/// <summary>Play state only: a clip that does not loop stops playing when Time.time passes its end.</summary>
	public class AudioSource : Behaviour
	{
		public AudioClip clip;
		public float volume = 1f;
		public float pitch = 1f;
		public bool loop;

		private bool m_Playing;
		private bool m_Paused;
		private float m_Time;
		private float m_Stamp;

		private void Advance()
		{
			if (m_Playing && !m_Paused)
			{
				m_Time += (Time.time - m_Stamp) * pitch;
				float length = clip != null ? clip.length : 0f;
				if (m_Time >= length)
				{
					if (loop && length > 0f)
					{
						m_Time %= length;
					}
					else
					{
						m_Playing = false;
						m_Time = 0f;
					}
				}
			}
			m_Stamp = Time.time;
		}

		public bool isPlaying
		{
			get { Advance(); return m_Playing && !m_Paused; }
		}

		public void Play()
		{
			Advance();
			m_Playing = clip != null;
			m_Paused = false;
			m_Time = 0f;
		}

		public void Stop()
		{
			m_Playing = false;
			m_Paused = false;
			m_Time = 0f;
		}

		public void Pause()
		{
			Advance();
			m_Paused = true;
		}

		public void UnPause()
		{
			Advance();
			m_Paused = false;
		}

		/// <summary>A one-shot leaves the source's own clip and state alone.</summary>
		public void PlayOneShot(AudioClip clip, float volumeScale = 1f) { }
	}
}
