/*
 * Fills a track piece with pattern content whenever its PathComponent spawns it, and hands that
 * content back to the pool when the piece unspawns. Awake groups the child slot transforms into
 * five splines by the numbers in their names and gathers the collectable spawn points. Load first
 * narrows, once, the supported pattern types to those the game manager can supply. It may then
 * place one collectable spawner, picks a pattern and spawns a random dictionary entry for each
 * entry group into each matching slot. Each spawned object is recorded in _spawnedObjects so that
 * Unload can return exactly those to the pool.
 */
using System;
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System.Linq;

public class TCPatternLoader : MonoBehaviour
{
    /// <summary>
    /// Holds one spline's slot transforms, indexed by zero-based depth; Awake sizes the array to
    /// the deepest slot number it finds, so depths that no child is named for stay null.
    /// </summary>
    [Serializable]
    public class SplinePattern
    {
        public Transform[] _slots;

        public Transform this[int index]
        {
            get { return _slots[index]; }
            set { _slots[index] = value; }
        }
    }

    private const string kSlotNameRoot = "Slot_";
    /// <summary>
    /// A slot name whose spline number lies outside 1 to 5 makes Awake index past the end of
    /// _splines and throw.
    /// </summary>
    private const int kNumSplines = 5;
    private const string kCollectableTransformName = "CollectableSpawnLocation";


    /// <summary>
    /// Indexed as _splines[spline][depth], both zero-based, in the same order Load uses for
    /// pattern[spline][slot].
    /// </summary>
    private SplinePattern[] _splines;

    [SerializeField]
    private string[] _supportedPatternTypes;
    /// <summary>
    /// Rebuilt by CleanUpUnsupportedPatterns and null until the first Load runs Init.
    /// </summary>
    private List<string> _supportedPatternTypesInThisLevel;

    public string[] SupportedPatternTypes { get { return _supportedPatternTypes; } }
    public List<string> SupportedPatternTypesInThisLevel { get { return _supportedPatternTypesInThisLevel; } }

    /// <summary>
    /// Filled in Awake with every CollectableType value from 0 up to, but not including, Count;
    /// these are the candidates offered to the manager.
    /// </summary>
    private List<CollectableType> _collectableSpawnerTypes = new List<CollectableType>();
    private List<Transform> _collectableSpawnLocations = new List<Transform>();


    private bool _initialized;

    // Debug
    public string DebugCurrentPatternName;
    public int DebugCurrentPatternDifficulty;

    // cached
    private PathComponent _attachedPathComponent;
    /// <summary>
    /// Every object spawned by SpawnObjectAtPosition since the last Unload.
    /// </summary>
    private List<Spawnable> _spawnedObjects;

    private void Awake()
    {
        _attachedPathComponent = GetComponent<PathComponent>();

        DebugTools.Assert(_attachedPathComponent != null, string.Format("TCPatternLoader {0} has no _attachedPathComponent\n", DebugTools.GetHierarchy(gameObject)));
        
        _spawnedObjects = new List<Spawnable>();

        // Load and Unload run only through these callbacks, so the spawned content follows the
        // path piece's own spawn and unspawn.
        _attachedPathComponent.AddOnSpawnCallback(Load);
        _attachedPathComponent.AddOnUnspawnCallback(Unload);

        List<Transform> slots = new List<Transform>();
        Tools.RecursiveFindInChildrenWithNameContains(transform, kSlotNameRoot, ref slots);

        // The first pass only finds the deepest slot number, so that every spline array can be
        // sized before any slot is placed; for example Slot_1_3 and Slot_2_5 give a slotSize of 5.
        int slotSize = 0;
        foreach (Transform t in slots)
        {
            string[] split = t.name.Split('_');

            // Each name must split on '_' into at least three parts with integers in the second
            // and third, as in Slot_2_3; otherwise int.Parse or the array index throws.
            int currentSlotSize = int.Parse(split[2]);
            if (currentSlotSize > slotSize)
            {
                slotSize = currentSlotSize;
            }
        }

        // Allocate slots
        _splines = new SplinePattern[kNumSplines];
        for (int i = 0; i < _splines.Length; ++i)
        {
            _splines[i] = new SplinePattern();
            _splines[i]._slots = new Transform[slotSize];
        }

        // add them in
        foreach (Transform t in slots)
        {
            string[] split = t.name.Split('_');

            // The numbers in the names are one-based, so Slot_2_3 is stored in _splines[1][2]; a
            // second transform with the same numbers overwrites the first.
            int splineIndex = int.Parse(split[1]) - 1;
            int depth = int.Parse(split[2]) - 1;

            _splines[splineIndex][depth] = t;
        }

        // Collectable Spawner setup
        for (int i = 0; i < (int)CollectableType.Count; ++i)
        {
            _collectableSpawnerTypes.Add((CollectableType)i);
        }

        Tools.RecursiveFindInChildrenWithNameContains(transform, kCollectableTransformName, ref _collectableSpawnLocations);
    }
    
