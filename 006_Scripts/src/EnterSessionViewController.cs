/*
 * Shows one session entry: SetValues stores a player name, a time value and a session id, and the
 * two properties format them for display, returning fixed placeholders outside play mode.
 * EnterSession switches to the in-game screen only once a session id has been assigned.
 */
using System;
using Assets.Scripts.Types;
using Evolution;
using Evolution.Webservice;
using UnityEngine;

public class EnterSessionViewController : MonoBehaviour
{
    private string _playername;
    private int _timeSinceLastMove;
    /// <summary>
    /// -1 means no session yet; EnterSession logs an error and does nothing while it holds this
    /// value.
    /// </summary>
    private int _sessionId = -1;
    private IWebserviceManager _webserviceManager;

    public string Playername
    {
        get
        {
            if (!Application.isPlaying)
            {
                return "PlayerName";
            }
            return _playername;
        }
    }

    public string TimeSinceLastMove
    {
        get
        {
            if (!Application.isPlaying)
            {
                return "0h";
            }
            return GetTime(_timeSinceLastMove);
        }
    }

    private void Awake()
    {
        _webserviceManager = ServiceContainer.Instance.GetService<IWebserviceManager>();
    }
    
    public void SetValues(string playername, int timeSinceLastMove, int sessionid)
    {
        _playername = playername;
        _timeSinceLastMove = timeSinceLastMove;
        _sessionId = sessionid;
    }

    public void EnterSession()
    {
        if (_sessionId == -1)
        {
            Debug.LogError("SessionId not yet assigned");
            return;
        }
        
       ScreenManager.Instance.ChangeScreen(UIScreen.InGame);
    }

    /// <summary>
    /// Subtracts the stored value from the web service's normalized time and shows the difference
    /// in whole hours, truncated. For example, a normalized time of 20000 and a value of 5000 give
    /// 15000 s, which is 4.17 h and is shown as "4h". This needs Awake to have fetched the manager.
    /// </summary>
    private string GetTime(int seconds)
    {
        var normalizedTimeSpan = _webserviceManager.GetNormalizedTime() - seconds;
        var timeSpan = TimeSpan.FromSeconds(normalizedTimeSpan);

        return (int)timeSpan.TotalHours + "h";
    }
}
