using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// Use this class to represent a group of data sample ref in the AudioManager.
/// Each time the group will be play, it will play a random sample in Samples list
/// </summary>
public class AudioDataGroup : AudioNode
{
	public AudioDataGroup() : base()
	{
	}
	
	// We get the sample that was played last time so we can use FadeOut on it
	private AudioDataSample _lastSample;
	protected string _path        = string.Empty;
	protected List<AudioDataSample> _samples = new List<AudioDataSample>();
	
	
	#region Properties.
	public string Path
	{
		get { return _path; }
		set { _path = value; }
	}
	public List<AudioDataSample> Samples
	{
		get { return _samples; }
		set { _samples = value; }
	}
	#endregion
	
	
	#region IPlayableAudio implementation.
	public override void Play()
	{
		// Check if containers samples
		if (_samples.Count == 0)
		{
			Debug.Log("There is no sound to play!");
			return;
		}
		
		// Stored so FadeOut, Stop and IsPlaying act on this same sample; a later pick replaces it,
		// so an earlier pick can no longer be stopped through the group.
		_lastSample = GetRandomSample();
		_lastSample.Play();
	}
	
	public override void Play(float delay)
	{
		// Check if containers samples
		if (_samples.Count == 0)
		{
			Debug.Log("There is no sound to play!");
			return;
		}
		
		_lastSample = GetRandomSample();
		_lastSample.Play(delay);
	}
	
	public override void PlayOneShot(float volume, float pitch)
	{
		// Check if containers samples
		if (_samples.Count == 0)
		{
			Debug.Log("There is no sound to play!");
			return;
		}
		
		// One-shots do not replace the stored sample, so a later FadeOut or Stop still targets the
		// last Play or FadeIn pick.
		GetRandomSample().PlayOneShot(volume, pitch);
	}
	
	public override void FadeIn(float delay, float time)
	{
		// Check if containers samples
		if (_samples.Count == 0)
		{
			Debug.Log("There is no sound to fade!");
			return;
		}
		
		_lastSample = GetRandomSample();
		_lastSample.FadeIn(delay, time);
	}
	
	public override void FadeOut(float time)
	{
		// Check if containers samples
		if (_samples.Count == 0 || _lastSample == null)
		{
			Debug.Log ("There is no sound to fade!");
			return;
		}
		
		_lastSample.FadeOut(time);
	}
	
	public override void Stop()
	{
		// Check if containers samples
		if (_samples.Count == 0 || _lastSample == null)
		{
			Debug.Log("There is no sound to stop!");
			return;
		}
		
		_lastSample.Stop();
	}
	
	public override bool IsPlaying()
	{
		if (_samples.Count == 0 || _lastSample == null)
		{
			return false;
		}
		
		return _lastSample.IsPlaying();
	}
	#endregion
	
	
	#region Methods.
	// Return first sample
	public AudioDataSample GetFirstSample()
	{
		// Check if containers samples
		if (_samples.Count == 0)
		{
			return null;
		}
		
		return _samples[0];
	}
	
	// Return a random sample
	public AudioDataSample GetRandomSample()
	{
		// Check if containers samples
		if (_samples.Count == 0)
		{
			return null;
		}
		
		// Returns a random sample
		int index = (_samples.Count > 1) ? Random.Range(0, _samples.Count) : 0;
		return _samples[index];
	}
	#endregion
}
