using UnityEngine;
using System.Collections.Generic;

// Handle playback of sound banks
public class SoundBank : MonoBehaviour {
	
	#region public members
	
	// Properties
	public SoundGroup[]	SoundGroups
	{
		get { return _soundGroups; }
		private set { _soundGroups = value; }
	}
	
	private Dictionary<string, AudioClip[]> SoundBankDictionary
	{
		get {  return _soundBankDictionary; }
		set { _soundBankDictionary = value; }
	}

	#endregion
	
	#region private members
	[SerializeField] private SoundGroup[] _soundGroups;
	
	// Audio samples by group name
	private Dictionary<string, AudioSample> _soundBankSampleDictionary;

	// Audio clips by group name
	private Dictionary<string, AudioClip[]> _soundBankDictionary;

	#endregion
	
	#region functions
	// Use this for initialization
	protected virtual void Awake () 
	{		
		// We create dictionary.
		CreateDictionary();
	}
	
	// We pack the groups into dictionaries
	public void CreateDictionary()
	{
		_soundBankDictionary = new Dictionary<string, AudioClip[]>(SoundGroups.Length);
		_soundBankSampleDictionary = new Dictionary<string, AudioSample>(SoundGroups.Length);
		foreach( var group in SoundGroups )
		{
			// Group names must be unique; Dictionary.Add throws on a duplicate.
			_soundBankDictionary.Add(group._name, group._sounds);
			// Adds one AudioSample component per group on this object, resolved through each
			// group's path.
			AudioSample sample = this.gameObject.AddComponent<AudioSample>();
			sample.Path = group._path;
			_soundBankSampleDictionary.Add(group._name, sample);
		}
	}
	
	public void Play(string soundgroup)
	{
		// GetAudioSample returns null for an unknown name, so these calls throw on a bad group name.
		GetAudioSample(soundgroup).PlayOneShot();
	}
	
	public void PlayLoop(string soundgroup)
	{
		GetAudioSample(soundgroup).Play();
	}
	
	public void Stop(string soundgroup)
	{
		GetAudioSample(soundgroup).Stop();	
	}
	
	public AudioSample GetAudioSample(string name)
	{
		AudioSample source;
		_soundBankSampleDictionary.TryGetValue(name, out source);
		return source;
	}
	#endregion
	
	#region class definitions
	
	[System.Serializable]
	public class SoundGroup
	{
		public string _name;
		public AudioClip[] _sounds;
		public string _path;
	}
	#endregion
}
