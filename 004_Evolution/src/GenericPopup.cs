/*
 * Minimal popup that shows, hides and dismisses itself. Show activates the object and plays an
 * ITransition opening if one is attached. Kill, also reached through Dismiss, plays the closing
 * transition only while the object is active in the hierarchy and otherwise closes at once. Both
 * paths raise Closed, then run the optional onKilled action, then destroy the object.
 */
using System;
using Evolution.Common;
using Evolution.UI;
using Evolution.UI.Popup;
using UnityEngine;

public class GenericPopup : MonoBehaviour, IPopup
{
    public event Action Closed
    {
        add { _closed += value; }
        remove { _closed -= value; }
    }

    private Action _closed;

    public void Show()
    {
        gameObject.SetActive(true);

        var panel = gameObject.GetInterface<ITransition>();
        panel?.OpenPanel(delegate { }, Transition.Custom, 1f);
    }

    public void Hide()
    {
        gameObject.SetActive(false);
    }

    public void Kill(Action onKilled = null)
    {
        var panel = gameObject.GetInterface<ITransition>();
        // A popup hidden with Hide takes the direct path, so it still raises Closed and is
        // destroyed without going through the transition.
        if (panel != null && gameObject.activeInHierarchy){
            panel.ClosePanel(true, delegate
            {
                _closed?.Invoke();
                onKilled?.Invoke();
                if (gameObject != null)
                    Destroy(gameObject);
            }, Transition.Custom, 1f);
        }
        else
        {
            _closed?.Invoke();
            onKilled?.Invoke();
            if (gameObject != null)
                Destroy(gameObject);
        }
    }

    public void Dismiss()
    {
        // Kill with no follow-up action.
        Kill();
    }

    public void SetParent(Transform parent)
    {
        transform.SetParent(parent, false);
    }

    Transform IPopup.transform { get { return transform; } }
}
