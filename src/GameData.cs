/*
 * Holds the player's lasting progress and the current run's tallies in one lazily created
 * singleton, which is read from and written to an XML file in Unity's persistent data folder. The
 * first access to Instance loads the file, falls back to a fresh object if needed, then runs Init.
 * Init fills missing lists to the sizes the game enums require and counts a launch. Gameplay code
 * adds coins, money, scores and counters through the instance methods, which update local totals
 * and report the new values to the Game Center service. The handlers for that service's loaded
 * achievements and scores only raise local totals to match the remote ones. Changes reach disk
 * only through Save.
 */
using UnityEngine;
using System.Xml.Serialization;
using System.Collections.Generic;
using System.IO;
using System;

[Serializable]
public class GameData
{
	private const string kSaveName = "savegamedata.xml";
	
    /// <summary>
    /// XmlSerializer calls this parameterless constructor too, so a deserialized instance
    /// subscribes to both Game Center events just as a new one does; ResetSave unsubscribes the old
    /// instance before replacing it.
    /// </summary>
    public GameData()
    {
		UnityService<GameCenterService>.Instance.OnAchievementsLoaded += OnAchievementsLoaded;
		UnityService<GameCenterService>.Instance.OnScoresLoaded += OnScoresLoaded;
    }
	
	private static GameData _sInstance = null;
	public static GameData Instance
	{
        get
        {
			// _sInstance is assigned before Init runs because Init may call Save, which writes
			// only the static instance and returns without doing anything when it is null.
			if (_sInstance == null)
			{
				Load();
				// Load leaves _sInstance null when the file is missing or fails to deserialize;
				// the failure is only logged, and play continues on fresh data.
				if (_sInstance == null)
				{
					_sInstance = new GameData();
				}
				// Init runs for a loaded instance as well as a new one, so every first access in a
				// process counts one launch.
				_sInstance.Init();
			}
			
			return _sInstance;
        }
    }
	
    /// <summary>
    /// Reads the stored Level, which RefreshLevel and AddScore keep in step with the cumulative
    /// score.
    /// </summary>
    public int PlayerLevel { get { return GetCurrentCharacterLevelProgression().Level; } }

    #region Data
    [Serializable]
	public class RunData
    {
        public RunData() { }
        public bool Played;
        public bool Win;
        public int Coins;
        public int TotalScore;
        public int CoinScore;
        public float DistanceScore;
        public int DifficultyBonus;
        public int TimeBonus;
        public int Money;
        public bool HasLevelledUp;
        public int StarCount;
        public ScareCard ScareCardWon = ScareCard.NONE;

        /// <summary>
        /// Keeps the best value per numeric field: stored Coins 10 merged with a run of 7 stays 10,
        /// while a run of 12 raises it to 12. ScareCardWon is not merged.
        /// </summary>
        public void MergeBestData(RunData currentRunData)
        {
            Coins = Mathf.Max(Coins, currentRunData.Coins);
            CoinScore = Mathf.Max(CoinScore, currentRunData.CoinScore);
            DistanceScore = Mathf.Max(DistanceScore, currentRunData.DistanceScore);
            DifficultyBonus = Mathf.Max(DifficultyBonus, currentRunData.DifficultyBonus);
            TimeBonus = Mathf.Max(TimeBonus, currentRunData.TimeBonus);
            Money = Mathf.Max(Money, currentRunData.Money);
            StarCount = Mathf.Max(StarCount, currentRunData.StarCount);
            TotalScore = Mathf.Max(TotalScore, currentRunData.TotalScore);

            // Played and HasLevelledUp are copied from the newer run, while Win stays true once
            // any merged run has won.
            Played = currentRunData.Played;
            Win |= currentRunData.Win;
            HasLevelledUp = currentRunData.HasLevelledUp;
        }
    }

