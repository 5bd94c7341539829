/// <summary>
/// Recognised gestures: taps on screen regions and four swipe directions.
/// </summary>
public enum GestureType
{
	None,
	TapOnScreen,
	SwipeLeft,
	SwipeRight,
	SwipeUp,
	SwipeDown,
	TapOnLeftScreen,
	TapOnRightScreen,
	TapOnUpScreen,
	TapOnDownScreen
}