    /// <summary>
    /// Runs once, on the first Load, so the filtered type list reflects the patterns the manager
    /// offers at that moment.
    /// </summary>
    private void Init()
    {
        CleanUpUnsupportedPatterns();

        _initialized = true;
    }

    private void Load()
    {
        if (!_initialized)
        {
            Init();
        }

        //-----------------
        // Collectable Spawn Locations
        if (_collectableSpawnLocations.Count > 0)
        {
            CollectableType selectedType = CollectableType.None;
            // The manager picks the type; a result of Count or more means no spawner this time.
            ToxicityChallengeGameManager.Instance.RequestMultiCollectableSpawnerSpawn(_collectableSpawnerTypes, ref selectedType);

            if (selectedType < CollectableType.Count)
            {
                string spawnerResourcePath = ToxicityChallengeGameManager.Instance.CollectableResourcePaths[(int)selectedType];

                // One spawn point is picked at random for each Load, and the spawner takes that
                // point's rotation as well as its position.
                Transform spawnLocation = Tools.GetRandomElementFromList(_collectableSpawnLocations);
                SpawnObjectAtPosition(spawnerResourcePath, spawnLocation, true);
            }
        }

        //-----------------
        // Slot setup
        TCPatterns.Pattern pattern = SelectPattern();
        if (pattern != null)
        {            
            for (int spline = 0; spline < _splines.Length; ++spline)
            {
                for (int slot = 0; slot < _splines[spline]._slots.Length; ++slot)
                {
                    Transform currentTransform = _splines[spline]._slots[slot];

                    // Slots are filled only where both sides have them: a pattern with 3 splines
                    // leaves splines 3 and 4 of this piece empty, and a pattern spline with fewer
                    // slots leaves the deeper slots empty.
                    if ((pattern.Splines.Count - 1 >= spline) && (pattern[spline].Slots.Count - 1 >= slot))
                    {
                        // GetRandomCodes yields one random entry for each non-empty entry group,
                        // so a single slot can receive several objects.
                        foreach (TCPatterns.DictionaryEntry entry in pattern[spline][slot].GetRandomCodes())
                        {
                            string prefabResourcePath = entry.Prefab;
                            // The path is matched without regard to case. It is replaced by the
                            // resource path of a randomly chosen forced type only when the current
                            // zone forces urchin types and lists at least one of them.
                            if (prefabResourcePath.ToLowerInvariant().Contains("urchin") &&
                                ToxicityChallengeGameManager.Instance.TrackGeneratorData != null &&
                                ToxicityChallengeGameManager.Instance.GetCurrentZoneData() != null &&
                                ToxicityChallengeGameManager.Instance.GetCurrentZoneData()._forceUrchinType &&
                                ToxicityChallengeGameManager.Instance.GetCurrentZoneData()._forcedUrchinTypes != null &&
                                ToxicityChallengeGameManager.Instance.GetCurrentZoneData()._forcedUrchinTypes.Length > 0)
                            {
                                UrchinType forcedUrchinType = Tools.GetRandomElementFromArray<UrchinType>(ToxicityChallengeGameManager.Instance.GetCurrentZoneData()._forcedUrchinTypes);
                                prefabResourcePath = ToxicityChallengeGameManager.Instance.UrchinResourcePaths[(int)forcedUrchinType];
                            }

                            // A failed spawn is only logged; the remaining entries and slots are
                            // still processed.
                            if (!SpawnObjectAtPosition(prefabResourcePath, currentTransform, entry.UseSlotRotation))
                            {
                                Debug.Log(string.Format("TCPatternLoader tried to load resource {0}, but this was not found!\n", prefabResourcePath));
                            }
                        }
                    }
                }
            }
        }
        else
        { 
            Debug.Log(string.Format("{0} Could not find a pattern!\n", DebugTools.GetHierarchy(gameObject)));
        }
    }

