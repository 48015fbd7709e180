/*
 * Serializable UnityEvent carrying a User, so listeners can be wired in the inspector.
 */
using Evolution.Social;
using UnityEngine.Events;

[System.Serializable]
public class OnUserInitialized : UnityEvent<User>
{

}
