// NGUI stand-in (2.x API): a slider holds its value between 0 and 1, and tells its receiver when the value
// changes (functionName with the new value), as dragging the thumb does.
using UnityEngine;

public class UISlider : MonoBehaviour
{
	public GameObject eventReceiver;
	public string functionName = "OnSliderChange";

	[SerializeField] private float rawValue = 1f;

	public float sliderValue
	{
		get { return rawValue; }
		set
		{
			float lf_Value = Mathf.Clamp01( value );
			if ( lf_Value != rawValue )
			{
				rawValue = lf_Value;
				if ( eventReceiver != null )
				{
					eventReceiver.SendMessage( functionName, rawValue );
				}
			}
		}
	}
}
