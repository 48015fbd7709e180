/*
 * Keeps one button GameObject per session under a parent transform, in step with the session list
 * it is given. Setting Model sorts the new list newest first and creates or updates a button for
 * each session id. It then destroys the buttons whose ids have left the list and reorders the
 * children to match the sort. _sortedList and the id-to-button map hold the previous state, and
 * each update diffs against it.
 */
using System;
using System.Collections.Generic;
using Evolution.Common;
using Evolution.EVODebug;
using Evolution.Interfaces;
using Evolution.Multiplayer;
using UnityEngine;
using System.Diagnostics;
using Debug = UnityEngine.Debug;

namespace Evolution.UI
{
    public class SessionListViewController<T> : IViewModel<List<GameSession<T>>> where T : IStateConverter
    {
        private GameObject SessionButtonPrefab;

        private Transform transform;
        public bool ShowContent = true;
        private IGameSessionManager<T> _sessionManager;
        private List<GameSession<T>> _sortedList = new List<GameSession<T>>();
        /// <summary>
        /// Maps session id to its button; PopulateView looks up, adds and removes entries by id.
        /// </summary>
        private readonly Dictionary<int, SessionListButton<T>> _sessionToGameObject = new Dictionary<int, SessionListButton<T>>();

        public SessionListViewController(Transform transform, GameObject sessionButtonPrefab)
        {
            SessionButtonPrefab = sessionButtonPrefab;
            this.transform = transform;

            _sessionManager = ServiceLocator<ServiceContainer>.Instance.GetService<IGameSessionManager<T>>();
            if (_sessionManager == null)
            {
                GaltaRio.Logger.Error("Unable to get SessionManager. Did you forget to initialize it?");
            }
        }

        public List<GameSession<T>> Model 
        {
            get => _sortedList;
            set 
            {
                // Sorts the caller's list in place before PopulateView, so the final sibling order
                // follows LastResponseTime.
                value.Sort(new SessionListSorter<T>());
                // _sortedList still holds the previous list here, and removal compares against it;
                // assigning the new list first would leave stale buttons.
                PopulateView(value, _sortedList);
                _sortedList = value;
                ShowContent = _sortedList.Count > 0; 
            }
        }

        private void PopulateView(ICollection<GameSession<T>> newSessions, IEnumerable<GameSession<T>> oldSessions)
        {
            //Create/Update
            foreach (GameSession<T> session in newSessions)
            {
                // A known id keeps its existing button and only gets the new session as Model.
                if (_sessionToGameObject.ContainsKey(session.Id))
                    _sessionToGameObject[session.Id].Model = session;
                else _sessionToGameObject.Add(session.Id, CreateSessionListItem(session));
            }

            //Remove
            Dictionary<int, GameSession<T>> idToSession = new Dictionary<int, GameSession<T>>();
            // Dictionary.Add throws on a duplicate session id in the new list.
            foreach (GameSession<T> session in newSessions)
            {
                idToSession.Add(session.Id, session);
            }

            List<int> sessionsToRemove = new List<int>();
            // Example: old ids 1,2,3 and new ids 2,4 give button 2 updated, button 4 created, and
            // buttons 1 and 3 destroyed.
            foreach (GameSession<T> session in oldSessions)
            {
                if (!idToSession.ContainsKey(session.Id))
                    sessionsToRemove.Add(session.Id);
            }

            foreach (int id in sessionsToRemove)
            {
                SessionListButton<T> sessionListButton = _sessionToGameObject[id];
                // Unity destroys the GameObject at the end of the frame, but its map entry goes at
                // once.
                UnityEngine.Object.Destroy(sessionListButton.gameObject);
                _sessionToGameObject.Remove(id);
            }

            //Sort
            SortGameObjects(new List<GameSession<T>>(newSessions));
        }

        private SessionListButton<T> CreateSessionListItem(GameSession<T> session)
        {
            var go = UnityEngine.Object.Instantiate(SessionButtonPrefab);
            SessionListButton<T> button = go.GetComponent<SessionListButton<T>>();
            if (button == null)
            {
                GaltaRio.Logger.Error("Unable to get SessionListButton from gameobject");
                return null;
            }
            button.Model = session;

            // Passing false keeps the prefab's local layout values under the new parent instead of
            // its world position.
            button.transform.SetParent(transform, false);
            return button;
        }

        private void SortGameObjects(IList<GameSession<T>> list)
        {
            for (int i = 0; i < list.Count; i++)
            {
                // Child index equals the position in the sorted list, so the newest session
                // becomes the first child.
                _sessionToGameObject[list[i].Id].transform.SetSiblingIndex(i);
            }
        }

        /// <summary>
        /// Writes the comma-separated ids of the old and new lists to the Unity console.
        /// </summary>
        private void DebugList(IEnumerable<GameSession<T>> newSessions, IEnumerable<GameSession<T>> oldSessions)
        {
            string oldIds = "";
            foreach (GameSession<T> session in oldSessions)
            {
                oldIds += session.Id + ", ";
            }
            string newIds = "";
            foreach (GameSession<T> session in newSessions)
            {
                newIds += session.Id + ", ";
            }

            Debug.Log("Old: " + oldIds);
            Debug.Log("New: " + newIds);
        }
    }
}
