/*
 * Plays one AudioSource using a copy of a reference source's settings and fades its volume. The
 * volume actually set is master volume times fade factor times the reference source's volume.
 * FadeIn and FadeOut only set a target and a speed; the owner must call Update every frame to move
 * the fade factor, start delayed playback and stop the source once it has faded to zero. The
 * constructor calls Init, and Init can be called again to rebind to other sources.
 */
using UnityEngine;

public class AudioSamplePlayer
{
	
	public AudioSamplePlayer(AudioSource audioSource, AudioSource audioSourceRef)
	{ 
		Init(audioSource, audioSourceRef);
	}

	
	private float _masterVolume;
	private float _fadeVolume;
	private float _wantedFadeVolume;
	private float _wantedFadeVolumeInDelay;
	private float _speed;
	
	private AudioSource _sourceRef;
	private AudioSource _source;
	
	private bool _wantingDelayToPlay;
	
	private float _lastTotalTime;
	private float _lastPoint;
	
	
	#region Properties
	public AudioSource Source
	{
		get { return _source; }
	}
	
	public float Volume
	{
		get { return _masterVolume; }
		set
		{
			_masterVolume = value;
			
			UpdateVolume();
		}
	}
	#endregion
	
	
	#region Methods
	// Initialization
	public void Init(AudioSource audioSource, AudioSource audioSourceRef)
	{
		Stop();
		
		_sourceRef 	= audioSourceRef;
		_source 	= audioSource;
		
		_masterVolume 		= 1.0f;
		_fadeVolume 		= 1.0f;
		_wantedFadeVolume 	= 1.0f;
		
		_lastTotalTime = Time.realtimeSinceStartup;
		
		AudioManager.CopyAudioSourcesConfigs(audioSourceRef, _source, true);

		if(_source != null)
		{
			// Starts muted; the computed volume is only applied by the next Play, PlayOneShot,
			// Stop, fade step or Volume set.
			_source.volume = 0.0f;
		}
	}
	
	// Play a simple sound
	public void Play()
	{
		Play(0.0f);
	}
	
	public void Play(float delay)
	{
		if(_source == null)
		{
			return;
		}
		
		_wantingDelayToPlay = false;
		_wantedFadeVolume = 1.0f;
		_wantedFadeVolumeInDelay = delay;
		_fadeVolume = 1.0f;
		
		_source.time = 0.0f;
		_source.Play();
		
		UpdateVolume();
	}
	
	// Play sound one shot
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
		if(_source == null)
		{
			return;
		}
		
		_source.volume = _masterVolume * volume;
		_source.pitch = pitch;
		_source.PlayOneShot(_source.clip, volume);
		
		UpdateVolume();
	}
	
	// Fade effects
	public void FadeInFromLastPoint(float delay, float time)
	{
		if(_source == null)
		{
			return;
		}
		
		_source.time = _lastPoint;
		
		FadeIn(delay, time);
	}
	
	public void FadeIn(float delay, float time)
	{	
		if(_source == null)
		{
			return;
		}
		
		if(!IsPlaying())
		{
			_fadeVolume = 0.0f;
		}
		
		_wantedFadeVolume = 1.0f;
		_wantedFadeVolumeInDelay = delay;
		_wantingDelayToPlay = true;
			
		// Speed is fade units per second: from silence over 2 s it is (1 - 0) / 2 = 0.5, so Update
		// adds 0.5 times each frame's elapsed seconds.
		_speed = (_wantedFadeVolume-_fadeVolume)/time;			
	}

	public void Stop()
	{
		if(_source == null)
		{
			return;
		}
		
		_wantedFadeVolume = 1.0f;
		_wantedFadeVolumeInDelay = 0.0f;
		_wantingDelayToPlay = false;
		
		_lastPoint = _source.time;
		_fadeVolume = _wantedFadeVolume;
		_source.Stop();
		
		UpdateVolume();
	}
	
	public void FadeOut(float time)
	{
		if(_source == null)
		{
			return;
		}
		
		_wantedFadeVolume = 0.0f;
		_wantedFadeVolumeInDelay = 0.0f;
		_wantingDelayToPlay = false;
		
		_speed = (_wantedFadeVolume-_fadeVolume)/time;
	}
	
	// Update for fade logic
	public void Update()
	{
		if(_source == null)
		{
			return;
		}
		
		// While timeScale is 0, deltaTime is 0, so the real time since the last Update is used and
		// fades keep running while paused.
		float deltaTime = Time.timeScale == 0.0f ? Time.realtimeSinceStartup - _lastTotalTime : Time.deltaTime;
		
		_wantedFadeVolumeInDelay -= deltaTime;
		
		if(_wantedFadeVolumeInDelay < 0.0f && _fadeVolume != _wantedFadeVolume)
		{
			if(_wantingDelayToPlay && !_source.isPlaying)
			{
				_wantingDelayToPlay = false;
				_source.Play();
			}
			
			float addVolume = _speed*deltaTime;
			
			// If this step would reach or pass the target, snap to it; e.g. speed -0.5 over 0.1 s
			// gives -0.05, and with only 0.03 left the fade lands exactly on 0.
			if(Mathf.Abs(addVolume) >= Mathf.Abs(_wantedFadeVolume-_fadeVolume))
			{
				_fadeVolume = _wantedFadeVolume;
			}
			else
			{
				_fadeVolume += addVolume;
			}
			
			if(_fadeVolume <= 0.0f && _source.isPlaying)
			{
				_source.Stop();
			}
			
			UpdateVolume();
		}
		
		_lastTotalTime = Time.realtimeSinceStartup;
		
		if(_source.isPlaying)
		{
			_lastPoint = _source.time;
		}
	}
	
	public bool IsPlaying()
	{
		// A delayed FadeIn counts as playing even before the source has started.
		return Source != null && Source.isPlaying || _wantingDelayToPlay;
	}
	
	private void UpdateVolume()
	{
		_source.volume = _masterVolume*_fadeVolume*_sourceRef.volume;
	}
	#endregion
}
