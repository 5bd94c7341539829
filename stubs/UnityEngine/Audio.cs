// Engine stand-in: AudioSource and AudioClip. Nothing is heard: a source keeps the settings it is given and
// counts as playing for its clip's length in game time (Time.time); a clip is a blank of a given length.

namespace UnityEngine
{
	public sealed class AudioClip : Object
	{
		private float m_Length;

		// A blank clip: silence that lasts 'length' seconds.
		public AudioClip( float length )
		{
			m_Length = length;
		}

		public float length
		{
			get { return m_Length; }
		}
	}

	public sealed class AudioSource : Behaviour
	{
		private float m_Volume = 1.0f;
		private float m_Pitch = 1.0f;
		private AudioClip m_Clip;
		private bool m_Loop;
		// Play was called, and neither Stop nor Pause since.
		private bool m_Playing;
		// The game time at which the clip's start played.
		private float m_StartTime;
		// The position Play starts from while not playing (where Pause left it, or what time was set to).
		private float m_Time;
		// The game time at which the last one-shot ends.
		private float m_OneShotEnd;

		public float volume
		{
			get { return m_Volume; }
			set { m_Volume = Mathf.Clamp01( value ); }
		}

		public float pitch
		{
			get { return m_Pitch; }
			set { m_Pitch = value; }
		}

		public AudioClip clip
		{
			get { return m_Clip; }
			set { m_Clip = value; }
		}

		public bool loop
		{
			get { return m_Loop; }
			set { m_Loop = value; }
		}

		public bool isPlaying
		{
			get { return ( m_Playing && m_Clip != null && ( m_Loop || Time.time - m_StartTime < m_Clip.length ) ) || Time.time < m_OneShotEnd; }
		}

		// The playback position in seconds; 0 once a clip has played to its end.
		public float time
		{
			get
			{
				if ( !m_Playing )
				{
					return m_Time;
				}
				if ( !isPlaying )
				{
					return 0.0f;
				}
				float lf_Elapsed = Time.time - m_StartTime;
				return m_Loop && m_Clip.length > 0.0f ? lf_Elapsed % m_Clip.length : lf_Elapsed;
			}
			set
			{
				if ( m_Playing )
				{
					m_StartTime = Time.time - value;
				}
				else
				{
					m_Time = value;
				}
			}
		}

		// A paused or stopped source plays on from its position, a playing or finished one from the start.
		public void Play()
		{
			m_StartTime = Time.time - ( m_Playing ? 0.0f : m_Time );
			m_Playing = true;
			m_Time = 0.0f;
		}

		public void Stop()
		{
			m_Playing = false;
			m_Time = 0.0f;
			m_OneShotEnd = 0.0f;
		}

		public void Pause()
		{
			if ( m_Playing )
			{
				m_Time = time;
				m_Playing = false;
			}
		}

		// A one-shot plays over the source's clip at the source's volume times volumeScale; it is silent
		// here, and the source counts as playing for the one-shot's length.
		public void PlayOneShot( AudioClip clip, float volumeScale )
		{
			if ( clip != null )
			{
				m_OneShotEnd = Mathf.Max( m_OneShotEnd, Time.time + clip.length );
			}
		}
	}
}
