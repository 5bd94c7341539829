using UnityEngine;

/// <summary>
/// Sits on a sound prefab that a SoundController instantiates. Plays the prefab's AudioSource; when a
/// sound that does not loop has ended it tells the controller, which forgets and deactivates it.
/// </summary>
[RequireComponent(typeof(AudioSource))]
public class SoundScript : MonoBehaviour
{
	/// <summary>
	/// Whether SoundController.StopAllSound may stop this sound.
	/// </summary>
	public bool Killable = true;
	
	/// <summary>
	/// Seconds FadeOutSound takes to silence the sound.
	/// </summary>
	public float FadeOutTime = 0.5f;
	
	private SoundController _soundController;
	private float _pitchModifier = 1.0f;
	private bool _isActive;
	private bool _isFadingOut;
	private float _fadeOutStartVolume;
	
	
	#region Properties.
	/// <summary>
	/// Multiplies the pitch of the prefab's AudioSource when the sound is activated.
	/// </summary>
	public float PitchModifier
	{
		set { _pitchModifier = value; }
	}
	#endregion
	
	
	#region Methods.
	public void SetSoundController(SoundController soundController)
	{
		_soundController = soundController;
	}
	
	public bool IsLooping()
	{
		return GetComponent<AudioSource>().loop;
	}
	
	public void Activate()
	{
		AudioSource source = GetComponent<AudioSource>();
		source.pitch *= _pitchModifier;
		source.Play();
		_isActive = true;
	}
	
	public void Deactivate()
	{
		_isActive = false;
		GetComponent<AudioSource>().Stop();
		Destroy(gameObject);
	}
	
	// Fades the volume to nothing over FadeOutTime, then deactivates the sound.
	public void FadeOutSound()
	{
		_isFadingOut = true;
		_fadeOutStartVolume = GetComponent<AudioSource>().volume;
	}
	
	private void Update()
	{
		if(!_isActive)
		{
			return;
		}
		
		AudioSource source = GetComponent<AudioSource>();
		if(_isFadingOut)
		{
			source.volume -= _fadeOutStartVolume * Time.deltaTime / FadeOutTime;
			if(source.volume <= 0.0f)
			{
				Deactivate();
			}
		}
		else if(!source.isPlaying)
		{
			_soundController.DeleteFinishedSound(gameObject.GetInstanceID());
		}
	}
	#endregion
}
