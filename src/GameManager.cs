//-----------------------------------------------------------------------------
//  CLASS : GameManager
//-----------------------------------------------------------------------------
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System;

/// <summary>
/// Shared game-flow base class. Static state (current minigame, difficulty, level tables, load
/// guard, stopwatch) outlives any one manager instance. Per-instance state (end-of-game flag,
/// activation list, scare-card flag) belongs to the current manager.
/// </summary>
public class GameManager : ManagerSingleton<GameManager>
{
	// Enums.
    public enum Characters
    {
        Mike,
        Sulley,
        Squishie,
        Don,

        /// <summary>
        /// Count is the number of characters and sizes the name arrays below; it is not a
        /// selectable character.
        /// </summary>
        Count
    }

    /// <summary>
    /// Each value's integer indexes _minigameKeys and the player's MiniGamesUnlockDifficultyLevel,
    /// so the two must stay in this order.
    /// </summary>
    public enum Minigame
    {
		ChaseBelnono,
        ToxicityChallenge,
		AvoidTheParent,
        HideAndSneek,
        DontScareTheTeen,
        ScareSimulator,
        Count
    }

    // Constants.
    public const int kNumDifficulty = 31; 	// Nb of possible difficulty values.
	public const int kCoinScore = 550;		// Score an equivalent single coin.
    public const int kScorePerDifficultyLevel = 5000;    
    public const float kScorePerTimeLeft = 2000.0f;    
    /// <summary>
    /// Exclusive upper bound of the search in GetNextUnlockablePowerUpAtLevel.
    /// </summary>
    public const int kMaxPlayerLevel = 34;
   
	// Static values.
    public static bool sIsTutorialFromMenu = false;

	// Static functions.
	public static long[] ScoreToLevelUp = new long[] {60000,165000,170000,180000,220000,230000,240000,250000,350000,455000,570000,695000,830000,975000,1130000,1295000,1475000,1665000,1870000,2090000,2325000,2575000,2845000,3130000,3440000,3675000,3925000,4195000,4475000,4575000,4680000,4780000,4880000,4985000,5085000,5185000,5290000,5390000,5490000,5595000,5695000,5800000,5900000,6000000,6105000,6205000,6305000,6410000,6510000,6550000,6590000,6630000,6670000,6715000,6755000,6795000,6835000,6875000,6915000,6955000,7000000,7040000,7080000,7120000,7160000,7200000,7240000,7280000,7325000,7365000,7405000,7445000,7485000,7525000,7565000,7610000,7650000,7690000,7730000 };

	/// <summary>
	/// Entry i of ScoreToLevelUp is the score needed to go from level i to level i+1, and this sums
	/// the first level entries. For example, level 2 gives 60000 + 165000 = 225000, and level 0
	/// gives 0.
	/// </summary>
	public static long GetCumulativeScoreForLevel(int level)
	{		
        long result = 0;
		for (int i = 0; i < level; ++i)
		{
            result += ScoreToLevelUp[i];            
		}
		
		return result;
	}
	
	/// <summary>
	/// Inverse of GetCumulativeScoreForLevel: it subtracts table entries in turn and counts each
	/// one the score fully covers. For 225000, taking 60000 leaves 165000 (level 1), taking 165000
	/// leaves 0 (level 2), and the loop stops because 0 is not above 0. For 100000 the second
	/// subtraction goes negative, so the count stays at 1 and the negative value ends the loop.
	/// Zero or negative input returns 0.
	/// </summary>
	public static int GetLevelByCumulativeScore(long cumulativeScore)
	{
		int result = 0;
		while (cumulativeScore > 0)
		{
			cumulativeScore -= ScoreToLevelUp[result];		
			
			if (cumulativeScore >= 0)
			{
				result++;
			}
		}
		
		return result;
	}

    /// <summary>
    /// Fraction of the current level's step already earned, from 0 up to but not including 1. Whole
    /// steps are stripped first, then the remainder is divided by the next step. For 100000, 40000
    /// is left after the first 60000, giving 40000 / 165000 ≈ 0.24. Exactly 60000 gives 0 / 165000
    /// = 0.
    /// </summary>
    public static float GetPercentToNextLevelUp(long cumulativeScore)
    {
        int result = 0;        
        while (cumulativeScore >= ScoreToLevelUp[result])
        {
            cumulativeScore -= ScoreToLevelUp[result];
            result++;
        }        

        return (float)cumulativeScore / ScoreToLevelUp[result];
    }

