/*
 * Wraps the Game Center bindings: Update polls the player identifier, and once a player is logged
 * in it requests achievements and leaderboard titles, then the player's scores one leaderboard at
 * a time. Each request sets its timer to float.MaxValue so that only one is pending, and the
 * matching success or failure callback reopens or delays it; leaderboard and score requests share
 * one timer. ReportScore and ReportAchievementCounter queue values by Game Center ID, keeping the
 * highest, and SendScores or SendAchievements flush the queues, deferring to the next logged-in
 * Update when no player is present. IDs come from the GameCenterData asset, test or release column
 * per build configuration.
 */
using System.Collections.Generic;
using UnityEngine;

public class GameCenterService : UnityService< GameCenterService > 
{
	public delegate void OnPlayerChangedDelegate(string oldID, string newID);
	public delegate void OnAchievementsLoadedDelegate(List<GameCenterAchievement> achievements);
	public delegate void OnLeaderboardsLoadedDelegate(List<GameCenterLeaderboard> leaderboards);
	public delegate void OnScoresLoadedDelegate();
	
	/// <summary>
	/// These are public delegate fields rather than events, so assigning with = replaces every
	/// earlier handler; each is checked for null before it is invoked.
	/// </summary>
	public OnPlayerChangedDelegate OnPlayerChanged;
	public OnAchievementsLoadedDelegate OnAchievementsLoaded;
	public OnLeaderboardsLoadedDelegate OnLeaderboardsLoaded;
	public OnScoresLoadedDelegate OnScoresLoaded;

    // General Variables
	
	const float kAchievementsRetryTime			= 10.0f;	// Time betewen retries if failed
	const float kLeaderboardsRetryTime			= 10.0f;	// Time between retries if failed
	const float kScoresRetryTime				= 5.0f;		// Time between retries if failed
	
	/// <summary>
	/// Chosen once in the constructor from BuildConfig_Data; every ID lookup and comparison below
	/// reads the release or test column accordingly.
	/// </summary>
	private bool useReleaseIDs  = false;
	
	// Player Data
	private string	           _playerID;
	/// <summary>
	/// Time.time after which Update re-reads the player identifier; starting at 0 makes the first
	/// check happen on the first Update.
	/// </summary>
	private float              _nextPlayerChangedCheck  = 0;
	
	private GameCenterData     _gameCenterData;


	/// <summary>
	/// Every request, flush and deferred send below depends on this being true.
	/// </summary>
	public bool IsLogged { get { return !string.IsNullOrEmpty(_playerID); } }

	public GameCenterService()
	{
		// The as cast yields null when the asset is missing or of another type; the lookup methods
		// then report no match.
		_gameCenterData = Resources.Load("Services/GameCenterData") as GameCenterData;
		useReleaseIDs = BuildConfig_Data.Instance.UseReleaseGameCenterIDs;

		// Each load request has a success and a failure handler; the failure handlers move the
		// matching timer off float.MaxValue so the request is asked again later.
		GameCenterManager.achievementsLoaded += OnAchievementsLoadedCallback;
		GameCenterManager.loadAchievementsFailed += OnAchievementsFailedCallback;
		GameCenterManager.leaderboardsLoaded += OnLeaderboardsLoadedCallback;
		GameCenterManager.loadLeaderboardsFailed += OnLeaderboardsFailedCallback;
		GameCenterManager.scoresLoaded += OnScoresLoadedCallback;
		GameCenterManager.retrieveScoresFailed += OnScoresFailedCallback;
	}
	
	
    // Achievements Variables
	List< GameCenterAchievement >          _achievements;
	/// <summary>
	/// Time after which UpdateAchievements asks for achievements; float.MaxValue means a request is
	/// pending or already succeeded.
	/// </summary>
	float					   _askAchievementsTime     = 0.0f;
	/// <summary>
	/// Set when SendAchievements runs without a player; Update flushes the queue on the first
	/// logged-in frame and clears the flag.
	/// </summary>
	bool                       _sendAchievementsOnNextLogin     = false;
	/// <summary>
	/// Game Center ID to normalized progress from 0 to 1, holding the highest value queued since
	/// the last flush.
	/// </summary>
	Dictionary< string, float > _achievementsToPost		= new Dictionary<string, float>();

	public List< GameCenterAchievement >		 Achievements			{ get { return _achievements;  } }

    // Leaderboards Variables
	List< GameCenterLeaderboard >          _leaderboards;
	/// <summary>
	/// Shared by title and per-leaderboard score requests; float.MaxValue marks a request in
	/// flight.
	/// </summary>
	float                    _askLeaderboardsTime     = 0.0f;

