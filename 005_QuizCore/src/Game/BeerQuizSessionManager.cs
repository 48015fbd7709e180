/*
 * Keeps an in-memory table of quiz sessions, keyed by session id, in step with the game-session
 * service and a local repository. Synchronize is the main path. It loads the repository once,
 * uploads sessions flagged by CacheSession and fetches the full server list. It then merges that
 * list through OnGameSessionsReceived and waits for question data files to download one by one.
 * Finally it reports finished sessions, stores a sync timestamp in player prefs and deletes cached
 * files that no session references. Challenge, reply and update calls forward to the service and
 * feed their results back into the same table, and subscribers learn of changes through the public
 * events.
 */
using System;
using System.Linq;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using Evolution;
using Evolution.Common;
using Evolution.Interfaces;
using Evolution.Webservice;
using Evolution.Webservice.Enums;
using QuizCore.Enums;
using QuizCore.Webservice.Interfaces;
using QuizCore.Webservice.RestModels;
using UnityEngine;

namespace QuizCore.Game
{
	public class BeerQuizSessionManager : IBeerQuizSessionManager
	{
		/// <summary>
		/// Player-prefs key under which UpdateLastSyncTimestamp stores the time as a decimal
		/// string; CheckForFinishedSessions reads it back.
		/// </summary>
		private const string LastSyncTimePlayerPref = "LastSyncTime";
		/// <summary>
		/// Folder under Application.persistentDataPath that CleanupUnreferencedFiles scans; any
		/// file there that no question's data path matches is deleted.
		/// </summary>
		private const string InternalFolder = "QuestionData";

		private readonly IGameSessionService _service;
		private readonly IPlayerPrefs _playerPrefs;
		private readonly IWebserviceManager _webservice;
		private readonly ILocalization _localization;
		/// <summary>
		/// Set at the start of Synchronize and cleared on each of its ending paths; while it is
		/// true, further Synchronize calls fail at once with false.
		/// </summary>
		private bool _isSynchronizing;

		/// <summary>
		/// Makes sure Initialize reads the repository into the table only on the first Synchronize.
		/// </summary>
		private bool initialized;
		/// <summary>
		/// Null until StartRefreshing creates it; it is set back to null only when StopRefreshing
		/// kills a running task.
		/// </summary>
		private Task _refreshTask;

		private readonly IRepository<BeerQuizSession> _repo;
		/// <summary>
		/// Table shared by all methods. GameSessions and the event handlers get this same instance,
		/// so they see later edits. Initialize may replace the instance with one built from the
		/// repository.
		/// </summary>
		private Dictionary<int,BeerQuizSession> _gameSessions = new Dictionary<int, BeerQuizSession>();

		/// <summary>
		/// Each event adds to or removes from a private delegate field, and the methods null-check
		/// that field before invoking it.
		/// </summary>
		public event Action<BeerQuizSession> ChallengeReceived { add { _challengeReceived += value; } remove { _challengeReceived -= value; } }
		public event Action<Dictionary<int,BeerQuizSession>> SessionsChanged { add { _sessionsChanged += value; } remove { _sessionsChanged -= value; } }
		public event Action<Dictionary<int,BeerQuizSession>> SessionsRefreshed { add { _sessionListRefreshed += value; } remove { _sessionListRefreshed -= value; } }
		public event Action<List<int>> SessionsOver { add { _sessionOver += value; } remove { _sessionOver -= value; } }
		public event Action DownloadFailed { add { _downloadFailed += value; } remove { _downloadFailed -= value; } }
		public event Action InsufficientDiskSpace { add { _insufficientDiskSpace += value; } remove { _insufficientDiskSpace -= value; } }

		private Action _downloadFailed;
		private Action _insufficientDiskSpace;
		private Action<Dictionary<int, BeerQuizSession>> _sessionsChanged;
		private Action<BeerQuizSession> _challengeReceived;
		private Action<Dictionary<int, BeerQuizSession>> _sessionListRefreshed;
		private Action<List<int>> _sessionOver;

