/*
 * Checks application startup. It builds the first scene, shortens the splash time and runs one
 * frame, then verifies that the splash is showing and that both service locators hold the listed
 * interfaces. It then runs frames until the preloader's completion event fires and checks that the
 * login screen has replaced the splash, and how long that took.
 */
using Assets.Scripts.GameLogic;
using Assets.Scripts.Types;
using Evolution;
using Evolution.Chat;
using Evolution.Interfaces;
using Evolution.Notifications;
using Evolution.Ranking;
using Evolution.Social;
using Evolution.Webservice;
using Evolution.Webservice.Interfaces;
using QuizCore;
using QuizCore.CharacterCreator;
using QuizCore.Game;
using QuizCore.Interfaces;
using QuizCore.Webservice.Interfaces;
using UnityEngine;
using Xunit;

namespace Tests
{
    public class StartTests : GameTest
    {
        public StartTests() : base(start: false) { }

        /// <summary>
        /// The interface type is only known at run time from the arrays below, so the locator's
        /// generic HasService&lt;T&gt; is built and invoked by reflection, and its boxed result is
        /// cast back to bool.
        /// </summary>
        static bool Has(object locator, System.Type t) => (bool)locator.GetType().GetMethod("HasService").MakeGenericMethod(t).Invoke(locator, null);

        [Fact]
        public void PreloaderRegistersTheServicesAndLeavesTheSplashForLoginAfterIt()
        {
            // Keeps the category table as it was before startup, so that the NotSame assertion can
            // prove loading installed a new instance rather than changing the old one.
            var seeded = CategoryIdToString.Categories;
            Screens = FirstScene.Build();
            // With 0.3 s here, the elapsed-time check allows 0.05 s of slack, because started is
            // read only after the first frame has already run.
            Preloader.Instance.SplashScreenDuration = 0.3f;
            float completedAt = -1;
            // completedAt stays at -1 until the event fires, so the RunUntil condition can tell
            // "not yet" apart from any real Time.time value.
            Preloader.IsComplete += () => completedAt = Time.time;

            // After one frame, the splash must be current with exactly one child instantiated, and
            // every service must already be registered.
            EngineLoop.Frame();
            var started = Time.time;
            Assert.Equal(UIScreen.SplashScreen, CurrentScreen);
            Assert.Equal(1, Screens[UIScreen.SplashScreen].transform.childCount);
            foreach (var t in new[] { typeof(ILocalKeyValueStore), typeof(ILocalization), typeof(IWebserviceManager), typeof(IPlayerPrefs), typeof(IBeerQuizSessionManager),
                typeof(INotificationManager), typeof(IConfigurationBuilderProvider), typeof(IBillingService), typeof(IInventoryManager), typeof(IFriendManager),
                typeof(IGameManager<BeerQuizSession>), typeof(IMusicPlayer), typeof(IAudioService) })
                Assert.True(Has(ServiceContainer.Instance, t), t.Name);
            foreach (var t in new[] { typeof(IUserAuthorization), typeof(IKeyValueService), typeof(IGameSessionService), typeof(ISocialService), typeof(INotificationConnectorService),
                typeof(IRankingService), typeof(IUserService), typeof(IInAppPurchasesService), typeof(IChatService), typeof(IPromoCodeService) })
                Assert.True(Has(WebserviceLocator.Instance, t), t.Name);
            // The webservice manager reached through this test's Service helper and through
            // GameServices must be the same instance, not two separate registrations.
            Assert.Same(Service<IWebserviceManager>(), GameServices.Instance.GetService<IWebserviceManager>());
            Assert.Equal(Server.Url, Service<IWebserviceManager>().Url);
            Assert.Equal("Please wait...", Service<ILocalization>().GetText("PleaseWait"));
            Assert.NotSame(seeded, CategoryIdToString.Categories);
            Assert.Equal("History", CategoryIdToString.GetLocalizedName(1));

            // Assert.True fails the test if RunUntil returns false before the completion handler
            // has recorded a time.
            Assert.True(RunUntil(() => completedAt >= 0));
            Assert.True(completedAt - started >= 0.25f);
            Assert.Equal(UIScreen.Login, CurrentScreen);
            // Screen contents are checked only after one more frame; the assertions expect the
            // splash child removed and the login child present at that point.
            EngineLoop.Frame();
            Assert.Equal(0, Screens[UIScreen.SplashScreen].transform.childCount);
            Assert.Equal(1, Screens[UIScreen.Login].transform.childCount);
        }
    }
}