    [Serializable]
	public class PlayerData
    {
        public PlayerData() { }
        public int TotalCoins;
        public int Coins;
        public int TotalMoney;
        public int Money;
        public int SecondChanceCount;
        public int LaunchCount;
        public int CurrentMovie;
        public GameManager.Characters CurrentCharacter;
        public List<int> MiniGamesUnlockDifficultyLevel;
        public List<MiniGameBestData> RunsBestData; // per mini game
        public List<bool> CharacterLockStatus;
        public List<ScareCard> UnlockedScareCards;
        public List<ScareCard> NewUnlockedScareCards;
        public List<int> NewUnlockedCharacters;
        public List<string> NewUnlockedBoostLevel;
        public int NumberOfGamesSinceLastCard;
        /// <summary>
        /// Indexed by PowerupType; Init pads new entries with -1, and IncreaseBoostItemLevel only
        /// ever raises an entry.
        /// </summary>
        public List<int> BoostUnlockLevel;
        public bool HasNewCharacterUnlocked;
        public bool HasNewPowerUpUnlocked;
        public bool HasNewScareCardUnlocked;

        // Catch Belnono minigame
        public float TotalCatchBelnonoScore;
        public float HighestCatchBelnonoScore;
        public int TotalFallOffOfBelnono;
        public int TotalCatchBelnonoObstacleDodged;

        // Toxicity minigame
        public float TotalToxicityScore;
        public float HighestToxicityScore;
        public int TotalToxicityLaneChanges;
        public int TotalToxicityUrchins;

        /// <summary>
        /// Creates any list left null, whether by a new object or by a save lacking that element,
        /// then pads lists to the current enum counts. Existing entries are kept and longer lists
        /// are not trimmed, so older saves gain defaults for newly added items.
        /// </summary>
        public void Init()
        {
            if (MiniGamesUnlockDifficultyLevel == null)
            {
                MiniGamesUnlockDifficultyLevel = new List<int>();
            }

			if (RunsBestData == null)
            {
				RunsBestData = new List<GameData.PlayerData.MiniGameBestData>();
            }

			if (CharacterLockStatus == null)
			{
				CharacterLockStatus = new List<bool>();
			}

			if (UnlockedScareCards == null)
			{
				UnlockedScareCards = new List<ScareCard>();
			}

			if (NewUnlockedScareCards == null)
			{
				NewUnlockedScareCards = new List<ScareCard>();
			}

			if (NewUnlockedBoostLevel == null)
			{
				NewUnlockedBoostLevel = new List<string>();
			}

			if (NewUnlockedCharacters == null)
			{
				NewUnlockedCharacters = new List<int>();
			}
			
			if (BoostUnlockLevel == null)
			{
				BoostUnlockLevel = new List<int>();
			}

            for(int i = 0; i < (int)GameManager.Minigame.Count; i++)
            {
                if (MiniGamesUnlockDifficultyLevel.Count <= i)
                {
                    MiniGamesUnlockDifficultyLevel.Add(0);
                }

                if (RunsBestData.Count <= i)
                {
                    MiniGameBestData miniGameBestData = new MiniGameBestData();
                    // Only the first two minigames start unlocked when padded in; entries read
                    // from a save keep their own flag.
                    miniGameBestData.IsUnlocked = (i <= 1);
                    RunsBestData.Add(miniGameBestData);
                }

                // Init runs on every entry, including those read from a save, so each gets its
                // full set of difficulty entries.
                RunsBestData[i].Init();
            }

            for (int i = 0; i < (int)GameManager.Characters.Count; i++)
            {
                if (CharacterLockStatus.Count <= i)
                {
					// Only character 0 starts unlocked.
					CharacterLockStatus.Add(i == 0);
                }
            }

			for (int i = 0; i < (int)PowerupType.Count; i++)
			{
				if (BoostUnlockLevel.Count <= i)
				{
					BoostUnlockLevel.Add(-1);
				}
			}
        }

        [Serializable]
        public class MiniGameBestData
        {
            public List<GameData.RunData> LevelData;
            public bool IsUnlocked;

            public MiniGameBestData() { }

            /// <summary>
            /// Pads LevelData to kNumDifficulty empty RunData entries, leaving saved entries as
            /// they are.
            /// </summary>
            public void Init()
            {
                if (LevelData == null)
                {
                    LevelData = new List<RunData>();
                }

                for (int i = 0; i < GameManager.kNumDifficulty; i++)
                {
                    if (LevelData.Count <= i)
                    {
                        LevelData.Add(new RunData());
                    }
                }
            }

            public int GetTotalHighScore()
            {
                int totalHighScore = 0;

                // Sums from index 1, leaving entry 0 out of the total, as GetTotalStarCount and
                // GetMaximumStarCount also do.
                for(int i = 1; i < LevelData.Count; i++)
                {
                    totalHighScore += LevelData[i].TotalScore;
                }

                return totalHighScore;
            }

