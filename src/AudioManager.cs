using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// Owns the game's audio: the tree of AudioNodes addressed by dotted paths ("Music.Group.Sample"),
/// built from the audio prefab; the current music; the volume factors; the pause; and the fades of every
/// registered AudioSamplePlayer, which it updates each frame.
/// </summary>
public class AudioManager : ManagerSingleton<AudioManager>
{
	// Resources path of the audio prefab. Each object below its root is a group named after the object,
	// and each AudioDataSampleBehaviour on that object a sample of the group.
	private const string kAudioPrefabPath = "AudioManager";
	
	// Top groups that the music and sound settings scale.
	private const string kMusicGroupName = "Music";
	private const string kSFXGroupName = "SFX";
	
	// Seconds a music fade lasts.
	private const float kMusicFadeTime = 1.0f;
	
	private AudioDataGroup _rootNode = new AudioDataGroup();
	private AudioNode _musicNode;
	private AudioNode _sfxNode;
	
	private List<AudioSamplePlayer> _audioSamples = new List<AudioSamplePlayer>();
	private List<AudioSource> _pausedSources = new List<AudioSource>();
	
	private AudioNode _currentMusic;
	private string _queuedMusic;
	
	private bool _isPaused;
	private float _volumeFactorForAd = 1.0f;
	private float _volumeFactorForPause = 1.0f;
	private float _musicVolumeFactorForSettings = 1.0f;
	private float _sfxVolumeFactorForSettings = 1.0f;
	
	
	#region Properties.
	public AudioNode AudioRootNode
	{
		get { return _rootNode; }
	}
	public bool IsPaused
	{
		get { return _isPaused; }
	}
	
	/// <summary>
	/// 0 mutes everything while an ad shows, 1 gives the sound back.
	/// </summary>
	public float VolumeFactorForAd
	{
		get { return _volumeFactorForAd; }
		set { _volumeFactorForAd = value; UpdateVolumes(); }
	}
	public float VolumeFactorForPause
	{
		get { return _volumeFactorForPause; }
		set { _volumeFactorForPause = value; UpdateVolumes(); }
	}
	public float MusicVolumeFactorForSettings
	{
		get { return _musicVolumeFactorForSettings; }
		set { _musicVolumeFactorForSettings = value; UpdateVolumes(); }
	}
	public float SFXVolumeFactorForSettings
	{
		get { return _sfxVolumeFactorForSettings; }
		set { _sfxVolumeFactorForSettings = value; UpdateVolumes(); }
	}
	#endregion
	
	
	#region Init.
	protected override void Init()
	{
		base.Init();
		DontDestroyOnLoad(gameObject);
		
		GameObject prefab = Resources.Load(kAudioPrefabPath) as GameObject;
		if(prefab != null)
		{
			GameObject tree = Instantiate(prefab) as GameObject;
			tree.transform.parent = transform;
			AddGroups(tree.transform, _rootNode);
		}
		
		_rootNode.Childs.TryGetValue(kMusicGroupName, out _musicNode);
		_rootNode.Childs.TryGetValue(kSFXGroupName, out _sfxNode);
		UpdateVolumes();
	}
	
	// Adds under parentNode a group for each child object of parent, with a sample for each of its
	// AudioDataSampleBehaviours, and goes on down the hierarchy.
	private void AddGroups(Transform parent, AudioDataGroup parentNode)
	{
		foreach(Transform child in parent)
		{
			AudioDataGroup group = new AudioDataGroup();
			group.Path = string.IsNullOrEmpty(parentNode.Path) ? child.name : parentNode.Path + "." + child.name;
			AddChild(parentNode, child.name, group);
			
			foreach(AudioDataSampleBehaviour behaviour in child.GetComponents<AudioDataSampleBehaviour>())
			{
				AudioDataSample sample = new AudioDataSample(behaviour.AudioSourceRef, behaviour.AudioSourceRefBundlePath, child.gameObject, group.Path);
				group.Samples.Add(sample);
				AddChild(group, sample.SampleName, sample);
			}
			
			AddGroups(child, group);
		}
	}
	
	private static void AddChild(AudioNode parent, string name, AudioNode child)
	{
		child.Parent = parent;
		parent.Childs[name] = child;
	}
	#endregion
	
	
	#region Nodes.
	/// <summary>
	/// The node at a dotted path, or null (with a warning) if there is none.
	/// </summary>
	public AudioNode GetAudioNode(string path)
	{
		AudioNode node = _rootNode;
		foreach(string name in path.Split('.'))
		{
			if(!node.Childs.TryGetValue(name, out node))
			{
				Debug.LogWarning("AudioManager - no audio node at '" + path + "'");
				return null;
			}
		}
		return node;
	}
	
	public AudioDataGroup GetAudioGroup(string path)
	{
		return GetAudioNode(path) as AudioDataGroup;
	}
	
