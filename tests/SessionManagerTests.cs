/*
 * Runs two players' session managers against the stub server. The tests check that a played round
 * survives a rebuilt manager, failed server calls, a failed picture download and a cached session
 * that a sync drops. Each Player registers on its own WebserviceManager and gets a
 * BeerQuizSessionManager built over it. The helpers are used in order: Anna challenges, Bernd
 * receives the challenge through a sync and accepts it, and Answer writes a played round into his
 * cache for a later Synchronize to upload.
 */
using System.Collections.Generic;
using System.Linq;
using Evolution;
using Evolution.Implementations;
using Evolution.Interfaces;
using Evolution.Webservice;
using Evolution.Webservice.Consumers;
using Evolution.Webservice.Enums;
using Newtonsoft.Json;
using QuizCore.Enums;
using QuizCore.Game;
using QuizCore.Webservice.Consumers;
using QuizCore.Webservice.RestModels;
using UnityEngine;
using Xunit;

namespace Tests
{
    public class SessionManagerTests : ServerTest
    {
        /// <summary>One player's side, joined as Preloader joins it (each with its own repository prefix, since both share one PlayerPrefs).</summary>
        private class Player
        {
            public WebserviceManager Web;
            public BeerQuizSessionManager Sessions;
            public string Repo;
        }

        private Player NewPlayer(WebserviceManager web, string name, string repo)
        {
            Register(web, name);
            GameServices.Instance.AddService<IWebserviceManager>(web);
            var player = new Player { Web = web, Repo = repo };
            NewSessionManager(player);
            return player;
        }

        /// <summary>
        /// The rebuilt manager reuses the player's web manager and repository prefix. The test that
        /// rebuilds Bernd's manager depends on the new one still finding the round the old one
        /// cached.
        /// </summary>
        private static void NewSessionManager(Player p)
        {
            var playerPrefs = new SFPlayerPrefs(new KeyValueService(p.Web));
            p.Sessions = new BeerQuizSessionManager(new GameSessionService(p.Web), new PlayerPrefRepository<BeerQuizSession>(p.Repo), p.Web, playerPrefs, new Localization(SystemLanguage.English));
        }

        /// <summary>
        /// Waits out any sync already running before starting a new one. It then asserts the sync
        /// succeeded and returns the cached session for id. Callers pass 0 when only the sync's
        /// side effects matter.
        /// </summary>
        private static BeerQuizSession Sync(Player p, int id)
        {
            RunUntil(() => !p.Sessions.IsSynchronizing);
            Assert.True(Wait<bool>(cb => p.Sessions.Synchronize(cb)));
            return p.Sessions.GetGameSession(id);
        }

        /// <summary>Anna challenges Bernd, who sees the challenge come in; returns the session id.</summary>
        private int Challenge(Player anna, Player bernd)
        {
            Assert.Equal(ChallengeUserResponseCode.OK, Wait<ChallengeUserResponseCode>(cb => anna.Sessions.ChallengeUser(bernd.Web.UserId, cb)));
            // The handler is attached before the sync so that a challenge raised during it is
            // caught. Wait returns the first session passed to it.
            var received = Wait<BeerQuizSession>(cb => { bernd.Sessions.ChallengeReceived += cb; Sync(bernd, 0); });
            return received.Id;
        }

        /// <summary>Picks the first offered category when the round is new and answers its questions right, as SelectCategoryViewController and InGameViewController do.</summary>
        private static void Answer(Player p, int id)
        {
            var s = p.Sessions.GetGameSession(id);
            // A round counts as new when the array is too short for CurrentRound or that slot is
            // null. For example, with two rounds and CurrentRound 2, the array is widened.
            if (s.Rounds.Length <= s.CurrentRound || s.Rounds[s.CurrentRound] == null)
            {
                // The rounds are copied into a six-slot array before the new round is stored in
                // it.
                var rounds = new BeerQuizRound[6];
                s.Rounds.CopyTo(rounds, 0);
                s.Rounds = rounds;
                var category = s.PotentialCategories[0].Name;
                s.Rounds[s.CurrentRound] = new BeerQuizRound(s.CurrentRound, category, s.PotentialQuestions[category].ToArray(), true);
            }
            var round = s.Rounds[s.CurrentRound];
            // Every question gets its correct answer, keyed by the question id as a string.
            round.UsersAnswers = round.Questions.ToDictionary(q => q.Id.ToString(), q => BeerQuestionHelper.AnswerMaskToString(q.AnswerMask));
            round.UserHasPlayed = true;
            // The round is only cached here. Sending it is left to the next Synchronize.
            p.Sessions.CacheSession(s);
        }