		/// <summary>
		/// -1 means the timestamp has not been read yet in this run; CheckForFinishedSessions then
		/// loads it from player prefs or fetches a new one.
		/// </summary>
		private int _lastSyncTime = -1;
		/// <summary>
		/// Filled by CheckForFinishedSessions, passed to SessionsOver and then cleared, so a
		/// handler that keeps the list reference will later find it empty.
		/// </summary>
		private readonly List<int> _sessionsJustFinished = new List<int>();

		public bool IsSynchronizing { get { return _isSynchronizing; } }
		public Dictionary<int, BeerQuizSession> GameSessions { get { return _gameSessions; } }

		public BeerQuizSessionManager(
			IGameSessionService service,
			IRepository<BeerQuizSession> repo,
			IWebserviceManager webservice,
			IPlayerPrefs playerPrefs,
			ILocalization localization)
		{
			_service = service;
			_repo = repo;
			_webservice = webservice;
			_playerPrefs = playerPrefs;
			_localization = localization;
		}

		///<summary> returns null if it does not exist </summary>
		public BeerQuizSession GetGameSession(int id)
		{
			BeerQuizSession session;
			_gameSessions.TryGetValue(id, out session);
			return session;
		}

		public void StartRefreshing()
		{
			// While a task exists, further calls do nothing; the task wraps the Refresh
			// enumerator.
			if (_refreshTask == null)
				_refreshTask = new Task(Refresh(), true);
		}

		public void StopRefreshing()
		{
			// Kill and reset happen only while the task is running; a task that has ended stays
			// assigned, and StartRefreshing will not create a new one until this field is null.
			if (_refreshTask != null && _refreshTask.IsRunning)
			{
				_refreshTask.Kill();
				_refreshTask = null;
			}
		}

		public void RefreshNow()
		{
			// Goes through DoRefresh to Synchronize without a callback, so a refresh asked for
			// while a sync is running is dropped without notice.
			DoRefresh();
		}

		public void RespondToRequest(int sessionId, bool acceptChallenge, Action callback = null)
		{
			// An unknown id only logs an error; the service is not called and the callback is not
			// invoked.
			if(!_gameSessions.TryGetValue(sessionId, out BeerQuizSession val))
			{
				Debug.LogError("SESSIONMANAGER: unable to find session with the specified id!");
				return;
			}
			// The reply carries the two-letter code of the current localization language; the
			// session the service returns is added to or replaces the table entry.
			_service.ReplyChallenge(
				sessionId,
				acceptChallenge,
				(gamesession) =>
				{
					if (callback != null)
						callback();
					// The callback runs before the session is stored and SessionsChanged fires, so
					// it sees the old entry. A failed reply (null) changes nothing.
					if (gamesession == null)
						return;
					if(!_gameSessions.ContainsKey(gamesession.Id))
						_gameSessions.Add(gamesession.Id, (BeerQuizSession)gamesession);
					else
						_gameSessions[gamesession.Id] = (BeerQuizSession)gamesession;

					if(_sessionsChanged != null)
						_sessionsChanged.Invoke(_gameSessions);
				},
				_localization.Language.GetTwoLetterISOLanguageName());
		}

		public void ChallengeUser(int playerId, Action<ChallengeUserResponseCode> callback = null)
		{
			// After an OK reply a full sync follows so the new session can enter the table; the
			// caller's callback gets the code whatever it is.
			_service.ChallengeUser(playerId, (code) =>
			{
				if(code == ChallengeUserResponseCode.OK)
					RefreshNow();

				if(callback != null)
					callback(code);

			});

		}

		/// <summary>
		/// Same flow as the overload above, with a category filter passed to the service.
		/// </summary>
		public void ChallengeUser(int playerId, string categoryFilter, Action<ChallengeUserResponseCode> callback = null)
		{
			_service.ChallengeUser(playerId, categoryFilter, (code) =>
			{
				if(code == ChallengeUserResponseCode.OK)
					RefreshNow();

				if(callback != null)
					callback(code);
			});
		}

		/// <summary>
		/// Same OK-then-refresh flow, but the service picks the opponent.
		/// </summary>
		public void ChallengeRandomUser(Action<ChallengeUserResponseCode> callback = null)
		{
			_service.ChallengeAnyUser((code) =>
			{
				if(code == ChallengeUserResponseCode.OK)
					RefreshNow();

				if(callback != null)
					callback(code);

			});
		}