	// Scores Variables
	List< GameCenterScore >          _scores;
	/// <summary>
	/// Index into _leaderboards of the next leaderboard whose score is fetched; reaching Count ends
	/// the score pass.
	/// </summary>
	int						  _askNextScore            = 0;
	/// <summary>
	/// Same deferral as _sendAchievementsOnNextLogin, for the score queue.
	/// </summary>
	bool                       _sendScoresOnNextLogin     = false;

	/// <summary>
	/// Game Center leaderboard ID to the highest score queued since the last flush.
	/// </summary>
	private Dictionary< string, long >	_scoresToPost		= new Dictionary<string, long>();

	public List< GameCenterLeaderboard >		Leaderboards			{ get { return _leaderboards;  } }
	public List< GameCenterScore >              Scores					{ get { return _scores;        } }

// Methods

	public override void Start() 
	{
	}
	
	public void AuthenticatePlayer()
	{
		GameCenterBinding.authenticateLocalPlayer();
	}
	
	public void ShowAchievementsScreen()
	{
		GameCenterBinding.showAchievements();
	}
	
	// Update is called once per frame
	public override void Update() 
	{
		// Raises OnPlayerChanged on any change of the polled value, so both login and logout reach
		// listeners with the old and new IDs.
		if (Time.time > _nextPlayerChangedCheck)
		{
			string newID = GameCenterBinding.playerIdentifier();
			if (newID != _playerID)
			{
				// On the first detection the old ID is the field's initial null.
				string oldID = _playerID;
				_playerID = newID;
				
				if (OnPlayerChanged != null)
				{
					OnPlayerChanged(oldID, _playerID);
				}
			}
				
			// Do it again in a bit
			if (string.IsNullOrEmpty(_playerID))
			{
				// Polls every 0.5 s while nobody is logged in and every kScoresRetryTime (5 s)
				// once a player is present.
				_nextPlayerChangedCheck = Time.time + 0.5f;
			}
			else
			{
				_nextPlayerChangedCheck = Time.time + kScoresRetryTime;
			}
		}
		
		// The player check above runs first, so on the login frame the requests start and any
		// deferred queues are sent in the same Update.
		if (IsLogged)
		{
			UpdateAchievements();
			UpdateLeaderboards();
			UpdateScores();
			
			if (_sendAchievementsOnNextLogin)
			{
				SendAchievements();
				_sendAchievementsOnNextLogin = false;
			}
			
			if (_sendScoresOnNextLogin)
			{
				SendScores();
				_sendScoresOnNextLogin = false;
			}
		}
	}
	

	public void SendAchievementsAndScores()
	{
		SendAchievements();
		SendScores();
	}

	// Scores

	void UpdateScores()
	{
		// Asks only after titles are loaded and while leaderboards remain unscored; setting the
		// shared timer to float.MaxValue holds further requests until a score callback arrives,
		// giving one request at a time.
		if ((Time.time > _askLeaderboardsTime) &&
		    (_leaderboards != null) && 
		    (_askNextScore < _leaderboards.Count))
		{
			_askLeaderboardsTime = float.MaxValue;
			GameCenterBinding.retrieveScoresForPlayer(_leaderboards[_askNextScore].leaderboardId);
		}
	}
	
	/// <summary>
	/// Keeps only the highest returned entry, e.g. values 40, 90, 70 add the 90 entry, then
	/// advances to the next leaderboard.
	/// </summary>
	void OnScoresLoadedCallback(List<GameCenterScore> scores)
	{
		GameCenterScore localMaxScore = null;
		// The >= comparison means that among equal top scores the last one wins. An empty list
		// adds nothing.
		long maxScore = long.MinValue;
		foreach( GameCenterScore score in scores)
		{
			if ((score.value >= maxScore))
			{
				localMaxScore = score;
				maxScore = score.value;
			}
		}

		// _scores is created when the leaderboards load.
		if (localMaxScore != null)
			_scores.Add(localMaxScore);
				
		// Advances even when the list was empty, so a leaderboard without scores is not asked
		// again.
		_askNextScore++;
		
		// Leaves a 0.1 s gap before UpdateScores requests the next leaderboard.
		_askLeaderboardsTime = Time.time + 0.1f;
		
		// Send callback
		if ((_askNextScore == _leaderboards.Count) && (OnScoresLoaded != null))
		{
			// Reached once the last leaderboard has answered, e.g. after the third callback when
			// there are three leaderboards.
			OnScoresLoaded();
		}
	}
	
