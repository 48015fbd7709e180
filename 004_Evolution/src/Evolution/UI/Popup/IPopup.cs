/*
 * Contract for a popup that shows, hides, is killed with an optional callback, reparents and
 * raises Closed.
 */
using System;
using UnityEngine;

namespace Evolution.UI.Popup
{
    public interface IPopup
    {
        Transform transform { get; }
        event Action Closed;
        void Show();
        void Hide();
        void Kill(Action onKilled = null);
        void SetParent(Transform parent);
    }
    
}
