/*
 * Describes one path block. It stores where the block joins its neighbors as in/out local
 * positions and rotations turned into world values, which levels and exotic slots it may appear
 * in, and which child spawners and splines it owns. Awake collects child ModelPatternSpawner and
 * SimpleObjectSpawner components into lists and fills a spline table indexed by the base-2 log of
 * each spline-type bit. Reinit and DisablePathComponent run optional callbacks first and then act
 * only on spawners whose state the path component manages. Those two methods and Preload also
 * search the children for every MultiCollectableSpawner on each call.
 */
using System;
using System.Collections.Generic;
using System.Collections;
using System.Linq;
using UnityEngine;


public class PathComponent : MonoBehaviour 
{
	public delegate void OnSpawn();
	public delegate void OnUnspawn();

    private Vector3                             _nextOrientation;
    private PathComponent                       _prefab;
    private Transform                           _cachedTransform;
    private SplineFrom3DPoint[]                 _splines;

    private List<ModelPatternSpawner>           _modelPatternSpawners;
    private List<SimpleObjectSpawner>           _simpleObjectSpawners;
    private PrefabSpawner[]                     _prefabSpawners;

    [SerializeField]
    private PathInOutInfo                       _pathInInfo                 = null;
    [SerializeField]
    private PathInOutInfo                       _pathOutInfo                = null;
    
    [SerializeField]
    private CameraSideType                      _cameraSide;
    [SerializeField]
    private List<int>                           _levels                     = new List<int>();
    /// <summary>
    /// Exotics level pattern
    /// </summary>
    [SerializeField]
    private bool                                _isExoticBloc               = false;
    [SerializeField]
    private int                                 _exoticIndex;

    /// <summary>
    /// -1: No constraint
    /// >-1 : less than 4, constraint at N simutalneous exotic values, 4 = 3 exotics simulatnesouly
    /// </summary>
    [SerializeField]
    private int                                 _countRepeatIndex           = -1;

    private OnSpawn _onSpawn;
    private OnUnspawn _onUnspawn;

	/// <summary>
	/// Optional block specific level information for level designer
	/// </summary>
	public int NumberOfObstacles;

    public Vector3 NextOrientation
    {
        get { return _nextOrientation; }
        set { _nextOrientation = value; }
    }

    public PathComponent Prefab
    {
        get { return _prefab; }
        set { _prefab = value; }
    }

    public Transform CachedTransform
    {
        get
        {
            // The transform is looked up once, on first read, and reused afterwards.
            if (_cachedTransform == null)
                _cachedTransform = transform;

            return _cachedTransform;
        }
    }

    public SplineFrom3DPoint[] Splines
    {
        get
        {
            return _splines;
        }
    }

    public List<ModelPatternSpawner> ModelPatternSpawners
    {
        get
        {
            // A null field, including one assigned through the setter, triggers a scan of the
            // children, so this getter never returns null.
            if (_modelPatternSpawners == null)
                InitModelPatternObjects();

            return _modelPatternSpawners;
        }

        set
        {
            _modelPatternSpawners = value;
        }
    }

    public List<SimpleObjectSpawner> SimpleObjectSpawners
    {
        get
        {
            if (_simpleObjectSpawners == null)
                InitSimpleObjects();

            return _simpleObjectSpawners;
        }

        set
        {
            _simpleObjectSpawners = value;
        }
    }

    public PrefabSpawner[] PrefabSpawners
    {
        get
        {
            // Unlike the lists, an empty array also triggers a rescan. A block with no
            // PrefabSpawner children therefore searches its children on every read.
            if(_prefabSpawners == null || _prefabSpawners.Length == 0)
                _prefabSpawners = gameObject.GetComponentsInChildren<PrefabSpawner>();

            return _prefabSpawners;
        }
        
        set
        {
            _prefabSpawners = value;
        }
    }

    public PathInOutInfo PathInInfo
    {
        get
        {
            return _pathInInfo;
        }

        set
        {
            _pathInInfo = value;
        }
    }

    public PathInOutInfo PathOutInfo
    {
        get { return _pathOutInfo; }
        set { _pathOutInfo = value; }
    }

