using UnityEngine;

/// <summary>
/// Tweens the object's position.
/// </summary>
[AddComponentMenu("NGUI/Tween/InitialOffsetTweenPosition")]
public class InitialOffsetTweenPosition : TweenPosition {

	/// <summary>
	/// On Enable
	/// </summary>
	protected override void OnEnable()
	{
		// Call parent OnEnable
		base.OnEnable();

		// Reset movment
		Reset();
		
		// Set initial position
		cachedTransform.localPosition   = from;
	}
}