		/// <summary>
		/// Random opponent, restricted by the category filter.
		/// </summary>
		public void ChallengeRandomUser(string categoryFilter, Action<ChallengeUserResponseCode> callback = null)
		{
			_service.ChallengeAnyUser(categoryFilter, (code) =>
			{
				if(code == ChallengeUserResponseCode.OK)
					RefreshNow();

				if(callback != null)
					callback(code);

			});
		}

		public void ForfeitMatch(int sessionId, Action callback = null)
		{
			// Forfeiting leaves the table untouched; the session changes here only through a later
			// sync or update.
			_service.ForfeitSession(sessionId, callback);
		}

		public void RemoveSessions(IEnumerable<BeerQuizSession> sessions)
		{
			// Ids not in the table are skipped. SessionsChanged fires once afterwards even if
			// nothing was removed, and the repository is not touched.
			foreach (var session in sessions)
			{
				if (!_gameSessions.ContainsKey(session.Id))
				{
					continue;
				}
				_gameSessions.Remove(session.Id);
			}
			if(_sessionsChanged != null)
				_sessionsChanged(_gameSessions);
		}

		///<summary>Updates the session with the specified Id with its information from the server</summary>
		///<param name="sessionId">Id of the session too update</param>
		///<param name="callback">called after getting the response</param>
		public void GetSessionUpdate(int sessionId, string language = "de", Action<BeerQuizSession> callback = null)
		{
			Action<bool> synchComepleted = null;
			// There are three cases. An unknown id reports null. A session with unsent local play
			// is synced first and then fetched. Otherwise the server copy is fetched directly.
			if(!_gameSessions.ContainsKey(sessionId))
			{
				Debug.Log("Could not find session with id: " + sessionId);
				if(callback != null)
					callback(null);
			}
			else if(GetGameSession(sessionId).NeedsSynchronization)
			{
				Debug.Log("Session " + sessionId + " needs synchronizing");

				if(synchComepleted == null)
					synchComepleted = (success) =>
					{
						if(!success)
						{
							if(callback != null)
								callback(null);
							return;
						}
						_service.GetGameSessionUpdate(
							sessionId,
							_localization.Language.GetTwoLetterISOLanguageName(),
							(response) =>
							{
								// An error reply (null response) is handed on as null.
								if (response == null)
								{
									if(callback != null)
										callback(null);
									return;
								}
								var gamesession = new BeerQuizSession(response);
								// After a sync the entry may already be gone, so the fetched copy
								// is stored only when an entry still exists and differs; this path
								// does not wait for question downloads.
								if (GetGameSession(sessionId) != null && !GetGameSession(sessionId).Equals(gamesession))
								{
									_gameSessions[sessionId] = gamesession;
								}

								if(callback != null)
									callback(gamesession);
							});
					};
				// If a sync is already running, Synchronize calls back with false and the caller
				// gets null.
				Synchronize(synchComepleted);
			}
			else
			{
				_service.GetGameSessionUpdate(
					sessionId,
					_localization.Language.GetTwoLetterISOLanguageName(),
					(response) =>
					{
						if (response == null)
						{
							if(callback != null)
								callback(null);
							return;
						}
						var gamesession = new BeerQuizSession(response);
						// An unchanged session goes straight to the callback without checking
						// downloads.
						if (!GetGameSession(sessionId).Equals(gamesession))
						{
							_gameSessions[sessionId] = gamesession;
							// The download check covers every session in the table, not only this
							// one.
							var requiredDownloads = GetQuestionsRequiringDownloads();
							if (requiredDownloads.Count == 0)
							{
								if(callback != null)
									callback(gamesession);
							}
							else
							{
								// The callback waits until each listed question's data has loaded,
								// failed or hit the disk-space limit; unused files are removed
								// after that.
								Task downloadTask = Task.Create(WaitForDownloads(requiredDownloads), false);
								downloadTask.TaskEnded += (r) =>
								{
									if (callback != null)
										callback(gamesession);
									CleanupUnreferencedFiles();
								};
								downloadTask.Start();
							}
						}
						else
						{
							if(callback != null)
								callback(gamesession);
						}
					});
			}
		}