    /// <summary>
    /// Chosen minigame. StartGame reads it to pick the scene, and analytics and tutorial code use
    /// it to name or index the game.
    /// </summary>
    static private Minigame _currentMinigame;
    static public Minigame CurrentMinigame
    {
        get { return _currentMinigame; }
        set { _currentMinigame = value; }
    }

    /// <summary>
    /// Localization keys in Minigame order; GetMinigameName reads entry (int)minigame, so Count has
    /// no key.
    /// </summary>
    static private string[] _minigameKeys = new string[(int)Minigame.Count] {
                                                    "MinigameNameCatchBelnono",
                                                    "MinigameNameToxicity",
                                                    "MinigameNameAvoidTheParent",
                                                    "MinigameNameHideAndSneak",
                                                    "MinigameNameDontScareTheTeen",
                                                    "MinigameNameScareSimulator"
                                                };

    static public string GetMinigameName(Minigame minigame)
    {
        string key = _minigameKeys[(int)minigame];
        return SellariaLocalization.Instance.GetValue(key);
    }

    /// <summary>
    /// Short and full names follow the Characters order; both getters assert the value is below
    /// Count before indexing.
    /// </summary>
    static private string[] _characterNames  = new string[(int)Characters.Count] { "Mike", "Sulley", "Squishie", "Don" };	
	static private string[] _fullCharacterNames = new string[(int)Characters.Count] { "Mike Wazowski", "James P. Sullivan", "Scott 'Squishy' Squibbles", "Don Carlton" };
	
    static public string GetCharacterName(Characters character)
    {
		DebugTools.Assert(character < Characters.Count, string.Format("GameManager GetCharacterName() Invalid Character {0}\n", character));
        return _characterNames[(int)character];
    }
	
	static public string GetFullCharacterName(Characters character)
    {
		DebugTools.Assert(character < Characters.Count, string.Format("GameManager GetCharacterName() Invalid Character {0}\n", character));
        return _fullCharacterNames[(int)character];
    }

    /// <summary>
    /// The selection is stored on GameData's current player data rather than in a field here, so it
    /// follows whichever player data GameData holds.
    /// </summary>
    [SerializeField]
    static public Characters SelectedCharacter
    {
        get { return GameData.Instance.CurrentPlayerData.CurrentCharacter; }
        set { GameData.Instance.CurrentPlayerData.CurrentCharacter = value; }
    }

    /// <summary>
    /// Starts at 1, and the setter clamps to 0..kNumDifficulty-1, so 40 becomes 30 and -1 becomes
    /// 0. This also keeps ConfirmEndTutorial's increment in range.
    /// </summary>
    static private int _selectedDifficulty = 1;
    static public int SelectedDifficulty
    {
        get { return _selectedDifficulty; }
        set { _selectedDifficulty = Mathf.Clamp(value, 0, kNumDifficulty - 1); }
    }

    /// <summary>
    /// _isGameEnd belongs to one manager instance. The success flag is static, so it survives a
    /// manager being replaced until Reinit, Reload, StartGame or EndGame writes it.
    /// </summary>
    private bool _isGameEnd = false;
    static private bool _isMinigameSuccess = false;
    static public bool IsMinigameSuccess
    {
        get { return _isMinigameSuccess; }
        set { _isMinigameSuccess = value; }
    }
    public bool IsGameEnd
    {
        get { return _isGameEnd; }
        set { _isGameEnd = value; }
    }

    /// <summary>
    /// Static stopwatch for one play session. StartGame resets and starts it, Update advances it
    /// only while the flow is not paused, and QuitGame stops it and reports its time.
    /// </summary>
    static private Chrono _gameChrono = new Chrono();
	
	protected bool _isTutorialLevel;
	public bool IsTutorialLevel
	{
		get{ return _isTutorialLevel;}
		set{ _isTutorialLevel = value;}
	}
	
	private bool _isLockedInput;
	public bool IsLockedInput
	{
		get{ return _isLockedInput;}
		set{ _isLockedInput = value;}
	}
	
	/// <summary>
	/// Objects held inactive until ActivateObjectNow runs.
	/// </summary>
	protected List<GameObject> _objectsToActivate = new List<GameObject> ();
	protected bool _isActivated;

	// Virtual functions.

