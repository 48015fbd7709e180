/*
 * Abstract ScriptableObject base for unlock rules: status, progress, description and icon.
 */
using UnityEngine;

namespace Evolution.Interfaces
{
    public abstract class UnlockCondition : ScriptableObject
    {
        public Sprite Icon;

        public abstract bool IsUnlocked();
        public abstract float Progress { get; }
        public abstract string UnlockDescription { get; }
    }
}