    private Vector3 GetInOutWorldPosition(Vector3 localPosition)
    {
        // Rotates the local offset by the block's rotation and adds its position, ignoring scale.
        // For example, (0,0,10) on a block at (5,0,0) turned 90 degrees about Y gives (15,0,0).
        return CachedTransform.position + CachedTransform.rotation * localPosition;
    }

    public Vector3 GetInPointWorldPosition()
    {
        return GetInOutWorldPosition(PathInInfo.LocalPosition);
    }

    public Vector3 GetOutPointWorldPosition()
    {
        return GetInOutWorldPosition(PathOutInfo.LocalPosition);
    }

    public Quaternion GetOutForwardRotationQuaternion()
    {
        return QuaternionTools.Vector3ToQuaternion(CachedTransform.rotation, PathOutInfo.LocalRotationEulerAngles);
    }

    public Quaternion GetInForwardRotationQuaternion()
    {
        return QuaternionTools.Vector3ToQuaternion(CachedTransform.rotation, PathInInfo.LocalRotationEulerAngles);
    }
    
    /// <summary>
    /// The setter discards its value, so the side only comes from the serialized field.
    /// </summary>
    public CameraSideType CameraSide { get { return _cameraSide; } private set {} }
    
    public bool IsAvailableInLevel(int sLevel)
    {
        // An empty level list makes the block unavailable in every level. Awake logs that case.
        return _levels.Contains(sLevel);
    }

    public bool IsExoticBlock
    {
        get { return _isExoticBloc; }
    }

    public int ExoticIndex
    {
        get { return _exoticIndex; }
    }

    public int ExoticMask
    {
        get
        {
            if (_exoticIndex < 0)
                return 0;

            // Gives one bit per exotic index, so index 3 yields 8 and a negative index yields 0.
            // C# keeps only the low five bits of the shift count, so index 32 yields 1.
            return ((1 << _exoticIndex));
        }
    }

    public int  CountBeforeRepeatExoticIndex
    {
        // Returns the raw serialized value. The default -1 is the no-constraint case described on
        // the field.
        get { return _countRepeatIndex; }
    }

    public bool IsNoEndingBlock
    {
        get { return _isNoEndingBlock; }
        // The setter ignores its value.
        private set { }
    }

    [SerializeField]
    private bool                                _isNoEndingBlock        = false;

    public void Awake()
    {
        // Reading the property builds the list if it is null, and clearing it means the next
        // InitModelPatternObjects call finds every child missing. That forces a rebuild from the
        // current children.
        ModelPatternSpawners.Clear();

        InitModelPatternObjects();
        InitSimpleObjects();
        // This must run before GetSpline, GetSplineOnlyIfExist or AddSpline, because it allocates
        // the spline table.
        RestoreSplinesInfo();

        // The message prints Prefab's name, so the empty-levels case is only logged when Prefab
        // has been assigned.
        if (_levels.Count == 0 && Prefab)
        {
            Debug.Log("No Levels information on block : " + Prefab.name);
        }
    }

    public void OnDestroy()
    {
    }

    public bool RestoreSplinesInfo()
    {
        // The base-2 log of 2048 is 11, giving slots 0 to 10, one for each type bit from 1 to
        // 1024.
        int maxSplineMask = (int)Mathf.Log(2048, 2);
        _splines = new SplineFrom3DPoint[maxSplineMask];

        List<SplineFrom3DPoint> splines = GameObjectTools.GetAllComponentsInChildren<SplineFrom3DPoint>(transform, true, true);
        // Splines are offered in the order found, and the first one to claim a slot keeps it. The
        // result is false if any spline was turned away.
        return AddSplineRange(splines);
    }
    
    public void Reinit()
    {
		// Callbacks run before any spawner is reinitialized.
		if (_onSpawn != null)
			_onSpawn();

        foreach (ModelPatternSpawner patternSpawner in ModelPatternSpawners)
        {
            // The implicit bool check skips null and destroyed spawners as well as those not
            // managed by this component.
            if (patternSpawner && patternSpawner.IsStateManagedByPathComponent())
                patternSpawner.Reinit();
        }

        foreach (SimpleObjectSpawner spawner in SimpleObjectSpawners)
        {
            if (spawner && spawner.IsStateManagedByPathComponent())
                spawner.Reinit();
        }
		                  
		// The children are searched again on each call instead of using a cached list.
		foreach(MultiCollectableSpawner spawner in gameObject.GetComponentsInChildren<MultiCollectableSpawner>())
		{
            if (spawner)
			    spawner.Spawn();
		}
    }

