/*
 * Runs a list of commands from chosen Unity lifecycle events. ExecuteOn is a flags value, so one
 * component can fire on several events. Each enabled event calls Execute, which runs every command
 * in array order.
 */
using Evolution.Common;
using UnityEngine;

/// <summary>
/// Each member is a distinct bit; for example, Start | Enable is 6 and fires on both events.
/// </summary>
public enum ExecuteOn
{
    Awake = 1 << 0,
    Start = 1 << 1,
    Enable = 1 << 2,
    Disable = 1 << 3,
    Update = 1 << 4,
    LateUpdate = 1 << 5,
    Destroy = 1 << 6,
    ApplicationQuit = 1 << 7,
    ApplicationFocus = 1 << 8
}


public class CommandExecutor : MonoBehaviour
{
    public Command[] Commands;

    [EnumFlag]
    public ExecuteOn ExecuteOn;

    void Awake()
    {
        if (ExecuteOn.HasFlag(ExecuteOn.Awake)) Execute();
    }

    void Start()
    {
        if (ExecuteOn.HasFlag(ExecuteOn.Start)) Execute();
    }

    void OnEnable()
    {
        if (ExecuteOn.HasFlag(ExecuteOn.Enable)) Execute();
    }

    void OnDisable()
    {
        if (ExecuteOn.HasFlag(ExecuteOn.Disable)) Execute();
    }

    void Update()
    {
        if (ExecuteOn.HasFlag(ExecuteOn.Update)) Execute();
    }

    void LateUpdate()
    {
        if (ExecuteOn.HasFlag(ExecuteOn.LateUpdate)) Execute();
    }

    void OnDestroy()
    {
        if (ExecuteOn.HasFlag(ExecuteOn.Destroy)) Execute();
    }

    void OnApplicationQuit()
    {
        if (ExecuteOn.HasFlag(ExecuteOn.ApplicationQuit)) Execute();
    }

    void OnApplicationFocus(bool gotFocus)
    {
        // Only regaining focus counts; losing focus never runs the commands.
        if (!gotFocus) return;
        if (ExecuteOn.HasFlag(ExecuteOn.ApplicationFocus)) Execute();
    }

    public void Execute()
    {
        foreach (var command in Commands)
        {
            command.Execute();
        }
    }
}
