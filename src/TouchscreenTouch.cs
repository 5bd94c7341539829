using UnityEngine;

/// <summary>
/// A TouchInfo that follows one finger of Input.touches; made on the frame the finger goes down.
/// </summary>
public class TouchscreenTouch : TouchInfo
{
	private int mi_FingerId;

	public TouchscreenTouch( int ai_FingerId )
	{
		mi_FingerId = ai_FingerId;
		mb_Pressed = true;
		foreach ( Touch lk_Touch in Input.touches )
		{
			if ( lk_Touch.fingerId == mi_FingerId )
			{
				mv2_StartPosition = mv2_Position = lk_Touch.position;
			}
		}
	}

	public override void Update()
	{
		base.Update();
		if ( !mb_Exists || mb_Released )
		{
			return;
		}

		// A finger missing from Input.touches has lifted too.
		mb_Released = true;
		foreach ( Touch lk_Touch in Input.touches )
		{
			if ( lk_Touch.fingerId == mi_FingerId )
			{
				mv2_Position = lk_Touch.position;
				mb_Released = lk_Touch.phase == TouchPhase.Ended || lk_Touch.phase == TouchPhase.Canceled;
			}
		}
		CheckSwipe();
	}
}