	/// <summary>
	/// _askNextScore is not advanced, so the same leaderboard is requested again after
	/// kScoresRetryTime.
	/// </summary>
	void OnScoresFailedCallback(string message)
	{
		// Try again later
		_askLeaderboardsTime = Time.time + kScoresRetryTime;
	}

	/// <summary>
	/// Reports every queued score and then empties the queue; with no player the queue is kept and
	/// the flag makes Update call this again once someone logs in.
	/// </summary>
	public void SendScores()
	{
		if (IsLogged)
		{
			foreach (KeyValuePair<string, long> score in _scoresToPost)
			{
				GameCenterBinding.reportScore(score.Value, score.Key);
			}
			// Clear the queued scores
			_scoresToPost.Clear();
		}
		
		// Ask again on flag reset or login
		else
		{
			_sendScoresOnNextLogin = true;
		}
	}
	
	/// <summary>
	/// Queues a score under the leaderboard's Game Center ID; types with no entry yield an empty ID
	/// and are dropped. Only the highest value survives: queuing 120 then 90 leaves 120, and a
	/// later 150 replaces it. Nothing is sent until SendScores.
	/// </summary>
	public void ReportScore(GameCenterData.LeaderboardType type, long score)
	{
		string gameCenterID;
		GetLeaderboardInfo(type, out gameCenterID);
		
		if (!string.IsNullOrEmpty(gameCenterID))
		{
			// Add only if no other value queued or if the queued one is lower than the new one
			if (_scoresToPost.ContainsKey(gameCenterID) == false ||
			    score > _scoresToPost[gameCenterID])
			{
				// Add/replace with highest score value
				_scoresToPost[gameCenterID] = score;
			}
		}
	}

	// Leaderboards

	void UpdateLeaderboards()
	{
		// Titles are asked for only while none are stored, so after one success this never
		// requests again.
		if (_leaderboards == null && Time.time > _askLeaderboardsTime)
		{
			_askLeaderboardsTime = float.MaxValue;
			GameCenterBinding.loadLeaderboardTitles();
		}
	}

	void OnLeaderboardsLoadedCallback(List<GameCenterLeaderboard> leaderboards)
	{
		// A new list restarts the score pass with a fresh _scores, index 0 and a timer of now, so
		// UpdateScores asks on the next frame.
		_leaderboards = leaderboards;
		_scores = new List<GameCenterScore>();
		_askNextScore = 0;
		_askLeaderboardsTime = Time.time;
		
		// Send callback
		if (OnLeaderboardsLoaded != null)
		{
			OnLeaderboardsLoaded(_leaderboards);
		}
	}

	void OnLeaderboardsFailedCallback(string message)
	{
		// Try again later
		_askLeaderboardsTime = Time.time + kLeaderboardsRetryTime;
	}
	
	/// <summary>
	/// Reverse lookup from a Game Center ID to its leaderboard type, compared against the active
	/// column; the first match wins. With no match or no asset it returns false and OverallScore,
	/// so the out value means something only when the result is true.
	/// </summary>
	public bool GetLeaderboardInfo(string id, out GameCenterData.LeaderboardType type)
	{
		if (_gameCenterData != null)
		{
            foreach (var item in _gameCenterData.Leaderboards)
		    {
				if (id == (useReleaseIDs ? item.GCReleaseID : item.GCTestID))
                {
                    type = item.Type;
                    return true;
                }
            }
		}
		type = GameCenterData.LeaderboardType.OverallScore;
		return false;
	}
	
	/// <summary>
	/// Returns the first entry of the given type; on failure id is the empty string, which
	/// ReportScore treats as unknown.
	/// </summary>
	public bool GetLeaderboardInfo(GameCenterData.LeaderboardType type, out string id)
	{
		if (_gameCenterData != null)
		{
            foreach (var item in _gameCenterData.Leaderboards)
		    {
				if (item.Type == type)
                {
					id = useReleaseIDs ? item.GCReleaseID : item.GCTestID;
                    return true;
                }
            }
		}
		id = "";
    	return false;
	}

	// Achievements

	void UpdateAchievements()
	{	
		// After a successful load the timer stays at float.MaxValue, so achievements are fetched
		// once; only the failure callback schedules another request.
		if (Time.time > _askAchievementsTime)
		{
			_askAchievementsTime = float.MaxValue;
			GameCenterBinding.getAchievements();
		}
	}
	