    /// <summary>
    /// Returns every recorded object to the shared pool, then clears the list so the next Unload
    /// does not unspawn them again.
    /// </summary>
    private void Unload()
    {
        foreach (Spawnable spawnable in _spawnedObjects)
        {
            ManagerSingleton<ComponentPool<Spawnable>>.Instance.Unspawn(spawnable);
        }

        _spawnedObjects.Clear();
    }

    private TCPatterns.Pattern SelectPattern()
    {
        // The filtered list is passed, so types that had no available pattern at Init are never
        // requested.
        return ToxicityChallengeGameManager.Instance.GetAvailablePatternOfTypes(SupportedPatternTypesInThisLevel);
    }

    /// <summary>
    /// Prefabs must already be preloaded under their resource path; a path that is missing logs an
    /// error, spawns nothing and returns false.
    /// </summary>
    private bool SpawnObjectAtPosition(string spawnableResourcePath, Transform target, bool useTransformRotation)
    {
        Spawnable prefab = null;
        if (ToxicityChallengeGameManager.Instance.Patterns.PatternItemsPrefabs.ContainsKey(spawnableResourcePath))
        {
            prefab = ToxicityChallengeGameManager.Instance.Patterns.PatternItemsPrefabs[spawnableResourcePath].Spawnable;
        }
        else
        {
            Debug.LogError(string.Format("{0} was not preloaded in ToxicityChallengeGameManager.Instance.Patterns.PatternItemsPrefabs\n", spawnableResourcePath));
            return false;
        }

        return SpawnObjectAtPosition(prefab, target, useTransformRotation);
    }
    /// <summary>
    /// Takes an instance from the shared pool, parents it to the target either with or without the
    /// target's rotation, reinitialises it and records it for Unload; a null prefab spawns nothing
    /// and returns false.
    /// </summary>
    private bool SpawnObjectAtPosition(Spawnable spawnable, Transform target, bool useTransformRotation)
    {
        if (spawnable != null)
        {
            Spawnable spawned = ManagerSingleton<ComponentPool<Spawnable>>.Instance.SpawnOne(spawnable);

            DebugTools.Assert(spawned != null, string.Format("{0} tried to spawn object {1}, but none was found or spawnable script does not exist on object\n", DebugTools.GetHierarchy(gameObject), spawnable.gameObject.name));

            if (useTransformRotation)
            {
                Tools.AttachObjectToTarget(spawned.transform, target);
            }
            else
            {
                Tools.AttachObjectToTargetPosition(spawned.transform, target);
            }

            spawned.Reinit();

            // Every Coin under the spawned object, nested ones included, has ZeroOutY turned off
            // each time the object comes out of the pool.
            Coin[] coins = spawned.gameObject.GetComponentsInChildren<Coin>();
            foreach (Coin coin in coins)
            {
                coin.ZeroOutY = false;
            }

            _spawnedObjects.Add(spawned);

            return true;
        }

        return false;
    }

    /// <summary>
    /// Keeps the inspector order of _supportedPatternTypes and drops each type for which the
    /// manager returns no pattern; for example {reef, cave} with only reef patterns available gives
    /// {reef}.
    /// </summary>
    public void CleanUpUnsupportedPatterns()
    {
        _supportedPatternTypesInThisLevel = new List<string>();

        foreach (string type in SupportedPatternTypes)
        {
            if (ToxicityChallengeGameManager.Instance.GetAvailablePatternOfType(type) != null)
            {
                _supportedPatternTypesInThisLevel.Add(type);
            }
        }
    }
}
