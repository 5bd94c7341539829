/*
 * Inspector data holder with a parent object for blocks and a list of TrackGenerator references;
 * it defines no behaviour of its own.
 */
using UnityEngine;
using System.Collections.Generic;

public class FillUpTrackGeneratorBlockList : MonoBehaviour
{
    //--------------------
    // Public Attributes

    [SerializeField]
    public GameObject BlocksParent;
    [SerializeField]
    public List< TrackGenerator > TrackGenerators;
}
