/*
 * Defines DifficultyLevel, a plain record of per-level tuning, and the general settings loader
 * whose DifficultyLevels array supplies 21 default rows built with DifficultyLevel's
 * eleven-argument constructor. Like the other settings classes, the loader names its resources
 * path and file name and routes downloads through AmpsWrapper's RegisterDownloadFile. The
 * remaining public fields are per-platform app links, start delays, fall-off buffers, and lean
 * speeds for analog and digital input, each given at a minimum and a maximum difficulty.
 */
using UnityEngine;
using LitJson;

/// <summary>
/// Every field is public and a parameterless constructor is kept, which a reflection-based mapper
/// such as LitJson's JsonMapper needs to create instances.
/// </summary>
public class DifficultyLevel
{
	public float BoxImpactSpeedPercent;
	public float AmplitudeOfWave;
	public float MaxTimeBetweenObstacle;
	public float MinTimeBetweenObstacle;
	public float WaveCycleLength;
	public float WaveCyclePauseTime;
	public float WaveCycleCompression;
	public int ChancesToRecover;
	public int ScoreForOneStar;
	public int ScoreForTwoStar;
	public int ScoreForThreeStar;
	public float BelnonoTopSpeedPercent;
	public float ObstacleSpawnPercent;
	public float GameTime;
	public float TimeToRideBelnono;
	public float TimeToRideBelnonoVariation;
	public float MainCharacterTopSpeed;
	public float BelnonoSpeedDifferenceFactor;
	public float BelnonoRideDifficulty;
	public float BelnonoGrabTimer;

	public DifficultyLevel()
	{
	}

	/// <summary>
	/// Sets 11 of the 20 fields; ScoreForThreeStar, ObstacleSpawnPercent, GameTime, both ride
	/// times, MainCharacterTopSpeed, BelnonoSpeedDifferenceFactor, BelnonoRideDifficulty and
	/// BelnonoGrabTimer stay 0. The pScoreForTwoStars argument goes to ScoreForTwoStar.
	/// </summary>
	public DifficultyLevel(float pBoxImpactSpeedPercent, float pAmplitudeOfWave, float pMaxTimeBetweenObstacle, float pMinTimeBetweenObstacle,
	                       float pWaveCycleLength, float pWaveCyclePauseTime, float pWaveCycleCompression, int pChancesToRecover, 
	                       int pScoreForOneStar, int pScoreForTwoStars, float pBelnonoTopSpeedPercent)
	{
		BoxImpactSpeedPercent 		= pBoxImpactSpeedPercent;
		AmplitudeOfWave 			= pAmplitudeOfWave;
		MaxTimeBetweenObstacle 		= pMaxTimeBetweenObstacle;
		MinTimeBetweenObstacle 		= pMinTimeBetweenObstacle;
		WaveCycleLength 			= pWaveCycleLength;
		WaveCyclePauseTime 			= pWaveCyclePauseTime;
		WaveCycleCompression		= pWaveCycleCompression;
		ChancesToRecover 			= pChancesToRecover;
		ScoreForOneStar 			= pScoreForOneStar;
		ScoreForTwoStar 			= pScoreForTwoStars;
		BelnonoTopSpeedPercent 		= pBelnonoTopSpeedPercent;
	}
}

public class ChaseBelnonoGameManager_Data : AssetBundleJSONDataLoader<ChaseBelnonoGameManager_Data>
{
	protected override string ResourcesFileName
	{
		// A literal path, so it has to be kept in step with FileName by hand.
		get { return "AmpsData/GeneralSettings.json"; }
	}
	
	protected override string FileName
	{
		get { return "GeneralSettings.json"; }
	}
	
	protected override void DownloadFile( string fileName, AssetBundleJSONDataLoader<ChaseBelnonoGameManager_Data>.DataLoaded dataLoadedFun )
	{
        ManagerSingletonPlugins<AmpsWrapper>.Instance.RegisterDownloadFile( fileName, new AmpsWrapperEvent.DataLoaded( dataLoadedFun.Invoke ) );
	}
	
	protected override void OnTestData() 
	{

	}

	// iOS settings
	public string	iOSAppUrlFacebook						= "http://bit.ly/10sszZr";
	public string	iOSAppUrlTwitter						= "http://bit.ly/1716m7d";
	public string	iOSAppUrlEmail							= "http://bit.ly/10ssGnG";
	
	// Android Settings
	public string	AndroidAppUrlFacebook					= "http://bit.ly/";
	public string	AndroidAppUrlTwitter					= "http://bit.ly/";
	public string	AndroidAppUrlEmail						= "http://bit.ly/";
	
	// Power of Scarable
	public float	PercentBelnonoRideTimeForTiredEffect		= 0.3f;
	
	public float	DelayBeforeGameStart					= 7.0f;
	public float	TutorialDelayBeforeBelnonoMoveOffScreen	= 3.0f;
	public float	DelayToStartRunningAtStart				= 1.5f;
	
	// Difficulty Changes
	public int		DifficultyForMinimumFallOffBuffer			= 6;
	/// <summary>
	/// The fall-off buffer defaults run from 1.0 down to 0.1, the minimum tied by name to
	/// DifficultyForMinimumFallOffBuffer of 6 just above.
	/// </summary>
	public float	MaximumFallOffBuffer						= 1.0f;
	public float	MinimumFallOffBuffer						= 0.1f;
	
