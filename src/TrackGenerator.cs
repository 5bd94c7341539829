using System.Collections;
using System.Collections.Generic;
using System.IO;

using UnityEngine;

using ListExtension;

/// <summary>
/// Used to generate procedurally a list of block
/// Useful to avoid issue when you have to secure the bundle size limitation
/// </summary>
public class TrackGenerator : ManagerSingleton<TrackGenerator>
{
    //! Path of the paths (z,y,z of element etc ...)
    [ObjectPathList("StartBlockTrackGenerator", typeof(PathComponent), false)]
    [SerializeField]
    private List<string> _startingComponentPaths = new List<string>();

    [ObjectPathList("EndBlockTrackGenerator", typeof(PathComponent), false)]
    [SerializeField]
    private List<string> _endingComponentPaths = new List<string>();

    //! Disable the level availability test of the blocks
    [SerializeField]
    private bool _isLevelTestDisabled = false;

    //! Number of prefab precache, per instancied prefab
    [SerializeField]
    private int mi_PrefabsPreloadCount = 10;

    //! The initial instancied element
    [SerializeField]
    private int mi_InitialBlockToSpawnCount = 10;

    //! The maximal instancied element in memory
    [SerializeField]
    private int mi_MaxTracksForMemory = 17;

    //! Define the repetition blocking system speed, smallest means less repetition
    [SerializeField]
    private int mi_MinimalBlockCountBeforeRepet = 1;

    //! Path of the paths (z,y,z of element etc ...)
    [ObjectPathList("PathBlockTrackGenerator", typeof(PathComponent), false)]
    [SerializeField]
    private List<string> _pathComponentPaths = new List<string>();

    [SerializeField]
    private int _minimalBlockCountBeforeExotic = 10;

    [SerializeField]
    private bool _isExoticAsapForced = true;

    //! Activate debug
    public bool IsDebugActivated = true;

    //! Environement available here (bit analysis, you have 32 blocks possible, initially you have : Mountain, Night, Beach, Snow for example)
    public List<int> EnvironnementIndexes = new List<int>();

    /// <summary>
    /// Load method : resource or bundle
    /// </summary>
    public bool IsLoadedFromResources = true;

    //! PathComponent prefabs - loaded
    private List<PathComponent> _pathComponentPrefab = new List<PathComponent>();

    //! The elements instancied
    private List<PathComponent> _pathElementObjects = new List<PathComponent>();

    /// <summary>
    /// List of Maximum of each prefab in memory
    /// </summary>
    private Dictionary<PathComponent, int> _maxPrefabsCount = new Dictionary<PathComponent, int>();

    //! Current Environment : start with all environnements
    private int _currentEnvironment = 0xFFFFFF;

    //! Used to know if X turn need to be waited (counter of Y blocks passed)
    private List<int> _exoticUsedCounter = new List<int>(30);

    //! Number of Exotic block in _pathComponentPrefab
    private int _exoticToSpawnCount = -1;

    //! Can't override Exotic Block spawn if this value is not < to ExoticToSpawnCount
    private int _spawnExoticRequestedIndex = -1;

    //! The end event handler
    public event System.Action EndCallBack;

    /// <summary>
    /// Getter of list
    /// </summary>
    public List<PathComponent> PathComponentPrefabs
    {
        get { return this._pathComponentPrefab; }
    }

    //! Quick get for _pathComponentPrefab.Count
    public int PrefabCount
    {
        get { return this._pathComponentPrefab.Count; }
    }

    public int MinimalBlockCountBeforeRepet
    {
        get { return this.mi_MinimalBlockCountBeforeRepet; }
    }

    //! Current level, used to check the block availability
    static private int sLevel = 0;

    /// <summary>
    /// Test disabled ?
    /// </summary>
    protected bool IsLevelTestDisabled
    {
        get { return this._isLevelTestDisabled; }

        private set { }
    }

    /// <summary>
    /// Getter of list
    /// </summary>
    public List<PathComponent> PathElementsObjects
    {
        get { return this._pathElementObjects; }
    }

    /// <summary>
    /// Are all the starting blocks spawned ?
    /// </summary>
    public bool HasSpawnStartingBlocks
    {
        get { return this._initialBlockIndex >= this._startingBlockPrefab.Count; }
    }

    /// <summary>
    /// Current Environment.
    /// /!\ To use a function because there would be a mask
    /// </summary>
    public int CurrentEnvironment
    {
        get { return this._currentEnvironment; }

        private set { }
    }

    //! Change the current level of the TrackGenerator
    public void ChangeLevel(int level = 0)
    {
        TrackGenerator.sLevel = level;
    }

    /// <summary>
    /// Mask of the exotic blocks already used
    /// </summary>
    public int ExoticUsedMask
    {
        get { return this._exoticUsedMask; }
    }

    /// <summary>
    /// Current Environment.
    /// /!\ Use WantedEnvironment property
    /// </summary>
    private int _wantedEnvironment = 0;

    /// <summary>
    /// Environment wanted for the next blocks
    /// </summary>
    public int WantedEnvironment
    {
        get { return this._wantedEnvironment; }

        set { this._wantedEnvironment = value; }
    }

    /// <summary>
    /// Used to output the final block as soon as possible *if possible* (default : _minimalBlockCount, -1)
    /// </summary>
    /// <param name="yourBlock">The block you want to send the output block after - Option</param>
    /// <param name="pathCountToInsertEnd">The delay before we output the End block (in path count count) - Option</param>
    public void AddEndLevelAsSoonAsPossible(PathComponent yourBlock = null, int pathCountToInsertEnd = 1)
    {
        // This stays set until GetNextBlockPrefab finds an ending block that passes validation.
        // IsFinished reports false while it is set.
        this._endRequested = true;

        if (yourBlock != null)
        {
            // The cut point sits pathCountToInsertEnd blocks after yourBlock. With yourBlock at
            // index 3 and a delay of 1, indices 0 to 4 are kept and everything from 5 on is
            // returned to the pool, so the ending block spawns right after index 4. If yourBlock
            // is not in the list, IndexOf gives -1 and the cut starts at pathCountToInsertEnd.
            int removeIndex = this._pathElementObjects.IndexOf(yourBlock) + pathCountToInsertEnd + 1;

            if (removeIndex < this._pathElementObjects.Count)
            {
                for (int i = removeIndex; i < this._pathElementObjects.Count; ++i)
                {
                    this._pathElementObjects[i].DisablePathComponent();
                    ManagerSingleton<ComponentPool<PathComponent>>.Instance.Unspawn(this._pathElementObjects[i]);
                }

                this._pathElementObjects.RemoveRange(removeIndex, this._pathElementObjects.Count - removeIndex);
                // The next block is placed after _previousPathSpawned, so it must point at the
                // last kept block. Otherwise the ending block would attach to a block that was
                // just unspawned.
                this._previousPathSpawned = PathElementsObjects[this._pathElementObjects.Count - 1];
            }
        }
    }

