/*
 * Base for one-time tutorials whose seen state is the string "1" stored in PlayerPrefs under
 * PlayerPrefKey. When StartOnAwake is set, Start either invokes the tutorial or, if it was already
 * seen, runs the exit triggers directly. Invoke runs the start commands and Exit runs the exit
 * commands.
 */
using Evolution;
using Evolution.Interfaces;
using UnityEngine;

public abstract class TutorialTrigger : MonoCommand
{
    public bool StartOnAwake = false;
    public MonoCommand[] OnStartTriggers;
    public MonoCommand[] OnExitTriggers;
    public string PlayerPrefKey;

    protected IPlayerPrefs _playerPrefService;

    protected virtual void Awake()
    {
        _playerPrefService = Singleton<ServiceContainer>.Instance.GetService<IPlayerPrefs>();
    }

    protected virtual void Start()
    {
        // Runs in Start, after this object's Awake has fetched the player-prefs service that
        // subclasses use.
        if (StartOnAwake && !HasSeenTutorial())
            Invoke();
        else if(StartOnAwake && HasSeenTutorial() && OnExitTriggers != null)
            Exit();
    }

    protected bool HasSeenTutorial()
    {
        // A missing key falls back to "0", so a tutorial that was never shown reads as unseen.
        return PlayerPrefs.GetString(PlayerPrefKey, "0") == "1";
    }

    public virtual void Invoke()
    {
        Invoke(null);
    }

    public override void Invoke(object args = null)
    {
        if (OnStartTriggers != null)
            foreach (var command in OnStartTriggers)
                command.Invoke();
    }

    protected virtual void Exit()
    {
        foreach (var command in OnExitTriggers)
            command.Invoke();
    }
}
