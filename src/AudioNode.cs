using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// Use this class to represent in the AudioManager one data sample ref prefab and its config in the manager
/// </summary>
public abstract class AudioNode : IPlayableAudio
{
	// Settings and Hierarchy data
	protected AudioNode _parent = null;
	/// <summary>
	/// Children keyed by name; traversals go depth-first through this dictionary.
	/// </summary>
	protected Dictionary<string, AudioNode> _childs = new Dictionary<string,AudioNode>();
	
	// Volumes
	protected float _localVolume = 1.0f;
	protected float _absoluteVolume = 1.0f;
	
	
	#region IPlayableAudio implementation.
	public abstract void Play();
	public abstract void Play(float delay);
	public abstract void PlayOneShot(float volume, float pitch);
	public abstract void FadeIn(float delay, float time);
	public abstract void FadeOut(float time);
	public abstract void Stop();
	public abstract bool IsPlaying();
	#endregion
	
	
	#region Properties.
	public AudioNode Parent
	{
		get { return _parent; }
		set { _parent = value; }
	}
	public Dictionary<string, AudioNode> Childs
	{
		get { return _childs; }
		set { _childs = value; }
	}
	
	public float Volume
	{
		set 
		{
			// Clamped to 0..1 before the cascade, so 1.5 is stored as 1.
			_localVolume = Mathf.Clamp(value, 0.0f, 1.0f);
			
			// All childs will have to update their volume
			TraverseUpdateVolume();
		}
		get { return _localVolume; }
	}
	
	public float AbsoluteVolume
	{
		get { return _absoluteVolume; }
	}
	#endregion
	
	
	#region Methods.
	// Handle Init, Destroy and Reinit (on SourceRef) of traversing in all childs
	public virtual void TraverseInit()
	{
		foreach(KeyValuePair<string, AudioNode> data in _childs)
		{
			data.Value.TraverseInit();
		}
	}
	
	public virtual void TraverseDestroy()
	{
		foreach(KeyValuePair<string, AudioNode> data in _childs)
		{
			data.Value.TraverseDestroy();
		}
	}
	
	// Re-update the AudioSource when they are registered
	public virtual void TraverseUpdateAudioSourceRefs()
	{
		foreach(KeyValuePair<string, AudioNode> data in _childs)
		{
			data.Value.TraverseUpdateAudioSourceRefs();
		}
	}
	
	// Stop playing when there are changing of level
	public virtual void TraverseStop()
	{
		foreach(KeyValuePair<string, AudioNode> data in _childs)
		{
			data.Value.TraverseStop();
		}
	}
	
	// Volume Management
	protected virtual void TraverseUpdateVolume()
	{
		// All childs will have to update their volume
		if(_parent != null)
		{
			// Multiplies down the tree: parent 0.5 and local 0.8 give 0.4. A parent must be
			// updated before its children, which the recursion below ensures.
			_absoluteVolume = _parent._absoluteVolume*_localVolume;
		}
		else
		{
			_absoluteVolume = _localVolume;
		}
		
		foreach(KeyValuePair<string, AudioNode> data in _childs)
		{
			data.Value.TraverseUpdateVolume();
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
	#endregion
}