    public void DisablePathComponent()
    {
		// Teardown starts with the callbacks, then simple spawners, then pattern spawners, which
		// is the reverse of the order Reinit uses.
		if (_onUnspawn != null)
            _onUnspawn();
		
        foreach (SimpleObjectSpawner spawner in SimpleObjectSpawners)
        {
            if(spawner && spawner.IsStateManagedByPathComponent())
                spawner.DisableSpawner();       
        }

        foreach (ModelPatternSpawner patternSpawner in ModelPatternSpawners)
        {
            if (patternSpawner && patternSpawner.IsStateManagedByPathComponent())
                patternSpawner.DisableSpawner();
        }
		
        foreach(MultiCollectableSpawner spawner in gameObject.GetComponentsInChildren<MultiCollectableSpawner>())
        {
            if(spawner)
                spawner.Unspawn();
        }
    }

    /// <returns>true if the internal SimpleObjectSpawners list was updated - false otherwise</returns>
    public bool InitSimpleObjects()
    {
        // Children are gathered in GetComponentsInChildren order. The stored list is replaced only
        // when a child is new or the counts differ, so a list [A,B] with children [B,A] keeps its
        // old order and the method returns false.
        bool wasUpdate = false;

        if (_simpleObjectSpawners == null)
        {
            wasUpdate = true;
            SimpleObjectSpawners = new List<SimpleObjectSpawner>();
        }

        List<SimpleObjectSpawner> sortedSimpleObjectSpawners = new List<SimpleObjectSpawner>();

        SimpleObjectSpawner[] simpleObjectSpawners = gameObject.GetComponentsInChildren<SimpleObjectSpawner>();

        // Removing a child B from a list [A,B] sets no flag in this loop, since A is still
        // present. The count check below then rebuilds the list to [A].
        foreach (SimpleObjectSpawner t in simpleObjectSpawners)
        {
            if (!SimpleObjectSpawners.Contains(t))
                wasUpdate = true;

            sortedSimpleObjectSpawners.Add(t);
        }

        // The list is also rebuilt when the counts differ.
        wasUpdate |= !(sortedSimpleObjectSpawners.Count == SimpleObjectSpawners.Count);

        if (wasUpdate)
        {
            SimpleObjectSpawners.Clear();
            SimpleObjectSpawners.AddRange(sortedSimpleObjectSpawners);
        }

        return wasUpdate;
    }

    /// <returns>true if the internal ModelPatternObjects array was updated - false otherwise</returns>
    public bool InitModelPatternObjects()
    {
        // Follows the same rebuild rule as InitSimpleObjects, applied to ModelPatternSpawner
        // children.
        bool wasUpdate = false;

        if (_modelPatternSpawners == null)
        {
            wasUpdate = true;
            ModelPatternSpawners = new List<ModelPatternSpawner>();
        }

        List<ModelPatternSpawner> sortedModelPatternSpawners = new List<ModelPatternSpawner>();

        ModelPatternSpawner[] modelPatternSpawners = gameObject.GetComponentsInChildren<ModelPatternSpawner>();

        foreach (ModelPatternSpawner t in modelPatternSpawners)
        {
            if (!ModelPatternSpawners.Contains(t))
                wasUpdate = true;

            sortedModelPatternSpawners.Add(t);
        }

        // As with simple spawners, a change in count also causes a rebuild.
        wasUpdate |= !(sortedModelPatternSpawners.Count == ModelPatternSpawners.Count);

        if (wasUpdate)
        {
            ModelPatternSpawners.Clear();
            ModelPatternSpawners.AddRange(sortedModelPatternSpawners);
        }

        return wasUpdate;
    }

