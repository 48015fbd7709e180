/*
 * Popup that shows another user's match statistics. Awake hides it and resolves localization and
 * the key-value service. Init records the user's name, raises a high-priority loading popup,
 * requests that user's STATISTICS group and fires OnUserInitialized. When the values arrive,
 * HandleRawData closes the loading popup, shows this panel and builds a ResultStats for
 * ResultsStatsView, reading absent keys as "0". Kill closes through the transition when one
 * exists, then raises Closed, runs the caller's callback and destroys the object.
 */
using System;
using System.Collections.Generic;
using Evolution;
using Evolution.Common;
using Evolution.Ranking;
using Evolution.Social;
using Evolution.UI;
using Evolution.UI.Popup;
using Evolution.Webservice;
using Evolution.Webservice.Interfaces;
using UnityEngine;
using UnityEngine.Events;

public class OpponentStatsViewController : MonoBehaviour, IPopup
{
    private const string GroupId = "STATISTICS";

    private Action _closed;
    private IKeyValueService _keyValueService;
    private IPopup _loadingPopup;
    private ILocalization _localization;
    private Dictionary<string, string> _rawData;

    public InstantiatePrefab FullBodyPortrait;
    public ResultsStatsViewController ResultsStatsView;
    public string Username;
    /// <summary>
    /// Raised at the end of Init with the user, before the statistics have arrived.
    /// </summary>
    public OnUserInitialized OnUserInitialized;

    /// <summary>
    /// Forwards subscriptions to the private _closed delegate, which Kill invokes.
    /// </summary>
    public event Action Closed
    {
        add { _closed += value; }
        remove { _closed -= value; }
    }

    public void Show()
    {
        gameObject.SetActive(true);
        var transition = gameObject.GetInterface<ITransition>();
        // Without an ITransition component the panel is simply activated; the open callback does
        // nothing.
        transition?.OpenPanel(() => { }, Transition.Custom);
    }

    public void Kill()
    {
        // Parameterless overload required by IPopup; it closes without a completion callback.
        Kill(null);
    }

    public void Hide()
    {
        gameObject.SetActive(false);
    }

    public void Kill(Action onKilled = null)
    {
        var transition = gameObject.GetInterface<ITransition>();
        if (transition != null)
        {
            // Closed, onKilled and destruction all wait until the close transition finishes.
            transition.ClosePanel(true, () =>
            {
                _closed?.Invoke();
                onKilled?.Invoke();

                // Unity's overloaded null check skips Destroy if the object was already destroyed
                // while the transition ran.
                if (gameObject != null)
                {
                    Destroy(gameObject);
                }
            }, Transition.Custom);
        }
        else
        {
            _closed?.Invoke();
            onKilled?.Invoke();
            if (gameObject != null)
            {
                Destroy(gameObject);
            }
        }
    }

    public void SetParent(Transform parent)
    {
        transform.SetParent(parent, false);
    }

    Transform IPopup.transform { get { return transform; } }

    private void Awake()
    {
        // Starts hidden; HandleRawData shows it once the statistics arrive.
        Hide();

        _localization = ServiceLocator<ServiceContainer>.Instance.GetService<ILocalization>();
        _keyValueService = ServiceLocator<WebserviceLocator>.Instance.GetService<IKeyValueService>();
    }

    /// <summary>
    /// Needs Awake to have run first, since it uses the localization and key-value services
    /// resolved there.
    /// </summary>
    public void Init(User user)
    {
        Username = user.Name;

        _loadingPopup = MonoSingleton<PopupFactory>.Instance.CreateLoadingPopup(_localization.GetText("PleaseWait"));
        PopupRequest.Send(PopupPriority.High, _loadingPopup);

        _keyValueService.GetGroupValues(user.UserId, GroupId, HandleRawData);

        OnUserInitialized?.Invoke(user);
    }

    private void HandleRawData(Dictionary<string, string> data)
    {
        _loadingPopup.Kill();
        Show();
        _rawData = data;
        ResultsStatsView.Model = GetResultStats();
    }

    private ResultStats GetResultStats()
    {
        var won = "0";
        var lost = "0";
        var drawn = "0";
        var total = "0";
        var perfect = "0";

        if (_rawData != null)
        {
            // Each key missing from the data falls back to "0" below, and a null response leaves
            // all five values at "0".
            var wonPair = _rawData.Find(keyValuePair => keyValuePair.Key == "Won");
            var lostPair = _rawData.Find(keyValuePair => keyValuePair.Key == "Lost");
            var drawnPair = _rawData.Find(keyValuePair => keyValuePair.Key == "Drawn");
            var totalPair = _rawData.Find(keyValuePair => keyValuePair.Key == "TotalMatches");
            var perfectPair = _rawData.Find(keyValuePair => keyValuePair.Key == "PerfectMatches");

            won = wonPair.Equals(default(KeyValuePair<string, string>)) ? "0" : wonPair.Value;
            lost = lostPair.Equals(default(KeyValuePair<string, string>)) ? "0" : lostPair.Value;
            drawn = drawnPair.Equals(default(KeyValuePair<string, string>)) ? "0" : drawnPair.Value;
            total = totalPair.Equals(default(KeyValuePair<string, string>)) ? "0" : totalPair.Value;
            perfect = perfectPair.Equals(default(KeyValuePair<string, string>)) ? "0" : perfectPair.Value;
        }

        return new ResultStats(total, won, lost, drawn, perfect);
    }
}
