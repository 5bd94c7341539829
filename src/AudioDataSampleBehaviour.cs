using UnityEngine;

// Component attached to the actual GameObject in the scene used by AudioDataSample to setup
internal class AudioDataSampleBehaviour : MonoBehaviour
{
	public AudioSource AudioSourceRef;
	
	[ObjectPath(typeof(AudioSource), false)]
	public string AudioSourceRefBundlePath;
}
