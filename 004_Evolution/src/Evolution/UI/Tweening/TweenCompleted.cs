/*
 * Serializable UnityEvent that carries one bool, so listeners set in the inspector receive a flag.
 */
using System;
using UnityEngine;
using UnityEngine.Events;

namespace Evolution.UI.Tweening
{
    [Serializable]
    public class TweenCompleted : UnityEvent<bool>
    {
    }
}