    protected virtual void Update()
    {
        if (GameFlowManager.IsPaused())
            return;

        _gameChrono.Update(Time.deltaTime);
    }
    /// <summary>
    /// The quality singleton is created as soon as a game manager wakes, so its quality level is
    /// set before gameplay.
    /// </summary>
    protected override void Awake()
    {
        base.Awake();
        QualityManager.Instantiate();
    }
    /// <summary>
    /// Reset used when restarting without reloading; unlike Reload it also allows one new scare
    /// card for the run.
    /// </summary>
    protected virtual void Reinit(bool isRestart)
    {
        IsGameEnd = false;
        IsMinigameSuccess = false;
        _canSpawnScareCard = true;
    }

    protected virtual void Reload()
    {
        IsGameEnd = false;
        IsMinigameSuccess = false;
    }

	/// <summary>
	/// Logs a restart, then calls Reload when mustReload is true and Reinit(true) otherwise;
	/// subclasses override those two to reset their own state.
	/// </summary>
	public virtual void RestartLevel(bool mustReload = false)
    {
        AnalyticsEvent.SendGameAction(GameManager.GetMinigameName(GameManager.CurrentMinigame), "game_start", "restart", string.Empty, SelectedDifficulty);

        if (mustReload)
        {
            Reload();
        }
        else
        {
            Reinit(true);
        }
    }

    /// <summary>
    /// Guard and pending target for StartGame's two-step load. The scene and loading-screen names
    /// wait here until the background bundle callback uses them.
    /// </summary>
    static private bool _isAlreadyLoading = false;
    static private string _loadSceneName = string.Empty;
    static private string _loadPrefabName = string.Empty;
    /// <summary>
    /// Audio is stopped and the run's won card cleared even when a load is already pending; the
    /// guard skips only the rest. ChaseBelnono and ToxicityChallenge first load the
    /// loading-background bundle and load their scene from its callback. AvoidTheParent loads its
    /// scene at once, and other minigames load nothing here. The guard is cleared immediately or in
    /// the callback.
    /// </summary>
    static public void StartGame()
    {
        // Stop previous music and sounds
        ManagerSingleton<AudioManager>.Instance.StopAllMusic();
        ManagerSingleton<AudioManager>.Instance.StopAllSounds();     
        GameData.Instance.CurrentRunData.ScareCardWon = ScareCard.NONE;
	
        if (_isAlreadyLoading == true)
        {
            return;
        }
        _isAlreadyLoading = true;

        ManagerSingletonPlugins<SellariaIADManager>.Instance.DestroyBanner();

        AnalyticsEvent.SendGameAction(GetMinigameName(CurrentMinigame), "game_start", "NULL", string.Empty, SelectedDifficulty);
        _gameChrono.Reset();
        _gameChrono.Start();        
        IsMinigameSuccess = false;
        
        switch(CurrentMinigame)
        {
            case Minigame.ChaseBelnono:
                _loadSceneName = "ChaseBelnono_GameplaySetup";
                _loadPrefabName = "LoadingScreen_ChaseBelnono";
                UnityService<BundleDownloadManager>.Instance.LoadBundle("Image_Background_Loading", false,
                new BundleInfo.OnBundleLoadSucceededDelegate(OnLoadingBackgroundLoaded),
                new BundleInfo.OnBundleLoadFailedDelegate(OnLoadingBackgroundLoadFailed),
                null);
                break;
            case Minigame.ToxicityChallenge:
                _loadSceneName = "ToxicityChallenge_GameplaySetup";
                _loadPrefabName = "LoadingScreen_ToxicityChallenge";
                UnityService<BundleDownloadManager>.Instance.LoadBundle("Image_Background_Loading", false,
               new BundleInfo.OnBundleLoadSucceededDelegate(OnLoadingBackgroundLoaded),
               new BundleInfo.OnBundleLoadFailedDelegate(OnLoadingBackgroundLoadFailed),
               null);
                break;
			case Minigame.AvoidTheParent:
                _isAlreadyLoading = false;
                GameFlowManager.LoadScene("AvoidTheParent", "LoadingScreen_AvoidTheParent");
                break;
            default:
                _isAlreadyLoading = false;
                break;
			
		}        
    }

