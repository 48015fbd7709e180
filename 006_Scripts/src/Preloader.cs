/*
 * Boots the game and rebuilds it on logout. Start initializes Facebook outside the Windows editor,
 * registers the client services into the ServiceContainer, WebserviceLocator and GameServices
 * singletons, waits for the splash duration and then raises IsComplete. Registration order
 * matters, because later services are built from, or looked up from, ones added earlier. On
 * logout, Reinitialize clears all three containers and local PlayerPrefs, then runs the same
 * registration again with fresh instances.
 */
using System;
using System.Collections;
using Assets.Scripts.GameLogic;
using Evolution;
using Evolution.Common;
using Evolution.Implementations;
using Evolution.Interfaces;
using Evolution.Notifications;
using Evolution.Ranking;
using Evolution.Social;
using Evolution.UI.Popup;
using Evolution.Webservice;
using Evolution.Webservice.Consumers;
using Evolution.Webservice.Interfaces;
using Facebook.Unity;
using QuizCore;
using QuizCore.CharacterCreator;
using QuizCore.Game;
using QuizCore.Interfaces;
using QuizCore.Webservice.Consumers;
using QuizCore.Webservice.Interfaces;
using UnityEngine;

public class Preloader : MonoSingleton<Preloader>
{
    private const string WebserviceUrl = "https://quiz-backend.example/soccerquiz_ws/1_0/";
    private const string ClientVersion = "1.0";
    public float SplashScreenDuration = 3;
    /// <summary>
    /// The delegate is static, so handlers added through IsComplete stay attached across
    /// Reinitialize. It is raised once per Start and is never cleared.
    /// </summary>
    private static Action _isComplete;
    private GameObject _androidNotificationService;

    /// <summary>
    /// The accessors route subscriptions to the static delegate. A handler added after the event
    /// has fired does not get a replay.
    /// </summary>
    public static event Action IsComplete
    {
        add { _isComplete += value; }
        remove { _isComplete -= value; }
    }

    /// <summary>
    /// Unity runs an IEnumerator Start as a coroutine. Services are registered at once, but
    /// IsComplete fires only after SplashScreenDuration seconds (three with the default), whether
    /// or not Facebook has finished initializing.
    /// </summary>
    public IEnumerator Start()
    {
        if (Application.platform != RuntimePlatform.WindowsEditor)
        {
            FB.Init(OnFacebookInitComplete);
        }

        InitSubsystems();

        yield return new WaitForSeconds(SplashScreenDuration);

        if (_isComplete != null)
        {
            _isComplete();
        }
    }

