using UnityEngine;

/// <summary>
/// A scene-wired action; CommandExecutor and the tutorial triggers run lists of these.
/// </summary>
public abstract class Command : MonoBehaviour
{
    public abstract void Execute();
}