	/// <summary>
	/// The player of the sample at a dotted path, or null if the path is no sample.
	/// </summary>
	public AudioSamplePlayer GetAudioSample(string path)
	{
		AudioDataSample sample = GetAudioNode(path) as AudioDataSample;
		return sample != null ? sample.GetOrCreateDefault2DAudioSample() : null;
	}
	#endregion
	
	
	#region Music and sounds.
	/// <summary>
	/// Plays the music at path in place of the current one, fading between them if fade. The same music
	/// already playing goes on unless restart.
	/// </summary>
	public void PlayMusic(string path, bool fade = true, bool restart = false)
	{
		_queuedMusic = null;
		AudioNode music = GetAudioNode(path);
		if(music == null || (music == _currentMusic && music.IsPlaying() && !restart))
		{
			return;
		}
		
		if(_currentMusic != null)
		{
			if(fade && _currentMusic != music)
			{
				_currentMusic.FadeOut(kMusicFadeTime);
			}
			else
			{
				_currentMusic.Stop();
			}
		}
		
		_currentMusic = music;
		if(fade)
		{
			music.FadeIn(0.0f, kMusicFadeTime);
		}
		else
		{
			music.Play();
		}
	}
	
	/// <summary>
	/// Plays the music at path once the current one has ended.
	/// </summary>
	public void QueueMusic(string path)
	{
		_queuedMusic = path;
	}
	
	/// <summary>
	/// Fades the current music out (dropping any queued one), or back in.
	/// </summary>
	public void FadeMusic(bool fadeOut)
	{
		if(_currentMusic == null)
		{
			return;
		}
		
		if(fadeOut)
		{
			_queuedMusic = null;
			_currentMusic.FadeOut(kMusicFadeTime);
		}
		else
		{
			_currentMusic.FadeIn(0.0f, kMusicFadeTime);
		}
	}
	
	public void StopAllMusic()
	{
		_queuedMusic = null;
		if(_musicNode != null)
		{
			_musicNode.TraverseStop();
		}
	}
	
	public void StopAllSounds()
	{
		if(_sfxNode != null)
		{
			_sfxNode.TraverseStop();
		}
	}
	
	public bool IsSoundPlaying()
	{
		return IsAnySamplePlaying(_sfxNode);
	}
	
	private static bool IsAnySamplePlaying(AudioNode node)
	{
		if(node == null)
		{
			return false;
		}
		if(node is AudioDataSample && node.IsPlaying())
		{
			return true;
		}
		foreach(AudioNode child in node.Childs.Values)
		{
			if(IsAnySamplePlaying(child))
			{
				return true;
			}
		}
		return false;
	}
	#endregion
	
	
	#region Volume and pause.
	// The ad and pause factors scale the whole tree, the settings factors the music and the sound groups.
	private void UpdateVolumes()
	{
		_rootNode.Volume = _volumeFactorForAd * _volumeFactorForPause;
		if(_musicNode != null)
		{
			_musicNode.Volume = _musicVolumeFactorForSettings;
		}
		if(_sfxNode != null)
		{
			_sfxNode.Volume = _sfxVolumeFactorForSettings;
		}
	}
	
	/// <summary>
	/// Pauses every playing source of the registered players, and holds their fades, until unpaused.
	/// </summary>
	public void PauseAudioManager(bool pause)
	{
		if(pause == _isPaused)
		{
			return;
		}
		_isPaused = pause;
		
		if(pause)
		{
			foreach(AudioSamplePlayer audioSample in _audioSamples)
			{
				if(audioSample.Source != null && audioSample.Source.isPlaying)
				{
					audioSample.Source.Pause();
					_pausedSources.Add(audioSample.Source);
				}
			}
		}
		else
		{
			foreach(AudioSource source in _pausedSources)
			{
				if(source != null)
				{
					source.Play();
				}
			}
			_pausedSources.Clear();
		}
	}
	
	/// <summary>
	/// Copies the settings of one source to another (and its clip if copyClip); a null source is skipped.
	/// </summary>
	public static void CopyAudioSourcesConfigs(AudioSource from, AudioSource to, bool copyClip)
	{
		if(from == null || to == null)
		{
			return;
		}
		
		if(copyClip)
		{
			to.clip = from.clip;
		}
		to.volume = from.volume;
		to.pitch = from.pitch;
		to.loop = from.loop;
	}
	#endregion
	
	
	#region Players.
	public void RegisterAudioSample(AudioSamplePlayer audioSample)
	{
		if(!_audioSamples.Contains(audioSample))
		{
			_audioSamples.Add(audioSample);
		}
	}
	
	public void UnregisterAudioSample(AudioSamplePlayer audioSample)
	{
		_audioSamples.Remove(audioSample);
	}
	
	// Runs the fades of the registered players (dropping those whose source was destroyed) and starts
	// the queued music once the current one has ended.
	private void Update()
	{
		if(_isPaused)
		{
			return;
		}
		
		_audioSamples.RemoveAll(audioSample => audioSample.Source == null);
		for(int i = 0; i < _audioSamples.Count; i++)
		{
			_audioSamples[i].Update();
		}
		
		if(_queuedMusic != null && (_currentMusic == null || !_currentMusic.IsPlaying()))
		{
			PlayMusic(_queuedMusic);
		}
	}
	#endregion
}
