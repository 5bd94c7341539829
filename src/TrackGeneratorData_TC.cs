/*
 * Adds per-zone settings to the track generator data; the pattern loader reads _forceUrchinType
 * and _forcedUrchinTypes from the current zone to swap urchin prefabs.
 */
using System.Collections.Generic;
using UnityEngine;

public class TrackGeneratorData_TC : TrackGeneratorData
{
    [System.Serializable]
    public class ZoneData
    {
        public bool _forceUrchinType;
        public UrchinType[] _forcedUrchinTypes;
    }

    [SerializeField]
    private List<ZoneData> _environementProperties = new List<ZoneData>();

    public List<ZoneData> EnvironementProperties
    {
        get { return _environementProperties; }
    }

}