    /// <summary>
    /// Note that there's no ending block generated in this path
    /// </summary>
    private bool _noEndingBlockDisabled = false;

    /// <summary>
    /// No ending block disabled ?
    /// </summary>
    public bool IsNoEndingBlockDisabled
    {
        get { return this._noEndingBlockDisabled; }

        private set { }
    }

    public void DisableNoEndingBlock()
    {
        this._noEndingBlockDisabled = true;
    }

    /// <summary>
    /// Number of exotic blocks among the prefabs (computed once)
    /// </summary>
    public int ExoticToSpawnCount
    {
        get
        {
            if (this._exoticToSpawnCount == -1)
            {
                // The count is cached on first read, with -1 meaning not computed yet. Prefabs
                // added after that first read are not counted.
                List<PathComponent> tempPathList = this._pathComponentPrefab.FindAll((p) =>
                {
                    return p.IsExoticBlock;
                });
                this._exoticToSpawnCount = tempPathList.Count;
            }

            return this._exoticToSpawnCount;
        }

        set { }
    }

    /// <summary>
    /// ForceExotic has an index
    /// </summary>
    public int SpawnExoticRequestedIndex
    {
        get { return this._spawnExoticRequestedIndex; }

        set
        {
            // The requested index can only increase; lower values are ignored. Reinit is the only
            // place that lowers it, back to -1.
            if (value > this._spawnExoticRequestedIndex)
                this._spawnExoticRequestedIndex = value;
        }
    }

    /// <summary>
    /// Get the Key from a path
    /// </summary>
    //! Don't forget to keep alphanumerical paths in bundles
    string GetKeyFromPath(string path)
    {
        string filename = Path.GetFileNameWithoutExtension(path);
        // The group key is the file name up to its last underscore: "Road_03.prefab" gives "Road".
        // A name with no underscore is logged and keyed by its whole path.
        int indexOf = filename.LastIndexOf("_");

        if (indexOf < 0)
        {
            Debug.Log("GetKeyFromPath error :" + path + " in TrackGenerator :" + this.gameObject.name);
            return path;
        }

        return filename.Substring(0, indexOf);
    }

    /// <summary>
    /// Generate a dictionnary, where keys are the base name of all components in the same directory
    /// </summary>
    //! Don't forget to keep alphanumerical paths in bundles
    Dictionary<string, List<string>> GeneratePathGroups(List<string> paths)
    {
        Dictionary<string, List<string>> dictionnary = new Dictionary<string, List<string>>();
        foreach (string path in paths)
        {
            string key = GetKeyFromPath(path);

            if (!dictionnary.ContainsKey(key))
            {
                List<string> newList = new List<string>();
                newList.Add(path);
                dictionnary.Add(key, newList);
            }
            else
            {
                List<string> dictionnaryList = dictionnary[key];
                dictionnaryList.Add(path);
            }
        }

        return dictionnary;
    }

    /// <summary>
    /// Physical Preload (Instantiate & Deactivate)
    /// </summary>
    IEnumerator PreloadData()
    {
        this._cdnBlockInfo = new CDNLoadingPathInfo();
        Dictionary<string, List<string>> gPathQueue = GeneratePathGroups(_pathComponentPaths);
        Dictionary<string, List<string>> gStartPathQueue = GeneratePathGroups(_startingComponentPaths);
        Dictionary<string, List<string>> gEndPathQueue = GeneratePathGroups(_endingComponentPaths);

        // Blocks load one at a time, because each LoadBlock passes its result back through the
        // shared _loadedBlock field. A null result is never added to a prefab list.
        foreach (string key in gStartPathQueue.Keys)
        {
            foreach (string path in gStartPathQueue[key])
            {
                yield return StartCoroutine(this.LoadBlock(path));

                if (this._loadedBlock == null)
                {
                    this._loadedBlock = DisabledData.Default.SafeModeBlockPrefab;
                    UnityEngine.Debug.LogWarning("Safe block in the case of 404 error UnityEngine.Debug.LogError(string.Format(\"TrackManager error {0} - !\", path));");
                }
                else
                {
                    _startingBlockPrefab.Add(this._loadedBlock);
                }
            }
        }

        foreach (string key in gPathQueue.Keys)
        {
            foreach (string path in gPathQueue[key])
            {
                yield return StartCoroutine(this.LoadBlock(path));

                if (this._loadedBlock == null)
                {
                    this._loadedBlock = DisabledData.Default.SafeModeBlockPrefab;
                    UnityEngine.Debug.LogWarning("Safe block in the case of 404 error UnityEngine.Debug.LogError(string.Format(\"TrackManager error {0} - !\", path));");
                }
                else
                {
                    _pathComponentPrefab.Add(this._loadedBlock);
                }
            }
        }

        foreach (string key in gEndPathQueue.Keys)
        {
            foreach (string path in gEndPathQueue[key])
            {
                yield return StartCoroutine(this.LoadBlock(path));

                if (this._loadedBlock == null)
                {
                    this._loadedBlock = DisabledData.Default.SafeModeBlockPrefab;
                    UnityEngine.Debug.LogWarning("Safe block in the case of 404 error UnityEngine.Debug.LogError(string.Format(\"TrackManager error {0} - !\", path));");
                }
                else
                {
                    _endingBlockPrefab.Add(this._loadedBlock);
                }
            }
        }
    }

