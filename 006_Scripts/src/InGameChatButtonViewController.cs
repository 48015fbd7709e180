/*
 * Keeps the in-game chat button's unread badge current for the match opponent. It asks the chat
 * service how many new messages have come from that opponent and shows the icon only when the
 * count is above zero. The count is refreshed on enable, when the game session changes, and when
 * the app regains focus, unless a connection loss was reported. Awake subscribes to the session
 * and connection events, and OnDestroy removes both handlers.
 */
using Evolution;
using Evolution.Chat;
using Evolution.Common;
using Evolution.Webservice;
using Evolution.Webservice.Interfaces;
using UnityEngine;

public class InGameChatButtonViewController : MonoBehaviour
{
    public bool ShowIcon;
    public string NewMessagesCount;
    private int _opponentId;
    private Assets.Scripts.GameLogic.IGameManager<QuizCore.Game.BeerQuizSession> _gameManager;
    private IChatService _chatService;
    private bool _connectionLost;

    private void Awake()
    {
        _gameManager = ServiceLocator<ServiceContainer>.Instance.GetService<Assets.Scripts.GameLogic.IGameManager<QuizCore.Game.BeerQuizSession>>();
        _chatService = ServiceLocator<WebserviceLocator>.Instance.GetService<IChatService>();

        IWebserviceManager webservice = ServiceLocator<ServiceContainer>.Instance.GetService<IWebserviceManager>();
        webservice.Connection.ConnectionLost += OnConnectionLost;

        _opponentId = _gameManager.GameSession.MyOpponentId;
        _gameManager.SessionChanged += OnGameSessionChanged;
        ShowIcon = false;
    }

    private void OnConnectionLost()
    {
        // Nothing in this class clears the flag, so after a connection loss, focus changes no
        // longer trigger a refresh.
        _connectionLost = true;
    }

    void OnEnable()
    {
        GetNewMessagesCount();
    }

    private void OnGameSessionChanged(QuizCore.Game.BeerQuizSession session)
    {
        _opponentId = session.MyOpponentId;
        // The icon is hidden at once so the previous opponent's badge does not stay visible while
        // the new count is requested.
        ShowIcon = false;
        GetNewMessagesCount();
    }

    void OnApplicationFocus(bool hasFocus)
    {
        if (hasFocus && !_connectionLost)
        {
            GetNewMessagesCount();
        }
    }

    void GetNewMessagesCount()
    {
        _chatService.GetNewMessagesCount(_opponentId, OnNewMessagesCountReceived);
    }

    void OnNewMessagesCountReceived(int newMessagesCount)
    {
        NewMessagesCount = newMessagesCount.ToString();
        ShowIcon = newMessagesCount > 0;
    }

    private void OnDestroy()
    {
        _gameManager.SessionChanged -= OnGameSessionChanged;

        IWebserviceManager webservice = ServiceLocator<ServiceContainer>.Instance.GetService<IWebserviceManager>();
        webservice.Connection.ConnectionLost -= OnConnectionLost;
    }
}
