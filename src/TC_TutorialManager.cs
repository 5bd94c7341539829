/*
 * Shows and hides tutorial windows by state name as the character passes tutorial triggers.
 * Instance returns the instance recorded by Init, or loads and creates one from the
 * TC_TutorialManager prefab under Resources. TriggerEnter ignores repeats from the same object
 * until TriggerExit clears it. Starting the tutorial shows the start window, unlocks input and
 * then runs the start commands.
 */
using System.Collections.Generic;
using UnityEngine;

public class TC_TutorialManager : UIManager
{
    private static TC_TutorialManager _ownInstance = null;
    private GameObject _lastGameObject;

    [SerializeField]
    private List<TC_GameFlowCommand> _tutorialCommandOnStart = new List<TC_GameFlowCommand>() {};


    protected override void Start()
    {
        base.Start();

        StartTutorial();
    }

    protected override void Init()
    {
        _ownInstance = this;
    }

    public void Update()
    {
        
    }

    public void TriggerEnter(GameObject go, string stateName)
    {
        // Consecutive entries from the same object open the window only once; an entry from a
        // different object replaces it.
        if (_lastGameObject == go)
        {
            return;
        }
        _lastGameObject = go;
        ShowWindow(stateName);

    }

    public void TriggerExit(GameObject go, string stateName)
    {
        if (_lastGameObject == go)
        {
            _lastGameObject = null;
        }
        // The window is hidden even when the exiting object is not the one recorded.
        HideWindow(stateName);
    }

    public void StartTutorial()
    {
        Reset();

        TC_TutorialScreen.ProcessGameCommand(_tutorialCommandOnStart);
    }

    public static TC_TutorialManager Instance
    {
        get
        {
            if (_ownInstance == null)
            {
                TC_TutorialManager prefabObject = Resources.Load("UIWindow/TC_TutorialManager", typeof(TC_TutorialManager)) as TC_TutorialManager;
                _ownInstance = Instantiate(prefabObject) as TC_TutorialManager;

                // An instance created through this getter has IsTheSingleton set to false.
                _ownInstance.IsTheSingleton = false;
            }
            return _ownInstance;
        }
    }

    public static bool IsValid()
    {
        // Unity's object-to-bool conversion gives false when no instance is recorded or the
        // recorded one has been destroyed.
        return _ownInstance;
    }

    public void Reset()
    {
        ShowWindowInternal(StartWindow, true);

        List<TC_GameFlowCommand> commands = new List<TC_GameFlowCommand>() { TC_GameFlowCommand.UnlockInput };
        TC_TutorialScreen.ProcessGameCommand(commands);
    }
}
