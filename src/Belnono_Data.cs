/*
 * Holds tuning values for Belnono's movement as public float fields whose initializers are the
 * defaults. It is loaded through the same AssetBundleJSONDataLoader pattern as the other settings
 * classes, with DownloadFile handing the file name and callback to AmpsWrapper.
 */
using UnityEngine;

public class Belnono_Data : AssetBundleJSONDataLoader<Belnono_Data>
{
	
	protected override string ResourcesFileName
	{
		// Written as a literal rather than built from FileName, so renaming the file means editing
		// both properties.
		get { return "AmpsData/BelnonoSettings.json"; }
	}
	
	protected override string FileName
	{
		get { return "BelnonoSettings.json"; }
	}
	
	protected override void DownloadFile( string fileName, AssetBundleJSONDataLoader<Belnono_Data>.DataLoaded dataLoadedFun )
	{
        ManagerSingletonPlugins<AmpsWrapper>.Instance.RegisterDownloadFile( fileName, new AmpsWrapperEvent.DataLoaded( dataLoadedFun.Invoke ) );
	}
	
	protected override void OnTestData() 
	{
		
	}
	
	// Power of Scarable
	public float StopMovementDistance					= 0.01f;
	public float MinRunSpeedPercent						= 0.35f;
	
	public float AccelerationPercent					= 2f;
	public float MatchCharacterSpeedOffset				= -1.2f;
	public float MaxDistanceBetweenCharacters			= 27.0f;
	public float DistanceBetweenCharactersForDeceleration = 20f;
	public float DistanceBetweenCharactersForSpeedBoost	= 2f;
	public float SpeedBurstSpeedPercent					= 2f;
	public float SpeedBurstAccelerationPercent			= 2f;
	public float TopSpeedPercentForRide					= 1.3f;
  public float MinPounceDistancePercentForSpeedBoost  = 0.5f;
  public float MaxPounceDistancePercentForSpeedBoost = 0.8f;
  public float MatchSpeedMultiplier					= 1.1f;
	/// <summary>
	/// The boost distance ranges grow with level: 3 to 6 at the minimum level and 6 to 10 at the
	/// maximum, with min below max in each pair.
	/// </summary>
	public float SpeedBoostMinDistanceAtMaxLevel		= 6.0f;
	public float SpeedBoostMaxDistanceAtMaxLevel		= 10.0f;
	public float SpeedBoostMinDistanceAtMinLevel		= 3.0f;
	public float SpeedBoostMaxDistanceAtMinLevel		= 6.0f;
}
