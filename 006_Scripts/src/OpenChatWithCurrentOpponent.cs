/*
 * Sets up the chat screen for the opponent in the current quiz session. Awake binds the
 * ChatViewController to the opponent's id and the chat service and copies both player names from
 * the session. It also builds two avatars: the opponent's from the session's avatar JSON and the
 * user's from the local inventory. Each time the component is enabled or disabled, it stores the
 * current normalized webservice time under a per-opponent key.
 */
using Assets.Scripts.GameLogic;
using Evolution;
using Evolution.Chat;
using Evolution.UI.Popup;
using Evolution.Webservice;
using QuizCore.CharacterCreator;
using QuizCore.Game;
using UnityEngine;

public class OpenChatWithCurrentOpponent : MonoBehaviour
{
    public ChatViewController ChatViewController;
    public InstantiatePrefab AvatarInstantiator;
    public InstantiatePrefab UserAvatarInstantiator;

    public string OpponentName;
    public string UsersName;
    
    private void Awake()
    {
        var gameManager = Singleton<ServiceContainer>.Instance.GetService<IGameManager<BeerQuizSession>>();
        var opponentId = gameManager.GameSession.MyOpponentId;
        ChatViewController.Init(opponentId, Singleton<WebserviceLocator>.Instance.GetService<IChatService>());

        var inventory = Singleton<ServiceContainer>.Instance.GetService<IInventoryManager>().Inventory;

        OpponentName = gameManager.GameSession.MyOpponentsName;
        UsersName = gameManager.GameSession.MyName;

        InstantiateAvatar(ItemInventory.GetInventoryFromJson(gameManager.GameSession.OpponentsAvatarJson), AvatarInstantiator);
        InstantiateAvatar(inventory, UserAvatarInstantiator);
    }

    // ReSharper disable once UnusedMember.Local
    private void OnEnable()
    {
        UpdateLastTimeMessagesWereSeen();
    }

    // ReSharper disable once UnusedMember.Local
    private void OnDisable()
    {
        UpdateLastTimeMessagesWereSeen();
    }

    private void UpdateLastTimeMessagesWereSeen()
    {
        var gameManager = Singleton<ServiceContainer>.Instance.GetService<IGameManager<BeerQuizSession>>();

        var keyValueService = Singleton<WebserviceLocator>.Instance.GetService<Evolution.Webservice.Interfaces.IKeyValueService>();
        // Opponent id 42 gives the key "Chat_42", so each opponent keeps its own last-seen time.
        var key = string.Format("Chat_{0}", gameManager.GameSession.MyOpponentId);
        var webserviceManager = Singleton<ServiceContainer>.Instance.GetService<Evolution.Webservice.IWebserviceManager>();
        keyValueService.SetValue(key, webserviceManager.GetNormalizedTime().ToString(), "CHAT", true, null);
    }

    private void InstantiateAvatar(ItemInventory inventory, InstantiatePrefab prefab)
    {
        // The created instance must carry a CharacterViewController, because GetComponent's result
        // is used without a check.
        var target = prefab.Execute(true, true);
        var characterViewController = target.GetComponent<CharacterViewController>();
        characterViewController.Init(inventory);
    }
}
