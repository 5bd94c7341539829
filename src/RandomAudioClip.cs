using UnityEngine;

[System.Serializable]
	public class RandomAudioClip
	{
		 public AudioClip Sound;
		 /// <summary>
		 /// Relative weight, default 1.
		 /// </summary>
		 public float Percentage = 1.0f;
	}