	/// <summary>
	/// Reports queued progress scaled from 0..1 to percent, e.g. 0.3 becomes 30, then clears the
	/// queue; without a player it defers to the next logged-in Update.
	/// </summary>
	public void SendAchievements()
	{
		if (IsLogged)
		{
			foreach (KeyValuePair<string, float> achievement in _achievementsToPost)
			{
				GameCenterBinding.reportAchievement(achievement.Key, achievement.Value * 100.0f);
			}
			// Clear the queued achievements
			_achievementsToPost.Clear();
		}
		
		// Ask again on login
		else
		{
			_sendAchievementsOnNextLogin = true;
		}
	}

    /// <summary>
    /// Divides the counter by the type's ProgressCounters and clamps to 0..1: 3 of 10 gives 0.3,
    /// while 1 of 500 gives 0.002, raised to 0.01 so nonzero progress is never sent as zero. The
    /// value is queued only when it beats both the queued value and the loaded local achievement.
    /// </summary>
    public void ReportAchievementCounter(GameCenterData.AchievementType type, int progressCounter)
    {
		// Find GameKit ID
		string gameCenterID;
		int steps;
		GetAchievementInfo(type, out gameCenterID, out steps);
		
		// Types without an entry yield an empty ID and are ignored.
		if (!string.IsNullOrEmpty(gameCenterID))
		{			
			// Normalized progress
			float progressNormalized = Mathf.Clamp((float)progressCounter / steps, 0.0f, 1.0f); 

			// Game center does not allow 0 - submiting get the achievement back to not completed
			if( progressCounter != 0 && progressNormalized < 0.01f )
				progressNormalized = 0.01f;

						
			if (_achievementsToPost.ContainsKey(gameCenterID) == false ||
			    progressNormalized > _achievementsToPost[gameCenterID])
			{
				
                // When achievements are loaded, a local value at or above the new one ends the
                // method without queuing; an ID absent from that list is still queued.
                if (_achievements != null)
                {
                    foreach (var achievement in _achievements)
                    {
						if (achievement.identifier == gameCenterID)
                        {
							if ((achievement.percentComplete / 100.0f) >= progressNormalized)
							{
								// Local value already at or above the new value
								// Don't post another one
								
								return;
							}
							else
							{
                            	// Raising the local copy now makes later reports with equal or
                            	// smaller progress stop at the check above.
                            	achievement.percentComplete = progressNormalized * 100;
							}
							break;
                        }
                    }
                }
				_achievementsToPost[gameCenterID] = progressNormalized;
			}
		}
    }

	/// <summary>
	/// Reverse lookup by Game Center ID; without a match it returns false with ArtfulDodger and 0
	/// counters, so the out values matter only when it returns true.
	/// </summary>
	public bool GetAchievementInfo(string id, out GameCenterData.AchievementType type, out int progressCounters)
	{
		if (_gameCenterData != null)
		{
            foreach (var item in _gameCenterData.Achievements)
		    {
				if (id == (useReleaseIDs ? item.GCReleaseID : item.GCTestID))
                {
                    type = item.Type;
                    progressCounters = item.ProgressCounters;
                    return true;
                }
            }
		}
		type = GameCenterData.AchievementType.ArtfulDodger;
		progressCounters=0;
    	return false;
	}
	
	/// <summary>
	/// Forward lookup used by ReportAchievementCounter; an empty id and 0 counters signal that no
	/// entry matched.
	/// </summary>
	public bool GetAchievementInfo(GameCenterData.AchievementType type, out string id, out int progressCounters)
	{
        if (_gameCenterData != null)
		{
            foreach (var item in _gameCenterData.Achievements)
		    {
                if (item.Type == type)
                {
					id = useReleaseIDs ? item.GCReleaseID : item.GCTestID;
                    progressCounters = item.ProgressCounters;
                    return true;
                }
            }
		}
		id = "";
		progressCounters=0;
    	return false;

	}
	
	/// <summary>
	/// Keeps the received list itself, so ReportAchievementCounter updates the same entries that
	/// OnAchievementsLoaded listeners were given.
	/// </summary>
	void OnAchievementsLoadedCallback(List<GameCenterAchievement> achievements)
	{
		_achievements = achievements;
		if (OnAchievementsLoaded != null)
		{
			OnAchievementsLoaded(_achievements);
		}
	}
	
	/// <summary>
	/// Moving the timer off float.MaxValue is what lets UpdateAchievements ask again.
	/// </summary>
	void OnAchievementsFailedCallback(string message)
	{
		// Try again later
		_askAchievementsTime = Time.time + kAchievementsRetryTime;
	}
	
}
