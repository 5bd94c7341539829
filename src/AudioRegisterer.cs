/*
 * On Awake, rebuilds a private list from the inspector-assigned AudioSources, then appends every
 * AudioSource on this object and its children, or, when that flag is off and the sibling flag is
 * on, only this object's own sources.
 */
using UnityEngine;
using System.Collections.Generic;

public class AudioRegisterer : MonoBehaviour {

    public List<AudioSource> AudioSourcesToRegister = new List<AudioSource>();
	
	public bool AddChildAudioSources;
	
	public bool AddSibblingAudioSources = true;
	
	private List<AudioSource> _allAudioSources = new List<AudioSource>();
	
	private void Awake()
	{
		_allAudioSources.Clear();
		_allAudioSources.AddRange(AudioSourcesToRegister);
		
		if ( AddChildAudioSources )
		{
			_allAudioSources.AddRange(this.gameObject.GetComponentsInChildren<AudioSource>());
		}
		else if ( AddSibblingAudioSources )
		{
			_allAudioSources.AddRange(this.gameObject.GetComponents<AudioSource>());	
		}
	}
	
	private void Destroy()
	{

	}
}