			public int GetTotalStarCount()
			{
				int totalStarCount = 0;

				for(int i = 1; i < LevelData.Count; i++)
				{
					totalStarCount += LevelData[i].StarCount;
				}

				return totalStarCount;
			}

			public int GetMaximumStarCount()
			{
				// Three stars for each entry after the first: with four LevelData entries the
				// maximum is 9.
				return (LevelData.Count - 1) * 3;
			}
        }
    }
	
	[Serializable]
	public class CharacterLevelProgression
	{
		public CharacterLevelProgression() {}
		public int Level;
		public long CumulativeScore;
	}
	
	[Serializable]
	public class PlayerPreferences
	{
		public PlayerPreferences() { }
		public bool RateMeAlreadyShowed;
		public bool PushNotificationPromptAlreadyShown;
		public bool ArePushNotificationsEnabled;
	}

    public GameData.RunData CurrentRunData;
    public GameData.PlayerData CurrentPlayerData;
	public GameData.CharacterLevelProgression CurrentCharacterLevelProgression;
	public GameData.PlayerPreferences Preferences;
    #endregion
	
	/// <summary>
	/// Fills in any part left null, whether by a new object or by a save that lacked it, before
	/// counting the launch.
	/// </summary>
	public void Init()
	{
		CurrentPlayerData = CurrentPlayerData ?? new PlayerData();
		CurrentPlayerData.Init();

		CurrentRunData = CurrentRunData ?? new RunData();
		Preferences = Preferences ?? new PlayerPreferences();

		if (CurrentCharacterLevelProgression == null) { CurrentCharacterLevelProgression = new CharacterLevelProgression(); }

		// The incremented count reaches disk only through a later Save, except on the first
		// launch, when the file is written at once.
		CurrentPlayerData.LaunchCount++;
		if (CurrentPlayerData.LaunchCount == 1)
		{
			Save();
		}
	}

    /// <summary>
    /// Does not delete the file: the new instance's Init counts launch 1 and so calls Save, which
    /// overwrites the old save with fresh data.
    /// </summary>
    public static void ResetSave()
    {
        if (_sInstance != null)
        {
            UnityService<GameCenterService>.Instance.OnAchievementsLoaded -= _sInstance.OnAchievementsLoaded;
            UnityService<GameCenterService>.Instance.OnScoresLoaded -= _sInstance.OnScoresLoaded;
        }
        _sInstance = new GameData();
        _sInstance.Init();
    }
	
	public static void Save()
	{
		// With no instance, nothing is written.
		if (_sInstance == null) { return; }
		
		string path = Application.persistentDataPath + "/" + kSaveName;
		try
		{
			XmlSerializer serializer = new XmlSerializer(typeof(GameData));
			// The save is written beside the old file, which is replaced only once the new one is
			// whole, so a failed write leaves the old save on disk.
			using (FileStream stream = new FileStream(path + ".tmp", FileMode.Create))
			{
				serializer.Serialize(stream, _sInstance);
			}
			if (File.Exists(path))
			{
				File.Delete(path);
			}
			File.Move(path + ".tmp", path);
		}
		catch (Exception e)
		{
			// Failures are logged and swallowed, so callers get no signal that the save was not
			// written.
			Debug.LogException(e);
		}
	}
	
	/// <summary>
	/// Replaces _sInstance only when the file exists and deserializes. The loaded object is not
	/// initialized here, so callers must run Init afterwards, as Instance does.
	/// </summary>
	public static void Load()
	{
		string path = Application.persistentDataPath + "/" + kSaveName;
		try
		{
			if (File.Exists(path))
			{
				XmlSerializer serializer = new XmlSerializer(typeof(GameData));
				using (FileStream stream = new FileStream(path, FileMode.Open))
				{
					_sInstance = serializer.Deserialize(stream) as GameData;
				}
			}
		}
		catch (Exception e)
		{
			Debug.LogException(e);
		}
	}

    #region PlayerData
	
