/*
 * Commands for the game and tutorial flow, such as input locking, swipes and taps, and showing,
 * hiding and moving game elements.
 */
using UnityEngine;

public enum GameFlowCommand
{
	MoveBelnonoOutScreen,
	CancelMoveBelnonoOutScreen,
	HideGameTimeSlider,
	ShowGameTimeSlider,
	MoveBelnonoNearMC,
	CancelMoveBelnonoNearMC,
	StartTutorial,
	EndTutorial,
	LockInput,
	UnlockInput,
	SwipeLeft,
	SwipeRight,
	SwipeUp,
	SwipeDown,
	GrabBelnono,
	TapToRideActivate,
	DisableRidingTime,
	ActivateRidingTime,
	TapLeft,
	TapRight,
	TutorialComplete,
	MakeBelnonoCatchable,
	MakeBelnonoUncatchable,
}