		public IEnumerator Refresh()
		{
			yield return null;
		}

		public void DoRefresh(Action<bool> callbackAction = null)
		{
			Synchronize(callbackAction);
		}

		public void Synchronize(Action<bool> callBack = null)
		{
			// A busy sync answers false at once and changes no state.
			if (_isSynchronizing)
			{
				if (callBack != null)
					callBack(false);
				return;
			}
			_isSynchronizing = true;

			// The first sync loads the stored sessions, so sessions saved through CacheSession in
			// an earlier run can be uploaded.
			if (!initialized)
			{
				Initialize();
				initialized = true;
			}

			// Snapshot of the flagged sessions, taken before any server reply; it is sent even
			// when empty.
			BeerQuizSession[] playedSessions = GameSessions.Where(session => session.Value.NeedsSynchronization).Select(pair => pair.Value).ToArray();
			_service.BatchUpdateSessions(playedSessions, (success) =>
			{
				// A failed upload ends the synchronization here: the played sessions keep their
				// flags and stay in the repository, and no server copy replaces them, so the next
				// Synchronize sends them again.
				if (!success)
				{
					if (callBack != null)
						callBack(false);
					_isSynchronizing = false;
					return;
				}
				// Once the upload succeeds, flags are cleared and the repository emptied, because
				// the uploaded results no longer need to be kept locally.
				foreach (var session in playedSessions)
				{
					session.NeedsSynchronization = false;
				}
				_repo.Clear();
				_service.GetAllGameSessions((responses) =>
				{
					// A failed fetch (null) ends the synchronization and keeps the local sessions.
					if (responses == null)
					{
						if (callBack != null)
							callBack(false);
						_isSynchronizing = false;
						return;
					}
					// The reply is copied into a List because OnGameSessionsReceived uses
					// List.Exists.
					var response = new List<GameSessionResponse>();
					response.AddRange(responses);

					OnGameSessionsReceived(response);

					// The finishing steps run in a fixed order. Because the callback runs before
					// _isSynchronizing is cleared, a Synchronize started from the callback fails
					// with false. UpdateLastSyncTimestamp must follow CheckForFinishedSessions,
					// which compares each session against the previous timestamp.
					var requiredDownloads = GetQuestionsRequiringDownloads();
					if (requiredDownloads.Count == 0)
					{
						if (callBack != null)
							callBack(true);
						_isSynchronizing = false;
						CheckForFinishedSessions();
						TriggerFinishedSessionsEvent();
						UpdateLastSyncTimestamp();
						CleanupUnreferencedFiles();

					}
					else
					{
						// Same ending steps, delayed until all downloads are done.
						Task downloadTask = Task.Create(WaitForDownloads(requiredDownloads), false);
						downloadTask.TaskEnded += (b) =>
						{
							if (callBack != null)
								callBack(true);
							_isSynchronizing = false;
							CheckForFinishedSessions();
							TriggerFinishedSessionsEvent();
							UpdateLastSyncTimestamp();
							CleanupUnreferencedFiles();
						};
						downloadTask.Start();
					}
				}, _localization.Language.GetTwoLetterISOLanguageName());
			});
		}

		private IEnumerator WaitForDownloads(List<BeerQuestion> requiredDownloads)
		{
			foreach (var req in requiredDownloads)
			{
				// Downloads run one after another; each waits for its outcome (loaded, failed or
				// no disk space) before the next starts.
				bool downloadCompleted = false;
				// The question's Data object does the caching, and DataPath is the url it
				// downloads from.
				ICachedData cachedData = req.Data;
				var url = req.DataPath;

				void completed() => downloadCompleted = true;
				// A failed download ends the wait too and is reported to the manager's subscribers.
				void failed()
				{
					Debug.Log("Failed to download " + url);
					downloadCompleted = true;
					OnDownloadFailed(_downloadFailed);
				}
				void space()
				{
					Debug.Log("Insufficient space to download " + url);
					downloadCompleted = true;
					OnDownloadFailed(_insufficientDiskSpace);
				}

				cachedData.Loaded += completed;
				cachedData.DownloadFailed += failed;
				cachedData.InsufficentDiskSpace += space;

				// Starts the download as its own task; the loop polls the flag that any of the
				// three handlers sets.
				Task.Create(cachedData.DownloadAndCache(url), true);
				while (!downloadCompleted)
				{
					yield return null;
				}
				// Removing the handlers keeps a later download of the same data from firing these
				// closures.
				cachedData.Loaded -= completed;
				cachedData.DownloadFailed -= failed;
				cachedData.InsufficentDiskSpace -= space;
			}
		}

