/*
 * Plays the quiz's match flows from end to end against the server: challenges picked at random, by
 * name, from friends or from the radar, answering challenges, live matches, the session lists,
 * whole rounds, the match summary and error reports. Opponents are Player objects driven by raw
 * server calls (Challenge, Reply, Call). The local player goes through real controllers assembled
 * from prefab parts by Part, Child and Make. Most steps end in RunUntil, which waits for the
 * screen, popup or session status a sync brings. PlayOwnRound and RivalTurn are the shared steps
 * that move a match forward for each side in turn.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using Assets.Scripts.GameLogic;
using Assets.Scripts.Types;
using Evolution.Common;
using Evolution.Multiplayer;
using Evolution.Social;
using Evolution.UI.Popup;
using Evolution.Webservice;
using Evolution.Webservice.Enums;
using Evolution.Webservice.Interfaces;
using QuizCore.CharacterCreator;
using QuizCore.Enums;
using QuizCore.Game;
using UnityEngine;
using UnityEngine.UI;
using Newtonsoft.Json.Linq;
using Xunit;

namespace Tests
{
    public class MatchJobTests : GameTest
    {
        /// <summary>
        /// Looked up in the service container on every use, so after a logout replaces the services
        /// it yields the new session manager.
        /// </summary>
        static IBeerQuizSessionManager Manager => Service<IBeerQuizSessionManager>();

        /// <summary>Waits until the shown popup says <paramref name="text"/>; returns it.</summary>
        static ModularPopup Popup(string text)
        {
            ModularPopup p = null;
            // Runs frames until the current popup is a ModularPopup whose "Title|Description"
            // contains the text; the lambda stores the popup in p as it checks. The Assert repeats
            // the test so a timeout fails with the text shown. An empty text matches any
            // ModularPopup.
            RunUntil(() => (p = PopupManager.Instance.Current as ModularPopup) != null && (p.Title + "|" + p.Description).Contains(text));
            Assert.Contains(text, p?.Title + "|" + p?.Description);
            return p;
        }

        /// <summary>
        /// Single throws unless exactly one session has this opponent, so each call also checks
        /// there is no duplicate.
        /// </summary>
        BeerQuizSession OnlySession(int opponent) => Manager.GameSessions.Values.Single(s => s.MyOpponentId == opponent);

        /// <summary>A user row as the lists build it: FriendListButton with a name label and an avatar instantiator.</summary>
        static GameObject UserRowPrefab()
        {
            // The Text component sits on the row object itself and serves as the name label; the
            // avatar instantiator is added to the same object.
            var row = Part<FriendListButton>(null, typeof(Text));
            row.NameLabel = row.GetComponent<Text>();
            row.PrefabInstantiator = Instantiator(row.gameObject, Avatar());
            return row.gameObject;
        }

        static GameObject Avatar() => Part<CharacterViewController>(null).gameObject;

        static InstantiatePrefab Instantiator(GameObject on, GameObject prefab)
        {
            var i = on.AddComponent<InstantiatePrefab>();
            i.Prefab = prefab;
            return i;
        }

        /// <summary>
        /// A loading indicator: an instantiator on its own object whose prefab is a part named
        /// "Indicator".
        /// </summary>
        static InstantiatePrefab Indicator() => Instantiator(new GameObject("Indicator"), Child(null, "Indicator"));

        [Fact]
        public void ChallengeRandomOpponent()
        {
            RegisterAndLogIn();
            var rival = Opponent();
            // With only one other player, the first random challenge picks it; the second random
            // attempt is expected to end in the no-opponent popup.
            Make<PlayAgainstRandomPlayerBehaviour>().OnClick();
            Assert.True(RunUntil(() => CurrentScreen == UIScreen.MainMenu && Manager.GameSessions.Count == 1));
            Assert.Equal(BeerQuizSessionStatus.WaitingForAgreement, OnlySession(rival.UserId).Status);
            Make<PlayNewGameViewController>().ChallengeAnyUser();
            Popup("No opponent was found.");
        }

        [Fact]
        public void ChallengePlayerFoundByNameThenAgain()
        {
            RegisterAndLogIn();
            var rival = Opponent("Rival");
            Opponent("Other");
            var find = Make<FindPlayerViewController>(f =>
            {
                f.Input = f.gameObject.AddComponent<InputField>();
                f.Buttons = new GameObject("Buttons");
                f.ActivityIndicator = Indicator();
                f.UserElementPrefab = UserRowPrefab();
                f.VerticalLayoutGroupTransform = new GameObject("List").transform;
            });
            // "riv" matches only the rival's name; one frame passes before Find runs the search on
            // the input.
            find.Input.text = "riv";
            EngineLoop.Frame();
            find.Find();
            Assert.True(RunUntil(() => find.VerticalLayoutGroupTransform.childCount == 1));
            var row = find.VerticalLayoutGroupTransform.GetChild(0).GetComponent<FriendListButton>();
            Assert.Equal("Rival", row.NameLabel.text);
            row.OnClick();
            Assert.True(RunUntil(() => CurrentScreen == UIScreen.MainMenu && Manager.GameSessions.Count == 1));
            Assert.Equal(BeerQuizSessionStatus.WaitingForAgreement, OnlySession(rival.UserId).Status);

            // Clicking the same row again shows a popup instead of a second session, and the
            // session count stays at one.
            row.OnClick();
            Popup("You already have a match against this player.");
            Assert.Single(Manager.GameSessions);
        }

        [Fact]
        public void ChallengePlayerFromFriendList()
        {
            RegisterAndLogIn();
            var friend = Opponent("Buddy");
            Opponent("Stranger");
            var added = false;
            // Only the first opponent is added as a friend, so the friend list must show exactly
            // that one row.
            Web<ISocialService>().AddFriend(new User { UserId = friend.UserId }, () => added = true);
            Assert.True(RunUntil(() => added));
            var list = Make<PlayVersusFriendViewController>(f =>
            {
                f.Input = f.gameObject.AddComponent<InputField>();
                f.Buttons = new GameObject("Buttons");
                f.ActivityIndicator = Indicator();
                f.FriendElementPrefab = UserRowPrefab();
                f.ListTransform = new GameObject("List").transform;
            });
            Assert.True(RunUntil(() => list.ListTransform.childCount == 1));
            var row = list.ListTransform.GetChild(0).GetComponent<FriendListButton>();
            Assert.Equal("Buddy", row.NameLabel.text);
            row.OnClick();
            Assert.True(RunUntil(() => CurrentScreen == UIScreen.MainMenu && Manager.GameSessions.Count == 1));
            Assert.Equal(BeerQuizSessionStatus.WaitingForAgreement, OnlySession(friend.UserId).Status);
        }

        [Fact]
        public void ChallengeNearbyPlayerFromRadar()
        {
            RegisterAndLogIn();
            // The second argument places each opponent; the radar must end with a single item, the
            // near one.
            var near = Opponent("Neighbour", "80331");
            Opponent("FarAway", "10115");
            var item = Part<RadarItemView>(null, typeof(CanvasGroup), typeof(Image));
            item.SelectedIcon = item.GetComponent<Image>();
            var radar = Make<RadarView>(r => r.Transform = r.GetComponent<RectTransform>());
            Make<RadarPopulator>(p => { p.Radar = radar; p.RadarItemPrefab = item.gameObject; });
            Assert.True(RunUntil(() => radar.Model.Count == 1));
            var at = radar.Model[0].RectTransform.localPosition; // drawn at 360 - bearing: north right, east down
            // North is the latitude difference; east is the longitude difference times cos(center
            // latitude), which puts degrees of longitude on the same scale as degrees of latitude.
            double north = radar.Model[0].Latitude - radar.CenterLatitude, east = (radar.Model[0].Longitude - radar.CenterLongitude) * Math.Cos(radar.CenterLatitude * Math.PI / 180);
            // Atan2(east, north) is the compass bearing; Atan2(-y, x) reads the bearing back from
            // the drawn spot. Example: an item due east has bearing π/2 and is drawn straight down
            // at (0, -r), giving Atan2(r, 0) = π/2. IEEERemainder wraps the difference into [-π,
            // π], and the tolerance is 0.05 rad.
            Assert.InRange(Math.IEEERemainder(Math.Atan2(east, north) - Math.Atan2(-at.y, at.x), 2 * Math.PI), -0.05, 0.05);
            var card = Make<RadarOpponentViewController>(c => c.InstantiateAvatarView = Instantiator(c.gameObject, Avatar()));
            // The cast is needed because the radar's Model list holds the base item type.
            card.Model = ((RadarItemView)radar.Model[0]).Model;
            Assert.Equal("Neighbour", card.PlayerName);
            card.OnChallengeOpponent();
            Assert.True(RunUntil(() => CurrentScreen == UIScreen.MainMenu && Manager.GameSessions.Count == 1));
            Assert.Equal(BeerQuizSessionStatus.WaitingForAgreement, OnlySession(near.UserId).Status);
        }

        /// <summary>
        /// The id of the user who is logged in now.
        /// </summary>
        static int Me => Web<IUserAuthorization>().User.UserId;

        [Fact]
        public void AnswerChallenges()
        {
            RegisterAndLogIn();
            Player rival = Opponent("Rival"), other = Opponent("Other");
            rival.Challenge(Me);
            other.Challenge(Me);
            // Both challenges arrive with one sync; their popups come one after the other, the
            // rival's first.
            Manager.RefreshNow();
            Popup("Rival challenges you. Do you accept?").OnOk();
            Assert.True(RunUntil(() => OnlySession(rival.UserId).Status == BeerQuizSessionStatus.UsersTurn));
            Popup("Other challenges you. Do you accept?").OnNo();
            Assert.True(RunUntil(() => OnlySession(other.UserId).Status == BeerQuizSessionStatus.Rejected));
            Assert.Equal("Running", (string)rival.Sessions()["data"]["Sessions"][0]["Status"]);
            // The server's own view agrees with the client: the accepted session is Running and
            // the declined one Rejected.
            Assert.Equal("Rejected", (string)other.Sessions()["data"]["Sessions"][0]["Status"]);

            Web<IUserAuthorization>().Logout(); // new services; a challenge after the next log-in still shows
            LoginResponse? login = null;
            // Logs in again and waits for Success before the next opponent challenges.
            Web<IUserAuthorization>().Login("player@example.com", "secret1", r => login = r);
            Assert.True(RunUntil(() => login == LoginResponse.Success));
            var third = Opponent("Third");
            third.Challenge(Me);
            Manager.RefreshNow();
            Popup("Third challenges you. Do you accept?").OnOk();
            Assert.True(RunUntil(() => OnlySession(third.UserId).Status == BeerQuizSessionStatus.UsersTurn));
        }

        [Fact]
        public void LiveMatchFindsAnotherLoggedInPlayerAndItsPopupAnswersOnce()
        {
            RegisterAndLogIn();
            // Built directly on the webservice manager, not taken from the container.
            var live = new GameSessionService<IStateConverter>(Service<IWebserviceManager>());
            // Asks for a live match and waits for the callback; returns the opponent's id, or null
            // when the response is null.
            int? Live()
            {
                GameSessionService<IStateConverter>.FindLiveMatchResponse found = null;
                var done = false;
                live.FindLiveMatch(r => (found, done) = (r, true));
                Assert.True(RunUntil(() => done));
                return found?.OpponentId;
            }
            Assert.Null(Live()); // nobody else is there
            var rival = Opponent();
            Assert.Equal(rival.UserId, Live());
            var answers = new List<PopupElements>();
            var popup = (LiveMatchPoup)PopupFactory.Instance.CreateLiveMatchPopup(answers.Add);
            PopupRequest.Send(PopupPriority.Normal, popup);
            Assert.Same(popup, PopupManager.Instance.Current);
            popup.OnOk();
            // The popup answers once: the OnNo after OnOk must not add a second entry.
            popup.OnNo();
            Assert.Equal(new[] { PopupElements.Yes }, answers);

            var faded = (LiveMatchPoup)PopupFactory.Instance.CreateLiveMatchPopup(answers.Add);
            // Added before sending, so this popup closes through the transition's animator instead
            // of at once.
            faded.gameObject.AddComponent<UITransitionController>(); // fades in, closes through its animator
            PopupRequest.Send(PopupPriority.Normal, faded);
            faded.OnNo();
            // A destroyed UnityEngine.Object compares equal to null through Unity's == overload,
            // so this waits for the popup's destruction.
            Assert.True(RunUntil(() => faded == null)); // destroyed once closed
            Assert.Equal(new[] { PopupElements.Yes, PopupElements.No }, answers);

            var panel = new GameObject("Panel", typeof(UITransitionController)).GetComponent<UITransitionController>();
            var opened = false;
            panel.GetComponent<Animator>().Play("Closed"); // where a closed panel's animator rests
            // With AnimationController the open callback waits for the animator to reach "Open":
            // one frame after "Closed" it must not have fired yet.
            panel.OpenPanel(() => opened = true, Evolution.UI.Transition.AnimationController);
            EngineLoop.Frame();
            Assert.False(opened);
            panel.GetComponent<Animator>().Play("Open");
            Assert.True(RunUntil(() => opened));
            // FadeRev fades alpha down from 1; one frame in it is still above 0.5, and the panel
            // is deactivated once the fade ends.
            panel.ClosePanel(false, null, Evolution.UI.Transition.FadeRev);
            EngineLoop.Frame();
            Assert.True(panel.GetComponent<CanvasGroup>().alpha > .5f); // fading out from 1
            Assert.True(RunUntil(() => !panel.gameObject.activeSelf)); // then hidden
        }

        /// <summary>
        /// A session list whose row prefab is a SessionListButton with an avatar instantiator; the
        /// feeder gets three of them, one per group.
        /// </summary>
        static SessionListViewController SessionList()
        {
            var row = Part<SessionListButton>(null);
            row.PrefabInstantiator = Instantiator(row.gameObject, Avatar());
            return Make<SessionListViewController>(l => l.SessionButtonPrefab = row.gameObject);
        }

        /// <summary>A library session manager that only counts Synchronize calls and answers them at once.</summary>
        public class Syncs : System.Reflection.DispatchProxy
        {
            /// <summary>
            /// Number of Synchronize calls the proxy has taken.
            /// </summary>
            public int Count;
            /// <summary>
            /// DispatchProxy routes every interface call here. Synchronize is counted and its first
            /// argument, an Action&lt;bool&gt;, is invoked with true at once; every other member
            /// just returns null.
            /// </summary>
            protected override object Invoke(System.Reflection.MethodInfo method, object[] args)
            {
                if (method.Name == "Synchronize") { Count++; ((Action<bool>)args[0])(true); }
                return null;
            }
        }

        /// <summary>
        /// The opponent names of a list's rows joined by commas in child order; "" for an empty
        /// list.
        /// </summary>
        static string Rows(SessionListViewController list) => string.Join(",", list.GetComponentsInChildren<SessionListButton>().Select(b => b.OpponentName));

        [Fact]
        public void MatchListGroupsRefreshesAndClears()
        {
            RegisterAndLogIn();
            Player a = Opponent("Anna"), b = Opponent("Ben"), c = Opponent("Cleo");
            var feeder = Make<SessionListFeeder>(f => { f.WaitingForAgreement = SessionList(); f.RunningSessions = SessionList(); f.FinishedSessions = SessionList(); });
            Make<SessionPollingActivator>();
            // The counting proxy is registered as the library's session manager so the generic
            // SessionPollingActivator below drives it.
            var library = Evolution.ServiceContainer.Instance.AddService(System.Reflection.DispatchProxy.Create<IGameSessionManager<IStateConverter>, Syncs>());
            Make<Evolution.UI.SessionPollingActivator<IStateConverter>>();
            Manager.ChallengeUser(a.UserId);
            Manager.ChallengeUser(c.UserId);
            b.Challenge(Me);
            Popup("Ben challenges you").OnOk();
            Assert.True(RunUntil(() => Manager.GameSessions.Count == 3));
            int cs = OnlySession(c.UserId).Id;
            // Setup: one challenge still open, one accepted (running) and one turned down by its
            // player (finished).
            c.Reply(cs, false);

            // Fills the three lists; each one must hold exactly the session in its state.
            Make<UpdateSessionListCommand>().Execute();
            Assert.True(RunUntil(() => Rows(feeder.FinishedSessions) == "Cleo"));
            Assert.Equal("Anna", Rows(feeder.WaitingForAgreement));
            Assert.Equal("Ben", Rows(feeder.RunningSessions));

            // The accepted opponent forfeits through a raw server call, so this session finishes
            // as well.
            b.Call("forfeitmatch", new { SessionId = OnlySession(b.UserId).Id, b.UserId });
            RunUntil(() => false, 1.1f); // the clearing below must come later than the last finish
            // Regaining focus triggers syncs; the proxy must have taken two Synchronize calls, and
            // the forfeited match moves from running to finished.
            EngineLoop.SendToAll("OnApplicationFocus", true);
            Assert.Equal(2, ((Syncs)library).Count);
            Assert.True(RunUntil(() => Rows(feeder.FinishedSessions).Split(',').Length == 2 && Rows(feeder.RunningSessions) == ""));

            Make<EmptyFinishedSessionsListButton>().OnClick();
            Popup("Remove all finished games from the list?").OnOk();
            Assert.True(RunUntil(() => Rows(feeder.FinishedSessions) == ""));
            // Counts full syncs so far, then waits for a new one to finish. The emptied finished
            // list must stay empty after a full sync.
            int syncs = Server.Calls.Count(x => x.StartsWith("getallsessions"));
            Manager.RefreshNow();
            Assert.True(RunUntil(() => Server.Calls.Count(x => x.StartsWith("getallsessions")) > syncs && !Manager.IsSynchronizing));
            Assert.Equal("", Rows(feeder.FinishedSessions));
            Assert.Equal("Anna", Rows(feeder.WaitingForAgreement));

            int an = OnlySession(a.UserId).Id;
            a.Reply(an, true);
            // After this the waiting opponent has accepted and played round one.
            RivalTurn(a, an, right: true); // Anna picks and plays the first round: her points stay hidden until mine
            Manager.RefreshNow();
            Assert.True(RunUntil(() => Rows(feeder.RunningSessions) == "Anna"));
            // The status reads 0-0 because the opponent's points stay hidden until the local
            // player has played the round.
            Assert.Equal("Your turn (0-0)", feeder.RunningSessions.GetComponentInChildren<SessionListButton>().Status);
        }

        /// <summary>A prefab part (FirstScene.Prefab), moved under <paramref name="parent"/> when given.</summary>
        static GameObject Child(GameObject parent, string name, params Type[] components)
        {
            // SetParent with worldPositionStays false keeps the part's local values. The if uses
            // Unity's bool conversion, so a null parent skips the move.
            var go = FirstScene.Prefab(name, components);
            if (parent) go.transform.SetParent(parent.transform, false);
            return go;
        }

        /// <summary>
        /// A part named after T that carries T plus any extra components, returned as its T.
        /// </summary>
        static T Part<T>(GameObject parent, params Type[] more) where T : Component => Child(parent, typeof(T).Name, new[] { typeof(T) }.Concat(more).ToArray()).GetComponent<T>();
        static T Find<T>() where T : UnityEngine.Object => UnityEngine.Object.FindObjectOfType<T>();

        /// <summary>The CategorySelection and QuestionScreen screens as their prefabs hold them.</summary>
        void RoundScreens()
        {
            // Three CategoryView children and an empty icon mapping are the parts the category
            // screen needs to show its offer.
            var select = Part<SelectCategoryViewController>(null);
            select.CategoryIconMapping = new CategoryIconMapper { Mapping = new CategoryIconPair[0] };
            select.Category1 = Child(select.gameObject, "C1", typeof(CategoryView));
            select.Category2 = Child(select.gameObject, "C2", typeof(CategoryView));
            select.Category3 = Child(select.gameObject, "C3", typeof(CategoryView));
            Screens[UIScreen.CategorySelection].prefab = select.gameObject;

            var view = Part<QuestionViewController>(null, typeof(AudioSource), typeof(UIPlaySoundStandalone), typeof(UIPlaySound), typeof(TimeBarViewController), typeof(QuestionContentFactory));
            var q = view.gameObject;
            // One second to answer, so rounds where no answer is picked end quickly when the timer
            // runs out.
            view.AnswerTime = 1;
            view.TickingSound = q.GetComponent<UIPlaySoundStandalone>();
            view.CorrectSound = view.FalseSound = q.GetComponent<UIPlaySound>();
            view.TimeBar = q.GetComponent<TimeBarViewController>();
            view.ContentFactory = q.GetComponent<QuestionContentFactory>();
            view.ContentFactory.TextQuestionViewPrefab = Child(null, "Text", typeof(QuestionContentView));
            view.ContentFactory.ImageQuestionViewPrefab = Child(null, "Picture", typeof(QuestionImageContentView));
            view.ContentContainer = Child(q, "Content").transform;
            view.SubmitButton = Child(q, "Submit");
            view.AnswerContainer = Child(q, "Answers").transform;
            view.InteractiveBackgroundPrefab = Child(null, "Background");
            Child(view.InteractiveBackgroundPrefab, "Layer");
            var overlay = Child(null, "OpponentPick", typeof(Text));
            var glasses = Part<QuestionViewBeerGlassesController>(q);
            // Each answer A-D adds one glass under the glasses controller, so glass n belongs to
            // answer n.
            view.AnswerViews = new[] { BeerAnswerMask.A, BeerAnswerMask.B, BeerAnswerMask.C, BeerAnswerMask.D }.Select(m =>
            {
                Child(glasses.gameObject, "Glass");
                var a = Child(view.AnswerContainer.gameObject, m.ToString(), typeof(AnswerView), typeof(Toggle)).GetComponent<AnswerView>();
                a.AnswerIndex = m;
                a.OpponentAnswerOverlay = overlay;
                return a;
            }).ToList();
            // The toggles follow the same A-D order as the glasses, which keeps each answer paired
            // with its glass.
            glasses.AnswerToggles = view.AnswerViews.Select(a => a.GetComponent<Toggle>()).ToArray();

            var inGame = Part<InGameViewController>(null);
            // InGameViewController builds each question from this prefab.
            inGame.QuestionViewPrefab = q;
            inGame.ContinueButton = Child(inGame.gameObject, "Continue");
            Screens[UIScreen.QuestionScreen].prefab = inGame.gameObject;
        }

        static IGameManager<BeerQuizSession> Game => Service<IGameManager<BeerQuizSession>>();

        /// <summary>A match the rival started (with a category filter, if given) and the player accepted: the player picks round 0.</summary>
        Player AcceptedMatch(string filter = null)
        {
            // The rival starts the match and the player accepts its popup, so the session becomes
            // the user's turn.
            RegisterAndLogIn();
            var rival = Opponent();
            rival.Challenge(Me, filter);
            Manager.RefreshNow();
            Popup("Rival challenges you").OnOk();
            Assert.True(RunUntil(() => OnlySession(rival.UserId).Status == BeerQuizSessionStatus.UsersTurn));
            return rival;
        }

        /// <summary>Plays the player's current round from the match: StartGame, the offered category <paramref name="category"/>
        /// (the third is a mini game) when the round is the player's pick, then the mini game to its end or each question
        /// with the glasses <paramref name="pick"/> gives (null: none, the timer runs out), on to the round's end, its sync
        /// and the screen <paramref name="end"/>.</summary>
        BeerQuizRound PlayOwnRound(Func<int, BeerAnswerMask, BeerAnswerMask?> pick, UIScreen end = UIScreen.Interstitial, int category = 0)
        {
            // StartGame leads to category selection only when this round is the player's pick.
            Make<StartGameButtonBehaviour>().StartGame();
            string chosen = null;
            if (CurrentScreen == UIScreen.CategorySelection)
            {
                SelectCategoryViewController select = null;
                Assert.True(RunUntil(() => (select = Find<SelectCategoryViewController>())?.Model != null));
                // The three offered categories must have three different names.
                Assert.Equal(3, new[] { select.Category1, select.Category2, select.Category3 }.Select(c => c.GetComponent<CategoryView>().Model.Name).Distinct().Count());
                var view = new[] { select.Category1, select.Category2, select.Category3 }[category].GetComponent<CategoryView>();
                chosen = view.Model.Name;
                view.Chosen();
            }
            Assert.True(RunUntil(() => CurrentScreen == UIScreen.QuestionScreen || CurrentScreen == UIScreen.InMinigame));
            var round = Game.GameSession.Rounds[Game.GameSession.CurrentRound];
            // When a category was chosen the round must carry it; otherwise the round already had
            // one.
            Assert.Equal(chosen ?? round.Category, round.Category);
            if (round.IsMiniGame)
            {
                Assert.True(RunUntil(() => CurrentScreen == UIScreen.InMinigame));
                // The last controller found is taken as the running mini game; its Game must equal
                // the round's category.
                var game = UnityEngine.Object.FindObjectsOfType<MiniGameControllerBase>().Last();
                Assert.Equal(round.Category, game.Game);
                game.SendMessage("StartGame"); // the mini game's start button
                // HasStarted turning false marks the game's end, with up to 20 seconds allowed.
                // Its score must then equal the round's points.
                Assert.True(RunUntil(() => !game.HasStarted, 20));
                Assert.Equal(game.Score, round.UsersPoints);
            }
            var inGame = Find<InGameViewController>();
            // The loop condition skips questions for mini-game rounds.
            for (int i = 0; !round.IsMiniGame && i < round.Questions.Length; i++)
            {
                QuestionViewController view = null;
                // Views from earlier questions may still exist, so the view is found by the
                // current question's id.
                Assert.True(RunUntil(() => (view = UnityEngine.Object.FindObjectsOfType<QuestionViewController>().FirstOrDefault(v => v.Model?.Id == round.Questions[i].Id)) != null));
                var picks = pick(i, view.Model.AnswerMask);
                foreach (var a in view.AnswerViews.Where(a => picks.HasValue && picks.Value.HasFlag(a.AnswerIndex)))
                    a.GetComponent<Toggle>().isOn = true;
                var glasses = view.GetComponentInChildren<QuestionViewBeerGlassesController>().transform.Cast<Transform>();
                // Each picked answer hides one glass: AllFour hides four, a null pick hides none.
                Assert.Equal(EnumX.GetFlags(picks ?? 0).Count(), glasses.Count(g => !g.gameObject.activeInHierarchy));
                // Without a pick nothing is submitted, so the one-second timer ends the question.
                if (picks != null) view.SubmitAnswer();
                // The Continue button appears once the result is shown; SeenResult then moves to
                // the next question.
                Assert.True(RunUntil(() => inGame.ContinueButton.activeInHierarchy));
                view.SeenResult();
            }
            // The round only counts as done once the expected screen is up and no sync is running.
            Assert.True(RunUntil(() => CurrentScreen == end && !Manager.IsSynchronizing));
            return round;
        }

        const BeerAnswerMask AllFour = BeerAnswerMask.A | BeerAnswerMask.B | BeerAnswerMask.C | BeerAnswerMask.D;

        [Fact]
        public void PlayRound()
        {
            var rival = AcceptedMatch("Kurioses"); // its question 502 has a picture
            RoundScreens();
            Game.GameSession = OnlySession(rival.UserId);
            // All right answers, then all four glasses (a wrong pick scores 0), then none until the timer runs out;
            // a sync comes in mid-round (as on app focus).
            Sprite picture = null;
            var round = PlayOwnRound((i, correct) =>
            {
                picture = picture ?? UnityEngine.Object.FindObjectsOfType<QuestionImageContentView>().SingleOrDefault(v => v.Model.Id == 502)?.Image;
                if (i == 1) Manager.RefreshNow();
                if (i == 2) // the last question's background is moved away
                {
                    var shown = UnityEngine.Object.FindObjectsOfType<QuestionViewController>().Last();
                    var layer = shown.GetComponentsInChildren<Transform>().Single(t => t.name.StartsWith("Layer"));
                    shown.StartCoroutine(shown.HideBackground());
                    Assert.True(RunUntil(() => layer.localPosition.z == -5.5f, 3));
                }
                // Question 0 gets the right answers; question 1 gets all four glasses, which
                // scores 0; question 2 gets nothing.
                return i == 0 ? correct : i == 1 ? AllFour : (BeerAnswerMask?)null;
            });
            // Only the first question scores, so the expected points are its maximum correct
            // answers.
            int expected = BeerQuestionHelper.GetMaxCorrectAnswers(round.Questions[0].AnswerMask);
            Assert.Equal(expected, round.UsersPoints);
            var seen = rival.Sessions()["data"]["Sessions"][0];
            // On the rival's side it is now its turn, it sees the player's points, and all three
            // questions have answers, including the timed-out one.
            Assert.True((bool)seen["IsMyTurn"]);
            Assert.Equal(expected, (int)seen["BeerQuizRounds"][0]["OpponentPoints"]);
            Assert.Equal(3, seen["BeerQuizRounds"][0]["OpponentsAnswers"].Count());
            Assert.Equal(1, picture.texture.width); // the stand-in's blank.png, downloaded and shown
        }

        /// <summary>The rival's turn as its client posts it: it plays the current round (all answers "D", or all right;
        /// a mini game for 1 point) if there is one, then picks the next one from its offer (the mini game when
        /// <paramref name="mini"/>) and plays it too, and hands the turn over.</summary>
        static void RivalTurn(Player rival, int session, bool mini = false, bool right = false)
        {
            // Reads the session as the rival sees it, in English.
            var s = rival.Call("getsessionupdate", new { SessionId = session, rival.UserId, Language = "en" })["data"];
            int cr = (int)s["CurrentRound"];
            // Index 2 of the offered categories is the mini game and index 0 an ordinary category.
            var next = (string)s["PotentialCategories"][mini ? 2 : 0]["Name"];
            // Builds one played round. Each question id maps to the right answer mask or "D", and
            // the points are always 1.
            object Round(int index, string category, JToken questions) => new
            {
                Index = index, Category = category, UserHasPlayed = true, UsersPoints = 1,
                Questions = questions.Select(q => new { Id = (int)q["Id"] }),
                UsersAnswers = questions.ToDictionary(q => (string)q["Id"], q => right ? (string)q["AnswerMask"] : "D")
            };
            // If the player's pick already made round cr, the rival plays it and then picks and
            // plays cr+1; otherwise it only picks and plays cr. Example: after round 0, one round
            // exists, cr=0, two rounds are posted, and CurrentRound becomes 0+2-1=1.
            var rounds = s["BeerQuizRounds"].Count() > cr
                ? new[] { Round(cr, (string)s["BeerQuizRounds"][cr]["Category"], s["BeerQuizRounds"][cr]["Questions"]), Round(cr + 1, next, s["PotentialQuestions"][next]) }
                : new[] { Round(cr, next, s["PotentialQuestions"][next]) };
            rival.Call("updatesessions", new { GameSessions = new[] { new
            {
                // The next turn goes to the rival's opponent, the local player.
                Id = session, CurrentRound = cr + rounds.Length - 1, NextPlayersTurn = (int)s["OpponentId"], Status = 4, Rounds = rounds
            } } });
        }

        [Fact]
        public void PlayMatchToItsResult()
        {
            var rival = AcceptedMatch();
            RoundScreens();
            int id = OnlySession(rival.UserId).Id;
            // One score per round, six rounds in all.
            var scores = new int[6];
            for (int r = 0; r < 6; r++)
            {
                Manager.RefreshNow();
                Assert.True(RunUntil(() => !Manager.IsSynchronizing && Manager.GetGameSession(id).IsMyTurn));
                Game.GameSession = Manager.GetGameSession(id);
                // Round 0 is the player's pick of the mini game, round 1 the rival's.
                scores[r] = PlayOwnRound((i, correct) => correct, category: r == 0 ? 2 : 0).UsersPoints;
                // After each of the player's own picks (rounds 0, 2 and 4) the rival plays that
                // round and picks the next. Rounds 1 and 3 therefore follow straight on for the
                // player, and round 5 ends the match. At r == 0 the rival picks the mini game.
                if (r % 2 == 0 && r < 5) RivalTurn(rival, id, r == 0);
            }
            Popup("Player vs Rival\n\nYou won! Elo: +16");
            var mine = Manager.GetGameSession(id);
            Assert.Equal(BeerQuizSessionStatus.Won, mine.Status);
            var seen = rival.Sessions()["data"]["Sessions"][0];
            Assert.Equal("Ended", (string)seen["Status"]);
            Assert.Equal(-16, (int)seen["MyDeltaElo"]);
            for (int r = 0; r < 2; r++)
            {
                Assert.True(mine.Rounds[r].IsMiniGame && (bool)seen["BeerQuizRounds"][r]["IsMiniGame"]);
                // Rounds 0 and 1 are mini games. The player's side shows its own score against the
                // rival's 1, and the rival's view shows the same numbers swapped.
                Assert.Equal((scores[r], 1), (mine.Rounds[r].UsersPoints, mine.Rounds[r].OpponentsPoints));
                Assert.Equal((1, scores[r]), ((int)seen["BeerQuizRounds"][r]["UserPoints"], (int)seen["BeerQuizRounds"][r]["OpponentPoints"]));
            }
        }

        [Fact]
        public void AfterARoundTheAdIsShownClosedAndBackToTheMatchPremiumPlayersSeeNone()
        {
            var rival = AcceptedMatch();
            RoundScreens();
            // A premium-ad chance of 0 keeps the interstitial from offering premium instead of the
            // ad.
            Screens[UIScreen.Interstitial].prefab.AddComponent<InterstitialViewController>().ShowPremiumAdChance = 0;
            int id = OnlySession(rival.UserId).Id;
            var log = new StringWriter();
            var stdout = Console.Out;
            // Console output is captured to see the ad's log lines; finally puts stdout back even
            // if an assertion fails.
            Console.SetOut(log);
            try
            {
                Game.GameSession = Manager.GetGameSession(id);
                // This round ends on InGame, which the ad returns to after closing.
                PlayOwnRound((i, correct) => correct, UIScreen.InGame);
                Assert.Contains("Interstitial closed", log.ToString());
                Assert.Null(PopupManager.Instance.Current);
                RivalTurn(rival, id);
                var premium = false;
                Web<IUserAuthorization>().UpgradeToPremium(Me, ok => premium = ok);
                Manager.RefreshNow();
                Assert.True(RunUntil(() => premium && !Manager.IsSynchronizing && Manager.GetGameSession(id).IsMyTurn));
                Game.GameSession = Manager.GetGameSession(id);
                // The log is emptied so the last check sees only output from the premium round.
                log.GetStringBuilder().Clear();
                PlayOwnRound((i, correct) => correct, UIScreen.FriendsPage);
            }
            finally { Console.SetOut(stdout); }
            Assert.DoesNotContain("Interstitial", log.ToString());
            // No ad was logged and nothing was added under the Interstitial screen.
            Assert.Equal(0, Screens[UIScreen.Interstitial].transform.childCount);
        }

        /// <summary>The InGame screen: the match summary with its round rows and buttons.</summary>
        void MatchScreen()
        {
            // The summary object carries the start, next-game, Elo, polling and turn behaviours
            // that the summary test uses.
            var summary = Part<MatchSummaryViewController>(null, typeof(StartGameButtonBehaviour), typeof(GetNextGameButtonBehaviour), typeof(ShowDeltaEloOnSessionEnd), typeof(SessionPoller), typeof(TurnIndicatorViewController));
            var m = summary.gameObject;
            var portrait = Part<PortaitViewController>(null);
            portrait.CharacterInstantiator = Instantiator(portrait.gameObject, Avatar());
            // Both portraits come from one portrait prefab, placed under separate children.
            summary.UserPortrait = Instantiator(Child(m, "Me"), portrait.gameObject);
            summary.OpponentPortrait = Instantiator(Child(m, "Them"), portrait.gameObject);
            summary.TurnIndicator = m.GetComponent<TurnIndicatorViewController>();
            summary.RoundListPopulator = Part<RoundListPopulator>(m);
            var row = Part<RoundSummaryViewController>(null, typeof(Image));
            row.Background = row.GetComponent<Image>();
            row.UserResultParent = Child(row.gameObject, "Mine").transform;
            row.OpponentResultParent = Child(row.gameObject, "Theirs").transform;
            var glass = Part<SingleRoundViewController>(null, typeof(Image));
            glass.InnerImage = glass.GetComponent<Image>();
            row.BeerGlassPrefab = glass.gameObject;
            // Each round row instantiates SingleRoundViewController glasses for both sides'
            // results.
            summary.RoundListPopulator.RoundElementPrefab = row.gameObject;
            m.GetComponent<ShowDeltaEloOnSessionEnd>().MatchResultPopup = Child(null, "Result", typeof(ModularPopup));
            Part<ForfeitGameButtonBehaviour>(m);
            Part<PlayAgainButtonBehaviour>(m);
            Screens[UIScreen.InGame].prefab = m;
        }

        /// <summary>
        /// Counts the result glasses below a row's side.
        /// </summary>
        static int Glasses(Transform parent) => parent.GetComponentsInChildren<SingleRoundViewController>().Length;

        [Fact]
        public void MatchSummaryNextGameForfeitAndPlayAgain()
        {
            var rival = AcceptedMatch();
            var other = Opponent("Other");
            Manager.ChallengeUser(other.UserId);
            Assert.True(RunUntil(() => Manager.GameSessions.Count == 2)); // the sessions' order is the challenges' order
            Manager.ChallengeUser(Opponent("Third").UserId); // two fresh challenges alike but for their ids
            Service<IInventoryManager>().GetInventory(_ => { });
            RoundScreens();
            MatchScreen();
            int id = OnlySession(rival.UserId).Id;
            Game.GameSession = new BeerQuizSession(); // a match whose first category is not chosen yet has no rounds
            // Created while the session is empty; its UserPoints must later follow the played
            // round.
            var score = Make<ScoreViewController>();
            Game.GameSession = Manager.GetGameSession(id);
            var played = PlayOwnRound((i, correct) => correct);
            ScreenManager.Instance.ChangeScreen(UIScreen.InGame); // as the interstitial returns to the match
            MatchSummaryViewController summary = null;
            Assert.True(RunUntil(() => (summary = Find<MatchSummaryViewController>())?.Model != null));
            var rows = summary.RoundListPopulator.GetComponentsInChildren<RoundSummaryViewController>();
            // Six rows, one per round; the first row shows three glasses for the player's answers.
            Assert.Equal(6, rows.Length);
            Assert.Equal(3, Glasses(rows[0].UserResultParent));
            Assert.Equal(played.UsersPoints.ToString(), summary.UserScore);
            var start = summary.GetComponent<StartGameButtonBehaviour>();
            // The start button stays hidden while it is the rival's turn.
            Assert.False(start.Visible);

            RivalTurn(rival, id);
            Assert.True(RunUntil(() => start.Visible, 8)); // the poller brings the rival's move
            rows = summary.RoundListPopulator.GetComponentsInChildren<RoundSummaryViewController>();
            Assert.Equal(3, Glasses(rows[0].OpponentResultParent));
            // The rival has played round 1 too, but its answers stay hidden until the player plays
            // it.
            Assert.True(rows[1].OpponentAnswersAreHidden);

            var next = summary.GetComponent<GetNextGameButtonBehaviour>();
            foreach (var name in new[] { "Other", "Third", "Rival" })
            {
                // Next game moves through the sessions in challenge order and wraps back to the
                // rival's match.
                next.GoToNextGame();
                Assert.Equal(name, summary.Model.MyOpponentsName);
            }
            Assert.Equal(played.UsersPoints, score.UserPoints);

            Find<ForfeitGameButtonBehaviour>().OnClick();
            Popup("Do you really want to give up this match?").OnOk();
            // The first result popup has no Elo; the figure arrives only with the next sync.
            Popup("Player vs Rival\n\nYou lost.").OnOk();
            Assert.True(RunUntil(() => Server.Calls.Any(c => c.StartsWith("forfeitmatch"))));
            Assert.Equal("Ended", (string)rival.Sessions()["data"]["Sessions"][0]["Status"]);
            Manager.RefreshNow(); // the server's Elo comes with the sync
            Popup("Player vs Rival\n\nYou lost. Elo: -16").OnOk();
            Assert.True(RunUntil(() => PopupManager.Instance.Current == null));
            // The second opponent turns the challenge down; the summary shows that session's
            // result popup.
            other.Reply(OnlySession(other.UserId).Id, false);
            Manager.RefreshNow();
            Assert.True(RunUntil(() => OnlySession(other.UserId).Status == BeerQuizSessionStatus.Rejected));
            Game.GameSession = OnlySession(other.UserId); // the summary moves on to the turned-down match
            Popup("").OnOk(); // its result
            Find<PlayAgainButtonBehaviour>().OnClick();
            // Play again confirms and then issues a new challenge, leaving a waiting session with
            // this opponent.
            Popup("Challenge this player again?").OnOk();
            Assert.True(RunUntil(() => CurrentScreen == UIScreen.MainMenu && Manager.GameSessions.Values.Any(s => s.MyOpponentId == other.UserId && s.Status == BeerQuizSessionStatus.WaitingForAgreement)));
            Game.GameSession = OnlySession(rival.UserId);
            EngineLoop.Frame();
            ScreenManager.Instance.ChangeScreen(UIScreen.InGame); // back into the lost match
            Popup("Player vs Rival\n\nYou lost. Elo: -16").OnOk();
            Find<PlayAgainButtonBehaviour>().OnClick();
            Popup("Challenge this player again?").OnOk();
            Assert.True(RunUntil(() => CurrentScreen == UIScreen.MainMenu && Manager.GameSessions.Values.Any(s => s.MyOpponentId == rival.UserId && s.Status == BeerQuizSessionStatus.WaitingForAgreement)));
        }

        [Fact]
        public void ReportErrorInPlayedQuestion()
        {
            var rival = AcceptedMatch();
            RoundScreens();
            Game.GameSession = OnlySession(rival.UserId);
            PlayOwnRound((i, correct) => correct);
            rival.Call("SendMessage", new { FriendId = Me, Message = "hi" }); // the match changes on the server and comes back
            Manager.RefreshNow();
            // The new message count shows that the changed session came back in the sync.
            Assert.True(RunUntil(() => Game.GameSession.NewMessagesCount == 1));
            var round = Game.GameSession.Rounds[0];
            var popup = Part<RoundQuestionPopupViewController>(null);
            popup.TextElementPrefab = Child(null, "Line", typeof(Text));
            popup.QuestionsParent = Child(popup.gameObject, "Questions").transform;
            popup.AnswersParent = Child(popup.gameObject, "Answers").transform;
            popup.ReportError = Part<ReportErrorInQuestionButtonBehaviour>(popup.gameObject);
            var glass = Make<SingleRoundViewController>(g => { g.InnerImage = g.gameObject.AddComponent<Image>(); g.PopupPrefab = popup.gameObject; });
            glass.Init(round, 1, 1, 1);
            glass.OnClick();
            RoundQuestionPopupViewController shown = null;
            Assert.True(RunUntil(() => (shown = PopupManager.Instance.Current as RoundQuestionPopupViewController) != null));
            // The popup shows question 1 of the round.
            Assert.Equal(round.Questions[1].Text, shown.QuestionText);
            shown.ReportError.OnClick();
            Popup("Report an error in this question?").OnOk();
            Popup("Thank you, your report has been sent.");
            // Reporting posts the question's id to the server under reportError.
            Assert.Contains("reportError {\"QuestionId\":" + round.Questions[1].Id + "}", Server.Calls);
        }
    }
}