    /// <summary>
    /// Load a block with the method chosen (Resources or Bundle)
    /// </summary>
    IEnumerator LoadBlock(string path)
    {
        string fullpath = path;
        // This is cleared first so that a failed load leaves null for the caller.
        this._loadedBlock = null;
        PathComponent prefab = null;

        if (this.IsLoadedFromResources)
        {
            path = GameObjectTools.GetResourcesPath(path);
            prefab = Resources.Load(path, typeof(PathComponent)) as PathComponent;

            if (prefab == null)
            {
                Debug.LogError("LoadBlockRandomly - Resources.Load prefab is null for : " + path + " (Block skipped) - fullpath : " + fullpath);
                yield break;
            }

            this._loadedBlock = prefab;
            yield break;
        }

        // From here the bundle is tried first. If it yields nothing, Resources is tried with the
        // bundle name.
        path = GameObjectTools.GetBundleNameFromPath(path);

        if (BundleLibrary.Instance.GetBundleInfo(path) != null)
        {
            this._cdnBlockInfo.Init(path);

            while (!this._cdnBlockInfo.IsLoadingFinished)
                yield return null;

            prefab = this._cdnBlockInfo.Path;
        }

        if (prefab == null)
        {
            Debug.LogWarning("Loaded from Resources folder : " + path + " - " + fullpath);

            prefab = Resources.Load(path, typeof(PathComponent)) as PathComponent;

            if (prefab == null)
            {
                Debug.LogError("LoadBlockRandomly - Resources.Load prefab is null for : " + path + " (Block skipped) - fullpath : " + fullpath);
                yield break;
            }
            this._loadedBlock = prefab;
            yield break;
        }

        this._loadedBlock = prefab;
        // Reset only runs after a successful bundle load, ready for the next Init.
        this._cdnBlockInfo.Reset();
    }

    /// <summary>
    /// Reinit with start
    /// </summary>
    private void Reinit(int startEnvironment)
    {
        this._previousPathSpawned = null;
        this._blockCpt = 0;
        this._initialBlockIndex = 0;
        this._currentEnvironment = startEnvironment;
        this._exoticUsedCounter.Clear();
        // The list is refilled with zeros up to its capacity (30 from the constructor), giving one
        // counter per exotic index.
        this._exoticUsedCounter.AddRange(0, this._exoticUsedCounter.Capacity);
        this._wantedEnvironment = 0;
        this._endRequested = false;
        this._exoticUsedMask = 0;
        this._noEndingBlockDisabled = false;
        this._spawnedExoticCount = 0;
        this._spawnExoticRequestedIndex = -1;

        foreach (PathComponent element in this._pathElementObjects)
        {
            element.DisablePathComponent();
            ManagerSingleton<ComponentPool<PathComponent>>.Instance.Unspawn(element);
        }
        this._pathElementObjects.Clear();
    }

    /// <summary>
    /// Init Level
    /// </summary>
    public void InitLevel(int startEnvironment = 0xFFFFFF, int level = 0)
    {
        this.ChangeLevel(level);
        this.Reinit(startEnvironment);

        // The initial blocks are added without removing any, so the track starts with
        // mi_InitialBlockToSpawnCount blocks.
        for (int i = 0; i < mi_InitialBlockToSpawnCount; ++i)
        {
            this.SpawnNextElement(false);
        }
    }

    /// <summary>
    /// Preload utility
    /// </summary>
    public void PreloadPathComponents(List<PathComponent> prefabsList, int count, bool startActivated = false)
    {
        foreach (PathComponent prefab in prefabsList)
        {
            List<PathComponent> list = ManagerSingleton<ComponentPool<PathComponent>>.Instance.PreLoad(prefab, count);

            foreach (PathComponent element in list)
            {
                element.CachedTransform.parent = this.transform;
                element.Preload();

                if (startActivated)
                {
                    element.gameObject.SetActive(true);
                }
            }

            int prefabCount;
            // Each call adds mi_PrefabsPreloadCount to the prefab's maximum, whatever the count
            // argument is.
            if (this._maxPrefabsCount.TryGetValue(prefab, out prefabCount))
                this._maxPrefabsCount[prefab] = this.mi_PrefabsPreloadCount + prefabCount;
            else
                this._maxPrefabsCount.Add(prefab, this.mi_PrefabsPreloadCount);
        }
    }

    public System.Collections.IEnumerator PreloadLevel(bool startActivated = false)
    {
        IEnumerator enumerator = this.PreloadData();
        while (enumerator.MoveNext())
        {
            yield return enumerator.Current;
        }

        // Starting and ending blocks are each preloaded once. Normal blocks get the full preload
        // count.
        this.PreloadPathComponents(this._startingBlockPrefab, 1, startActivated);
        this.PreloadPathComponents(this._endingBlockPrefab, 1, startActivated);
        this.PreloadPathComponents(this._pathComponentPrefab, this.mi_PrefabsPreloadCount, startActivated);
    }

    /// <summary>
    /// If the element looping
    /// </summary>
    static private bool IsLooping(List<PathComponent> pathComponentList, float yRot)
    {
        // The candidate's yaw change is added to each generated block's yaw change, walking back
        // from the newest. Any running total beyond ±160 degrees rejects the candidate. For
        // example, two blocks of +90 give 180, which would turn the track back onto itself.
        float totalAngle = yRot;
        for (int i = pathComponentList.Count - 1; i >= 0; --i)
        {
            totalAngle += pathComponentList[i].PathOutInfo.LocalRotationEulerAngles.y - pathComponentList[i].PathInInfo.LocalRotationEulerAngles.y;

            if (totalAngle > 160.0f || totalAngle < -160.0f)
            {
                return true;
            }
        }
        return false;
    }

    /// <summary>
    /// Check if the prefab is too similar to the last generated paths
    /// Note, result cross PathComponent.IsRepetitive - if not sRepetitive always accepted
    /// </summary>
    static public bool CheckForRepetitivity(PathComponent prefabComp, List<PathComponent> generatedPathElementObjects, int minBlockRepetCheck)
    {
        // No repet check activated
        if (ManagerSingleton<TrackGenerator>.Instance.IsNoEndingBlockDisabled)
            return true;

        if (minBlockRepetCheck == 0)
            return true;

        // The window is clamped to the number of prefabs less one. With a window of 5 and 3
        // prefabs, only 2 are checked.
        int currentCheck = Mathf.Min(minBlockRepetCheck, ManagerSingleton<TrackGenerator>.Instance.PrefabCount - 1);

        if (currentCheck != ManagerSingleton<TrackGenerator>.Instance.MinimalBlockCountBeforeRepet && ManagerSingleton<TrackGenerator>.Instance.IsDebugActivated)
            Debug.Log(string.Format("TrackManager minBlockCountBeforeRepet({0}) > Prefab Count - 1 ({1}), using {1}", ManagerSingleton<TrackGenerator>.Instance.MinimalBlockCountBeforeRepet, ManagerSingleton<TrackGenerator>.Instance.PrefabCount - 1));

        int indexOf = generatedPathElementObjects.FindLastIndex((p) =>
        {
            return p.Prefab == prefabComp;
        });

        // While fewer blocks than the window have been generated, any earlier use of the prefab
        // rejects it.
        if (generatedPathElementObjects.Count <= currentCheck)
            return indexOf == -1;

        // With 10 generated blocks and a window of 3, a last use at index 7, 8 or 9 rejects the
        // prefab.
        if (indexOf >= (generatedPathElementObjects.Count - currentCheck))
        {
            return false;
        }

        return true;
    }

