/*
 * Switches which of two transforms is active, by arrow keys or on-screen buttons. Start activates
 * target1 only and every toggle flips both, so one stays active at a time.
 */
using UnityEngine;

public class ToggleTarget : MonoBehaviour 
{
	public Transform target1;
	public Transform target2;

	void Start () 
	{
		target1.gameObject.SetActive(true);
		target2.gameObject.SetActive(false);
	}

	void Update () 
	{
		// Each key acts only from the matching side, so holding it toggles once instead of every
		// frame.
		if(Input.GetKey(KeyCode.LeftArrow) && !target2.gameObject.activeInHierarchy)
		{
			ToggleTargets();
		}
		if(Input.GetKey(KeyCode.RightArrow) && !target1.gameObject.activeInHierarchy)
		{
			ToggleTargets();
		}
	}
	
	private void ToggleTargets()
	{
		target1.gameObject.SetActive(!target1.gameObject.activeInHierarchy);
		target2.gameObject.SetActive(!target2.gameObject.activeInHierarchy);
	}

	void OnGUI()
	{
		if(target1.gameObject.activeInHierarchy && GUI.Button(new Rect(0.0f, Screen.height - 20, 100, 20), "<"))
		{
			ToggleTargets();
		}
		if(target2.gameObject.activeInHierarchy && GUI.Button(new Rect(Screen.width - 100, Screen.height - 20, 100, 20), ">"))
		{
			ToggleTargets();
		}
	}	
}