    public void Preload()
    {
        // Every non-null pattern spawner is preloaded whether or not this component manages it.
        // Simple spawners are preloaded only when managed.
        foreach (ModelPatternSpawner patternSpawner in ModelPatternSpawners)
        {
            if (patternSpawner == null)
            {
                Debug.LogError("spawnable is null on PathComponent : " + transform);
                continue;
            }

            patternSpawner.Preload();
        }

        foreach (SimpleObjectSpawner spawner in SimpleObjectSpawners)
        {
            if (spawner == null)
            {
                Debug.LogError("spawner is null on PathComponent : " + transform);
                continue;
            }

            if(spawner.IsStateManagedByPathComponent())
                spawner.Preload();
        }
	                  
		// Preload also spawns each MultiCollectableSpawner, just as Reinit does.
		foreach(MultiCollectableSpawner spawner in gameObject.GetComponentsInChildren<MultiCollectableSpawner>())
		{
            if (spawner)
			    spawner.Spawn();
		}
    }

    public SplineFrom3DPoint GetSplineOnlyIfExist(SplineType type)
    {
        int maxSplineMask = 1024;

        // Values above 1024 give null. Otherwise the truncated log picks the slot of the highest
        // set bit, so 8 maps to slot 3 and 12 also maps to slot 3.
        if (((int)type) > maxSplineMask)
            return null;

        int index = (int)Mathf.Log((int)type, 2);
        return _splines[index];
    }

    /// <summary>
    /// If the requested type doesn't exist return the closest valid spline before it
    /// </summary>
    public SplineFrom3DPoint GetSpline(SplineType type, bool isForceLastValid = true)
    {
        int maxSplineMask = 1024;

        if (((int)type) > maxSplineMask)
            return null;

        int requestedIndex = (int)Mathf.Log((int)type, 2);

        // Spline is OK, bypass this system
        SplineFrom3DPoint spline = _splines[requestedIndex];
        if (spline != null)
            return spline;

        if (!isForceLastValid)
            return null;

        // Invalid spline, return the closest from origin
        for (int splineIndex = requestedIndex; splineIndex >= 0; splineIndex--)
        {
            SplineFrom3DPoint validSpline = _splines[splineIndex];
            if (validSpline != null)
                return validSpline;
        }

        return null;
    }

    private bool AddIfValidNewSplineMask(SplineFrom3DPoint spline)
    {
        int splineTypeMask = spline.SplineTypeMask;
        // For each bit i that passes EnumTools.TestMask, the spline goes into slot log2(i). The
        // method returns false at the first slot already taken, and earlier slots keep what was
        // written. If bits 2 and 4 pass and slot 2 is taken, slot 1 is filled and then false is
        // returned.
        for (int i = 1; i < (int)SplineType.eTypeAll; i <<= 1)
        {
            if (!EnumTools.TestMask(splineTypeMask, i))
            {
                continue;
            }

            int index = (int)Mathf.Log(i, 2); // i is a power of 2

            // An other step have already been processed for this spline type the current one should be ignored
            if (_splines[index] != null)
                return false;

            _splines[index] = spline;
        }

        return true;
    }

    public bool AddSplineRange(IEnumerable<SplineFrom3DPoint> splines)
    {
        bool wasAllSplineAdded = true;

        foreach (SplineFrom3DPoint spline in splines)
        {
            // A rejection does not stop the loop, so later splines are still added.
            if (!AddIfValidNewSplineMask(spline))
            {
                wasAllSplineAdded = false;
                continue;
            }
        }

        return wasAllSplineAdded;
    }
    
    public void AddSpline(SplineFrom3DPoint spline)
    {
        // Unlike the range path, this overwrites occupied slots. It selects bits with
        // EnumTools.MaskOverlap instead of TestMask.
        for (int i = 1; i < (int)SplineType.eTypeAll; i <<= 1)
        {
            if (!EnumTools.MaskOverlap(spline.SplineTypeMask, i))
            {
                continue;
            }

            int index = (int)Mathf.Log(i, 2); // i is a power of 2

            _splines[index] = spline;
        }

    }

	public void AddOnSpawnCallback(OnSpawn callback)
	{
		// Callbacks accumulate as a multicast delegate, and nothing here removes them. Each Reinit
		// invokes every callback added.
		_onSpawn += callback;
	}

	public void AddOnUnspawnCallback(OnUnspawn callback)
	{
		_onUnspawn += callback;
	}
}