    /// <summary>
    /// Limit case, comp will always respect ending block case
    /// </summary>
    static public bool IsValidEnvironment(PathComponent comp, PathComponent previousPathSpawned, int currentEnv, int wantedEnv, bool endBlock)
    {
        if (endBlock)
            return true;

        // We have to propose components which is in previous comp output environements
        if (previousPathSpawned != null)
        {
            // The environment checks are bit-mask overlaps. The candidate's input must overlap the
            // previous block's output and the current environment. Its output must overlap the
            // current environment or, during a pending change, the wanted one.
            if (!previousPathSpawned.PathOutInfo.EnvType.MaskOverlap(comp.PathInInfo.EnvType))
            {
                return false;
            }
        }

        // We have to propose components which is in current env
        if (!comp.PathInInfo.EnvType.MaskOverlap(currentEnv))
        {
            return false;
        }

        // We have to propose components which is is a new env or the current env
        if (wantedEnv != 0)
        {
            // While a change is pending, a block may lead into either environment, so the switch
            // can happen over several blocks.
            if (!comp.PathOutInfo.EnvType.MaskOverlap(wantedEnv | currentEnv))
            {
                return false;
            }
        }
        else if (!comp.PathOutInfo.EnvType.MaskOverlap(currentEnv))
        {
            return false;
        }

        return true;
    }

    /// <summary>
    /// Check if exotic flag is available : Spawn Exotic Asap or CurrentEnv flag overlap with current envs
    /// </summary>
    public bool IsValidExoticFlag(PathComponent comp)
    {
        if (!comp.IsExoticBlock)
            return true;

        // We want to remove the exotic block requested other each iteration in CheckAndUpdateForEnvironmentChange
        if (this._spawnExoticRequestedIndex < this._spawnedExoticCount)
            return false;

        if (this._blockCpt < this._minimalBlockCountBeforeExotic)
        {
            return false;
        }

        // The counter list is padded with zeros up to ExoticIndex, so that UpdateExoticCounter can
        // index it later.
        if (comp.ExoticIndex >= this._exoticUsedCounter.Count)
        {
            Debug.LogWarning("Your index is > " + this._exoticUsedCounter.Count + ", please contact programmer to increase the _exoticUsedCounter initial size (in initialisation) - optimisation issue");
            this._exoticUsedCounter.AddRange(0, comp.ExoticIndex - this._exoticUsedCounter.Count + 1);
        }

        if (this.ExoticUsedMask.MaskOverlap(comp.ExoticMask))
        {
            // For an exotic already used, a negative CountBeforeRepeatExoticIndex blocks it for
            // good. Otherwise it may return once that many blocks have spawned since its last use.
            if ((comp.CountBeforeRepeatExoticIndex < 0 || comp.CountBeforeRepeatExoticIndex > this._exoticUsedCounter[comp.ExoticIndex]))
                return false;
        }
        return true;
    }

    /// <summary>
    /// Is a valid block ?
    /// </summary>
    static public bool IsValidNextBlock(PathComponent comp, PathComponent previousPathSpawned, List<PathComponent> generatedPathElementObjects, int minimalBlockCountBeforeRepet, int currentEnv, int wantedEnv, bool endBlock)
    {
        if (!ManagerSingleton<TrackGenerator>.Instance.IsValidExoticFlag(comp))
        {
            return false;
        }

        if (ManagerSingleton<TrackGenerator>.Instance.IsNoEndingBlockDisabled && comp.IsNoEndingBlock)
        {
            return false;
        }

        if (!ManagerSingleton<TrackGenerator>.Instance.IsLevelTestDisabled && !comp.IsAvailableInLevel(TrackGenerator.sLevel))
        {
            return false;
        }

        if (!IsValidEnvironment(comp, previousPathSpawned, currentEnv, wantedEnv, endBlock))
        {
            return false;
        }

        if (previousPathSpawned != null)
        {
            // Two blocks connect only if their Out and In configurations are equal.
            if (previousPathSpawned.PathOutInfo.Configuration != comp.PathInInfo.Configuration)
            {
                return false;
            }
        }

        // Check for Looping Angle
        if (IsLooping(generatedPathElementObjects, comp.PathOutInfo.LocalRotationEulerAngles.y - comp.PathInInfo.LocalRotationEulerAngles.y))
        {
            return false;
        }

        // Check for repetitivity
        if (!CheckForRepetitivity(comp, generatedPathElementObjects, minimalBlockCountBeforeRepet))
        {
            return false;
        }

        return true;
    }

    /// <summary>
    /// Check if we can update the envionment, case by case, like take off env (a shop env would need to be checked, buy more for exemple) : nullify *2* condition to activate new env iteration
    /// </summary>
    /// <param name="validNextBlocks"></param>
    public void CheckAndUpdateForEnvironmentChange(List<NextBlockInfo> validNextBlocks)
    {
        // A wanted environment of 0 means no change is pending.
        if (this._wantedEnvironment == 0)
            return;

        // You need to look if you have a valid block for the next path component wanted env 
        // else we check the next path component (re-iteration)
        bool exists = validNextBlocks.Exists((p) =>
        {
            return p.Prefab.PathOutInfo.EnvType.MaskOverlap(this._wantedEnvironment);
        });

        // The environment switches only when at least one candidate leads out into the wanted
        // environment. When it switches, the candidates that do not lead there are dropped.
        // Otherwise the wanted environment stays pending and is tried again on the next spawn.
        if (exists)
        {
            validNextBlocks.RemoveAll((p) =>
            {
                return !p.Prefab.PathOutInfo.EnvType.MaskOverlap(this._wantedEnvironment);
            });

            this._currentEnvironment = this._wantedEnvironment;
            this._wantedEnvironment = 0;

        }
    }

