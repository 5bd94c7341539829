using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// Use this class to represent in the AudioManager a data sample ref prefab and its config in the manager
/// </summary>
public class AudioDataSample : AudioNode
{
	// When events is triggered when the volume is updated on this sample
	public delegate void OnVolumeUpdatedHandler(AudioDataSample audioDataSample, float volume);
	public event OnVolumeUpdatedHandler OnVolumeUpdated;
	
	
	// Actual reference from the scene containing the AudioSource for the manager to find and setup correctly
	private AudioSource _audioSourceRef;
	
	// Path from the bundle
	private string _audioSourceRefBundlePath;
	
	// Name of the sample
	private string _sampleName        = string.Empty;
	
	// Full path in the manager with the name of the sample
	private string _path        = string.Empty;
	
	// The gameObject that contains this sample
	private GameObject _gameObject;
	
	// The a dynamically created gameObject within the AudioSource component if necessary by demand (added into the _gameObject gameObject)
	private AudioSource _default2DAudioSource;
	
	// Player created for 2DAudioSource if necessary by demand
	private AudioSamplePlayer _default2DAudioSample;
	
	// AudioSourceImporter or Custom AudioImporter which are SampleRef
	private List<AudioSample> _registeredPlayer = new List<AudioSample>();
	
	
	#region Properties.
	public AudioSource AudioSourceRef
	{
		get { return _audioSourceRef; }
	}
	public string Path
	{
		get { return _path; }
		set { _path = value; }
	}
	public string SampleName
	{
		get { return _sampleName; }
	}
	public string FullName
	{
		// With path "Music" and sample name "Theme" this gives "Music.Theme".
		get { return _path + "." + _sampleName; }
	}
	public AudioSource Default2DAudioSource
	{
		get { return _default2DAudioSource; }
	}
	#endregion
	
	
	// Create Sample with a resource already loaded in memory (_audioSourceRef != null) or create one which will loaded later from the bundle (_audioSourceRef == null)
	public AudioDataSample(AudioSource audioSourceRef, string audioSourceRefPath, GameObject gameObject, string path)
	{
		_audioSourceRefBundlePath = audioSourceRefPath;
		_gameObject = gameObject;
		_path = path;
		
		// A scene reference is used directly; otherwise the name is taken from the bundle path and
		// the source arrives asynchronously, so AudioSourceRef stays null until OnAssetLoaded.
		if( audioSourceRef != null )
		{
			_audioSourceRef = audioSourceRef;
			_sampleName = _audioSourceRef.name;
		}
		else
		{
			_sampleName = GameObjectTools.GetBundleNameFromPath(audioSourceRefPath);
			LoadAssetFromBundle();
		}
	}
	
	// Actually load the audio source from the bundle
	private void LoadAssetFromBundle()
	{
		ManagerSingleton<CDNBundleManager>.Instance.StartLoadBundleAndDependenciesRoutine( _sampleName, OnAssetLoaded, OnAssetLoadFailed );
	}
	
	// Called when asset is loaded correctly
	private void OnAssetLoaded( BundleInfo bundleInfo, object customData )
	{
		GameObject prefab = bundleInfo.Asset as GameObject;
		
		if( prefab != null )
		{
			_audioSourceRef = prefab.GetComponent<AudioSource>();
		}

		// Only the bundle is released; the AudioSource found on the prefab is kept.
		bundleInfo.UnloadBundle( false );
	}
	
	// Called when asset loading failed
	private void OnAssetLoadFailed( BundleInfo bundleInfo, BundleInfo.ErrorCode errorCode, string error, object customData )
	{
	}
	
	#region AudioNode interface.
	// Re-update the AudioSource when they are registered
	public override void TraverseUpdateAudioSourceRefs()
	{
		base.TraverseUpdateAudioSourceRefs();
		
		// Check for reload of asset
		if( _audioSourceRef == null )
		{
			LoadAssetFromBundle();
		}
	}
	