    /// <summary>
    /// Runs on both success and failure (through OnLoadingBackgroundLoadFailed), so the scene load
    /// goes ahead even without the background. bundleInfo may be null, hence the check. The guard
    /// is cleared first so a later StartGame can proceed.
    /// </summary>
    static void OnLoadingBackgroundLoaded(BundleInfo bundleInfo, object customData)
    {
        _isAlreadyLoading = false;
        GameFlowManager.LoadScene(_loadSceneName, _loadPrefabName);
        if (bundleInfo != null)
            bundleInfo.UnloadBundle(false);
    }

    public static void OnLoadingBackgroundLoadFailed(BundleInfo bundleInfo, BundleInfo.ErrorCode errorCode, string error, object customData)
    {
        OnLoadingBackgroundLoaded(bundleInfo, customData);
    }


    /// <summary>
    /// Shared exit path for the Return* methods. It clears the tutorial-from-menu flag, stops the
    /// stopwatch and all audio, optionally restores the pause volume later, and sends the session
    /// time to analytics.
    /// </summary>
    private void QuitGame(bool unmuteSounds = false)
    {
        sIsTutorialFromMenu = false;

        _gameChrono.Stop();
        // Stop music and sounds
        ManagerSingleton<AudioManager>.Instance.StopAllMusic();
        ManagerSingleton<AudioManager>.Instance.StopAllSounds();
		
		if(unmuteSounds)
		{
			StartCoroutine(UnmuteSoundsAfterStop());
		}

        AnalyticsEvent.SendTimingAction(GameManager.GetMinigameName(CurrentMinigame), _gameChrono.GetTime());
    }
	
	/// <summary>
	/// Yields one frame at a time while any sound is still playing, then sets VolumeFactorForPause
	/// back to 1.
	/// </summary>
	private IEnumerator UnmuteSoundsAfterStop()
	{
		while(ManagerSingleton<AudioManager>.Instance.IsSoundPlaying())
		{
			yield return false;	
		}
		
		ManagerSingleton<AudioManager>.Instance.VolumeFactorForPause = 1;
	}
	
	/// <summary>
	/// Each Return* method calls QuitGame first, then loads its target scene behind the black
	/// loading screen.
	/// </summary>
	public void ReturnToMenu(bool unmuteSounds = false)
    {
        QuitGame(unmuteSounds);
        GameFlowManager.LoadScene("MainMenu", "LoadingScreen_Black"); 
    }

    public void ReturnToGameSelection(bool unmuteSounds = false)
    {
        QuitGame(unmuteSounds);			
        GameFlowManager.LoadScene("GameSelection", "LoadingScreen_Black");
    }

    public void ReturnToStore(bool unmuteSounds = false)
    {
        QuitGame(unmuteSounds);			
        GameFlowManager.LoadScene("Store", "LoadingScreen_Black");

    }

    public void ReturnToLevelSelection(bool unmuteSounds = false)
    {
        QuitGame(unmuteSounds);			
        GameFlowManager.LoadScene("LevelSelection", "LoadingScreen_Black");

    }
	
	/// <summary>
	/// Every finished game counts toward the scare-card spacing checked in
	/// RequestMultiCollectableSpawnerSpawn; a win also logs the star count. On a level-up, if the
	/// new level unlocks no power-up, the player gets one second chance instead.
	/// </summary>
	public virtual void EndGame(bool win)
	{
        GameData.Instance.CurrentPlayerData.NumberOfGamesSinceLastCard++;
		IsGameEnd  = true;	
		IsMinigameSuccess = win;
        if (win == true)
        {
            AnalyticsEvent.SendGameAction(GameManager.GetMinigameName(CurrentMinigame), "success", "stars", GameData.Instance.CurrentRunData.StarCount.ToString(), SelectedDifficulty);
        }
        if (GameData.Instance.CurrentRunData.HasLevelledUp)
        {
            PowerupType powerupType    = PowerupType.None;
            int powerupCollectibleLevel = -1;
            ManagerSingleton<GameManager>.Instance.GetUnlockedPowerUpAtLevel(GameData.Instance.GetCurrentCharacterLevelProgression().Level, out powerupType, out powerupCollectibleLevel);
            if (powerupType == PowerupType.None)
            {
                GameData.Instance.CurrentPlayerData.SecondChanceCount++;
            }
        }
	}	
	