    /// <summary>
    /// If you get the valid prefab
    /// </summary>
    public NextBlockInfo GetNextBlockPrefab()
    {
        // A pending end request is served before the starting blocks and before any normal block.
        // The callback fires only once an ending block is actually chosen.
        if (this._endRequested)
        {
            foreach (PathComponent p in _endingBlockPrefab)
            {
                // Ending blocks skip the environment check (endBlock true) and use a repetition
                // window of 0, so only the exotic, no-ending, level, configuration and looping
                // rules apply to them.
                if (IsValidNextBlock(p, this._previousPathSpawned, this._pathElementObjects, 0, this._currentEnvironment, this._wantedEnvironment, true))
                {
                    this._endRequested = false;

                    if (EndCallBack != null)
                        EndCallBack();
                    return new NextBlockInfo(p, p.PathOutInfo.LocalRotationEulerAngles);
                }
            }
        }

        if (this._initialBlockIndex < this._startingBlockPrefab.Count)
        {
            if (this._startingBlockPrefab.Count == 0)
                return new NextBlockInfo(this._pathComponentPrefab[0], this._pathComponentPrefab[0].PathOutInfo.LocalRotationEulerAngles);

            return new NextBlockInfo(this._startingBlockPrefab[this._initialBlockIndex], this._startingBlockPrefab[this._initialBlockIndex].PathOutInfo.LocalRotationEulerAngles);
        }

        this._tempValidNextBlocks.Clear();
        // The loop decrements before each pass, so the first pass uses the full repetition window.
        // Each failed pass shrinks the window by one, down to 0. A pass at 0 with no result ends
        // the loop with -1.
        int minWantedIteration = mi_MinimalBlockCountBeforeRepet + 1;

        // By boucling, the system default is available
        while (this._tempValidNextBlocks.Count == 0 && minWantedIteration != -1)
        {
            --minWantedIteration;

            foreach (PathComponent p in this._pathComponentPrefab)
            {
                if (IsValidNextBlock(p, this._previousPathSpawned, this._pathElementObjects, minWantedIteration, this._currentEnvironment, this._wantedEnvironment, false))
                {
                    this._tempValidNextBlocks.Add(new NextBlockInfo(p, p.PathOutInfo.LocalRotationEulerAngles));
                }
            }
        }

        if (this._tempValidNextBlocks.Count == 0)
        {
            if (ManagerSingleton<TrackGenerator>.Instance.IsDebugActivated)
                Debug.LogError("Problems with settings on Track generator, did you forgot to add enough prefab in list ? Did you configure correctly PathComponent ?");

            // You supposed you can cancel : ending path iteration + missing ExoticIndex

            this._tempBlockList.Clear();
            // As a last resort, a random block is taken from all non-exotic blocks that are not
            // no-ending blocks, without any other validation.
            this._tempBlockList.AddRange(this._pathComponentPrefab);
            this._tempBlockList.RemoveAll((p) =>
            {
                return p.IsExoticBlock || p.IsNoEndingBlock;
            });

            if (this._tempBlockList.Count == 0)
            {
                Debug.LogError("No Ending Block on this TrackGenerator ?");

                // This needs at least one prefab loaded; with none, indexing [0] throws.
                return new NextBlockInfo(this._pathComponentPrefab[0], this._pathComponentPrefab[0].PathOutInfo.LocalRotationEulerAngles);
            }
            else
            {
                PathComponent c = this._tempBlockList.RandomElement();
                return new NextBlockInfo(c, c.PathOutInfo.LocalRotationEulerAngles);
            }
        }

        // Time to check environment change (whatever we have in valdidBlocks, the wanted componement must necessary change
        // So : we delete non-valid blocks
        this.CheckAndUpdateForEnvironmentChange(this._tempValidNextBlocks);

        if (minWantedIteration != this.mi_MinimalBlockCountBeforeRepet && ManagerSingleton<TrackGenerator>.Instance.IsDebugActivated)
            Debug.LogWarning(string.Format("Warning your settings and the validation system (total path angle <= 180 + condition on block condition) can not be used currently mi_MinimalBlockCountBeforeRepet value, system has used {0} instead", minWantedIteration));

        // Limiter ExoticToSpawn, from the end
        bool needToForcedExoticBlock = this._isExoticAsapForced || (this._spawnExoticRequestedIndex > this._spawnedExoticCount - 1 && this._spawnExoticRequestedIndex < this.ExoticToSpawnCount - 1);

        if (needToForcedExoticBlock)
        {
            if (this._tempValidNextBlocks.Exists((p) =>
            {
                return p.Prefab.IsExoticBlock;
            }))
            {
                this._tempValidNextBlocks.RemoveAll((p) =>
                {
                    return !p.Prefab.IsExoticBlock;
                });
            }
        }

        return this._tempValidNextBlocks.RandomElement();
    }

    /// <summary>
    /// New Element pooling
    /// </summary>
    public void RemoveFirstBlock()
    {
        // Delete first
        if (this._pathElementObjects != null && this._pathElementObjects.Count > 0)
        {
            this._pathElementObjects[0].DisablePathComponent();

            ManagerSingleton<ComponentPool<PathComponent>>.Instance.Unspawn(this._pathElementObjects[0]);
            this._pathElementObjects.RemoveAt(0);
        }
    }

