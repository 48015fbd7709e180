/*
 * Base for tutorial steps whose seen state is a player-pref key holding "1". Execute runs the
 * start commands and Exit runs the exit commands.
 */
using Evolution;
using Evolution.Common;
using Evolution.Interfaces;
using UnityEngine;


public abstract class TutorialTrigger : Command
{
    protected IPlayerPrefs _playerPrefService;
    public Command[] OnExitTriggers;

    public Command[] OnStartTriggers;

    public string PlayerPrefKey;

    public bool StartOnAwake;

    protected virtual void Awake()
    {
        _playerPrefService = ServiceLocator<ServiceContainer>.Instance.GetService<IPlayerPrefs>();
    }

    protected virtual void Start()
    {
        // With StartOnAwake set, an unseen tutorial runs in Start, while a seen one goes straight
        // to Exit if exit commands exist.
        if (StartOnAwake && !HasSeenTutorial())
            Execute();
        else if (StartOnAwake && HasSeenTutorial() && OnExitTriggers != null) Exit();
    }

    protected bool HasSeenTutorial()
    {
        return PlayerPrefs.GetString(PlayerPrefKey,"0") == "1";
    }

    public override void Execute()
    {
        if (OnStartTriggers != null)
        {
            foreach (var command in OnStartTriggers)
            {
                command.Execute();
            }
        }
    }

    protected virtual void Exit()
    {
        // OnExitTriggers must be non-null whenever Exit is reached.
        foreach (var command in OnExitTriggers)
        {
            command.Execute();
        }
    }
}