		private void OnDownloadFailed(Action callback)
		{
			callback?.Invoke();
		}

		private void Initialize()
		{
			// An empty repository leaves the table as it is. Otherwise the table is rebuilt from
			// the stored sessions alone, and a repeated id in them would make Dictionary.Add
			// throw.
			var list = _repo.GetAll().ToList();

			if (list.Count <= 0)
				return;

			_gameSessions = new Dictionary<int, BeerQuizSession>();

			foreach (var session in list)
			{
				_gameSessions.Add(session.Id, session);
			}
		}

		public void CacheSession(BeerQuizSession s)
		{
			// The flag makes the next Synchronize upload this session; it replaces any copy a sync
			// brought in meanwhile, so the upload takes it.
			s.NeedsSynchronization = true;
			_gameSessions[s.Id] = s;
			_repo.Store(s.Id, s);
		}

		public void OnGameSessionsReceived(List<GameSessionResponse> gameSessionResponses)
		{
			var sessionchanged = false;

			foreach (var response in gameSessionResponses)
			{
				// Each response becomes a new session object. An existing entry is replaced only
				// when Equals reports a difference, so unchanged sessions keep their objects.
				var s = new BeerQuizSession(response);
				if (!_gameSessions.ContainsKey(response.SessionId))
				{
					_gameSessions.Add(response.SessionId, s);
					sessionchanged = true;
				}
				else
				{
					if (!s.Equals(_gameSessions[s.Id]))
					{
						_gameSessions[s.Id] = s;
						sessionchanged = true;
					}
				}
			}

			// Any local id missing from the server list is removed, so an empty list drops every
			// session. Removal waits until after the loop because a Dictionary cannot be changed
			// while it is enumerated.
			var sessionsToRemove = new List<int>();

			foreach (var gameSession in _gameSessions)
			{
				if (!gameSessionResponses.Exists(item => item.SessionId == gameSession.Key))
				{
					sessionchanged = true;
					sessionsToRemove.Add(gameSession.Key);
				}
			}

			foreach (var key in sessionsToRemove)
			{
				_gameSessions.Remove(key);
			}

			// SessionsChanged fires only after an addition, replacement or removal;
			// SessionsRefreshed fires on every call.
			if (sessionchanged)
			{
				if(_sessionsChanged != null)
					_sessionsChanged(_gameSessions);
			}
			if(_sessionListRefreshed != null)
				_sessionListRefreshed(_gameSessions);

			// ChallengeReceived fires for every pending incoming challenge on each call, so
			// handlers see the same challenge again on later syncs.
			CheckForIncomingChallenges();
		}

		public void CheckForIncomingChallenges()
		{
			foreach(var pair in _gameSessions)
			{
				if (pair.Value.Status == BeerQuizSessionStatus.WaitingForAgreement &&
					!pair.Value.UserInitiatedChallenge)
					if (_challengeReceived != null)
						_challengeReceived(pair.Value);

			}
		}

