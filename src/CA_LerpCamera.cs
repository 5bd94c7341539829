/*
 * Turns the horizontal distance between two tracked transforms into the zoom factor that the base
 * lerp camera uses. The distance is scaled between the min- and max-zoom distances by
 * Tools.ToClampedPercent, and the result is reshaped by a curve.
 */
using UnityEngine;

public class CA_LerpCamera : LerpBetweenCamera
{
	[SerializeField] private Transform _mainCharacterTransform;
	[SerializeField] private Transform _belnonoTransform;

	[SerializeField] private float _distanceBetweenCharactersForMinZoom = 3.0f;
	[SerializeField] private float _distanceBetweenCharactersForMaxZoom = 15.0f;

	[SerializeField] private AnimationCurve _distanceFactor = new AnimationCurve(new Keyframe(0.0f, 0.0f, 0.0f, 1.0f),
	                                                                             new Keyframe(1.0f, 1.0f, 1.0f, 0.0f));
	
	protected override float GetDistanceFactor()
	{
		Vector3 diff = _mainCharacterTransform.position - _belnonoTransform.position;
		// Height is zeroed, so a jump or a drop between the two characters does not change the
		// zoom.
		diff.y = 0;
		return _distanceFactor.Evaluate(Tools.ToClampedPercent(diff.magnitude, _distanceBetweenCharactersForMinZoom, _distanceBetweenCharactersForMaxZoom));
	}
}