    /// <summary>
    /// New Element pooling
    /// </summary>
    public PathComponent SpawnNextElement(bool mustRemoveFirst = true)
    {
        if (mustRemoveFirst)
            this.RemoveFirstBlock();

        NextBlockInfo nextBlockInfo = this.GetNextBlockPrefab();
        // This must be checked before SpawnOne, since spawning takes the preloaded instance from
        // the pool.
        bool isPreloadingNeeded = !ManagerSingleton<ComponentPool<PathComponent>>.Instance.IsAvailablePreloaded(nextBlockInfo.Prefab);

        // Create a pathElement
        PathComponent pathComponent = ManagerSingleton<ComponentPool<PathComponent>>.Instance.SpawnOne(nextBlockInfo.Prefab);

        // Starting blocks are served in list order, one per spawn, until this index reaches their
        // count.
        if (this._initialBlockIndex < this._startingBlockPrefab.Count)
            this._initialBlockIndex++;

        if (nextBlockInfo.Prefab != null)
            pathComponent.name = string.Format("{0}-{1}", this._blockCpt, nextBlockInfo.Prefab.name);

        this._blockCpt++;
        this._pathElementObjects.Add(pathComponent);
        // The exotic counters are updated with every block, including the starting and ending
        // blocks.
        this.UpdateExoticCounter(pathComponent);

        // Next move is required !
        TrackGenerator.MoveObjectAtSpawnPosition(this._previousPathSpawned, pathComponent, nextBlockInfo.LocalRotationEulerAngles, this.transform.position);
        pathComponent.Prefab = nextBlockInfo.Prefab;

        this._previousPathSpawned = pathComponent;

        if (isPreloadingNeeded)
        {
            pathComponent.CachedTransform.parent = this.transform;
            pathComponent.Preload();
            // An instance created outside the preload is counted in this prefab's maximum.
            this._maxPrefabsCount[nextBlockInfo.Prefab] += 1;
        }

        pathComponent.Reinit();

        return pathComponent;
    }

    /// <summary>
    /// Move the next object, considering only 0 or 90 angle between two PathComponent "Out" & "In" prefab refs
    /// </summary>
    static public void MoveObjectAtSpawnPosition(PathComponent previousPathComp, PathComponent newPathComp, Vector3 localRotation, Vector3 defaultPosition)
    {
        // New Orientation
        newPathComp.NextOrientation = localRotation;

        if (previousPathComp == null)
        {
            // The first block of a track is placed at the generator's position.
            newPathComp.transform.position = defaultPosition;
            return;
        }

        // Update rotation of the next PathComponent
        Quaternion newRot = QuaternionTools.Vector3ToQuaternion(newPathComp.PathInInfo.LocalRotationEulerAngles);
        // This is the previous block's rotation, with the new block's entry rotation undone, so
        // that the new block's In point faces along the previous Out point.
        Quaternion rotFromForwardOrientation = Quaternion.Inverse(newRot) * previousPathComp.CachedTransform.rotation;

        newPathComp.transform.rotation = QuaternionTools.Vector3ToQuaternion(rotFromForwardOrientation, previousPathComp.NextOrientation);

        // Update position, taking in account the previous rotation, we can now add new PathComponent after last one
        Vector3 newDif = newPathComp.GetInPointWorldPosition() - newPathComp.CachedTransform.position;
        // The block is shifted so that its In point lands exactly on the previous block's Out
        // point.
        newPathComp.transform.position = previousPathComp.GetOutPointWorldPosition() - newDif;
    }

    /// <summary>
    /// This moves a distance along one spline and returns true when the result stays on it. Going
    /// forward from 4 by 3 on a spline of length 10 gives 7 and returns true. Going forward by 8
    /// overflows, so remainingDistance becomes 8 - (10 - 4) = 2 and it returns false. A negative
    /// remainingDistance moves backward: -3 from 5 gives 2 and returns true, while -3 from 2 leaves
    /// -1 and returns false.
    /// </summary>
    static public bool GetMaxDistanceOnSpline(SplineFrom3DPoint spline, ref float remainingDistance, ref float currentSplineDistance)
    {
        if (remainingDistance < 0)
        {
            float current = -remainingDistance;

            if (currentSplineDistance > current)
            {
                currentSplineDistance = currentSplineDistance - current;
                return true;
            }
            else
            {
                remainingDistance += currentSplineDistance;

                return false;
            }
        }

        float distanceMax = currentSplineDistance + remainingDistance;
        float splineDistMax = spline.GetMaxSplineDistance();

        if (distanceMax < splineDistMax)
        {
            currentSplineDistance = distanceMax;
            return true;
        }
        else
        {
            remainingDistance = remainingDistance - (splineDistMax - currentSplineDistance);
            return false;
        }
    }

    /// <summary>
    /// Recompute the distance remaining on the spline, if over, choose the previous block PathComponent until it fit
    /// It's usefull when you have time based movement, as : gameobject.transform.position = currentSplineDistance - speed * Time.deltaTime
    /// </summary>
    public bool GetNextFollowPosition(SplineFollowerData SplineFollowerData, float nextDistance, out float splineDistance, out PathComponent pathComponent)
    {
        splineDistance = SplineFollowerData.SplineDistance;
        pathComponent = SplineFollowerData.GetPath();

        float remainingDistance = nextDistance;

        if (GetMaxDistanceOnSpline(SplineFollowerData.GetSpline(), ref remainingDistance, ref splineDistance))
            return true;

        int indexPath = this._pathElementObjects.IndexOf(pathComponent);

        // If the follower's block is no longer in the track, the follower is snapped to the end of
        // the last block and false is returned.
        if (indexPath == -1)
        {
            pathComponent = this._pathElementObjects[this._pathElementObjects.Count - 1];
            splineDistance = SplineFollowerData.GetSplineFromPath(pathComponent).GetMaxSplineDistance();
            return false;
        }

        if (nextDistance > 0.0f)
        {
            // Going forward, each next block is entered at distance 0 and the leftover distance is
            // carried over.
            for (int i = indexPath + 1; i < this._pathElementObjects.Count; ++i)
            {
                float newSplineDistance = 0.0f;

                if (GetMaxDistanceOnSpline(SplineFollowerData.GetSplineFromPath(this._pathElementObjects[i]), ref remainingDistance, ref newSplineDistance))
                {
                    splineDistance = newSplineDistance;
                    pathComponent = this._pathElementObjects[i];
                    return true;
                }
            }
        }
        else
        {
            // Going backward, each previous block is entered at its end.
            for (int i = indexPath - 1; i >= 0; --i)
            {
                SplineFrom3DPoint spline = SplineFollowerData.GetSplineFromPath(this._pathElementObjects[i]);
                float newSplineDistance = spline.GetMaxSplineDistance();

                if (GetMaxDistanceOnSpline(spline, ref remainingDistance, ref newSplineDistance))
                {
                    splineDistance = newSplineDistance;
                    pathComponent = this._pathElementObjects[i];
                    return true;
                }
            }
        }

        // At what to do when you're out ?
        if (nextDistance > 0.0f)
        {
            pathComponent = this._pathElementObjects[this._pathElementObjects.Count - 1];
            splineDistance = SplineFollowerData.GetSplineFromPath(pathComponent).GetMaxSplineDistance();
        }
        else
        {
            pathComponent = this._pathElementObjects[0];
            splineDistance = 0.0f;
        }

        return false;
    }

