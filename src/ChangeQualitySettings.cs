using UnityEngine;

public class ChangeQualitySettings : MonoBehaviour {
	// Use this for initialization
	void Start () {
		// Picks the middle quality level, rounding down. With 6 levels this is (5)/2 = 2, the
		// third one.
		QualitySettings.SetQualityLevel(((QualitySettings.names.Length - 1)/2));
	}
	
	// Update is called once per frame
	void Update () {
	
	}
}
