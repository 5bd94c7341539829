/*
 * Tutorial flow commands for the toxicity challenge: input, swipes, urchins, gauge and timer.
 */
using UnityEngine;

public enum TC_GameFlowCommand
{
	StartTutorial,
	TutorialComplete,
	LockInput,
	UnlockInput,
	SwipeLeft,
	SwipeRight,
	SwipeUp,
	SwipeDown,
	ClickOnUrchin,
	ConfirmTutorialExit,
	ShowUrchinGauge,
	HideUrchinGauge,
	ShowTimer,
	HideTimer,
	StartTimer
}