    /// <summary>
    /// Recompute the distance remaining on the spline, if over, choose the previous block PathComponent until it fit
    /// It's usefull when you have time based movement, as : gameobject.transform.position = currentSplineDistance - speed * Time.deltaTime
    /// </summary>
    public bool UpdateFollowPosition(SplineFollowerData SplineFollowerData, float nextDistance)
    {
        float splineDistance;
        PathComponent pathComponent;
        bool res = GetNextFollowPosition(SplineFollowerData, nextDistance, out splineDistance, out pathComponent);

        if (res)
        {
            SplineFollowerData.SplineDistance = splineDistance;

            // The change event fires while GetPath still returns the old block.
            if (pathComponent != SplineFollowerData.GetPath())
            {
                SplineFollowerData.ChangeSplineEvent();
            }
            SplineFollowerData.SetPath(pathComponent);
        }
        return res;
    }

    /// <summary>
    /// Recompute the distance remaining on the spline, if over, choose the previous block PathComponent until it fit
    /// It's usefull when you have time based movement, as : gameobject.transform.position = currentSplineDistance - speed * Time.deltaTime
    /// </summary>
    public bool UpdateFollowPosition(SplineFollowerData SplineFollowerData, Vector3 av3_CurrentPosition, float nextDistance)
    {
        float splineDistance;
        PathComponent pathComponent;
        bool res = GetNextFollowPosition(SplineFollowerData, nextDistance, out splineDistance, out pathComponent);

        if (res)
        {
            SplineFollowerData.SplineDistance = splineDistance;

            if (pathComponent != SplineFollowerData.GetPath())
            {
                SplineFollowerData.ChangeSplineEvent();
            }
            SplineFollowerData.SetPath(pathComponent);
        }
        return res;
    }

    /// <summary>
    /// Loop the PathElements and return distance of nearest, from current spline type position
    /// </summary>
    public float GetDistanceOfNearestPosition(SplineFollowerData SplineFollowerData, Vector3 currentPosition, float sqrMinDist, ref Vector3 nearestPosition, out PathComponent newPath)
    {
        newPath = null;
        // -1 means no nearer point was found. The compare call tightens sqrMinDist, so each later
        // hit is closer, and the last hit found is the nearest.
        float splineDistance = -1;

        for (int i = 0; i < this._pathElementObjects.Count; ++i)
        {
            SplineFrom3DPoint spline = this._pathElementObjects[i].GetSpline(SplineFollowerData.SplineType);
            float newSplineDistance = spline.CompareDistanceOfNearestPosition(currentPosition, ref sqrMinDist, ref nearestPosition);

            if (newSplineDistance != -1)
            {
                newPath = this._pathElementObjects[i];
                splineDistance = newSplineDistance;
            }
        }

        return splineDistance;
    }

    /// <summary>
    /// Loop the PathElements and return distance of nearest, from current spline type position
    /// </summary>
    public float GetDistanceOfNearestPosition(SplineFollowerData splineFollowerData, Vector3 currentPosition, out Vector3 nearestPosition, out PathComponent newPath)
    {
        float sqrMinDist = float.MaxValue;
        nearestPosition = Vector3.zero;
        newPath = null;
        float splineDistance = -1;

        for (int i = 0; i < this._pathElementObjects.Count; ++i)
        {
            SplineFrom3DPoint spline = this._pathElementObjects[i].GetSpline(splineFollowerData.SplineType);
            float newSplineDistance = spline.CompareDistanceOfNearestPosition(currentPosition, ref sqrMinDist, ref nearestPosition);

            if (newSplineDistance != -1)
            {
                newPath = this._pathElementObjects[i];
                splineDistance = newSplineDistance;
            }
        }

        return splineDistance;
    }

    void GetIntersectionSplinePlanePosition(SplineType splineType, Vector3 currentPosition, Vector3 planeNormal, PathComponent currentBlock, out float splineDistance, out PathComponent path)
    {
        this._tempBestSplineInfo.Reinit();

        int indexFrom = 0;

        for (int i = this._pathElementObjects.Count - 1, j = indexFrom; j <= i; j++)
        {
            SplineFrom3DPoint spline = this._pathElementObjects[j].GetSpline(splineType, false);

            if (spline == null)
            {
                Debug.Log(string.Format("GetOrthogonalSplinePosition - PathComponent {0} (prefabName) has no spline flag with type {1}", this._pathElementObjects[j].Prefab.name, splineType.ToString()));
                spline = this._pathElementObjects[j].GetSpline(splineType);
            }

            if (this._pathElementObjects[j].GetSpline(splineType).GetIntersectionSplinePlane(currentPosition, planeNormal, ref this._tempBestSplineInfo))
            {
                this._tempBestSplineInfo.Path = this._pathElementObjects[j];
            }
        }

        // MinimalDistance stays at float.MaxValue when no spline intersected the plane.
        if (this._tempBestSplineInfo.MinimalDistance != float.MaxValue)
        {
            splineDistance = this._tempBestSplineInfo.DistanceOnSpline;
            path = this._tempBestSplineInfo.Path;
        }
        else
        {
            Debug.Log(string.Format("Did you used GetOrthogonalSplinePosition, while mto_PathElementObjects is empty ?"));
            splineDistance = 0.0f;
            path = null;
        }
    }

    /// <summary>
    /// Get the intersection between 2 vectors
    /// </summary>
    public void GetIntersectionSplinePlanePosition(SplineType splineType, SplineType orthoSplineType, Vector3 currentPosition, Vector3 planeNormal, PathComponent currentBlock, out SplineFollowerData outSplineFollowerData)
    {
        float splineDistance = 0.0f;
        PathComponent path = null;

        this.GetIntersectionSplinePlanePosition(orthoSplineType, currentPosition, planeNormal, currentBlock, out splineDistance, out path);

        this._temporaryFollowerData1.SplineType = orthoSplineType;
        this._temporaryFollowerData1.SetPath(path);
        this._temporaryFollowerData1.SplineDistance = splineDistance;

        // The result is a shared instance that the next call overwrites. When no path is found, it
        // keeps whatever data it held before.
        outSplineFollowerData = this._temporaryFollowerData2;

        // If found, create another followerData in no temporary var for the Orthogonal
        if (path != null)
        {
            outSplineFollowerData.SplineType = splineType;
            outSplineFollowerData.SetPath(path);
            outSplineFollowerData.MimeDatas(this._temporaryFollowerData1);
        }
    }