	// Destroy this AudioSample dynamically
	public override void TraverseDestroy ()
	{
		base.TraverseDestroy();
		
		// The manager may already be gone during shutdown, so unregistering is skipped then.
		if(_default2DAudioSample != null && ManagerSingleton<AudioManager>.IsValid())
		{
			ManagerSingleton<AudioManager>.Instance.UnregisterAudioSample(_default2DAudioSample);
		}
	}
	
	// Stop this AudioSample and its registered players
	public override void TraverseStop ()
	{
		base.TraverseStop();
		
		if(_default2DAudioSample != null)
		{
			_default2DAudioSample.Stop();
		}
		
		foreach(AudioSample player in _registeredPlayer.ToArray())
		{
			player.Stop();
		}
	}
	#endregion
	
	
	#region Volume.
	public void RegisterSamplePlayer(AudioSample player)
	{
		_registeredPlayer.Add(player);
	}
	
	public void UnregisterSamplePlayer(AudioSample player)
	{
		// Removes every occurrence, so a player registered twice leaves no copy behind.
		_registeredPlayer.RemoveAll(p => p == player);
	}
	
	public AudioSamplePlayer GetOrCreateDefault2DAudioSample()
	{
		// If the 2D player doesn't already exist, we create it
		if(_default2DAudioSample == null && _audioSourceRef != null)
		{
			_default2DAudioSource = _gameObject.AddComponent<AudioSource>();
			_default2DAudioSample = new AudioSamplePlayer(_default2DAudioSource, _audioSourceRef);
			
			// Register audio sample to the manager
			ManagerSingleton<AudioManager>.Instance.RegisterAudioSample(_default2DAudioSample);
			
			// Update the volume for the first time
			UpdateVolume();
		}
		
		if(_default2DAudioSample == null)
		{
			Debug.Log("Unable to create the audio sample for data sample '"+SampleName+"', the AudioSourceRef must be null or the bundle is not loaded.");
		}
		
		return _default2DAudioSample;
	}
	
	protected override void TraverseUpdateVolume()
	{
		base.TraverseUpdateVolume();
		
		// Runs after the base call so _absoluteVolume is already recomputed when it reaches the
		// player and listeners.
		UpdateVolume();
	}
	
	// Update logic
	public void UpdateVolume()
	{
		if(_default2DAudioSample != null)
		{
			_default2DAudioSample.Volume = _absoluteVolume;
		}
		
		if(OnVolumeUpdated != null)
		{
			OnVolumeUpdated(this, _absoluteVolume);
		}
	}
	#endregion
	
	
	#region IPlayableAudio implementation.
	public override void Play()
	{
		// Any command, Stop included, may create the 2D player and its AudioSource on first use.
		if(GetOrCreateDefault2DAudioSample() != null)
		{
			GetOrCreateDefault2DAudioSample().Play();
		}
	}
	
	public override void Play(float delay)
	{
		if(GetOrCreateDefault2DAudioSample() != null)
		{
			GetOrCreateDefault2DAudioSample().Play(delay);
		}
	}
	
	public override void PlayOneShot(float volume, float pitch)
	{
		if(GetOrCreateDefault2DAudioSample() != null)
		{
			GetOrCreateDefault2DAudioSample().PlayOneShot(volume, pitch);
		}
	}
	
	public override void FadeIn(float delay, float time)
	{
		if(GetOrCreateDefault2DAudioSample() != null)
		{
			GetOrCreateDefault2DAudioSample().FadeIn(delay, time);
		}
	}
	
	public override void FadeOut(float time)
	{
		if(GetOrCreateDefault2DAudioSample() != null)
		{
			GetOrCreateDefault2DAudioSample().FadeOut(time);
		}
	}
	
	public override void Stop()
	{
		if(GetOrCreateDefault2DAudioSample() != null)
		{
			GetOrCreateDefault2DAudioSample().Stop();
		}
	}
	
	public override bool IsPlaying()
	{
		// Checks the field rather than GetOrCreate so a query never creates a player.
		if(_default2DAudioSample == null)
		{
			return false;
		}
		
		return _default2DAudioSample.IsPlaying();
	}
	#endregion
}
