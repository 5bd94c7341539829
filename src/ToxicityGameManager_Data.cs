/*
 * Tuning data for the toxicity challenge mode: public fields carry defaults, and the generic JSON
 * loader base, given this type as parameter, does the loading. The subclass only names the files,
 * a resources path and a bare file name, and routes downloads to a plugin singleton with the
 * loader's callback.
 */
using UnityEngine;

public class ToxicityGameManager_Data : AssetBundleJSONDataLoader<ToxicityGameManager_Data>
{
	public float TimeLostPerUrchin;
	public string AppUrlFacebook = "http://app.example/facebook";
	public string AppUrlTwitter = "http://app.example/twitter";
	public string AppUrlEmail = "http://app.example/email";

	public float JumpStartYVelocity = 15.5f;
	public float Gravity = 55f;
	public float SlideTime = 0.7875f;

	public float SecondChancesTimeRatio = 0.5f;
	public float PointsPerSecondAtMaxSpeed = 1000f;
	public float TimeBonusMultiplicationAfterSecondChance = 0.5f;
	/// <summary>
	/// Both arrays hold four values with a larger first entry (7000 against 4000, 3000 against
	/// 1000) than the three equal ones after it.
	/// </summary>
	public int[] TimeBonusPerUrchinHit = { 7000, 4000, 4000, 4000 };
	public int[] TimeBonusDifficultyMultiplierPerUrchinHit = { 3000, 1000, 1000, 1000 };

	/// <summary>
	/// Entries are listed as pairs; the first values rise (0, 0.5, 0.75, 0.875, 1), so keep the
	/// order when adding an entry.
	/// </summary>
	public AccelerationValues[] AccelerationValues = 
	{ 
		new AccelerationValues(0f, 20f),
		new AccelerationValues(0.5f, 10f),
		new AccelerationValues(0.75f, 3.5f),
		new AccelerationValues(0.875f, 1.5f),
		new AccelerationValues(1.0f, 0f)
	};

	/// <summary>
	/// Two entries of four floats; they differ in the first and third values, 0.65 against 0.3 and
	/// 2 against 4.
	/// </summary>
	public UrchinSpeedInfo[] UrchinSpeedInfo =
	{
		new UrchinSpeedInfo(0.65f,2f,2f,2f),
		new UrchinSpeedInfo(0.3f,2f,4f,2f),
	};

	/// <summary>
	/// Twenty-one entries; the first argument steps 90, 120, 150, 180, and the fourth and fifth
	/// mostly rise per entry but drop back at the twelfth (220000 to 175000).
	/// </summary>
	public TCLevelData[] TCLevelDatas =
	{
		new TCLevelData(90,5,0,125000,150000,new float[3]{300,300,300}),
		new TCLevelData(90,7,0,100000,125000,new float[3]{300,300,300}),
		new TCLevelData(90,15,0,110000,135000,new float[3]{300,300,300}),
		new TCLevelData(90,15,0,130000,155000,new float[3]{300,300,300}),
		new TCLevelData(90,15,0,140000,165000,new float[3]{300,300,300}),
		new TCLevelData(120,15,0,150000,180000,new float[3]{300,300,300}),
		new TCLevelData(120,15,0,160000,195000,new float[3]{300,300,300}),
		new TCLevelData(120,15,0,175000,210000,new float[3]{300,300,300}),
		new TCLevelData(120,15,0,190000,225000,new float[3]{300,300,300}),
		new TCLevelData(120,15,0,205000,245000,new float[3]{300,300,300}),
		new TCLevelData(150,15,0,220000,265000,new float[3]{300,300,300}),
		new TCLevelData(150,15,0,175000,200000,new float[3]{300,300,300}),
		new TCLevelData(150,15,0,180000,205000,new float[3]{300,300,300}),
		new TCLevelData(150,15,0,185000,210000,new float[3]{300,300,300}),
		new TCLevelData(150,15,0,190000,215000,new float[3]{300,300,300}),
		new TCLevelData(180,15,0,195000,220000,new float[3]{300,300,300}),
		new TCLevelData(180,15,0,200000,225000,new float[3]{300,300,300}),
		new TCLevelData(180,15,0,205000,230000,new float[3]{300,300,300}),
		new TCLevelData(180,15,0,210000,235000,new float[3]{300,300,300}),
		new TCLevelData(180,15,0,215000,240000,new float[3]{300,300,300}),
		new TCLevelData(180,15,0,220000,245000,new float[3]{300,300,300})
	};

	/// <summary>
	/// Same file name as FileName, prefixed with a subfolder path.
	/// </summary>
	protected override string ResourcesFileName
	{
		get { return "AmpsData/TC_GameSettings.json"; }
	}

	protected override string FileName
	{
		get { return "TC_GameSettings.json"; }
	}

	/// <summary>
	/// Passes dataLoadedFun.Invoke as a method-group delegate, so a later call from the singleton
	/// reaches the loader's callback.
	/// </summary>
	protected override void DownloadFile(string fileName, AssetBundleJSONDataLoader<ToxicityGameManager_Data>.DataLoaded dataLoadedFun)
	{
		ManagerSingletonPlugins<AmpsWrapper>.Instance.RegisterDownloadFile(fileName, dataLoadedFun.Invoke);
	}

	protected override void OnTestData()
	{

	}
}
