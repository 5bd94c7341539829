/*
 * Holds the challenge's pattern data: patterns made of splines of slots, each slot holding groups
 * of codes, plus a dictionary that maps codes to prefab paths. Awake lowercases every dictionary
 * code, lists each distinct PatternType as supported and resolves every slot code into its
 * DictionaryEntry. AddPattern repeats that resolution for patterns added afterwards. The search
 * functions filter Patterns by difficulty and type lazily, yielding matches as the caller
 * enumerates them.
 */
using System.Collections.Generic;
using UnityEngine;
using System.Collections;

public class TCPatterns : MonoBehaviour 
{    
    /// <summary>
    /// Pairs a prefab with the number of instances to preload for it.
    /// </summary>
    public class SpawnablePrefabPreload
    {
        public Spawnable Spawnable;
        public int NumberToPreload;

        public SpawnablePrefabPreload(Spawnable spawnable, int numberToPreload)
        {
            Spawnable = spawnable;
            NumberToPreload = numberToPreload;
        }
    }

    //
    // Data storage
    //
    [System.Serializable]
    public class SlotEntryGroup
    {
        public List<string> Codes = new List<string>();
        /// <summary>
        /// Hidden in the inspector; Awake and AddPattern append the entries resolved from Codes,
        /// skipping codes with no dictionary match, so Entries can be shorter than Codes.
        /// </summary>
        [HideInInspector]
        public List<DictionaryEntry> Entries = new List<DictionaryEntry> ();
    }

    [System.Serializable]
    public class SlotData
    {
        public List<SlotEntryGroup> EntryGroups = new List<SlotEntryGroup>();

        /// <summary>
        /// Yields at most one entry per group, because Random.Range with integers never returns the
        /// upper bound. Groups with no entries yield nothing, so three groups with one of them
        /// empty give two entries.
        /// </summary>
        public IEnumerable<DictionaryEntry> GetRandomCodes()
        {
            if (EntryGroups != null)
            {
                foreach (SlotEntryGroup entry in EntryGroups)
                {
                    if (entry.Entries != null && entry.Entries.Count > 0)
                    {
                        yield return entry.Entries[Random.Range(0, entry.Entries.Count)];
                    }
                }
            }
        }
    }

    [System.Serializable]
    public class SplineData
    {
        public List<SlotData> Slots = new List<SlotData>();

        public SlotData this[int index]
        {
            get { return Slots[index]; }
        }
    }

    [System.Serializable]
    public class Pattern
    {
        public string Name;
        public string PatternType;
        public List<string> Types = new List<string>();
        public int Difficulty;
        public List<SplineData> Splines = new List<SplineData>();

        public int Depth
        {
            // The slot count of the first spline only, or 0 when the pattern has no splines.
            get { return Splines.Count == 0 ? 0 : Splines[0].Slots.Count; }
        }

        public SplineData this[int index]
        {
            get { return Splines[index]; }
        }
    }

    public TextAsset PatternsFile;
    public List<Pattern> Patterns = new List<Pattern>();
    public List<DictionaryEntry> Dictionary = new List<DictionaryEntry>();

    [HideInInspector]
    public List<string> SupportedPatternTypeList = new List<string>();

    /// <summary>
    /// Keyed by prefab resource path, the same string the loader looks up before spawning.
    /// </summary>
    public Dictionary<string, SpawnablePrefabPreload> PatternItemsPrefabs = new Dictionary<string, SpawnablePrefabPreload>();

    private void Awake()
    {
        foreach (DictionaryEntry dictEntry in Dictionary)
        {
            // The match in the resolution loop below uses exact ==, so after this step a slot code
            // "A1" no longer matches a dictionary code written as "A1", because that code is now
            // "a1".
            dictEntry.Code = dictEntry.Code.ToLowerInvariant();
        }

        foreach (Pattern pattern in Patterns)
        {
            // Each distinct PatternType is listed once, in the order it is first seen.
            if (!SupportedPatternTypeList.Contains(pattern.PatternType))
            {
                SupportedPatternTypeList.Add(pattern.PatternType);
            }

            foreach (SplineData spline in pattern.Splines)
            {
                foreach (SlotData slot in spline.Slots)
                {
                    foreach (SlotEntryGroup entryGroup in slot.EntryGroups)
                    {
                        foreach (string code in entryGroup.Codes)
                        {
                            // Find returns the first entry with the code, so when a code appears
                            // twice in the dictionary, the earliest entry wins.
                            DictionaryEntry entry = Dictionary.Find (x => x.Code == code);
                            if (entry != null)
                            {
                                entryGroup.Entries.Add(entry);
                            }
                        }
                    }
                }
            }
        }
    }
    
    /// <summary>
    /// Adds a pattern read from a pattern file: its types become supported and its slot codes are
    /// matched to dictionary entries, as Awake does for the patterns set in the inspector.
    /// </summary>
    public void AddPattern(Pattern pattern)
    {
        Patterns.Add(pattern);

        // Reads the Types list, whereas Awake reads PatternType.
        foreach (string type in pattern.Types)
        {
            if (!SupportedPatternTypeList.Contains(type))
            {
                SupportedPatternTypeList.Add(type);
            }
        }

        foreach (SplineData spline in pattern.Splines)
        {
            foreach (SlotData slot in spline.Slots)
            {
                foreach (SlotEntryGroup entryGroup in slot.EntryGroups)
                {
                    foreach (string code in entryGroup.Codes)
                    {
                        // Codes are compared against the dictionary as it stands when this is
                        // called.
                        DictionaryEntry entry = Dictionary.Find (x => x.Code == code);
                        if (entry != null)
                        {
                            entryGroup.Entries.Add(entry);
                        }
                    }
                }
            }
        }
    }

    //
    // Search functions
    //
    public IEnumerable<Pattern> GetPatternsFittingBlock (int difficulty, string patternType)
    {
        foreach (Pattern pattern in Patterns)
        {
            // The argument is lowercased but the stored type is not, so "Reef" matches a pattern
            // whose type is "reef" but not one whose type is "Reef"; any difficulty up to and
            // including the given one fits.
            if (pattern.Difficulty <= difficulty && pattern.PatternType == patternType.ToLowerInvariant())
            {
                yield return pattern;
            }
        }
    }

    public IEnumerable<Pattern> GetPatternsFittingBlocks(int difficulty, IEnumerable<string> patternTypes)
    {
        foreach (Pattern pattern in Patterns)
        {
            foreach (string patternType in patternTypes)
            {
                if (pattern.Difficulty <= difficulty && pattern.PatternType == patternType.ToLowerInvariant())
                {
                    yield return pattern;
                    // Stops checking types once one matches, so each pattern is yielded at most
                    // once even when several of the types fit it.
                    break;
                }
            }
        }
    }

    [System.Serializable]
    public class DictionaryEntry
    {
        /// <summary>
        /// Lowercased in Awake.
        /// </summary>
        public string Code;
        public string Prefab;
        public int Height;
        public int NumberToPreload;
        /// <summary>
        /// Passed to the spawn as useTransformRotation; when false, the object takes only the
        /// slot's position.
        /// </summary>
        public bool UseSlotRotation = true;
    }
}
