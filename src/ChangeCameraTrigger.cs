/*
 * A trigger volume that requests a named camera the first time each object enters it, and requests
 * the normal camera on every exit. Entered objects are forgotten whenever the component is
 * enabled.
 */
using System;
using UnityEngine;
using System.Collections.Generic;

public class ChangeCameraTrigger : MonoBehaviour
{
	[SerializeField] private string _cameraName;

    protected List<GameObject> _alreadyCollided = new List<GameObject>();

    public static event Action<Collider, string> ChangeCameraEvent;
    public static event Action<Collider> BackToNormalEvent;

    protected void OnEnable()
    {
        _alreadyCollided.Clear();
    }

    protected void OnTriggerEnter(Collider other)
    {
        if (_alreadyCollided.Exists(p => p == other.gameObject))
            return;

        _alreadyCollided.Add(other.gameObject);

        // The object is recorded even when no name is set and nothing is raised, so it cannot
        // request a camera later either.
        if (ChangeCameraEvent != null && !String.IsNullOrEmpty(_cameraName))
        {
            ChangeCameraEvent(other, _cameraName);
        }
    }


    protected void OnTriggerExit(Collider other)
    {
        if (BackToNormalEvent != null)
        {
            BackToNormalEvent(other);
        }
    }

}
