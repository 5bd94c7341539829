/*
 * Deactivates its game object at Awake when QualityManager disables Setting here.
 */
using UnityEngine;

public class DisableOnDevice : MonoBehaviour {

	public string Setting;

	void Awake() {
		if( QualityManager.Instance.IsDisabledOnDevice(Setting) ) 
			gameObject.SetActive(false);
	}
}