    /// <summary>
    /// Get the intersection between 2 vectors
    /// </summary>
    public void GetIntersectionSplinePlanePosition(SplineType splineType, SplineType orthoSplineType, Vector3 currentPosition, Vector3 planeNormal, float nextDistance, PathComponent currentBlock, out Vector3 startPosition, out Vector3 endPosition)
    {
        SplineFollowerData splineToSnap;
        this.GetIntersectionSplinePlanePosition(splineType, orthoSplineType, currentPosition, planeNormal, currentBlock, out splineToSnap);

        startPosition = splineToSnap.GetCurrentPosition();
        endPosition = splineToSnap.GetNextPosition(nextDistance);
    }

    /// <summary>
    /// Get ortho spline type
    /// </summary>
    public void GetProjectedSplinePositionsAllTracks(SplineType splineType, Vector3 currentPosition, float nextDistance, out Vector3 startPosition, out Vector3 endPosition)
    {
        PathComponent block = null;
        GetProjectedSplinePositionsAllTracks(splineType, currentPosition, nextDistance, out startPosition, out endPosition, ref block);
    }

    /// <summary>
    /// Get ortho spline type
    /// </summary>
    public void GetProjectedSplinePositionsAllTracks(SplineType splineType, Vector3 currentPosition, float nextDistance, out Vector3 startPosition, out Vector3 endPosition, ref PathComponent block)
    {
        float sqrMinDist = float.MaxValue;
        Vector3 nearestPosition = Vector3.zero;
        SplineFrom3DPoint spline = null;
        float splineDistance = 0;

        for (int i = this._pathElementObjects.Count, j = 0; j < i; j++)
        {
            SplineFrom3DPoint spl = this._pathElementObjects[j].GetSpline(splineType, false);

            if (spl == null)
            {
                Debug.Log(string.Format("GetProjectedSplinePositionsAllTracks - PathComponent {0} (prefabName) has no spline flag with type {1}", this._pathElementObjects[j].Prefab.name, splineType.ToString()));
                spl = this._pathElementObjects[j].GetSpline(splineType);
            }

            float tempDist = spl.CompareDistanceOfNearestPosition(currentPosition, ref sqrMinDist, ref nearestPosition);

            if (tempDist != -1)
            {
                spline = spl;
                splineDistance = tempDist;
                block = this._pathElementObjects[j];
            }
        }

        // An empty track leaves both block and spline null, and the positions fall back to zero.
        if (spline == null || block == null)
        {
            Debug.Log(string.Format("Did you used GetProjectedSplinePosition, while mto_PathElementObjects is empty ?"));
            startPosition = Vector3.zero;
            endPosition = Vector3.zero;
            return;
        }

        this._tempFollowerData.Reinit();
        this._tempFollowerData.Init(splineType, block);
        this._tempFollowerData.SplineDistance = splineDistance;

        startPosition = this._tempFollowerData.GetCurrentPosition();
        endPosition = this._tempFollowerData.GetNextPosition(nextDistance);
    }

    /// <summary>
    /// Update the exotic counters with the new spawned block
    /// </summary>
    public void UpdateExoticCounter(PathComponent newPathComp)
    {
        // Every exotic index already marked used ages by one per spawned block. This happens
        // before the new block's own counter is reset, so the block just spawned starts at 0, not
        // 1.
        for (int i = 0; i < this._exoticUsedCounter.Count; ++i)
        {
            if (this._exoticUsedMask.MaskOverlap(1 << i))
                this._exoticUsedCounter[i]++;
        }

        if (newPathComp.IsExoticBlock && newPathComp.ExoticIndex >= 0)
        {
            this._spawnedExoticCount++;
            this._exoticUsedMask |= newPathComp.ExoticMask;
            // ExoticIndex must be below the counter count here. IsValidExoticFlag grows the list
            // for indices that reach validation.
            this._exoticUsedCounter[newPathComp.ExoticIndex] = 0;
        }
    }

    /// <summary>
    /// Is there no end request pending ?
    /// </summary>
    public bool IsFinished()
    {
        return !this._endRequested;
    }

    //---- PIVOTAL SYSTEM CODE ---------------------------------------------
    //! block spawned
    private int _blockCpt;

    //! current spawned prefab start index
    private int _initialBlockIndex;

    //! the ending block is requested
    private bool _endRequested;

    //! the caching starting blocks
    private List<PathComponent> _startingBlockPrefab = new List<PathComponent>();

    //! the caching ending blocks
    private List<PathComponent> _endingBlockPrefab = new List<PathComponent>();

    //! the last element instancied
    private PathComponent _previousPathSpawned;

    //! Used to load block information
    private CDNLoadingPathInfo _cdnBlockInfo = new CDNLoadingPathInfo();
    //! PathComponent loaded - bundle or file
    private PathComponent _loadedBlock;

    //! Mask of the exotic blocks already spawned
    private int _exoticUsedMask = 0;

    //! Spawned exotic count
    private int _spawnedExoticCount = 0;

    #region TEMPORARY VARIABLES
    private SplineFollowerData _temporaryFollowerData1 = new SplineFollowerData();
    private SplineFollowerData _temporaryFollowerData2 = new SplineFollowerData();

    //! Used to get next chosen prefab
    private List<NextBlockInfo> _tempValidNextBlocks = new List<NextBlockInfo>();

    //! Used to gather path list in temporary usage
    private List<PathComponent> _tempBlockList = new List<PathComponent>();

    //! Used to get positions of SplineType with a temporary up 2 orthogonalSpline type
    private SplineRequestInfo _tempBestSplineInfo = new SplineRequestInfo();

    //! Used to get positions of SplineType from totalDistance
    private SplineFollowerData _tempFollowerData = new SplineFollowerData();
    #endregion TEMPORARY VARIABLES
}
