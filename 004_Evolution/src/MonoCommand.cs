using Evolution.UI.ViewControllers;
using UnityEngine;

/// <summary>
/// Mono version of the ICommand interface (Makes it so I don't have to keep writing the two interface calls. Plus allows it to be inverface in the inspector).
/// </summary>
public abstract class MonoCommand : MonoBehaviour, ICommand
{
    /// <summary>
    /// Single entry point so commands can be linked in the inspector as components.
    /// </summary>
    public abstract void Invoke(object args = null);
}
