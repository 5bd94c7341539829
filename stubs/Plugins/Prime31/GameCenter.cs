// Plug-in stand-in: Prime31's Game Center plug-in. Game Center is a sign-in service, so no player is signed in
// unless a test's own call signs one in (SignInForTest). It keeps in memory the best progress and score each player
// reported and answers the loads from that, raising GameCenterManager's events on a later frame.
using System;
using System.Collections.Generic;
using System.Linq;

public class GameCenterAchievement
{
	public string identifier;
	// 0 to 100.
	public float percentComplete;
}

public class GameCenterLeaderboard
{
	public string leaderboardId;
}

public class GameCenterScore
{
	// The leaderboard's id.
	public string category;
	public long value;
}

public static class GameCenterManager
{
	public static event Action<List<GameCenterAchievement>> achievementsLoaded;
	public static event Action<string> loadAchievementsFailed;
	public static event Action<List<GameCenterLeaderboard>> leaderboardsLoaded;
	public static event Action<string> loadLeaderboardsFailed;
	public static event Action<List<GameCenterScore>> scoresLoaded;
	public static event Action<string> retrieveScoresFailed;

	private static void Answer<T>( T answer, Action<T> loaded, Action<string> failed )
	{
		if ( !GameCenterBinding.isPlayerAuthenticated() )
		{
			PluginMessages.Send( () => failed?.Invoke( "not signed in" ) );
		}
		else
		{
			PluginMessages.Send( () => loaded?.Invoke( answer ) );
		}
	}

	internal static void AnswerAchievements( List<GameCenterAchievement> answer ) { Answer( answer, achievementsLoaded, loadAchievementsFailed ); }
	internal static void AnswerLeaderboards( List<GameCenterLeaderboard> answer ) { Answer( answer, leaderboardsLoaded, loadLeaderboardsFailed ); }
	internal static void AnswerScores( List<GameCenterScore> answer ) { Answer( answer, scoresLoaded, retrieveScoresFailed ); }
}

public static class GameCenterBinding
{
	private class PlayerReports
	{
		public Dictionary<string, float> Achievements = new Dictionary<string, float>();
		public Dictionary<string, long> Scores = new Dictionary<string, long>();
	}

	private static string s_PlayerId;
	private static readonly Dictionary<string, PlayerReports> s_Reports = new Dictionary<string, PlayerReports>();

	// A test's own call: signs the player in (null signs out).
	public static void SignInForTest( string playerId )
	{
		s_PlayerId = playerId;
	}

	// The sign-in sheet is never answered here.
	public static void authenticateLocalPlayer()
	{
	}

	public static bool isPlayerAuthenticated()
	{
		return !string.IsNullOrEmpty( s_PlayerId );
	}

	// Empty while nobody is signed in.
	public static string playerIdentifier()
	{
		return s_PlayerId ?? "";
	}

	// Nothing is shown.
	public static void showAchievements()
	{
	}

	public static void reportAchievement( string identifier, float percentComplete )
	{
		KeepBest( Reports().Achievements, identifier, percentComplete );
	}

	public static void reportScore( long score, string leaderboardId )
	{
		KeepBest( Reports().Scores, leaderboardId, score );
	}

	public static void getAchievements()
	{
		List<GameCenterAchievement> lk_Achievements = new List<GameCenterAchievement>();
		foreach ( KeyValuePair<string, float> lk_Pair in Reports().Achievements )
		{
			lk_Achievements.Add( new GameCenterAchievement { identifier = lk_Pair.Key, percentComplete = lk_Pair.Value } );
		}
		GameCenterManager.AnswerAchievements( lk_Achievements );
	}

	// The leaderboards the service knows: each one any player has a score on.
	public static void loadLeaderboardTitles()
	{
		List<GameCenterLeaderboard> lk_Leaderboards = new List<GameCenterLeaderboard>();
		foreach ( string lz_Id in s_Reports.Values.SelectMany( r => r.Scores.Keys ).Distinct() )
		{
			lk_Leaderboards.Add( new GameCenterLeaderboard { leaderboardId = lz_Id } );
		}
		GameCenterManager.AnswerLeaderboards( lk_Leaderboards );
	}

	public static void retrieveScoresForPlayer( string leaderboardId )
	{
		List<GameCenterScore> lk_Scores = new List<GameCenterScore>();
		long ll_Score;
		if ( Reports().Scores.TryGetValue( leaderboardId, out ll_Score ) )
		{
			lk_Scores.Add( new GameCenterScore { category = leaderboardId, value = ll_Score } );
		}
		GameCenterManager.AnswerScores( lk_Scores );
	}

	// Only a signed-in player's report is kept, and only when it beats the one already kept.
	private static void KeepBest<T>( Dictionary<string, T> reports, string id, T value ) where T : IComparable<T>
	{
		if ( isPlayerAuthenticated() && ( !reports.ContainsKey( id ) || reports[id].CompareTo( value ) < 0 ) )
		{
			reports[id] = value;
		}
	}

	private static PlayerReports Reports()
	{
		string lz_Id = playerIdentifier();
		if ( !s_Reports.ContainsKey( lz_Id ) )
		{
			s_Reports[lz_Id] = new PlayerReports();
		}
		return s_Reports[lz_Id];
	}
}