	/// <summary>
	/// Converts each achievement's percentComplete, which runs from 0 to 100, into a step count and
	/// raises the matching local counter to it, never lowering it; identifiers the service cannot
	/// describe are skipped.
	/// </summary>
	public void OnAchievementsLoaded(List<GameCenterAchievement> achievements)
	{
		foreach(GameCenterAchievement achievement in achievements)
		{
			GameCenterData.AchievementType achievementType;
			int numberOfSteps;
			if (UnityService<GameCenterService>.Instance.GetAchievementInfo(achievement.identifier, out achievementType, out numberOfSteps))
			{
				// get progress
				float percentComplete = achievement.percentComplete / 100f;
				// For example, 37.5 percent of an 8-step achievement gives 0.375 * 8 = 3 steps.
				int progressValue = Mathf.RoundToInt(percentComplete * numberOfSteps);
				
				switch(achievementType)
				{
				case GameCenterData.AchievementType.Bazillionnaire:
					if (CurrentPlayerData.TotalCoins < progressValue)
					{
						CurrentPlayerData.TotalCoins = progressValue;
					}
					break;
				case GameCenterData.AchievementType.HesABiter:
					// Catch Belnono Achievements
					if (CurrentPlayerData.TotalFallOffOfBelnono < progressValue)
					{
						CurrentPlayerData.TotalFallOffOfBelnono = progressValue;
					}
					break;
				case GameCenterData.AchievementType.Quadzilla:
					// Catch Belnono Achievements
					if (CurrentPlayerData.TotalCatchBelnonoObstacleDodged < progressValue)
					{
						CurrentPlayerData.TotalCatchBelnonoObstacleDodged = progressValue;
					}
					break;
				case GameCenterData.AchievementType.TunnelTrundler:
					// Toxicity Challenge Achievements
					if (CurrentPlayerData.TotalToxicityLaneChanges < progressValue)
					{
						CurrentPlayerData.TotalToxicityLaneChanges = progressValue;
					}
                    break;
                default:
                    break;
				}
			}
		}
	}
	
	/// <summary>
	/// Raises local totals to the leaderboard values the service holds; a remote value at or below
	/// the local one leaves it unchanged.
	/// </summary>
	public void OnScoresLoaded()
	{
		foreach(GameCenterScore score in UnityService<GameCenterService>.Instance.Scores)
		{
			GameCenterData.LeaderboardType leaderboardType;
			if (UnityService<GameCenterService>.Instance.GetLeaderboardInfo(score.category, out leaderboardType))
			{
				// score.value is cast to int before comparing, including for the float score
				// totals.
				int scoreValue = (int)score.value;
				switch(leaderboardType)
				{
				case GameCenterData.LeaderboardType.OverallCoinsEarned:
					if (CurrentPlayerData.TotalCoins < scoreValue)
					{
						CurrentPlayerData.TotalCoins = scoreValue;
					}
					break;

				// Catch Belnono Leaderboards
				case GameCenterData.LeaderboardType.CatchBelnonoScore:
					if (CurrentPlayerData.TotalCatchBelnonoScore < scoreValue)
					{
						CurrentPlayerData.TotalCatchBelnonoScore = scoreValue;
					}
					break;
				case GameCenterData.LeaderboardType.HighestCatchBelnonoStageScore:
					if (CurrentPlayerData.HighestCatchBelnonoScore < scoreValue)
					{
						CurrentPlayerData.HighestCatchBelnonoScore = scoreValue;
					}
					break;

				// Toxicity Challenge Leaderboards
				case GameCenterData.LeaderboardType.HighestToxicityChallengeStageScore:
					if (CurrentPlayerData.HighestToxicityScore < scoreValue)
					{
						CurrentPlayerData.HighestToxicityScore = scoreValue;
					}
					break;
				case GameCenterData.LeaderboardType.ToxicityChallengeScore:
					if (CurrentPlayerData.TotalToxicityScore < scoreValue)
					{
						CurrentPlayerData.TotalToxicityScore = scoreValue;
					}
                    break;
                default:
                    break;
				}
			}
		}
	}
	
	/// <summary>
	/// A fresh RunData also resets ScareCardWon to NONE, so AddRandomScareCard can pick again.
	/// </summary>
	public void ResetMinigameData()
	{
		CurrentRunData = new RunData();
	}

    public void AddDistanceScore(float distanceScore)
    {
        CurrentRunData.DistanceScore += distanceScore;
    }

