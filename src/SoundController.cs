using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// This script can be attached to an object that will play sounds.  Makes it easy to call/play sounds 
/// on an object, and randomizes which sound plays when multiple sounds have been configured.
/// </summary>
public class SoundController : MonoBehaviour {

	[System.Serializable]
	public class SoundClip
	{
		public string Name;
		public GameObject Clip;
	}
	
	/// <summary>
	/// Toggled by renderer visibility callbacks, so it is only updated when this object has a
	/// Renderer.
	/// </summary>
	public bool _onScreen = false;
	public List<SoundClip> Sounds = new List<SoundClip>();
	private List<SoundStructure> _audioPlayingList = new List<SoundStructure>();
	
	// Use this for initialization.
	private void Awake () {

	}
	
	// Called at the first update.
	private void Start () {
	
	}
	
	// Update is called once per frame.
	private void Update () {
	
	}

	// When the sound is visible.
	private void OnBecameVisible()
	{
		_onScreen = true;
	}

	// When the sound becomes invisible.
	private void OnBecameInvisible()
	{
		_onScreen = false;
	}

	/// <summary>
	/// Method to activate/deactivate sounds
	/// </summary>
	/// <param name="soundName">Ref name of the sound</param>
	/// <param name="parentTransform">Transform object that calls this sound => Important for getting the position</param>
	/// <param name="animationID">ID of the animation for the duration of the sound => Important for controlling the sounds</param>
	/// <param name="parentToTransform">Set the sound to object, that calls this method => If set to false, you need to handle it via SoundScript by yourself</param>
	/// <param name="pitchModifier">Parameter for modifying the pitch of the sound => 1.0f is default</param>
	public void PlaySound(string soundName, Transform parentTransform, int animationID, bool parentToTransform, float pitchModifier)
	{
		// We check first wether the sound exists
		SoundClip soundToPlay = Sounds.Find(delegate(SoundClip sound) { return sound.Name == soundName; });
		if( soundToPlay != null && soundToPlay.Clip != null )
		{
			// We create the sound on the object.
			GameObject loadedSound = (Instantiate(soundToPlay.Clip) as GameObject);

			SoundScript script = loadedSound.GetComponent<SoundScript>();
			
			// We set the position of the sound.
			loadedSound.transform.position = parentTransform.position;

			// Unless it got nothing to do with the object, we parent it to it.
			if( parentToTransform )
			{
				loadedSound.transform.parent = parentTransform;
			}

			// Only if the sound has a script.
			if( script != null )
			{
				script.SetSoundController(this);
				
				// We need to modify the pitch to get different sounds.
				script.PitchModifier = pitchModifier;

				// We build the structure to remember the sound.
				SoundStructure myStructure = new SoundStructure();
				myStructure.Sound = script.gameObject;
				myStructure.AnimationID = animationID;
				myStructure.SoundName = soundToPlay.Name;
				myStructure.Looping = script.IsLooping();

				// Adding the structure to our play list.
				_audioPlayingList.Add(myStructure);

				// Activating the sound
				script.Activate();
			}
		}
	}

	/// <summary>
	/// Stops all sounds with sound name.
	/// </summary>
	/// <param name="soundName">Ref name of the sound.</param>
	public void StopSoundByName(string soundName)
	{
		// If the audio name is empty, there's no point.
		if(string.IsNullOrEmpty(soundName) == false)
		{
			// Go through the list backwards and stop all sounds.
			for (int i = _audioPlayingList.Count - 1; i >= 0; i--) 
			{
				if(_audioPlayingList[i].SoundName == soundName)
				{
					StopSoundByPlayingIndex(i);
				}
			}
		}
	}

	/// <summary>
	/// Stops all sounds of the sound controller.
	/// </summary>
	public void StopAllSound()
	{
		// Go through the list backwards and stop all sounds.
		for (int i = _audioPlayingList.Count - 1; i >= 0; i--) 
		{
			// If the sound exists.
			if(_audioPlayingList[i].Sound != null)
			{
				SoundScript soundScript = _audioPlayingList[i].Sound.GetComponent<SoundScript>();
				// Only sounds marked Killable are stopped; entries whose object is already
				// destroyed stay in the list.
				if(soundScript.Killable)
				{
					StopSoundByPlayingIndex(i);
				}
			}
		}
	}
	
	/// <summary>
	/// Deletes the finished sound.
	/// </summary>
	/// <param name="soundID">Sound ID.</param>
	public void DeleteFinishedSound(int soundID)
	{
		// Go through the list backwards and kill sound by ID.
		for (int i = _audioPlayingList.Count - 1; i >= 0; i--) 
		{
			// soundID must be the instance id of the sound GameObject; this throws if any entry
			// before the match has a destroyed Sound.
			if(_audioPlayingList[i].Sound.GetInstanceID() == soundID)
			{
				SoundScript script = _audioPlayingList[i].Sound.GetComponent<SoundScript>();
				script.Deactivate();
				
				_audioPlayingList.Remove(_audioPlayingList[i]);
				break;
			}
		}
	}
	
	/// <summary>
	/// Stops the sound by index.
	/// </summary>
	/// <param name="index">Index.</param>
	private void StopSoundByPlayingIndex(int index)
	{
		if(index >= 0 && index < _audioPlayingList.Count)
		{
			SoundScript script = _audioPlayingList[index].Sound == null ? null : _audioPlayingList[index].Sound.GetComponent<SoundScript>();
			
			// Deactivates the script.
			if(script != null)
			{
				// Looping sounds.
				if(script.IsLooping() == true)
				{
					script.FadeOutSound();
				}
				// Normal sounds.
				else
				{
					script.Deactivate();
				}
			}
						
			// Removing it from the list.
			_audioPlayingList.Remove(_audioPlayingList[index]);			
		}
	}
	
	// Stores the different sounds.
	public class SoundStructure
	{
		public int AnimationID;
		public GameObject Sound;
		public string	SoundName;
		public bool Looping;
	}
}
