/*
 * Shows a factor from 0 to 1 as a needle angle, and as a colour picked by the factor's distance
 * from 0.5.
 */
using UnityEngine;

public class UIRideIndicator : MonoBehaviour 
{
	[SerializeField]
	private Transform _pivotUI = null;
	
	[SerializeField]
	private UISprite _indicator = null;
	
	[SerializeField]
	private Color[] _indicatorStates = null;
	
	[SerializeField]
	private float _startAngle = -90;
	
	[SerializeField]
	private float _endAngle = 90;
	
	private int _indicatorState = -1;
	
	private float _lastFactor = -1.0f;
 
	public void UpdateValue(float factor)
	{
		// Repeated values are skipped. _lastFactor starts outside 0 to 1, so a first call is
		// never skipped.
		if(factor == _lastFactor)
		{
			return;
		}
		
		// The distance from 0.5 is scaled so that 0.5 gives 0.02 and 0 or 1 give 1.02, then mapped
		// onto the colour indices and truncated. The colour is set again only when the index
		// changes.
		int state = (int)Tools.PercentToRange((Mathf.Abs(factor - 0.5f) + 0.01f) / 0.5f, 0.0f, (_indicatorStates.Length - 1));
		if(_indicatorState != state)
		{
			_indicatorState = state;
			_indicator.color = _indicatorStates[_indicatorState];
		}
		_lastFactor = factor;
		
		// The factor is inverted, so 0 points at _endAngle, 1 at _startAngle and 0.5 halfway; the
		// pivot keeps its x and y rotation.
		factor = 1 - factor;
		
		Vector3 rot = _pivotUI.rotation.eulerAngles;
		rot.z = _startAngle + (_endAngle - _startAngle) * factor;
		
		_pivotUI.rotation = Quaternion.Euler(rot);
	}
}