    /// <summary>
    /// Coins is the spendable balance and TotalCoins the lifetime count tracked by the three coin
    /// achievements and the OverallCoinsEarned leaderboard; passing false leaves the run's coin
    /// tally unchanged.
    /// </summary>
    public void AddCoins(int coins, bool addToRunData = true)
    {
		if (addToRunData)
		{
			CurrentRunData.Coins += coins;
		}
        CurrentPlayerData.Coins += coins;
        CurrentPlayerData.TotalCoins += coins;

        UnityService<GameCenterService>.Instance.ReportAchievementCounter(GameCenterData.AchievementType.BigBucks, CurrentPlayerData.TotalCoins);
        UnityService<GameCenterService>.Instance.ReportAchievementCounter(GameCenterData.AchievementType.Zillionnaire, CurrentPlayerData.TotalCoins);
        UnityService<GameCenterService>.Instance.ReportAchievementCounter(GameCenterData.AchievementType.Bazillionnaire, CurrentPlayerData.TotalCoins);
		
        UnityService<GameCenterService>.Instance.ReportScore(GameCenterData.LeaderboardType.OverallCoinsEarned, CurrentPlayerData.TotalCoins);
    }

    /// <summary>
    /// Clamps rather than rejects: with 5 coins, spending 8 leaves 0, so callers must check the
    /// balance themselves.
    /// </summary>
    public void SpendCoins(int coins)
    {
        CurrentPlayerData.Coins -= coins;
        CurrentPlayerData.Coins = Mathf.Max(CurrentPlayerData.Coins, 0);
    }

    public void AddRandomScareCard()
    {
        // Runs only while ScareCardWon is at or above ScareCard.NONE, the value a fresh RunData
        // starts with.
        if (CurrentRunData.ScareCardWon >= ScareCard.NONE)
        {
            // Random.Range with int bounds excludes the upper bound, so the card is one of 0 to
            // COUNT - 1. A duplicate is still stored as this run's card but adds nothing to the
            // collection.
            CurrentRunData.ScareCardWon = (ScareCard)UnityEngine.Random.Range(0, (int)ScareCard.COUNT);
            if (CurrentPlayerData.UnlockedScareCards.Contains(CurrentRunData.ScareCardWon) == false)
            {
                CurrentPlayerData.UnlockedScareCards.Add(CurrentRunData.ScareCardWon);
                // The collection stays sorted by enum value, and the new card is also added to
                // NewUnlockedScareCards.
                CurrentPlayerData.UnlockedScareCards.Sort();
                GameData.Instance.CurrentPlayerData.HasNewScareCardUnlocked = true;
                CurrentPlayerData.NewUnlockedScareCards.Add(CurrentRunData.ScareCardWon);
            }

            // Both achievements get the collection size, reported even when the card was a
            // duplicate.
            UnityService<GameCenterService>.Instance.ReportAchievementCounter(GameCenterData.AchievementType.ScareCollector, CurrentPlayerData.UnlockedScareCards.Count);
            UnityService<GameCenterService>.Instance.ReportAchievementCounter(GameCenterData.AchievementType.TechniqueIsFlawess, CurrentPlayerData.UnlockedScareCards.Count);
        }
    }

    /// <summary>
    /// Same split as AddCoins between the run tally, the balance and the lifetime total, but with
    /// no Game Center reporting.
    /// </summary>
    public void AddMoney(int money)
    {
        CurrentRunData.Money += money;
        CurrentPlayerData.Money += money;
        CurrentPlayerData.TotalMoney += money;
    }

    public void AddSecondChances(int secondChances)
    {
        CurrentPlayerData.SecondChanceCount += secondChances;
    }

    /// <summary>
    /// The total adds up every score for the leaderboard, while the highest field holds the best
    /// single score; both are truncated to long for reporting.
    /// </summary>
    public void AddScoreToCatchBelnono(float score)
    {
        CurrentPlayerData.TotalCatchBelnonoScore += score;
        UnityService<GameCenterService>.Instance.ReportScore(GameCenterData.LeaderboardType.CatchBelnonoScore, (long)CurrentPlayerData.TotalCatchBelnonoScore);

        if (score > CurrentPlayerData.HighestCatchBelnonoScore)
        {
            CurrentPlayerData.HighestCatchBelnonoScore = score;
            UnityService<GameCenterService>.Instance.ReportScore(GameCenterData.LeaderboardType.HighestCatchBelnonoStageScore, (long)score);
        }
    }