        [Fact]
        public void RoundCachedButNotSentIsSentByTheNextManager()
        {
            var anna = NewPlayer(Manager, "Anna", "KeyValueStore_");
            var bernd = NewPlayer(NewManager(), "Bernd", "Bernd_");
            var id = Challenge(anna, bernd);
            Wait(cb => bernd.Sessions.RespondToRequest(id, true, cb));
            Sync(bernd, id);
            Answer(bernd, id);
            // Bernd's manager is replaced before any sync, so the upload checked next can only
            // come from the new manager reading the cached round.
            NewSessionManager(bernd);
            Assert.Equal(BeerQuizSessionStatus.WaitingForOpponentsTurn, Sync(bernd, id).Status);
            var annas = Sync(anna, id);
            Assert.True(annas.IsMyTurn);
            // Bernd's three answers reach Anna as her opponent's answers for round 0.
            Assert.Equal(3, annas.Rounds[0].OpponentsAnswers.Count);

            // A saved session loads as it was saved, and its rounds equal the loaded ones.
            var loaded = JsonConvert.DeserializeObject<BeerQuizSession>(JsonConvert.SerializeObject(annas));
            // A JSON round trip must keep CurrentRound 0, NeedsSynchronization false and the last
            // response time.
            Assert.Equal((0, false, annas.LastResponseTime), (loaded.CurrentRound, loaded.NeedsSynchronization, loaded.LastResponseTime));
            Assert.True(loaded.Rounds[0].Equals(annas.Rounds[0]));
            // The joiner's last round counts in the match result.
            var last = new BeerQuizRound(5, "Kurioses", new[] { new BeerQuestion { Id = 1, AnswerMask = BeerAnswerMask.A } }, true) { UsersAnswers = new Dictionary<string, string> { { "1", "A" } } };
            var joiner = new BeerQuizSession { CurrentRound = 5, Rounds = new BeerQuizRound[] { null, null, null, null, null, last } };
            // Only round 5 is filled, and its one answer A matches mask A, so updating the state
            // gives Won.
            joiner.UpdateSessionState(0);
            Assert.Equal(BeerQuizSessionStatus.Won, joiner.Status);
        }

        [Fact]
        public void FailedUploadOrFetchKeepsThePlayedRoundAndTheNextSyncSendsIt()
        {
            var anna = NewPlayer(Manager, "Anna", "KeyValueStore_");
            var bernd = NewPlayer(NewManager(), "Bernd", "Bernd_");
            var id = Challenge(anna, bernd);
            // The first reply fails on the server. The same reply, sent again after the failure is
            // cleared, must still be accepted.
            Server.Failing.Add("replychallengerequest");
            Wait(cb => bernd.Sessions.RespondToRequest(id, true, cb));
            Server.Failing.Clear();
            Wait(cb => bernd.Sessions.RespondToRequest(id, true, cb));
            Sync(bernd, id);
            // Each failing endpoint is added to the ones before it. From here on, listing, single
            // updates and the upload all fail together until cleared.
            Server.Failing.Add("getallsessions");
            Assert.False(Wait<bool>(cb => bernd.Sessions.Synchronize(cb)));
            Server.Failing.Add("getsessionupdate");
            Assert.Null(Wait<BeerQuizSession>(cb => bernd.Sessions.GetSessionUpdate(id, "en", cb)));
            Server.Failing.Add("updatesessions");
            Answer(bernd, id);
            // With the upload failing, Synchronize reports false. The played round stays cached,
            // flagged for synchronization, with all three answers.
            Assert.False(Wait<bool>(cb => bernd.Sessions.Synchronize(cb)));
            var played = bernd.Sessions.GetGameSession(id);
            Assert.True(played.NeedsSynchronization && played.Rounds[0].UsersAnswers.Count == 3);
            Server.Failing.Clear();
            Sync(bernd, id);
            var annas = Sync(anna, id);
            Assert.Equal(3, annas.Rounds[0].OpponentsAnswers.Count);
            // Anna's synced session can also be sent back directly as a batch update through the
            // session service.
            Assert.True(Wait<bool>(cb => new GameSessionService(anna.Web).BatchUpdateSessions(new GameSession[] { annas }, cb)));
        }

        [Fact]
        public void FailedPictureDownloadEndsTheSyncAndIsReported()
        {
            var anna = NewPlayer(Manager, "Anna", "KeyValueStore_");
            var bernd = NewPlayer(NewManager(), "Bernd", "Bernd_");
            var id = Challenge(anna, bernd);
            var failed = 0;
            bernd.Sessions.DownloadFailed += () => failed++;
            var offer = Sync(bernd, id).PotentialQuestions.Values.First();
            // The first offered question is swapped for one whose picture points at a port where
            // nothing listens, so downloading it fails.
            offer[0] = new BeerQuestion(new BeerQuizGetQuestionResponse { Id = offer[0].Id, AnswerMask = "A", DataPath = "http://127.0.0.1:1/Pictures/gone.png" }); // nothing listens there
            Sync(bernd, id);
            Sync(bernd, id);
            // Each of the two syncs raises DownloadFailed once, giving 2.
            Assert.Equal(2, failed);
        }

        [Fact]
        public void UpdateOfACachedSessionThatTheSyncDropsStillAnswers()
        {
            var anna = NewPlayer(Manager, "Anna", "KeyValueStore_");
            var bernd = NewPlayer(NewManager(), "Bernd", "Bernd_");
            var id = Challenge(anna, bernd);
            Wait(cb => bernd.Sessions.RespondToRequest(id, false, cb));
            var rejected = Sync(anna, id);
            // An EmptiedSessionList value of the normalized time plus 60 is stored. Then the
            // rejected session is put back into the cache.
            Wait<string>(cb => new KeyValueService(anna.Web).SetValue("EmptiedSessionList", (anna.Web.GetNormalizedTime() + 60).ToString(), "PLAYERPREFS", true, cb));
            anna.Sessions.CacheSession(rejected);
            // GetSessionUpdate still answers with the Rejected session, yet afterwards the manager
            // no longer holds it.
            Assert.Equal(BeerQuizSessionStatus.Rejected, Wait<BeerQuizSession>(cb => anna.Sessions.GetSessionUpdate(id, "en", cb)).Status);
            Assert.Null(anna.Sessions.GetGameSession(id));
        }
    }
}
