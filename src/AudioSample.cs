using UnityEngine;

public class AudioSample : MonoBehaviour, IPlayableAudio
{
	public string Path = string.Empty;
	private string _lastPath = string.Empty;

	private AudioNode _audioNode;
	private AudioDataSample _currentAudioDataSample;
	private bool _isGroup;
	
	private AudioSource _audioSource;
	private AudioSamplePlayer _audioSamplePlayer;
	
	
	// Utils: Shortcut to data properties
	public AudioSource Source
	{
		get { return _audioSource; }
	}
	public float Pitch
	{
		get
		{
			// Volume and Pitch getters may build the player on demand and return 0 when no source
			// is available.
			if(_audioSamplePlayer == null && !InitSamplerPlayer())
			{
				return 0.0f;
			}
			
			return _audioSamplePlayer.Source.pitch;
		}
		set
		{
			if(_audioSamplePlayer != null || InitSamplerPlayer())
			{
				if(_audioSamplePlayer.Source != null)
				{
					_audioSamplePlayer.Source.pitch = value;
				}
			}
		}
	}
	public float Volume
	{
		get
		{
			if(_audioSamplePlayer == null && !InitSamplerPlayer())
			{
				return 0.0f;
			}
			
			return _audioSamplePlayer.Volume;
		}
		set
		{
			if(_audioSamplePlayer != null || InitSamplerPlayer())
			{
				_audioSamplePlayer.Volume = value;
			}
		}
	}
	protected AudioDataSample CurrentAudioDataSample
	{
		get
		{
			return _currentAudioDataSample;
		}
		set
		{
			if(_currentAudioDataSample != value)
			{
				// Remove events for the old AudioDataSample
				if(_currentAudioDataSample != null)
				{
					_currentAudioDataSample.OnVolumeUpdated -= OnAudioDataSampleVolumeUpdated;
					_currentAudioDataSample.UnregisterSamplePlayer(this);
				}
				
				// Updating the data sample
				_currentAudioDataSample = value;
				
				// Initializing the sampe player if it already exists
				InitSamplerPlayer();
				
				// Add events for the new AudioDataSample
				if(_currentAudioDataSample != null)
				{
					_currentAudioDataSample.OnVolumeUpdated += OnAudioDataSampleVolumeUpdated;
					_currentAudioDataSample.RegisterSamplePlayer(this);
				}
			}
		}
	}
	
	private bool InitSamplerPlayer()
	{
		// With no sample or an unloaded source the player is cleared, so callers see false and
		// skip playback.
		if(_currentAudioDataSample == null ||
			_currentAudioDataSample.AudioSourceRef == null)
		{
			_audioSamplePlayer = null;
		}
		else if(_audioSamplePlayer == null)
		{
			_audioSamplePlayer = new AudioSamplePlayer(_audioSource, _currentAudioDataSample.AudioSourceRef);
			ManagerSingleton<AudioManager>.Instance.RegisterAudioSample(_audioSamplePlayer);
		}
		else if(_currentAudioDataSample != null)
		{
			_audioSamplePlayer.Init(_audioSource, _currentAudioDataSample.AudioSourceRef);
		}
		
		if(_audioSamplePlayer != null)
		{
			// Reapplies the cascaded volume because Init resets master volume to 1.
			_audioSamplePlayer.Volume = _currentAudioDataSample.AbsoluteVolume;
		}
		
		return _audioSamplePlayer != null;
	}

	private void OnAudioDataSampleVolumeUpdated(AudioDataSample audioDataSample, float volume)
	{
		UpdateVolume();
	}
	
	// Forcing to update in OnDestroy because we don't wanting the AudioSample to be forever
	// in the list in the AudioManager
	private void OnDestroy()
	{
		// Setting null unsubscribes from OnVolumeUpdated so the data sample no longer holds this
		// component.
		CurrentAudioDataSample = null;
	}
	
	public void UpdateVolume()
	{
		if(_audioSamplePlayer != null || InitSamplerPlayer())
		{
			_audioSamplePlayer.Volume = _currentAudioDataSample.AbsoluteVolume;
		}
	}
	
	// Update the audio source and the data sample from the path
	private void UpdateValues()
	{
		if(_audioSource == null)
		{
			// Created lazily on first use, so a component that never plays adds no AudioSource.
			_audioSource = this.gameObject.AddComponent<AudioSource>();
		}
		
	
		
		// If the path has changed
		if(_lastPath != Path)
		{
			_lastPath = Path;
			_audioNode = ManagerSingleton<AudioManager>.Instance.GetAudioNode(Path);
			
			// Check if it's an AudioDataGroup
			_isGroup = _audioNode is AudioDataGroup;
			
			// Check if it's an AudioDataSample too
			if(!_isGroup)
			{
				CurrentAudioDataSample = _audioNode as AudioDataSample;
			}
		}
		
		if(_audioNode == null)
		{
			return;
		}
		
		// If we have an AudioDataGroup we take a random sample from it
		if(_isGroup)
		{
			// Groups pick a new random sample on every call, so each Play may switch clip and
			// rebuild the player settings.
			CurrentAudioDataSample = (_audioNode as AudioDataGroup).GetRandomSample();
		}	
	}
	
	#region IPlayableAudio implementation.
	public void Play()
	{
		// Setting up for the sample source
		UpdateValues();
		
		if(_audioSamplePlayer != null || InitSamplerPlayer())
		{
			_audioSamplePlayer.Play();
		}
	}
	
	public void Play(float delay)
	{
		// Setting up for the sample source
		UpdateValues();
		
		if(_audioSamplePlayer != null || InitSamplerPlayer())
		{
			_audioSamplePlayer.Play(delay);
		}
	}
	
	public void PlayOneShot()
	{
		PlayOneShot(1.0f, 1.0f);
	}
	
	public void PlayOneShot(float volume)
	{
		PlayOneShot(volume, 1.0f);
	}
	
	public void PlayOneShot(float volume, float pitch)
	{
		// Setting up for the sample source
		UpdateValues();
		
		if(_audioSamplePlayer != null || InitSamplerPlayer())
		{
			_audioSamplePlayer.PlayOneShot(volume, pitch);
		}
	}
	
	public void FadeIn(float delay, float time)
	{
		// Setting up for the sample source
		UpdateValues();
		
		if(_audioSamplePlayer != null || InitSamplerPlayer())
		{
			_audioSamplePlayer.FadeIn(delay, time);
		}
	}
	
	public void FadeOut(float time)
	{
		// Unlike the others this skips UpdateValues, so a group does not re-pick the sample it is
		// fading.
		if(_audioSamplePlayer != null || InitSamplerPlayer())
		{
			_audioSamplePlayer.FadeOut(time);
		}
	}
	
	public void Stop()
	{
		// Setting up for the sample source
		UpdateValues();
		
		if(_audioSamplePlayer != null || InitSamplerPlayer())
		{
			_audioSamplePlayer.Stop();
		}
	}
	
	public bool IsPlaying()
	{
		if(_audioSamplePlayer == null)
		{
			return false;
		}
		
		return _audioSamplePlayer.IsPlaying();
	}
	#endregion
}