    public void AddScoreToToxicity(float score)
    {
        CurrentPlayerData.TotalToxicityScore += score;
        UnityService<GameCenterService>.Instance.ReportScore(GameCenterData.LeaderboardType.ToxicityChallengeScore, (long)CurrentPlayerData.TotalToxicityScore);

        if (score > CurrentPlayerData.HighestToxicityScore)
        {
            CurrentPlayerData.HighestToxicityScore = score;
            UnityService<GameCenterService>.Instance.ReportScore(GameCenterData.LeaderboardType.HighestToxicityChallengeStageScore, (long)score);
        }
    }

    public void AddScore(long score)
    {
        // The old level is computed from the score before it is added and capped as RefreshLevel
        // caps it, so a level-up triggers the reports below exactly once.
        int oldLevel = Mathf.Min(GameManager.kMaxPlayerLevel, GameManager.GetLevelByCumulativeScore(GetCurrentCharacterLevelProgression().CumulativeScore));
        GetCurrentCharacterLevelProgression().CumulativeScore += score;
        // RefreshLevel stores the capped level, so newLevel differs from oldLevel only when the
        // added score crosses a level threshold below the cap.
        RefreshLevel();
        int newLevel = GetCurrentCharacterLevelProgression().Level;

        if (newLevel != oldLevel)
        {
            CurrentRunData.HasLevelledUp = true;

            // The four level achievements are given newLevel + 1.
            UnityService<GameCenterService>.Instance.ReportAchievementCounter(GameCenterData.AchievementType.Scare101, newLevel + 1);
            UnityService<GameCenterService>.Instance.ReportAchievementCounter(GameCenterData.AchievementType.Scare110, newLevel + 1);
            UnityService<GameCenterService>.Instance.ReportAchievementCounter(GameCenterData.AchievementType.Scare220, newLevel + 1);
            UnityService<GameCenterService>.Instance.ReportAchievementCounter(GameCenterData.AchievementType.Scare330, newLevel + 1);

            UnityService<GameCenterService>.Instance.ReportScore(GameCenterData.LeaderboardType.OverallLevel, newLevel);

            int boostUpgraded = 0;
            // Counts store boosts whose first level unlocks at a positive level that newLevel has
            // passed; a boost unlocking exactly at newLevel is not counted yet.
            foreach (var v in AssetBundleJSONDataLoader<Store_Data>.Instance.TabBoosts.Items)
            {
                // Boost upgrade level starts at 1
                if (v.Levels.Count > 0 && v.Levels[0].UnlockLevel > 0 && newLevel > v.Levels[0].UnlockLevel)
                {
                    boostUpgraded++;
                }
            }
            UnityService<GameCenterService>.Instance.ReportAchievementCounter(GameCenterData.AchievementType.CramSession, boostUpgraded);

			GameManager.Characters unlockedCharacter = GameSettings_Data.GetUnlockedCharacterAtLevel(newLevel);
            // Characters.Count is the value returned when no character unlocks at this level.
            if (unlockedCharacter != GameManager.Characters.Count)
            {
				GameData.Instance.CurrentPlayerData.HasNewCharacterUnlocked = true;
            }

            UnityService<GameCenterService>.Instance.ReportAchievementCounter(GameCenterData.AchievementType.Squishiepalooza, (newLevel >= GameSettings_Data.GetUnlockedLevelOfCharacter((GameManager.Characters.Squishie)) ? 1 : 0));
            
            PowerupType unlockedPowerUp;
            int unlockedPowerUpLevel;
            // A power-up unlocked at this level is granted outright only when its price at that
            // level is zero. The unlock level is written directly, not raised through
            // IncreaseBoostItemLevel, so no boost achievements are reported here.
            ManagerSingleton<GameManager>.Instance.GetUnlockedPowerUpAtLevel(newLevel, out unlockedPowerUp, out unlockedPowerUpLevel);
            if (unlockedPowerUp != PowerupType.None)
            {
                if (ManagerSingleton<GameManager>.Instance.GetPowerUpPrice(unlockedPowerUp, unlockedPowerUpLevel) == 0)
                {
                    GameData.Instance.CurrentPlayerData.BoostUnlockLevel[(int)unlockedPowerUp] = unlockedPowerUpLevel;
                }
            }
        }
        // The cumulative score is reported on every call, with or without a level-up.
        UnityService<GameCenterService>.Instance.ReportScore(GameCenterData.LeaderboardType.OverallScore, GetCurrentCharacterLevelProgression().CumulativeScore);
    }

