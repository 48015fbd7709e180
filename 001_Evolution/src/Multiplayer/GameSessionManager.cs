/*
 * Keeps an in-memory dictionary of multiplayer game sessions keyed by id, copies it from a remote
 * session service, and loads it once from a local repository. Listeners learn of changes through
 * events. Synchronize is the main path: on first use it loads stored sessions, then fetches the
 * full list from the service and merges it in OnGameSessionsReceived, which adds, updates and
 * removes sessions and then announces challenges. After the merge it collects sessions that ended
 * since the last saved sync time and reports them through SessionsOver. A flag stops
 * synchronizations from overlapping. Challenge, reply and per-session update calls go through the
 * service and patch the dictionary, or start a refresh, from their callbacks.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using Evolution.EVODebug;
using Evolution.Common;
using Evolution.Interfaces;
using Evolution.Webservice;
using Evolution.Webservice.Enums;
using UnityEngine;

namespace Evolution.Multiplayer
{
	/// <summary>
	/// The events hand listeners the live dictionary and list, not copies, so changes made later
	/// are visible through a reference a listener keeps.
	/// </summary>
	public class GameSessionManager<T> : IGameSessionManager<T> where T: IStateConverter
	{
		private Action<GameSession<T>> _challengeReceived;
		private Action<Dictionary<int, GameSession<T>>> _sessionsChanged;
		private Action<Dictionary<int, GameSession<T>>> _sessionListRefreshed;
		private Action<List<int>> _sessionOver;
		private Action<GameSession<T>,GameSession<T>> _activeSessionChanged;

		private const string LastSyncTimePlayerPref = "LastSyncTime";

		private readonly ISessionService<T> _service;
		private readonly IRepository<GameSession<T>> _repo;
		private readonly IWebserviceManager _webservice;
		private readonly IPlayerPrefs _playerPrefs;

		/// <summary>
		/// Initialize and Clear replace this dictionary with a new one, so a reference taken
		/// earlier through GameSessions goes stale.
		/// </summary>
		private Dictionary<int, GameSession<T>> _gameSessions = new Dictionary<int, GameSession<T>>();

		/// <summary>
		/// Holds ids found by CheckForFinishedSessions until TriggerFinishedSessionsEvent reports
		/// them and clears the list.
		/// </summary>
		private readonly List<int> _sessionsJustFinished = new List<int>();

		private bool _initialized;
		/// <summary>
		/// Set while a fetch of all sessions is pending; Synchronize answers false to any call made
		/// while it is set.
		/// </summary>
		private bool _isSynchronizing;

		private GameSession<T> _gameSession;
		/// <summary>
		/// -1 means the time has not been loaded yet; CheckForFinishedSessions then reads it from
		/// player prefs or takes the current time.
		/// </summary>
		private int _lastSyncTime = -1;
		private Evolution.Common.Task _refreshTask;

		public GameSessionManager(ISessionService<T> service, IRepository<GameSession<T>> repo, IWebserviceManager webservice, IPlayerPrefs playerPrefs)
		{
			this._service = service;
			this._repo = repo;
			this._webservice = webservice;
			this._playerPrefs = playerPrefs;
		}

		public Dictionary<int, GameSession<T>> GameSessions{
			get{ return _gameSessions;}
		}

		public GameSession<T> GameSession {
			get {
				return this._gameSession;
			}
			set {
				// The event fires when no session was set or when the new one is not Equal to the
				// current one; when current and new are both null it fires with (null, null).
				if (this._gameSession == null || ( this._gameSession != null && !this._gameSession.Equals( value ) ))
				{
					var previousSession = this._gameSession;

					this._gameSession = value;

					Debug.Log( "<color=yellow>Session changed</color>" );

					if ( this._activeSessionChanged != null )
					{
			                this._activeSessionChanged( previousSession, value );
					}
				}
				// Runs even when the sessions are Equal, so the stored reference is still swapped
				// for the new object but no event is raised.
				this._gameSession = value;
			}
		}

		private void TriggerFinishedSessionsEvent()
		{
			if ( this._sessionOver != null )
			{
				// Listeners get the list that is cleared right after this call, so they must copy
				// it if they need the ids later.
				this._sessionOver( this._sessionsJustFinished );
			}
			this._sessionsJustFinished.Clear();
		}


		public event Action<GameSession<T>> ChallengeReceived
		{
			add { this._challengeReceived += value; }
			remove { this._challengeReceived -= value; }
		}

		public event Action<Dictionary<int,GameSession<T>>> SessionsChanged
		{
			add { this._sessionsChanged += value; }
			remove { this._sessionsChanged -= value; }
		}

		public event Action<Dictionary<int,GameSession<T>>> SessionsRefreshed
		{
			add { this._sessionListRefreshed += value; }
			remove { this._sessionListRefreshed -= value; }
		}

		public event Action<List<int>> SessionsOver
		{
			add	{ this._sessionOver += value; }
			remove { this._sessionOver -= value; }
		}

		public event Action<GameSession<T>,GameSession<T>> ActiveSessionChanged
		{
			add	{ this._activeSessionChanged += value; }
			remove { this._activeSessionChanged -= value; }
		}

		/// <summary>
		/// Indexes the dictionary directly, so an unknown id throws KeyNotFoundException instead of
		/// returning null.
		/// </summary>
		public GameSession<T> GetGameSession(int id)
		{
			return this._gameSessions[id];
		}

		/// <summary>
		/// Creates the task only once; a second call does nothing while a task reference is held.
		/// </summary>
		public void StartRefreshing()
		{
			if ( this._refreshTask == null )
			{
				this._refreshTask = new Task( this.Refresh(), true );
			}
		}

		public void StopRefreshing()
		{
			// A task that exists but is not running is left in place, and StartRefreshing will
			// then not create a new one.
			if ( this._refreshTask != null && this._refreshTask.IsRunning )
			{
				this._refreshTask.Kill();
				this._refreshTask = null;
			}
		}

		public void RefreshNow()
		{
			this.DoRefresh();
		}

		/// <summary>
		/// For an unknown id this logs and returns without calling the service or the callback.
		/// </summary>
		public void RespondToRequest(int sessionId, bool acceptChallenge, Action callback = null)
		{
			GameSession<T> gamesession;
			if ( !this._gameSessions.TryGetValue( sessionId, out gamesession ) )
			{
				Debug.LogError( "SESSIONMANAGER: unable to find session with the specified id!" );
				return;
			}

			this._service.ReplyChallenge( sessionId, acceptChallenge, gameSessionResponse =>
				{
					// The caller's callback runs before the returned session is stored and before
					// SessionsChanged fires.
					if ( callback != null ){ callback(); } 
					//Adding temporary gamesession for instant updates.
					if ( !this._gameSessions.ContainsKey( gameSessionResponse.Id ) )
					{
						this._gameSessions.Add( gameSessionResponse.Id, gameSessionResponse );
					}else {
						this._gameSessions[gameSessionResponse.Id] = gameSessionResponse;
					}
					if ( this._sessionsChanged != null )
					{
						this._sessionsChanged( this._gameSessions );
					}
				} );
		}

		public void ChallengeUser(int playerId, Action<ChallengeUserResponseCode> callback = null)
		{
			// On OK a full synchronization starts and the callback runs at once, without waiting
			// for it; any other code reaches the callback without a refresh.
			this._service.ChallengeUser( playerId, code => {
				//Immediately request the newest sessions
				if(code == ChallengeUserResponseCode.OK) this.RefreshNow();

				if ( callback != null )
				{
					callback( code );
				} 
			} );
		}

		public void ChallengeRandomUser(Action<ChallengeUserResponseCode> callback = null)
		{
			this._service.ChallengeAnyUser( code => {
				//Immediately request the newest sessions
				if(code == ChallengeUserResponseCode.OK) this.RefreshNow();

				if ( callback != null )
				{
					callback( code );
				} 
			} );
		}

		public void ForfeitMatch(int sessionId, Action callback = null)
		{
			// The session is not removed here; it leaves the dictionary when the next
			// synchronization no longer returns it.
			this._service.ForfeitSession( sessionId, callback );
		}

		/// <summary>
		/// Ids that are not stored are skipped, and SessionsChanged fires even if nothing was
		/// removed.
		/// </summary>
		public void RemoveSessions(IEnumerable<GameSession<T>> sessions)
		{
			foreach ( var session in sessions )
			{
				if ( !this._gameSessions.ContainsKey(session.Id) )
				{
					continue;
				}
				this._gameSessions.Remove( session.Id );
			}

			if ( this._sessionsChanged != null )
			{
				this._sessionsChanged( this._gameSessions );
			}
		}

		/// <summary>
		/// The callback gets null when the id is unknown or a synchronization is already running;
		/// otherwise it gets the session built from the service response.
		/// </summary>
		public void GetSessionUpdate(int sessionId, string language = "de", Action<GameSession<T>> callback = null)
		{
			if ( !this._gameSessions.ContainsKey( sessionId ) )
			{
				Debug.Log("Could not find session with id: " + sessionId);
				if ( callback != null )
				{
					callback(null);
				}
			}else {
			
				// Sessions restored through CacheSession carry this flag, so the whole list is
				// synchronized before the single session is fetched.
				if ( this.GetGameSession( sessionId ).NeedsSynchronization )
				{
					Debug.Log("Session "+sessionId+" needs synchronizing");
					Action<bool> synchronizeCallback = null;

					if ( synchronizeCallback == null )
					{
						synchronizeCallback = (synchronized) => {
							if ( !synchronized )
							{
								Debug.Log("Already synchronizing...");
								if ( callback != null ) callback(null);
							}else {
								Debug.Log("Finished synchronizing... now getting updated session");
		                        this._service.GetGameSessionUpdate(sessionId, language, response => {
		                            //The webservice could have changed the session since the last update, lets update accordingly
		                            var gamesession = new GameSession<T>(response);
		                            // The entry is replaced only when the fresh session is not
		                            // Equal to the stored one. The caller always gets the fresh
		                            // object. A session the sync dropped stays dropped.
		                            if (this._gameSessions.ContainsKey(sessionId) && !this.GetGameSession(sessionId).Equals(gamesession)) {
		                                this._gameSessions[sessionId] = gamesession;
		                            }
		                            if (callback != null) {
		                                
		                                callback(gamesession);
		                            }
		                        });
							}
						};
					}
					this.Synchronize(synchronizeCallback);
				}else {
					Debug.Log("No synchronization needed...getting session");
		            this._service.GetGameSessionUpdate(sessionId, language, response => {
		                //The webservice could have changed the session since the last update, lets update accordingly
		                var gamesession = new GameSession<T>(response);
		                // The entry is replaced only when it is not Equal to the fresh one; the
		                // caller gets the fresh object either way.
		                if (!this.GetGameSession(sessionId).Equals(gamesession)) {
		                    //We know it exists at this point, because it was sunchronized or checked above
		                    this._gameSessions[sessionId] = gamesession;
		                }
		                if (callback != null) {
		                    callback(gamesession);
		                }
		            });
				}


			}
		}


		/// <summary>
		/// Yields a single null and ends; StartRefreshing wraps it in a task.
		/// </summary>
		public IEnumerator Refresh()
		{
			yield return null;
		}

		public void DoRefresh(Action<bool> callbackAction = null)
		{
			this.Synchronize( 
				callbackAction
			);
		}

		/// <summary>
		/// The callback receives true after a successful merge and false when the call is skipped
		/// or the service returns null.
		/// </summary>
		public void Synchronize(Action<bool> callBack = null)
		{
			if ( this._isSynchronizing )
			{
				if ( callBack != null ) callBack( false );
				return;
			}
			
			this._isSynchronizing = true;

			GaltaRio.Logger.Info( "synchronizing sessions" );
			// Stored sessions are loaded only on the first synchronization, before the first
			// server list is merged over them.
			if ( !this._initialized )
			{
				this.Initialize();
				this._initialized = true;
			}

			GaltaRio.Logger.Info( "fetching all gamesessions from the server.." );
			//get all games
			this._service.GetAllGameSessions( responses =>
				{
					//All gamesessions recieved.

					//Empty callback
					if ( responses == null )
					{
						// A null response clears the flag, so a later call can retry; no
						// finished-session check or timestamp update happens.
						this._isSynchronizing = false;
						if ( callBack != null )
						{
							callBack( false );
						}

						return;
					}

					GaltaRio.Logger.Info( string.Format( "recieved {0} gamesessions.", responses.Count() ) );
                    //process gamesessions
                    var list = new List<GameSessionResponse<T>>();
                    list.AddRange(responses);
					this.OnGameSessionsReceived(list);

					// The callback runs while the flag is still set, so a Synchronize called from
					// inside it receives false.
					if ( callBack != null )
					{
						callBack( true );
					}

					this._isSynchronizing = false;
					// This check compares against the previous sync time, so it must run before
					// UpdateLastSyncTimestamp moves the mark forward.
					this.CheckForFinishedSessions();
					this.TriggerFinishedSessionsEvent();
					this.UpdateLastSyncTimestamp();
				} );
		}

		/// <summary>
		/// When the repository is empty the current dictionary is kept; otherwise it is replaced by
		/// the stored sessions, and Add throws if two of them share an id.
		/// </summary>
		public void Initialize()
		{
			GaltaRio.Logger.Info( "fetching stored sessions..." );
			var storedSessions = this._repo.GetAll().ToList();
			GaltaRio.Logger.Info( "found sessions: " + storedSessions.Count );

			if ( storedSessions.Count > 0 )
			{
				this._gameSessions = new Dictionary<int, GameSession<T>>();

				foreach ( var session in storedSessions )
				{
					GaltaRio.Logger.Info( "adding stored session to gamesessions: " + storedSessions.Count );
					this._gameSessions.Add( session.Id, session );
				}
			}
		}

		/// <summary>
		/// No event is raised, and the first-load flag stays set, so later synchronizations do not
		/// reload from the repository.
		/// </summary>
		public void Clear()
		{
			this._repo.Clear();
			this._gameSessions = new Dictionary<int, GameSession<T>>();
		}

		/// <summary>
		/// The flag is set on the passed object itself, so an instance held in the dictionary is
		/// marked too.
		/// </summary>
		public void CacheSession( GameSession<T> session )
		{
			Debug.Log("Chacing session: " + session);
			//make sure we synchronize the next time
			session.NeedsSynchronization = true;
			this._repo.Store( session.Id, session );
		}

		/// <summary>
		/// Example: stored {1, 2} and responses {2, 3}: 3 is added, 2 is updated only if Equal, 1
		/// is removed, and SessionsChanged fires; an empty list removes every stored session.
		/// </summary>
		public void OnGameSessionsReceived(List<GameSessionResponse<T>> gameSessionResponses)
		{
			bool gameSessionsChanged = false;


			//Update and adde new ones.
			GameSession<T> gameSession;
			foreach ( var gameSessionResponse in gameSessionResponses )
			{
				gameSession = new GameSession<T>(gameSessionResponse);
				if ( !this._gameSessions.ContainsKey( gameSessionResponse.SessionId ) )
				{
					this._gameSessions.Add( gameSessionResponse.SessionId, gameSession );
					gameSessionsChanged = true;
				}else {
					//Update if equals
					if ( gameSession.Equals( this._gameSessions[gameSession.Id] ) )
					{
						// Update is applied to the stored instance, so references listeners hold
						// to that session see the new data.
						this._gameSessions[gameSession.Id].Update( gameSession );
						gameSessionsChanged = true;
					}
				}
			}

			//Delete removed ones
			var removedSessionKeys = new List<int>();
			foreach (var existingSession in this._gameSessions)
			{
				// Linear search for each stored key, so the cost grows with stored count times
				// response count.
				if( gameSessionResponses.Exists( item => {return item.SessionId == existingSession.Key;} ) == false) {
					//This session was removed
					gameSessionsChanged = true;
					removedSessionKeys.Add( existingSession.Key );
				}
			}


			foreach ( var key in removedSessionKeys )
			{
				this._gameSessions.Remove( key );
			}

			// SessionsChanged fires only on an add, update or removal, while SessionsRefreshed
			// below fires after every merge.
			if ( gameSessionsChanged )
			{
				if ( this._sessionsChanged != null )
				{

					this._sessionsChanged( this._gameSessions );
				}
			}

			//The provided dictionary will not include the removed sessions.
			if ( this._sessionListRefreshed != null )
			{
				this._sessionListRefreshed( this._gameSessions );
			}


			this.CheckForIncomingChallenges();
		}

		public void CheckForIncomingChallenges()
		{
			Debug.Log("Checking for incoming challenges");
			//Check if we caught any incoming gamesessions
			foreach ( var entry in this._gameSessions )
			{
				Debug.Log( entry );
				// Fires for every such session on every merge, so the same challenge is announced
				// again on each synchronization.
				if ( entry.Value.Status == SessionStatus.WaitingForAgreement && !entry.Value.UserInitiatedChallenge )
				{
					Debug.Log("Sessino is New");
					//We have a match
					if ( this._challengeReceived != null )
					{
						Debug.Log("Firing event");
						//Listeners should check if this challenge was already shown
						this._challengeReceived( entry.Value );
					}
				}
			}
		}

		//Will check if any of the known gamesessions have finished since the last sync
		public void CheckForFinishedSessions()
		{

			Dictionary<int,GameSession<T>>.ValueCollection valueColl = this.GameSessions.Values;

			// The time is loaded lazily on the first check and then kept in the field.
			if ( this._lastSyncTime == -1 )
			{
				if ( PlayerPrefs.HasKey( LastSyncTimePlayerPref ) )
				{
					try
					{
						// The value is read through Unity's static PlayerPrefs, while
						// UpdateLastSyncTimestamp writes through the injected prefs.
						this._lastSyncTime = int.Parse(PlayerPrefs.GetString(LastSyncTimePlayerPref));
					}catch(Exception)
					{
						// A missing or unparsable value falls back to the current time, so
						// sessions that finished before this first check are not reported.
						this.UpdateLastSyncTimestamp();
					}
				}else
				{
					this.UpdateLastSyncTimestamp();
				}
			}

			foreach( GameSession<T> eachGameSession in valueColl)
			{
				// Example: last sync 1000; a Won session with response time 1200 is collected, and
				// one at 900 is skipped; the Contains check keeps an id from being listed twice.
				if( eachGameSession.LastResponseTime > this._lastSyncTime &&
					( eachGameSession.Status == SessionStatus.Draw || eachGameSession.Status == SessionStatus.Won || eachGameSession.Status == SessionStatus.Lost ) )
				{
					if(!this._sessionsJustFinished.Contains(eachGameSession.Id)) this._sessionsJustFinished.Add(eachGameSession.Id);
				}
			}
		}	

		public void UpdateLastSyncTimestamp()
		{
			this._lastSyncTime = this._webservice.GetNormalizedTime();
			// Stored as a string so CheckForFinishedSessions can parse it back after a restart.
			this._playerPrefs.Set("PLAYERPREFS", LastSyncTimePlayerPref, this._lastSyncTime.ToString() );
		}
	}
}