		private void CheckForFinishedSessions()
		{
			var sess = GameSessions.Values;

			// When the stored timestamp is missing or cannot be parsed, the current time is taken
			// instead, and only sessions whose LastResponseTime is later than that are reported.
			if(_lastSyncTime == -1)
			{
				// 1st gather timestamp from last time
				if (_playerPrefs.Get(LastSyncTimePlayerPref, null) != null)
				{
					try
					{
						_lastSyncTime = int.Parse(_playerPrefs.Get(LastSyncTimePlayerPref));
					}
					catch(Exception)
					{
						// couldnt parse the string to int, get the timestamp from the server
						UpdateLastSyncTimestamp();
					}
				}
				else
				{
					// first time session manager is used => no last sync timestamp => gather one
					UpdateLastSyncTimestamp();
				}
			}


			foreach (var s in sess)
			{
				// Only sessions answered since the last sync count. With _lastSyncTime 1000, a won
				// session with LastResponseTime 1000 is skipped and one with 1001 is added.
				if (s.LastResponseTime <= _lastSyncTime)
					continue;

				if(s.Status == BeerQuizSessionStatus.Draw ||
						  s.Status == BeerQuizSessionStatus.Won ||
						  s.Status == BeerQuizSessionStatus.Lost)
				{
					// The Contains check keeps each id once if this runs more than once before the
					// list is cleared.
					if(!_sessionsJustFinished.Contains(s.Id))
						_sessionsJustFinished.Add(s.Id);
				}
			}
		}

		private void TriggerFinishedSessionsEvent()
		{
			// SessionsOver fires even when the list is empty.
			if(_sessionOver != null)
				_sessionOver(_sessionsJustFinished);
			_sessionsJustFinished.Clear();
		}

		private void UpdateLastSyncTimestamp()
		{
			// The time comes from the webservice manager, not from the device clock.
			_lastSyncTime = _webservice.GetNormalizedTime();
			_playerPrefs.Set(
				"PLAYERPREFS",
				LastSyncTimePlayerPref,
				_lastSyncTime.ToString());
		}

		private List<BeerQuestion> GetQuestionsRequiringDownloads()
		{
			var sess = _gameSessions.Values;
			var downloads = new List<BeerQuestion>();

			foreach (var s in sess)
			{
				foreach (var r in s.Rounds)
				{
					if (r == null || r.IsMiniGame)
						continue;
					foreach (var q in r.Questions)
					{
						// Questions are listed once even when several sessions or rounds share
						// them; null rounds are not yet played, mini-game rounds have none.
						if (q.RequiresData && !q.Data.IsReady && !downloads.Contains(q))
							downloads.Add(q);
					}

				}
				// Potential questions of each session are gathered as well as those in rounds.
				foreach (var possible in s.PotentialQuestions)
				{
					foreach (var q in possible.Value)
					{
						if (q.RequiresData && !q.Data.IsReady && !downloads.Contains(q))
						{
							downloads.Add(q);
						}
					}
				}
			}

			return downloads;
		}

		///<summary>Deletes all files in the internal Folder that are not referenced by any gamesession</summary>
		private void CleanupUnreferencedFiles()
		{
			var internalFolder = Path.Combine(Application.persistentDataPath, InternalFolder);

			if (!Directory.Exists(internalFolder))
				return;

			var files = new List<string>(Directory.GetFiles(internalFolder));

			var sessions = _gameSessions.Values;

			// go trough all the questions in all available sessions and saving their file path if they require a cache file
			var referencedFiles = new List<string>();
			// Questions are chosen by the same rules as in GetQuestionsRequiringDownloads, except
			// that data already downloaded also counts as referenced.
			foreach (var session in sessions)
			{
				// Go trough all questions from all played rounds
				foreach (var round in session.Rounds)
				{
					if (round == null || round.IsMiniGame)
						continue;
					foreach (var q in round.Questions)
					{
						var question = q;
						if (question.RequiresData)
						{
							if (!referencedFiles.Contains(question.Data.FullPath))
							{
								referencedFiles.Add(question.Data.FullPath);
							}
						}
					}

				}
				// go trough all the potential questions of the session
				foreach (var possible in session.PotentialQuestions)
				{
					foreach (var q in possible.Value)
					{
						var question = q;
						if (question.RequiresData)
						{
							if (!referencedFiles.Contains(question.Data.FullPath))
							{
								referencedFiles.Add(question.Data.FullPath);
							}
						}
					}
				}
			}
			
			//go trough all files that are currently in store

			foreach (var file in files)
			{
				// if a file has not been saved, it is no longer needed by any session and gets deleted
				if (!referencedFiles.Contains(file))
				{
					if (File.Exists(file))
						File.Delete(file);
				}
			}
		}
	}
}