    private void InitSubsystems()
    {
        Debug.Log("Initialising Subsystems");

        var config = Singleton<ServiceContainer>.Instance.AddService<ILocalKeyValueStore>(new LocalKeyValueStore("config", new JsonDotNetSerializer()));
        var language = string.Empty;
        // The saved language option from the local config store takes priority. Without one, the
        // system language name is parsed into a SystemLanguage.
        if (!config.TryGetValue("OPTIONS", "language", out language))
        {
            language = Application.systemLanguage.ToString();
        }
        var localization = Singleton<ServiceContainer>.Instance.AddService<ILocalization>(new Localization(language.Parse<SystemLanguage>()));


        var repo = new PlayerPrefRepository<BeerQuizSession>("KeyValueStore_");
        // When the WEBSERVICE_URL environment variable is set, it overrides the built-in endpoint.
        var webserviceManager = Singleton<ServiceContainer>.Instance.AddService<IWebserviceManager>(new WebserviceManager(System.Environment.GetEnvironmentVariable("WEBSERVICE_URL") ?? WebserviceUrl, ClientVersion));

        var userAuth = Singleton<WebserviceLocator>.Instance.AddService<IUserAuthorization>(new UserAuthorization(webserviceManager));

        Singleton<GameServices>.Instance.AddService<IWebserviceManager>(webserviceManager);
        Singleton<GameServices>.Instance.AddService<ILocalization>(localization);
        var keyValueStoreService = Singleton<WebserviceLocator>.Instance.AddService<IKeyValueService>(new KeyValueService(webserviceManager));
        // SFPlayerPrefs is built on the remote key-value service, so that service has to be
        // registered first.
        var playerPrefs = Singleton<ServiceContainer>.Instance.AddService<IPlayerPrefs>(new SFPlayerPrefs(keyValueStoreService));

        var gameSessionService = Singleton<WebserviceLocator>.Instance.AddService<IGameSessionService>(new GameSessionService(webserviceManager));
        // The session manager is built from the game session service, repository, webservice
        // manager, player prefs and localization, so all of them must exist before this line.
        Singleton<ServiceContainer>.Instance.AddService<IBeerQuizSessionManager>(new BeerQuizSessionManager(gameSessionService, repo, webserviceManager, playerPrefs, localization)); // we do not need it in GameServices, only in servicelocator

        Singleton<WebserviceLocator>.Instance.AddService<ISocialService>(new SocialService(webserviceManager));
        Singleton<WebserviceLocator>.Instance.AddService<INotificationConnectorService>(new NotificationConnectorService(webserviceManager));

        Singleton<WebserviceLocator>.Instance.AddService<IRankingService>(new RankingService(webserviceManager));
        Singleton<WebserviceLocator>.Instance.AddService<IUserService>(new UserService(webserviceManager));
        Singleton<WebserviceLocator>.Instance.AddService<IInAppPurchasesService>(new InAppPurchasesService(webserviceManager));
        Singleton<WebserviceLocator>.Instance.AddService<Evolution.Chat.IChatService>(new Evolution.Chat.ChatService(webserviceManager));
        Singleton<WebserviceLocator>.Instance.AddService<IPromoCodeService>(new PromoCodeService(webserviceManager));

        // The notification service lives as a component on a new GameObject. The reference is kept
        // so that Reinitialize can destroy it.
        _androidNotificationService = new GameObject("AndroidNotificationService");
        var notificationService = _androidNotificationService.AddComponent<AndroidNotificationService>();
        notificationService.Init(Singleton<WebserviceLocator>.Instance.GetService<INotificationConnectorService>(), "com.example.quiz.soccer", "YOUR_GCM_SENDER_ID");
        Singleton<ServiceContainer>.Instance.AddService<INotificationManager>(notificationService);

        // Notification registration follows the login state: logging in registers for remote
        // notifications, and logging out unregisters.
        Singleton<WebserviceLocator>.Instance.GetService<IUserAuthorization>().LoggedIn += Singleton<ServiceContainer>.Instance.GetService<INotificationManager>().RegisterForRemoteNotification;
        Singleton<WebserviceLocator>.Instance.GetService<IUserAuthorization>().LoggedOut += Singleton<ServiceContainer>.Instance.GetService<INotificationManager>().UnRegisterForRemoteNotification;


        Singleton<ServiceContainer>.Instance.AddService<IConfigurationBuilderProvider>(new SoccerQuizConfigurationBuilderProvider());
        Singleton<ServiceContainer>.Instance.AddService<ICategoryMapper>(new Evolution.IAP.BillingIdentifier());
        // UnityBillingManager.Init looks up IConfigurationBuilderProvider in the ServiceContainer,
        // which is why the provider is registered before the billing manager is fetched.
        var billingManager = UnityBillingManager.Instance;
        Singleton<ServiceContainer>.Instance.AddService<IBillingService>(billingManager);

        Singleton<ServiceContainer>.Instance.AddService<IInventoryManager>(new InventoryManager(Singleton<WebserviceLocator>.Instance.GetService<IKeyValueService>()));

        // client side
        Singleton<ServiceContainer>.Instance.AddService<IFriendManager>(new FriendManager(Singleton<WebserviceLocator>.Instance.GetService<ISocialService>()));

        Singleton<ServiceContainer>.Instance.AddService<IGameManager<BeerQuizSession>>(new GameManager(Singleton<ServiceContainer>.Instance.GetService<IBeerQuizSessionManager>()));
        var musicPlayer = Singleton<ServiceContainer>.Instance.AddService<IMusicPlayer>(new MusicPlayer());
        Singleton<ServiceContainer>.Instance.AddService<IAudioService>(new AudioService(musicPlayer, config));

        // Reinitialize removes itself from the old service, and this line adds it to the new one,
        // so each logout triggers one rebuild.
        userAuth.LoggedOut += Reinitialize;

        // The category mapper is static and lives outside the containers, so every run of
        // InitSubsystems initializes it again.
        CategoryIdToString.Init(new JsonCategoryProvider("Categories", new JsonDotNetSerializer()));
    }

    public void Reinitialize()
    {
        // Detaches from the old authorization service before the containers discard it.
        Singleton<WebserviceLocator>.Instance.GetService<IUserAuthorization>().LoggedOut -= Reinitialize;

        if (_androidNotificationService != null)
        {
            Destroy(_androidNotificationService.gameObject);
        }
        // Destroy only takes effect at the end of the frame, so the notification manager can still
        // unregister here. This must happen before the containers are cleared.
        if (Singleton<ServiceContainer>.Instance.HasService<INotificationManager>())
        {
            Singleton<ServiceContainer>.Instance.GetService<INotificationManager>().UnRegisterForRemoteNotification();
        }
        Singleton<ServiceContainer>.Instance.Clear();
        Singleton<WebserviceLocator>.Instance.Clear();
        Singleton<GameServices>.Instance.Clear();

        // Wipes every locally stored PlayerPrefs key, so the next session starts without stored
        // local state.
        PlayerPrefs.DeleteAll();

        PopupManager.Instance.Clear();

        // Registers fresh service instances. Handlers on IsComplete are not notified again.
        InitSubsystems();
    }

    private void OnFacebookInitComplete()
    {
        Debug.Log("Facebook initialization completed");
    }

}
