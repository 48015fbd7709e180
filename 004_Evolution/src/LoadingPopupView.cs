/*
 * Loading popup whose model is the message text. Setting Model spawns a new loading icon through
 * InstantiatePrefab, destroying the previous one, and copies the text onto the icon's
 * ActivityIndicatorViewController if it has one. Show and Hide only toggle the object. Kill raises
 * Closed, destroys the object and then runs onKilled, with no transition.
 */
using System;
using Evolution.Common;
using Evolution.Interfaces;
using Evolution.UI.Popup;
using UnityEngine;

public class LoadingPopupView : MonoBehaviour, IViewModel<string>, IPopup
{
    public InstantiatePrefab LoadingIconPrefab;

    private Action _closed;
    private string _loadingText;

    public string Model
    {
        get { return _loadingText; }
        set
        {
            _loadingText = value;

            // The two-argument overload destroys the last icon first, so setting Model again
            // leaves a single spinner.
            var instance = LoadingIconPrefab.Execute(true, true);
            ActivityIndicatorViewController activityIndicator;
            if (instance.TryGetComponent<ActivityIndicatorViewController>(out activityIndicator))
            {
                activityIndicator.Text = _loadingText;
            }
        }
    }

    public event Action Closed
    {
        add { _closed += value; }
        remove { _closed -= value; }
    }

    public void Show()
    {
        gameObject.SetActive(true);
    }

    public void Hide()
    {
        gameObject.SetActive(false);
    }

    public void Kill(Action onKilled = null)
    {
        // An exception from a Closed listener is logged and swallowed, so the popup is still
        // destroyed and onKilled still runs.
        try
        {
            _closed?.Invoke();
        }
        catch (Exception e)
        {
            Debug.Log("Caught Exception: " + e);
        }
        // Unity defers Destroy to the end of the frame, so the object still exists while onKilled
        // runs.
        if (gameObject != null)
            Destroy(gameObject);

        if (onKilled != null)
        {
            Debug.Log("Firing onkilled");
            onKilled();
        }
    }

    public void SetParent(Transform parent)
    {
        transform.SetParent(parent, false);
    }

    Transform IPopup.transform { get { return transform; } }
}