    public void IncreaseBoostItemLevel(PowerupType type, int level)
    {
        if (CurrentPlayerData.BoostUnlockLevel[(int)type] < level)
        {
            CurrentPlayerData.BoostUnlockLevel[(int)type] = level;
        }

        // Counts how many boosts have reached at least each tier from 0 to 5. A boost at level 2
        // adds one to tiers 0, 1 and 2, one at -1 adds nothing, and levels above 5 stop at tier 5.
        // For levels [2, 0, -1] the counts are [2, 1, 1, 0, 0, 0].
        int[] boostUpgradeCount = new int[6];
        for (int i = 0; i < CurrentPlayerData.BoostUnlockLevel.Count; ++i)
        {
            for(int j = CurrentPlayerData.BoostUnlockLevel[i], k = 0; (j >= 0 && j >= k && k < boostUpgradeCount.Length); ++k)
            {
                boostUpgradeCount[k]++;
            }
        }

        // Only tiers 0 and 1 are reported.
        UnityService<GameCenterService>.Instance.ReportAchievementCounter(GameCenterData.AchievementType.MULetterman, boostUpgradeCount[0]);
        UnityService<GameCenterService>.Instance.ReportAchievementCounter(GameCenterData.AchievementType.ScareFrosh, boostUpgradeCount[1]);
    }

    public void IncreaseFallOffOfBelnono()
    {
        CurrentPlayerData.TotalFallOffOfBelnono++;
        UnityService<GameCenterService>.Instance.ReportAchievementCounter(GameCenterData.AchievementType.HesABiter, CurrentPlayerData.TotalFallOffOfBelnono);
    }

    public void IncreaseCatchBelnonoObstacleDodged(int increase)
    {
        // A decrease is ignored once the total is at or below zero.
        if (CurrentPlayerData.TotalCatchBelnonoObstacleDodged <= 0 && increase < 0)
        {
            return;
        }

        CurrentPlayerData.TotalCatchBelnonoObstacleDodged += increase;
        UnityService<GameCenterService>.Instance.ReportAchievementCounter(GameCenterData.AchievementType.QuickestInTheQuad, CurrentPlayerData.TotalCatchBelnonoObstacleDodged);
        UnityService<GameCenterService>.Instance.ReportAchievementCounter(GameCenterData.AchievementType.Quadzilla, CurrentPlayerData.TotalCatchBelnonoObstacleDodged);
    }

    public void IncreaseToxicityLaneChange()
    {
        CurrentPlayerData.TotalToxicityLaneChanges++;
        UnityService<GameCenterService>.Instance.ReportAchievementCounter(GameCenterData.AchievementType.ArtfulDodger, CurrentPlayerData.TotalToxicityLaneChanges);
        UnityService<GameCenterService>.Instance.ReportAchievementCounter(GameCenterData.AchievementType.TunnelTrundler, CurrentPlayerData.TotalToxicityLaneChanges);
    }

    public void IncreaseToxicityUrchins()
    {
        CurrentPlayerData.TotalToxicityUrchins++;
        UnityService<GameCenterService>.Instance.ReportAchievementCounter(GameCenterData.AchievementType.IWannaTouchEm, CurrentPlayerData.TotalToxicityUrchins);
    }

    public void RefreshLevel()
    {
        // Caps the level derived from the cumulative score at kMaxPlayerLevel; AddScore caps its
        // old level the same way.
        GetCurrentCharacterLevelProgression().Level = Mathf.Min(GameManager.kMaxPlayerLevel, GameManager.GetLevelByCumulativeScore(GetCurrentCharacterLevelProgression().CumulativeScore));
    }

    public int GetMinigameTotalScore()
    {
        // The float sum is truncated: a distance of 120.7 plus bonuses of 10, 5 and 30 gives
        // 165.7, returned as 165.
        return (int)(CurrentRunData.DistanceScore + CurrentRunData.TimeBonus + CurrentRunData.DifficultyBonus + CurrentRunData.CoinScore);
    }

    #endregion
	
	#region Helpers
	
	/// <summary>
	/// Returns the single stored progression, shared by every character.
	/// </summary>
	public GameData.CharacterLevelProgression GetCurrentCharacterLevelProgression()
	{
		return CurrentCharacterLevelProgression;
	}
	
	#endregion
}
