/*
 * Keeps one SessionListButton per session id under this transform, in step with the assigned
 * session list. Assigning Model sorts the list in place with SessionListSorter. PopulateView then
 * compares it with the previous list by id: known ids get their button's Model refreshed, new ids
 * get a fresh button, and ids no longer present have their button destroyed. Finally the buttons'
 * sibling order is set to match the sorted list.
 */
using System.Collections.Generic;
using Assets.Scripts.Misc;
using Evolution;
using Evolution.Common;
using Evolution.EVODebug;
using Evolution.Interfaces;
using QuizCore.Game;
using UnityEngine;

/// <summary>
///     View controller for a list of sessions
///     Instantiates a SessionListButton for every Session in the observable list"
/// </summary>
public class SessionListViewController : MonoBehaviour, IViewModel<List<BeerQuizSession>>
{
    /// <summary>
    ///     Used to activate/deactivate the Content in a Scroll List from the inspector
    /// </summary>
    public bool ShowContent = true;

    public GameObject SessionButtonPrefab;
    private IBeerQuizSessionManager _sessionManager;
    /// <summary>
    /// The previous list, kept so that the next assignment can find sessions that were removed.
    /// </summary>
    private List<BeerQuizSession> _sortedList = new List<BeerQuizSession>();

    /// <summary>
    /// Maps a session id to its button; every id in the current list has an entry.
    /// </summary>
    private readonly Dictionary<int, SessionListButton> _sessionToGameObject =
        new Dictionary<int, SessionListButton>();

    public List<BeerQuizSession> Model
    {
        get { return _sortedList; }
        set
        {
            // The passed list itself is sorted and then stored, so the caller's list is reordered
            // and held by reference.
            value.Sort(new SessionListSorter());
            PopulateView(value, _sortedList);
            _sortedList = value;
            // An empty list turns ShowContent off.
            ShowContent = _sortedList.Count > 0;
        }
    }

    private void Awake()
    {
        _sessionManager = ServiceLocator<ServiceContainer>.Instance.GetService<IBeerQuizSessionManager>();
        if (_sessionManager == null)
        {
            GaltaRio.Logger.Error("Unable to get SessionManager. Did you forget to initialize it?");
            // Removes only this component; the GameObject stays alive.
            Destroy(this);
        }
    }

    /// <summary>
    ///     Defines how a game object should be created and destroyed
    /// </summary>
    /// <param name="newSessions"></param>
    /// <param name="oldSessions"></param>
    private void PopulateView(ICollection<BeerQuizSession> newSessions, IEnumerable<BeerQuizSession> oldSessions)
    {
        //handle new items
        foreach (BeerQuizSession session in newSessions)
        {
            if (_sessionToGameObject.ContainsKey(session.Id))
            {
                _sessionToGameObject[session.Id].Model = session;
            }
            else
            {
                _sessionToGameObject.Add(session.Id, CreateSessionListItem(session));
            }
        }

        //cache for lookup in new list
        var idToSession = new Dictionary<int, BeerQuizSession>();
        // Dictionary.Add throws on a repeated key, so session ids in the new list must be unique.
        foreach (BeerQuizSession session in newSessions)
        {
            idToSession.Add(session.Id, session);
        }


        List<int> sessionsToRemove = new List<int>();
        //handle removed items
        foreach (BeerQuizSession oldSession in oldSessions)
        {
            if (!idToSession.ContainsKey(oldSession.Id))
            {
                sessionsToRemove.Add(oldSession.Id);
            }
        }

        foreach (int id in sessionsToRemove)
        {
            SessionListButton sessionListButton = _sessionToGameObject[id];
            Destroy(sessionListButton.gameObject);
            // The entry is removed at once even though Destroy completes at the end of the frame,
            // so an id that comes back later gets a new button.
            _sessionToGameObject.Remove(id);
        }

        SortGameObjects(new List<BeerQuizSession>(newSessions));
    }

    private SessionListButton CreateSessionListItem(BeerQuizSession session)
    {
        GameObject sessionListButton = Instantiate(SessionButtonPrefab);
        var sessionListButtonComponent = sessionListButton.GetComponent<SessionListButton>();

        if (sessionListButtonComponent == null)
        {
            GaltaRio.Logger.Error("Unable to get SessionListButton from gameobject");
            return null;
        }

        sessionListButtonComponent.Model = session;

        sessionListButtonComponent.transform.SetParent(transform, false);
        return sessionListButtonComponent;
    }

    private void SortGameObjects(IList<BeerQuizSession> list)
    {
        for (int i = 0; i < list.Count; i++)
        {
            // Sets each button's sibling index to its list position; for example, the first sorted
            // session becomes child 0.
            _sessionToGameObject[list[i].Id].transform.SetSiblingIndex(i);
        }
    }

    /// <summary>
    /// Logs the ids of both lists as comma-separated strings.
    /// </summary>
    private void DebugList(IEnumerable<BeerQuizSession> newSessions, IEnumerable<BeerQuizSession> oldSessions)
    {
        var oldIds = string.Empty;
        foreach (BeerQuizSession session in oldSessions)
        {
            oldIds += session.Id + ", ";
        }

        string newIds = string.Empty;
        foreach (BeerQuizSession session in newSessions)
        {
            newIds += session.Id + ", ";
        }

        Debug.Log("Old: " + oldIds);
        Debug.Log("New: " + newIds);
    }
}
