using System;
using Evolution.Webservice;
using Evolution.Webservice.Consumers;
using Evolution.Webservice.Enums;
using QuizCore.Game;
using StubServer;
using Xunit;

namespace Tests
{
    /// <summary>
    /// Each test also gets a fresh server stand-in and a WebserviceManager on it, made as Preloader makes it.
    /// </summary>
    public abstract class ServerTest : EngineTest
    {
        protected readonly GameServer Server = new GameServer();
        protected readonly WebserviceManager Manager;

        protected ServerTest()
        {
            Server.Start();
            GameServices.Instance.Clear();
            Manager = NewManager();
        }

        protected WebserviceManager NewManager() => new WebserviceManager(Server.Url, "1.0");

        /// <summary>Runs frames until the call's callback has answered; returns what it got.</summary>
        protected static T Wait<T>(Action<Action<T>> call)
        {
            var done = false;
            var result = default(T);
            call(r => { result = r; done = true; });
            Assert.True(RunUntil(() => done), "no answer");
            return result;
        }

        protected static void Wait(Action<Action> call) => Wait<bool>(cb => call(() => cb(true)));

        /// <summary>Registers (and so logs in) a player with email name@example.com and password "pw".</summary>
        protected static void Register(WebserviceManager manager, string name)
        {
            var auth = new UserAuthorization(manager);
            Assert.Equal(RegistrationResponse.Success, Wait<RegistrationResponse>(cb => auth.RegisterUser(name, "pw", name + "@example.com", "DEU", "80331", cb)));
        }

        public override void Dispose()
        {
            Server.Dispose();
            base.Dispose();
        }
    }
}