	#region Activation system
	/// <summary>
	/// Turns on every registered object and marks the manager activated; objects registered later
	/// stay inactive until this runs again.
	/// </summary>
	protected void ActivateObjectNow()
	{
        foreach (GameObject obj in _objectsToActivate)
        {
            obj.SetActive(true);
        }
		
		_isActivated = true;
	}

	/// <summary>
	/// Registration hides the object at once, so it stays hidden until ActivateObjectNow.
	/// </summary>
	protected void RegisterGameObject(GameObject obj)
	{
        _objectsToActivate.Add(obj);
        obj.SetActive(false);
	}
	#endregion

    #region PowerSlots
    
    /// <summary>
    /// Items are indexed by the PowerupType's integer value, so the store data order must match the
    /// enum; powerupLevel then indexes that item's Levels.
    /// </summary>
    public int GetPowerupUnlockLevel(PowerupType type, int powerupLevel)
    {
        return AssetBundleJSONDataLoader<Store_Data>.Instance.TabBoosts.Items[(int)type].Levels[powerupLevel].UnlockLevel;
    }

    /// <summary>
    /// Highest upgrade index whose unlock level the player has reached, assuming unlock levels rise
    /// with the index. With unlock levels 1, 5 and 10, player level 7 returns 1 and level 12
    /// returns 2. Level 0 returns -1, since even the first upgrade is out of reach.
    /// </summary>
    public int GetPowerupLevelForPlayerLevel(PowerupType type, int playerLevel)
    {   
        int powerupUpgradeLength =  AssetBundleJSONDataLoader<Store_Data>.Instance.TabBoosts.Items[(int)type].Levels.Count;
        for (int i = 0; i < powerupUpgradeLength; i++)
        {
            if (playerLevel < GetPowerupUnlockLevel(type, i))
            {
                return i - 1;
            }
        }

        return powerupUpgradeLength - 1;
    }

    public int GetMaxPowerupLevel(PowerupType type)
    {
        return AssetBundleJSONDataLoader<Store_Data>.Instance.TabBoosts.Items[(int)type].Levels.Count - 1;
    }
    
    /// <summary>
    /// Scans items, then each item's levels, for the first upgrade whose unlock level equals level
    /// exactly. It returns true with that type and upgrade index, or false with None and -1.
    /// </summary>
    public bool GetUnlockedPowerUpAtLevel(int level, out PowerupType powerupType, out int collectableLevel)
    {
        for (int i = 0; i < AssetBundleJSONDataLoader<Store_Data>.Instance.TabBoosts.Items.Count; ++i)
        {
            for (int j = 0; j < AssetBundleJSONDataLoader<Store_Data>.Instance.TabBoosts.Items[i].Levels.Count; ++j)
            {
                int unlockLevel = AssetBundleJSONDataLoader<Store_Data>.Instance.TabBoosts.Items[i].Levels[j].UnlockLevel;
                if (unlockLevel == level)
                {
                    powerupType = (PowerupType)i;
                    collectableLevel = j;

                    return true;
                }
            }
        }

        powerupType = PowerupType.None;
        collectableLevel = -1;
        return false;
    }

    /// <summary>
    /// Unlike the index-based lookups above, this matches the item by TypeName against the enum's
    /// name; it returns -1 when no item matches.
    /// </summary>
    public float GetPowerUpPrice(PowerupType powerupType, int collectableLevel)
    {
        for (int i = 0; i < AssetBundleJSONDataLoader<Store_Data>.Instance.TabBoosts.Items.Count; ++i)
        {
            if (AssetBundleJSONDataLoader<Store_Data>.Instance.TabBoosts.Items[i].TypeName == powerupType.ToString())
            {
                return AssetBundleJSONDataLoader<Store_Data>.Instance.TabBoosts.Items[i].Levels[collectableLevel].Price;
            }
        }

        return -1.0f;
    }

   /// <summary>
   /// Checks each player level from level up to kMaxPlayerLevel - 1 and returns the first unlock
   /// found; at level 34 or more the loop never runs. With no match collectableLevel is 0, not the
   /// -1 that GetUnlockedPowerUpAtLevel uses.
   /// </summary>
   public bool GetNextUnlockablePowerUpAtLevel(int level, out PowerupType powerupType, out int collectableLevel)
    {
        for (int i = level; i < kMaxPlayerLevel; i++)
        {
            if (GetUnlockedPowerUpAtLevel(i, out powerupType, out collectableLevel))
            {
                return true;
            }
        }

        powerupType = PowerupType.None;
        collectableLevel = 0;
        return false;
    }
#endregion

