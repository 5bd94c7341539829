/*
 * Makes a light flicker like fire: each time a GameTimer reports true, it picks a random target
 * intensity, range and spot angle around the values captured at Awake. Every frame the light is
 * blended from where it was toward that target. An optional particle system's emission rate
 * follows the same blend, scaled by where the intensity pick fell in its allowed range. LightInfo
 * holds the three light values, and its setters clamp each to zero or above.
 */
using UnityEngine;

[System.Serializable]
public class LightInfo
{
	[SerializeField]
	private float mf_Intensity;
	public float Intensity
	{
		get{return mf_Intensity;}
		set{mf_Intensity = Mathf.Max(value, 0.0f);}
	}
	
	[SerializeField]
	private float mf_Range = 5.0f;
	public float Range
	{
		get{return mf_Range;}
		set{mf_Range = Mathf.Max(value, 0.0f);}
	}
	
	[SerializeField]
	private float mf_SpotAngle;
	public float SpotAngle
	{
		get{return mf_SpotAngle;}
		set{mf_SpotAngle = Mathf.Max(value, 0.0f);}
	}
	
	/// <summary>
	/// The constructors store values as given, without the zero clamp; only the property setters
	/// clamp.
	/// </summary>
	public LightInfo(float intensity, float range, float spotAngle)
	{
		mf_Intensity = intensity;
		mf_Range = range;
		mf_SpotAngle = spotAngle;	
	}
	
	public LightInfo(Light light)
	{
		mf_Intensity = light.intensity;
		mf_Range = light.range;
		mf_SpotAngle = light.spotAngle;
	}
}


public class FireLightAnimation : MonoBehaviour {
	
	[SerializeField]
	private Light mo_Light;
	
	/// <summary>
	/// Largest random deviation for each value; each target lies within Init plus or minus Delta
	/// before clamping.
	/// </summary>
	[SerializeField]
	private LightInfo mo_LightInfo_Delta;
	private LightInfo mo_LightInfo_StartAnim;
	private LightInfo mo_LightInfo_Target;
	private LightInfo mo_LightInfo_Init;
	
	[SerializeField]
	private ParticleSystem mo_ParticuleSystem;
	
	[SerializeField]
	private float mf_ParticuleRate_Delta;
	private float mf_ParticuleRate_Init;
	private float mf_ParticuleRate_Target;
	private float mf_ParticuleRate_StartAnim;
	
	[SerializeField]
	private GameTimer mo_ConfigTime = new GameTimer(1.0f, true);
	
	public void Awake()
	{
		mo_LightInfo_Init = new LightInfo(mo_Light);
		mo_LightInfo_StartAnim = new LightInfo(mo_Light);
		mo_LightInfo_Target = new LightInfo(mo_Light);
		
		if(mo_ParticuleSystem)
		{
			mf_ParticuleRate_Init = mo_ParticuleSystem.emissionRate;
		}
	}
	
	public void ComputeNextLightConfig()
	{
		// intensity
		float intensityOffset = Random.Range(-mo_LightInfo_Delta.Intensity, mo_LightInfo_Delta.Intensity);
		// The setter clamps at zero: with Init intensity 0.2 and Delta 0.5, an offset of -0.4
		// gives -0.2, stored as 0.
		mo_LightInfo_Target.Intensity = mo_LightInfo_Init.Intensity + intensityOffset;
		
		// range
		mo_LightInfo_Target.Range = mo_LightInfo_Init.Range + Random.Range(-mo_LightInfo_Delta.Range, mo_LightInfo_Delta.Range);
		
		// spot angle
		mo_LightInfo_Target.SpotAngle = mo_LightInfo_Init.SpotAngle + Random.Range(-mo_LightInfo_Delta.SpotAngle, mo_LightInfo_Delta.SpotAngle);
		
		// Takes the light's current values, so the next blend starts where the last one stopped,
		// with no jump.
		mo_LightInfo_StartAnim = new LightInfo(mo_Light);
		
		// flare computing
		float ratio = 0.0f;
		if(mo_LightInfo_Delta.Intensity != 0.0f)
		{
			// The ratio lies in -1 to 1: offset 0.25 with Delta 0.5 gives 0.5, so an initial rate
			// of 10 with a rate delta of 4 targets 12. With a zero intensity delta the ratio stays
			// 0 and the rate target is the initial rate.
			ratio = intensityOffset / mo_LightInfo_Delta.Intensity;
		}
		
		if(mo_ParticuleSystem)
		{
			mf_ParticuleRate_StartAnim = mo_ParticuleSystem.emissionRate;
		}
		mf_ParticuleRate_Target = mf_ParticuleRate_Init + ratio * mf_ParticuleRate_Delta;
	}
	
	/// <summary>
	/// Until the first new config is picked, start and target both hold the Awake values, so the
	/// light holds steady.
	/// </summary>
	public void Update()
	{
		if(mo_ConfigTime.UpdateTimer(Time.deltaTime))
		{
			ComputeNextLightConfig();
		}
		
		float currentRatio = mo_ConfigTime.GetCurrentRatio();
		
		mo_Light.intensity = Mathf.Lerp(mo_LightInfo_StartAnim.Intensity, mo_LightInfo_Target.Intensity, currentRatio);
		mo_Light.range = Mathf.Lerp(mo_LightInfo_StartAnim.Range, mo_LightInfo_Target.Range, currentRatio);
		mo_Light.spotAngle = Mathf.Lerp(mo_LightInfo_StartAnim.SpotAngle, mo_LightInfo_Target.SpotAngle, currentRatio);
		
		if(mo_ParticuleSystem)
		{
			mo_ParticuleSystem.emissionRate = Mathf.Lerp(mf_ParticuleRate_StartAnim, mf_ParticuleRate_Target, currentRatio);
		}
	}
}