	/// <summary>
	/// Analog lean speeds come as pairs at the low and high difficulty ends, with the level bounds
	/// 0 and 9 set by the two LevelDiff fields: the minimum lean speed goes from 1 to 2 and the
	/// maximum from 2.5 to 4.
	/// </summary>
	public float	BelnonoMinLeanSpeedAtMinDiffAnalog			= 1f;
	public float	BelnonoMinLeanSpeedAtMaxDiffAnalog			= 2f;
	public int		LevelDiffForMaxLeanAdjustSpeedAnalog 		= 9;
	public int		LevelDiffForMinLeanAdjustSpeedAnalog 		= 0;
	public float	BelnonoMaxLeanSpeedAtMinDiffAnalog			= 2.5f;
	public float	BelnonoMaxLeanSpeedAtMaxDiffAnalog			= 4f;
	public float	BelnonoLeanSpeedTutorialAnalog				= 2f;
	
	/// <summary>
	/// Same layout for digital input with smaller values: minimum 0.5 to 1, maximum 0.8 to 1.35,
	/// tutorial 0.5.
	/// </summary>
	public float	BelnonoMinLeanSpeedAtMinDiffDigital			= 0.5f;
	public float	BelnonoMinLeanSpeedAtMaxDiffDigital			= 1f;
	public int		LevelDiffForMaxLeanAdjustSpeedDigital		= 9;
	public int		LevelDiffForMinLeanAdjustSpeedDigital		= 0;
	public float	BelnonoMaxLeanSpeedAtMinDiffDigital			= 0.8f;
	public float	BelnonoMaxLeanSpeedAtMaxDiffDigital			= 1.35f;
	public float	BelnonoLeanSpeedTutorialDigital				= 0.5f;
	
	public float	BelnonoLeanRecenterSpeedEndSequence			= 2f;
	public float	TutorialGoodJobRequiredTimeInCenter 	= 5f;
	public float	SecondChancesTimeRatio					= 0.5f;
	public float 	CA_TimeBonusMultiplicationAfterSecondChance = 0.5f;
	
	/// <summary>
	/// Entry 0 is marked level 1, and each row follows the column order in the comment that opens
	/// the array. BelnonoTopSpeedPercent is 2.5 for the first two rows, then drops by 0.063 per row
	/// from 1.937 at index 2 to 0.803 at index 20 (1.937 − 18 × 0.063). AmplitudeOfWave steps
	/// through 90, 120, 150 and 180 every five rows, with six rows at 180. ChancesToRecover is 0 in
	/// every row, and ScoreForThreeStar is never passed, so it stays 0.
	/// </summary>
	public DifficultyLevel[] DifficultyLevels = new DifficultyLevel[] {
    //  pBoxImpactSpeedPercent, pAmplitudeOfWave, pMaxTimeBetweenObstacle, pMinTimeBetweenObstacle, pWaveCycleLength, pWaveCyclePauseTime, pWaveCycleCompression, pChancesToRecover,  pScoreForOneStar, pScoreForTwoStars, pBelnonoTopSpeedPercent
		new DifficultyLevel(1, 90, 5, 0, 12, 2.5f, 1f, 0, 125000, 150000, 2.5f), 		// level 1
		new DifficultyLevel(1, 90, 7, 0.5f, 12.4f, 0.8f, 1f, 0, 100000, 125000, 2.5f), 	// level 2
		new DifficultyLevel(1, 90, 15, 0.5f, 12.6f, 0.81f, 1f, 0, 110000, 135000, 1.937f),
		new DifficultyLevel(1, 90, 15, 0.5f, 12.8f, 0.82f, 1f, 0, 130000, 155000, 1.874f),
		new DifficultyLevel(1, 90, 15, 0.5f, 13, 0.83f, 1f, 0, 140000, 165000, 1.811f),
		new DifficultyLevel(1, 120, 15, 0.5f, 13.2f, 0.84f, 1f, 0, 150000, 180000, 1.748f),
		new DifficultyLevel(1, 120, 15, 0.5f, 13.4f, 0.85f, 1f, 0, 160000, 195000, 1.685f),
		new DifficultyLevel(1, 120, 15, 0.5f, 13.6f, 0.86f, 1f, 0, 175000, 210000, 1.622f),
		new DifficultyLevel(1, 120, 15, 0.5f, 13.8f, 0.87f, 1f, 0, 190000, 225000, 1.559f),
		new DifficultyLevel(1, 120, 15, 0.5f, 14, 0.88f, 1f, 0, 205000, 245000, 1.496f),
		
		new DifficultyLevel(1, 150, 15, 0.5f, 14, 0.89f, 1f, 0, 220000, 265000, 1.433f),  // level 11
		new DifficultyLevel(1, 150, 15, 0.5f, 14, 0.9f, 1f, 0, 175000, 200000, 1.37f),
		new DifficultyLevel(1, 150, 15, 0.5f, 14, 0.9f, 1f, 0, 180000, 205000, 1.307f),
		new DifficultyLevel(1, 150, 15, 0.5f, 14, 0.9f, 1f, 0, 185000, 210000, 1.244f),
		new DifficultyLevel(1, 150, 15, 0.5f, 14, 0.9f, 1f, 0, 190000, 215000, 1.181f),
		new DifficultyLevel(1, 180, 15, 0.5f, 14, 0.9f, 1f, 0, 195000, 220000, 1.118f), 
		new DifficultyLevel(1, 180, 15, 0.5f, 14, 0.9f, 1f, 0, 200000, 225000, 1.055f),
		new DifficultyLevel(1, 180, 15, 0.5f, 14, 0.9f, 1f, 0, 205000, 230000, 0.992f),
		new DifficultyLevel(1, 180, 15, 0.5f, 14, 0.9f, 1f, 0, 210000, 235000, 0.929f),
		new DifficultyLevel(1, 180, 15, 0.5f, 14, 0.9f, 1f, 0, 215000, 240000, 0.866f),
		new DifficultyLevel(1, 180, 15, 0.5f, 14, 0.9f, 1f, 0, 220000, 245000, 0.803f) 
	};
}