    /// <summary>
    /// The localized template under "SocialMessage" plus the minigame name receives the score as
    /// {0} and the stage as {1}; a non-empty link is appended after a space.
    /// </summary>
    public static string GetHighScoreMessage(GameManager.Minigame minigame, int score, int stage, string link)
    {
        string result = SellariaLocalization.Instance.GetValue("SocialMessage" + minigame.ToString());
        
        result = String.Format(result, score, stage);

        if (String.IsNullOrEmpty(link) == false)
        {
            result = result + " " + link;
        }

        return result;
    }

    public static string GetHighScoreMessageTitle(GameManager.Minigame minigame, int score) 
    {
        return SellariaLocalization.Instance.GetValue("SocialTitle" + minigame.ToString());
    }

    /// <summary>
    /// A tutorial opened from the menu just returns to level selection. Otherwise this records
    /// difficulty 1 as unlocked for the minigame, saves, raises the selected difficulty by one and
    /// restarts with a reload.
    /// </summary>
    public virtual void ConfirmEndTutorial()
    {
        if (GameManager.sIsTutorialFromMenu)
        {
            ManagerSingleton<GameManager>.Instance.ReturnToLevelSelection();
        }
        else
        {
            GameData.Instance.CurrentPlayerData.MiniGamesUnlockDifficultyLevel[(int)GameManager.CurrentMinigame] = 1;
            GameData.Save();
            SelectedDifficulty++;
            RestartLevel(true);
        }
    }

    #region ScareCard

    /// <summary>
    /// Allows at most one scare card per run: cleared on a spawn and set again only by Reinit.
    /// </summary>
    protected bool _canSpawnScareCard = true;

    /// <summary>
    /// Decides whether a spawner produces a scare card and writes the type into itemSubType only on
    /// success. A player with no cards always gets one, because a chance of 101 beats any roll from
    /// 0 to 100. Otherwise no card is given when every card is owned, or when no build override is
    /// set and too few games have passed since the last card. An override also replaces the chance:
    /// a chance of 20 spawns on a roll of 13.5 but not on 20.
    /// </summary>
    public bool RequestMultiCollectableSpawnerSpawn(ref CollectableType itemSubType)
    {
        float AppearingChance = AssetBundleJSONDataLoader<GameSettings_Data>.Instance.ScareCardAppearingChance;

        if (GameData.Instance.CurrentPlayerData.UnlockedScareCards.Count == 0)
        {
            AppearingChance = 101;   // Appearing 100%
        }
        else
        {
            if (BuildConfig_Data.Instance.OverrideScareCardAppearingChance == 0.0f)
            {
                if (GameData.Instance.CurrentPlayerData.NumberOfGamesSinceLastCard < AssetBundleJSONDataLoader<GameSettings_Data>.Instance.NumberOfGamesMinimumBetweenScareCards)
                {
                    return false;
                }
            }

            if (GameData.Instance.CurrentPlayerData.UnlockedScareCards.Count == (int)ScareCard.COUNT)
            {
                return false;
            }

            if (BuildConfig_Data.Instance.OverrideScareCardAppearingChance != 0.0f)
            {
                AppearingChance = BuildConfig_Data.Instance.OverrideScareCardAppearingChance;
            }
        }

        // A spawn also resets the games-since-last-card counter that EndGame increments.
        if (_canSpawnScareCard && (UnityEngine.Random.Range(0.0f, 100f) < AppearingChance))
        {
            _canSpawnScareCard = false;
            itemSubType = CollectableType.ScareCard;
            GameData.Instance.CurrentPlayerData.NumberOfGamesSinceLastCard = 0;
            return true;
        }

        return false;
    }

    

   #endregion
    /// <summary>
    /// Empty save-me hooks for subclasses to override.
    /// </summary>
    protected virtual void DeclineSaveMeOrTimeOut()
    {       
    }

    protected virtual void AcceptSaveMe()
    {
        
    }

    public virtual void StartSaveMe()
    {
    }

    /// <summary>
    /// An open popup is hidden while paused and shown again on resume; a closed one is left alone.
    /// </summary>
    public virtual void OnGamePause(bool pause)
    {
        if (!MessagePopup.Instance.IsClosed)
            MessagePopup.Instance.gameObject.SetActive(!pause);
    }
}
