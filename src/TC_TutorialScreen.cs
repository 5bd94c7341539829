/*
 * Tutorial screen that runs three Inspector-set lists of game flow commands at enter, at the pause
 * hook and at exit, and turns the HUD pause option off or on. Each command is applied in list
 * order to the ToxicityChallengeGameManager instance or to the TC_HUDData singleton. A command can
 * flag tutorial state, lock or unlock input, show, start or hide the timer, show or hide the
 * urchin gauge, or simulate swipes by sending jump and slide events or requesting lane changes.
 * Commands without a case are ignored.
 */
using UnityEngine;

using System.Collections.Generic;


/// <summary>
/// Toxicity Challenge tutorial screen, processes game flow commands:
/// -On enter
/// -On pause
/// -On exit
/// </summary>
public class TC_TutorialScreen : GenericTutorialScreen
{
    [SerializeField]
    private List<TC_GameFlowCommand> _tutorialCommandsEnter = new List<TC_GameFlowCommand>();
    [SerializeField]
    private List<TC_GameFlowCommand> _tutorialCommandsOnUnpause = new List<TC_GameFlowCommand>();
    [SerializeField]
    private List<TC_GameFlowCommand> _tutorialCommandsExit = new List<TC_GameFlowCommand>();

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
        ManagerSingleton<TC_HUDData>.Instance.IsPauseEnabled = false;
    }

    protected override void EnableHUD()
    {
        ManagerSingleton<TC_HUDData>.Instance.IsPauseEnabled = true;
    }

    /// <summary>
    /// Public and static so other code can run a command list too; the game manager is fetched once
    /// before the loop, so every command acts on that same instance.
    /// </summary>
    public static void ProcessGameCommand(List<TC_GameFlowCommand> commands)
    {
        ToxicityChallengeGameManager gameManager = ToxicityChallengeGameManager.Instance;
        foreach (TC_GameFlowCommand command in commands)
        {
            // Duplicate entries run again, e.g. two SwipeRight entries request two lane changes of
            // +1 in a row.
            switch (command)
            {
                case TC_GameFlowCommand.StartTutorial:          gameManager.IsTutorialLevel = true; break;
                case TC_GameFlowCommand.ConfirmTutorialExit:    gameManager.ConfirmEndTutorial(); break;
                // TutorialComplete only stops block spawning; confirming the end of the tutorial
                // is the separate ConfirmTutorialExit command.
                case TC_GameFlowCommand.TutorialComplete:       gameManager.StopSpawningBlocks = true; break;

                case TC_GameFlowCommand.SwipeUp:
                    gameManager.GetMainCharacter().EventReceiver.SendEvent<ToxicityChallengeMCEventList.eEvents>(ToxicityChallengeMCEventList.eEvents.ke_Jump);
                    break;

                case TC_GameFlowCommand.SwipeDown:
                    gameManager.GetMainCharacter().EventReceiver.SendEvent<ToxicityChallengeMCEventList.eEvents>(ToxicityChallengeMCEventList.eEvents.ke_Slide);
                    break;

                case TC_GameFlowCommand.SwipeLeft:
                    // Lane steps are -1 for left and +1 for right.
                    gameManager.GetMainCharacterController().Control.RequestLaneChange(-1);
                    break;

                case TC_GameFlowCommand.SwipeRight:
                    gameManager.GetMainCharacterController().Control.RequestLaneChange(1);
                    break;

                case TC_GameFlowCommand.LockInput:              gameManager.IsLockedInput = true; break;
                case TC_GameFlowCommand.UnlockInput:            gameManager.IsLockedInput = false; break;

                case TC_GameFlowCommand.ShowTimer:              ManagerSingleton<TC_HUDData>.Instance.IsGameTimerVisible = true; break;
                case TC_GameFlowCommand.StartTimer:             ManagerSingleton<TC_HUDData>.Instance.ClockStarted = true; break;
                case TC_GameFlowCommand.HideTimer:              ManagerSingleton<TC_HUDData>.Instance.IsGameTimerVisible = false; break;

                case TC_GameFlowCommand.ShowUrchinGauge:        ManagerSingleton<TC_HUDData>.Instance.IsUrchinGaugeVisible = true; break;
                case TC_GameFlowCommand.HideUrchinGauge:        ManagerSingleton<TC_HUDData>.Instance.IsUrchinGaugeVisible = false; break;

            }
        }
    }
}
