/*
 * Holds main-character movement, jump, slide and scoring values as public fields whose
 * initializers are the defaults, loaded like the other settings classes with downloads routed
 * through AmpsWrapper. AccelerationValues lists five pairs whose second value falls from 20 to 0
 * as the relative speed climbs from 0 to 1. The score fields bound points per second between 0 and
 * 5000.
 */
using UnityEngine;
using LitJson;

public class ChaseBelnonoMC_Data : AssetBundleJSONDataLoader<ChaseBelnonoMC_Data>
{
	protected override string ResourcesFileName
	{
		get { return "AmpsData/MainCharacterSettings.json"; }
	}
	
	protected override string FileName
	{
		get { return "MainCharacterSettings.json"; }
	}
	
	protected override void DownloadFile( string fileName, AssetBundleJSONDataLoader<ChaseBelnonoMC_Data>.DataLoaded dataLoadedFun )
	{
        ManagerSingletonPlugins<AmpsWrapper>.Instance.RegisterDownloadFile( fileName, new AmpsWrapperEvent.DataLoaded( dataLoadedFun.Invoke ) );
	}

	protected override void OnTestData() 
	{

	}

	/// <summary>
	/// Pounce range defaults span 2.5 to 4 units from Belnono.
	/// </summary>
	public float	DistanceFromBelnonoForPounce			= 2.5f;
	public float	DistanceFromBelnonoForPounceMax		= 4f;
	public float	MinRunSpeedPercent					= 0.2f;
	public float	SpeedPercentLossPerObstacle			= 1f;
	public float	StopMovementDistance				= 1f;
	public float	FollowNodeDistance					= 3f;
	public float	GroundTestOverlapSphereDepth		= 0.01f;
	public float	GroundTestSphereRadius				= 0.5f;
	/// <summary>
	/// Given as fractions: 0.2 each for the boost, while the strafe uses 0.05 in and 0.2 out.
	/// </summary>
	public float	SpeedBoostInTimePercent				= 0.2f;
	public float	SpeedBoostOutTimePercent			= 0.2f;
	public float	StrafeDistance						= 2f;
	public float	StrafeTime							= 0.5f;
	public float	StrafeInTimePercent					= 0.05f;
	public float	StrafeOutTimePercent				= 0.2f;
	/// <summary>
	/// Jump force is split into a forward part of 10 and an upward part of 17.85.
	/// </summary>
	public float	JumpForceForward					= 10f;
	public float	JumpForceUp							= 17.85f;
	public float	SlideForceForward					= 10f;
	public float	SlideTime							= 0.5775f;
	
	/// <summary>
	/// The relative speeds rise from 0 to 1.
	/// </summary>
	public AccelerationValues[] AccelerationValues		= new AccelerationValues[] {
		new AccelerationValues(0.0f, 20f),
		new AccelerationValues(0.5f, 10f),
		new AccelerationValues(0.75f, 3.5f),
		new AccelerationValues(0.875f, 1.5f),
		new AccelerationValues(1.0f, 0)
	};

	// ============ Score Related ============
	public float	NearestPositionAddDistance			= 0.0f;
	/// <summary>
	/// Score per second falls as distance from Belnono grows; the band runs from 0 to 8 units.
	/// </summary>
	public float	DistanceFromBelnonoForMinScore		= 8f;
	public float	ConstantScorePerSecond				= 250;
	public float	CoinScoreDuringRun					= 100;
	public float	MinScorePerSecond					= 0;
	public float	MaxScorePerSecond					= 5000;
	public float	DistanceFromBelnonoForMaxScore		= 0;
	/// <summary>
	/// Each multiplier end pairs a time-left fraction with a multiplier: by default 0 maps to 0 and
	/// 1 maps to 1.
	/// </summary>
	public float	PercentTimeLeftForMinimumScoreMultiplier            = 0;
	public float	MinimumScoreMultiplier								= 0;
	public float	PercentTimeLeftForMaximumScoreMultiplier            = 1;
	public float	MaximumScoreMultiplier								= 1;
}
