/*
 * Turns designer-set lists of GameFlowCommand values into direct changes on the chase game's
 * singletons: the game manager, its Belnono controller and main character, the tutorial manager
 * and the HUD data. Each tutorial screen holds three lists, run from its enter, pause and exit
 * hooks through the static ProcessGameCommand, which other code can also call with any list.
 * Whether the player can pause is switched separately through the HUD data in DisableHUD and
 * EnableHUD.
 */
using UnityEngine;
using System.Collections.Generic;

public class CA_TutorialScreen : GenericTutorialScreen
{
	/// <summary>
	/// Each list runs front to back, so the order set in the inspector is the order the effects
	/// happen, and an empty list does nothing.
	/// </summary>
	[SerializeField] private List<GameFlowCommand> _tutorialCommandsEnter = new List<GameFlowCommand>();
	[SerializeField] private List<GameFlowCommand> _tutorialCommandsOnUnpause = new List<GameFlowCommand>();
	[SerializeField] private List<GameFlowCommand> _tutorialCommandsExit = new List<GameFlowCommand>();
	
	/// <summary>
	/// This hook runs the list named for unpausing.
	/// </summary>
	protected override void ProcessOnPause()
	{
		ProcessGameCommand(_tutorialCommandsOnUnpause);
	}
	
	protected override void ProcessOnEnter()
	{
		ProcessGameCommand(_tutorialCommandsEnter);
	}
	
	protected override void ProcessOnExit()
	{
		ProcessGameCommand(_tutorialCommandsExit);
	}

	protected override void DisableHUD()
	{
		ManagerSingleton<CA_HUDData>.Instance.IsPauseEnabled = false;
	}	
	
	protected override void EnableHUD()
	{
		ManagerSingleton<CA_HUDData>.Instance.IsPauseEnabled = true;
	}		
	
	/// <summary>
	/// Commands are applied one by one with no check of current state, so repeating a command
	/// rewrites the same value, and a value the switch does not list is ignored. A null list throws
	/// at the foreach.
	/// </summary>
	public static void ProcessGameCommand(List<GameFlowCommand> commands)
	{
		ChaseBelnonoGameManager gameManager = ChaseBelnonoGameManager.Instance;
		
		foreach(GameFlowCommand command in commands)
		{
			switch(command)
			{
			case GameFlowCommand.MoveBelnonoOutScreen:
				gameManager.BelnonoControl.ControlledObject.IsNeededOffScreen = true;
				break;
				
			case GameFlowCommand.CancelMoveBelnonoOutScreen:
				gameManager.BelnonoControl.ControlledObject.IsNeededOffScreen = false;
				break;

			// Moving Belnono near the main character also switches on tap-to-ride, and cancelling
			// switches it off, so the two always change together.
			case GameFlowCommand.MoveBelnonoNearMC:
				gameManager.BelnonoControl.ControlledObject.IsNeededNearMC = true;
				CA_TutorialManager.Instance.IsTapToRideActivated = true;
				break;
				
			case GameFlowCommand.CancelMoveBelnonoNearMC:
				gameManager.BelnonoControl.ControlledObject.IsNeededNearMC = false;
				CA_TutorialManager.Instance.IsTapToRideActivated = false;
				break;
				
			case GameFlowCommand.HideGameTimeSlider:
				ManagerSingleton<CA_HUDData>.Instance.IsGameTimerVisible = false;
				break;

			case GameFlowCommand.ShowGameTimeSlider:
				ManagerSingleton<CA_HUDData>.Instance.IsGameTimerVisible = true;
				break;
				
			case GameFlowCommand.StartTutorial:
				gameManager.IsTutorialLevel = true;
				break;
				
			// EndGame(true) is called while IsTutorialLevel is still true, and the flag is cleared
			// only after it returns.
			case GameFlowCommand.EndTutorial:
				Debug.Log ("EndTutorial\n");
				gameManager.EndGame(true);
				gameManager.IsTutorialLevel = false;
				break;
				
			// The swipe and tap commands send the same events a player gesture would, so a
			// tutorial step can perform a move for the player.
			case GameFlowCommand.SwipeUp:
				gameManager.GetMainCharacter().po_EventReceiver.SendEvent(ChaseBelnonoMCEventList.eEvents.ke_Jump);
				break;

			case GameFlowCommand.SwipeDown:
				gameManager.GetMainCharacter().po_EventReceiver.SendEvent(ChaseBelnonoMCEventList.eEvents.ke_Slide);
				break;
				
			case GameFlowCommand.SwipeLeft:
				gameManager.GetMainCharacter().po_EventReceiver.SendEvent(ChaseBelnonoMCEventList.eEvents.ke_StrafeLeft);
				break;
				
			case GameFlowCommand.SwipeRight:
				gameManager.GetMainCharacter().po_EventReceiver.SendEvent(ChaseBelnonoMCEventList.eEvents.ke_StrafeRight);
				break;
				
			case GameFlowCommand.LockInput:
				gameManager.GetMainCharacter().IsLockedInput = true;
				break;
				
			case GameFlowCommand.UnlockInput:
				gameManager.GetMainCharacter().IsLockedInput = false;
				break;
				
			// Unlike MoveBelnonoNearMC, this turns tap-to-ride on without moving Belnono, and no
			// command here turns it off on its own.
			case GameFlowCommand.TapToRideActivate:
				CA_TutorialManager.Instance.IsTapToRideActivated = true;
				break;
				
			case GameFlowCommand.DisableRidingTime:
				CA_TutorialManager.Instance.IsRidingTimeActivated = false;
				break;
				
			case GameFlowCommand.ActivateRidingTime:
				CA_TutorialManager.Instance.IsRidingTimeActivated = true;
				break;

			// Grabbing switches the main character's state machine straight into the pounce state
			// instead of sending an event.
			case GameFlowCommand.GrabBelnono:
				gameManager.GetMainCharacterController().Control.ChangeState(typeof(ChaseBelnonoMCState_Pounce));
				break;
				
			case GameFlowCommand.TapLeft:
				gameManager.GetMainCharacter().SendEvent(ChaseBelnonoMC.eEvents.ke_ScreenTappedLeft);
				break;
				
			case GameFlowCommand.TapRight:
				gameManager.GetMainCharacter().SendEvent(ChaseBelnonoMC.eEvents.ke_ScreenTappedRight);
				break;
				
			case GameFlowCommand.TutorialComplete:
				gameManager.ConfirmEndTutorial();
				break;

			// Catchability is one status bit: clearing ke_Uncatchable makes Belnono catchable, and
			// setting it makes Belnono uncatchable again.
			case GameFlowCommand.MakeBelnonoCatchable:
				gameManager.BelnonoControl.ControlledObject.StatusFlags.ClearFlag(Belnono.eStatusFlags.ke_Uncatchable);
				break;
				
			case GameFlowCommand.MakeBelnonoUncatchable:
				gameManager.BelnonoControl.ControlledObject.StatusFlags.SetFlag(Belnono.eStatusFlags.ke_Uncatchable);
				break;
			}
		}
	}
}
