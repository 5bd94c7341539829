/*
 * Asset of Game Center achievement and leaderboard entries, each with a test ID and a release ID;
 * GameCenterService loads it from Resources, maps types to IDs and back, and picks one ID column
 * by build configuration.
 */
using UnityEngine;

public class GameCenterData : ScriptableObject 
{
    [System.Serializable]
	public class Achievement
	{
		public AchievementType Type;
		public string GCTestID;
		public string GCReleaseID;
        public int GCPoints;
        /// <summary>
        /// Step count that means full completion; ReportAchievementCounter divides the reported
        /// counter by it.
        /// </summary>
        public int ProgressCounters; 
        public int HardCurrencyReward;
		public string Description;
	}
	
    [System.Serializable]
	public class Leaderboard
	{
		public LeaderboardType Type;
		public string GCTestID;
		public string GCReleaseID;
	}

    /// <summary>
    /// Unity stores enum fields as integers, so each member's explicit value is what asset entries
    /// refer to.
    /// </summary>
    public enum AchievementType
    {
		ScarePigSaddler=0,
		HesABiter=1,
		QuickestInTheQuad=2,
		Quadzilla=3,
		ExtraCredit=4,
		MonsterCash_DEPRECATED=5,
		ScareCollector=6,
		TechniqueIsFlawess=7,
		Scare101=8,
		Scare110=9,
		BigBucks=10,
		Zillionnaire=11,
		Bazillionnaire=12,
		SewerSprinter=13,
		ArtfulDodger=14,
		TunnelTrundler=15,
		CramSession=16,
		MULetterman=17,
		IWannaTouchEm=18,
		SoAwkward=19,
		ScareFrosh=20,
		Scare220=21,
		Scare330=22,
		Squishiepalooza=23,
    }
    public enum LeaderboardType
    {
		OverallScore=0,
		OverallLevel=1,
		OverallCoinsEarned=2,
		CatchBelnonoScore=3,
		HighestCatchBelnonoStageScore=4,
		ToxicityChallengeScore=5,
		HighestToxicityChallengeStageScore=6,

    }

    public Achievement[] Achievements;
    public Leaderboard[] Leaderboards;

}
