/*
 * A collectable coin that spins every frame and, once sent toward a transform, flies there with
 * steadily rising speed; while idle, it advances a bobbing phase instead. Whether it shows can be
 * decided by a static delegate that replaces the base collectable rule.
 */
using UnityEngine;

public class Coin : Collectable
{
	public delegate bool DelegateCoinsActive();

	/// <summary>
	/// When this is set, ShouldBeActive returns only its answer, ignoring the base delegate and the
	/// spawn latch.
	/// </summary>
	public static DelegateCoinsActive CoinsActiveDelegate;
	
	public enum State
	{
		Idle,
		GoingToTransform
	}

    #region EDITOR_PROPERTIES
    public SoundBank SoundBank;
    public Transform ModelTransform;
    public Transform ShadowTransform;

	public float BobbingSpeed = 1.0f;
	public float RotationSpeed = 180.0f;
	public float AmplitudeY = 0.25f;
	public float AmplitudeX = 0.1f;
	public float PhaseSpeedY = 1.0f;
	public float PhaseSpeedX = 0.5f;

	[SerializeField] private float _value = 1.0f;
	#endregion

	#region PUBLIC_PROPERTIES
	public float Value
	{
		get { return _value; }
	}
	#endregion

	#region PRIVATE_MEMBERS
	private State _state;
	private float _phase;
    private Transform _targetTransform;
    private float _followSpeed;
    private Vector3 _startLocalPosition;
    private Transform CoinTransform;
	/// <summary>
	/// This is the angle rate, per second, that Update passes to RotateAround.
	/// </summary>
	private const float kRotationSpeed = 5.0f;
	#endregion

	#region EDITOR_PROPERTIES
	public bool ZeroOutY = true;
	#endregion

	#region PUBLIC_FUNCTIONS
	public override void Reinit()
	{
		base.Reinit();

		_state = State.Idle;
		_phase = 0.0f;
		_followSpeed = 0.0f;
		CachedGameObject.SetActive(true);
		
		// Falls back to the coin's own transform when no ModelCoin child exists. The chosen
		// transform's local position is kept as the rest position.
		CoinTransform = transform.FindChild("ModelCoin");
		if(CoinTransform == null)
		{
			CoinTransform = CachedTransform;
		}
		
		_startLocalPosition = CoinTransform.localPosition;
	}

	public override void Collect()
	{
		base.Collect();
		SoundBank.Play("pickup");
	}

	#endregion

	#region MONO_FUNCTIONS

	public void Update()
	{
        if (_state == State.GoingToTransform && _targetTransform != null)
        {
            // Speed rises by 100 units/s every second. For example, after 0.5 s of flight the coin
            // covers about 50 units/s.
            _followSpeed += 100.0f * Time.deltaTime;
            CachedTransform.position = VectorTools.MoveToward(CachedTransform.position, _targetTransform.position, _followSpeed * Time.deltaTime);
        }
        else
        {
            // The phase advances only while the coin is not flying to a target.
            _phase += BobbingSpeed * Time.deltaTime;
        }
        
        if(ZeroOutY)
        {
        	// Pins the shadow just above y = 0 whatever the coin's height.
        	ShadowTransform.position = new Vector3(ShadowTransform.position.x, 0.01f, ShadowTransform.position.z);
        }

		CachedTransform.RotateAround(CachedTransform.up, kRotationSpeed*Time.deltaTime);
    }

	internal void GoToTransform(Transform targetTransform)
	{
		_state = State.GoingToTransform;
		_targetTransform = targetTransform;
	}

	public override bool ShouldBeActive()
	{
		if(CoinsActiveDelegate != null)
		{
			return CoinsActiveDelegate();
		}

		return true;
	}

	/// <summary>
	/// Hiding a coin not yet collected resets it to idle so it returns from any magnet flight when
	/// shown again; a collected coin stays collected.
	/// </summary>
	protected override void RefreshActiveState(bool isActive)
	{
		base.RefreshActiveState(isActive);
		if(isActive == false && !IsCollected)
		{
			Reinit();
		}
	}
	#endregion
}
