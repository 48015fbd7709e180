/*
 * Drives the whole game against a local GameServer. The constructor resets static state left by
 * earlier tests, points the client at the server through the WEBSERVICE_URL and MAP_URL
 * environment variables, and then starts the game. Tests act as the game's own player through its
 * services (Service, Web, RegisterAndLogIn) and as other players through Player, which calls the
 * HTTP protocol directly. RestartGame and Dispose repeat the same resets, so the cleared statics
 * do not carry over into the next run.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Net.Http;
using System.Reflection;
using Assets.Scripts.Types;
using Evolution;
using Evolution.Webservice;
using Evolution.Webservice.Enums;
using Evolution.Webservice.Interfaces;
using Facebook.Unity;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using QuizCore;
using QuizCore.Game;
using StubServer;
using UnityEngine;
using UnityEngine.Purchasing;
using Xunit;

namespace Tests
{
    /// <summary>
    /// A fresh server stand-in and the first scene (host/FirstScene) started against it; the constructor
    /// returns once Preloader has completed (zero splash) unless a subclass passes start: false.
    /// </summary>
    public abstract class GameTest : EngineTest
    {
        protected readonly GameServer Server = new GameServer();
        protected Dictionary<UIScreen, UIScreenContainer> Screens;

        protected GameTest(bool start = true)
        {
            // Static fields are cleared first, so a handler added to Preloader.IsComplete by an
            // earlier test is no longer attached when StartGame subscribes.
            ClearCompleteSubscribers();
            GameServices.Instance.Clear();
            Resources.Root = Path.Combine(AppContext.BaseDirectory, "Resources");
            Application.systemLanguage = SystemLanguage.English;
            UnityPurchasing.Pays = false;
            FB.LogOut();
            // Start comes first so Url and MapUrl are available; both variables are set before
            // StartGame so the game is built against this server.
            Server.Start();
            Environment.SetEnvironmentVariable("WEBSERVICE_URL", Server.Url);
            Environment.SetEnvironmentVariable("MAP_URL", Server.MapUrl);
            if (start) StartGame();
        }

        /// <summary>Builds the first scene and runs frames until Preloader raises IsComplete.</summary>
        protected void StartGame(float splashSeconds = 0)
        {
            Screens = FirstScene.Build();
            // Set right after Build, before any frame runs, so the splash lasts splashSeconds.
            Preloader.Instance.SplashScreenDuration = splashSeconds;
            var complete = false;
            // The handler stays subscribed until ClearCompleteSubscribers resets the static field.
            Preloader.IsComplete += () => complete = true;
            // The timeout is the splash plus ten seconds, e.g. 10 for the default 0.
            Assert.True(RunUntil(() => complete, splashSeconds + 10), "Preloader did not complete");
        }

        /// <summary>A scene object carrying T: built inactive, its fields set as the scene sets them, then activated.</summary>
        protected static T Make<T>(Action<T> set = null) where T : Component
        {
            var go = new GameObject(typeof(T).Name, typeof(RectTransform));
            // Inactive while the fields are set, so Awake and OnEnable, which run on activation,
            // already see them.
            go.SetActive(false);
            var c = go.AddComponent<T>();
            set?.Invoke(c);
            go.SetActive(true);
            return c;
        }

        protected static T Service<T>() => ServiceContainer.Instance.GetService<T>();
        protected static T Web<T>() => WebserviceLocator.Instance.GetService<T>();
        protected static UIScreen CurrentScreen => ScreenManager.Instance.current.Value;

        /// <summary>Registers (and so logs in) the game's player through IUserAuthorization.</summary>
        protected void RegisterAndLogIn(string name = "Player", string email = "player@example.com", string password = "secret1", string zipcode = "80331")
        {
            // Nullable so that null means no answer yet; RunUntil runs frames until the callback
            // fills it.
            RegistrationResponse? result = null;
            Web<IUserAuthorization>().RegisterUser(name, password, email, "DEU", zipcode, r => result = r);
            Assert.True(RunUntil(() => result != null), "no registration answer");
            Assert.Equal(RegistrationResponse.Success, result);
        }

        /// <summary>A second player, registered and logged in through raw protocol calls.</summary>
        protected Player Opponent(string name = "Rival", string zipcode = "80331")
        {
            var p = new Player { Url = Server.Url, Email = name.ToLowerInvariant() + "@example.com" };
            var reply = p.Call("register", new { PlayerName = name, Password = "secret1", p.Email, Id = (string)null, Country = "DEU", Zipcode = zipcode, DeviceLanguage = "English", AuthMethod = 0, ClientVersion = "1.0" });
            // Code 0 is success; Call has then stored SessionId and UserId.
            Assert.Equal(0, (int)reply["code"]);
            return p;
        }

        public sealed class Player
        {
            static readonly HttpClient Http = new HttpClient();
            public string Url, Email, SessionId = "-1";
            public int UserId;

            /// <summary>One request as the client's GET sends it; register/login keep the session. Returns the reply envelope.</summary>
            public JObject Call(string method, object data)
            {
                // A string is sent as the JSON itself; any other object is serialized with
                // Json.NET.
                var json = data as string ?? JsonConvert.SerializeObject(data);
                // Blocks on Result, so each call finishes before returning; the JSON travels
                // URL-escaped in the query string.
                var reply = JObject.Parse(Http.GetStringAsync($"{Url}?SessionId={SessionId}&PlayerId={Email}&method={method}&jsonstring={Uri.EscapeDataString(json)}").Result);
                // Only a successful register or login replaces SessionId (initially "-1") and
                // UserId; later calls reuse them.
                if ((method == "register" || method == "login") && (int)reply["code"] == 0)
                {
                    SessionId = (string)reply["data"]["SessionId"];
                    UserId = (int)reply["data"]["UserId"];
                }
                return reply;
            }

            public JObject Challenge(int opponentId, string filter = null) => Call("challengeuser", new { ChallengerId = UserId.ToString(), OpponentId = opponentId.ToString(), Filter = filter });
            public JObject Reply(int sessionId, bool accept) => Call("replychallengerequest", new { UserId, SessionId = sessionId, Reply = accept, Language = "en" });
            public JObject UpdateSession(object session) => Call("updatesession", new { GameSession = session });
            public JObject Sessions() => Call("getallsessions", new { UserId = UserId.ToString(), Language = "en" });
        }

        /// <summary>A new session of the game on the same device: a clean engine and locators, the first scene started again against the same server.</summary>
        protected void RestartGame()
        {
            // The same resets as the constructor, but the server keeps running, so what it stored
            // stays available to the restarted game.
            ClearCompleteSubscribers();
            EngineLoop.Reset();
            ServiceContainer.Instance.Clear();
            WebserviceLocator.Instance.Clear();
            GameServices.Instance.Clear();
            StartGame();
        }

        static void ClearCompleteSubscribers()
        {
            // Setting the static fields to null by reflection drops every IsComplete subscriber
            // and the cached localization at once.
            typeof(Preloader).GetField("_isComplete", BindingFlags.NonPublic | BindingFlags.Static).SetValue(null, null);
            typeof(CategoryIdToString).GetField("_localization", BindingFlags.NonPublic | BindingFlags.Static).SetValue(null, null);
        }

        public override void Dispose()
        {
            // Statics are cleared before the engine reset, and the server is disposed only after
            // the game's services are cleared.
            ClearCompleteSubscribers();
            base.Dispose();
            GameServices.Instance.Clear();
            Server.Dispose();
            // Unsetting the URLs keeps a later test from picking up this test's server address.
            Environment.SetEnvironmentVariable("WEBSERVICE_URL", null);
            Environment.SetEnvironmentVariable("MAP_URL", null);
        }
    }
}
