// NGUI stand-in (2.x API): a slider holds its value between 0 and 1.
using UnityEngine;

public class UISlider : MonoBehaviour
{
	[SerializeField] private float rawValue = 1f;

	public float sliderValue
	{
		get { return rawValue; }
		set { rawValue = Mathf.Clamp01( value ); }
	}
}
