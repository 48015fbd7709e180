/*
 * Shows a button for adding the current match opponent as a friend, hidden whenever that opponent
 * is already a friend. Awake and OnSessionChanged each build a User from the session's opponent
 * fields, and the friend check on that User decides visibility. Clicking calls AddAsFriend, which
 * raises a yes/no popup. Only a yes answer reaches Add, which stores the friend and hides the
 * button.
 */
using Assets.Scripts.GameLogic;
using Evolution;
using Evolution.Common;
using Evolution.Interfaces;
using Evolution.Social;
using Evolution.UI.Popup;
using QuizCore.Game;
using UnityEngine;

public class AddToFriendsButtonBehaviour : MonoBehaviour
{
    private IFriendManager _friendManager;
    private IGameManager<BeerQuizSession> _gameManager;
    private ILocalization _localization;
    /// <summary>
    /// Rebuilt on every session change; both the popup text and the friend request read it.
    /// </summary>
    private User _otherPlayer;

    private void Awake()
    {
        _localization = ServiceLocator<ServiceContainer>.Instance.GetService<ILocalization>();
        _friendManager = ServiceLocator<ServiceContainer>.Instance.GetService<IFriendManager>();
        _gameManager = ServiceLocator<ServiceContainer>.Instance.GetService<IGameManager<BeerQuizSession>>();
        // Subscribed in Awake and removed only in OnDestroy, so a button hidden below still hears
        // session changes, and OnSessionChanged can show it again.
        _gameManager.SessionChanged += OnSessionChanged;
        var gameSession = _gameManager.GameSession;
        _otherPlayer = new User
                       {
                           InventoryJson = gameSession.OpponentsAvatarJson,
                           Name = gameSession.MyOpponentsName,
                           UserId = gameSession.MyOpponentId
                       };
        if (_friendManager.IsFriend(_otherPlayer))
        {
            gameObject.SetActive(false);
        }
    }

    public void OnDestroy()
    {
        _gameManager.SessionChanged -= OnSessionChanged;
    }

    public void AddAsFriend()
    {
        var popup = MonoSingleton<PopupFactory>.Instance.Create(new System.Collections.Generic.Dictionary<PopupElements, string>()
                                                                {
                                                                    {PopupElements.TITLE, _localization.GetText("AddFriendTitle")},
                                                                    {PopupElements.DESCRIPTION, string.Format(_localization.GetText("AddFriendDesc"), _otherPlayer.Name)},
                                                                    {PopupElements.YESBUTTON, _localization.GetText("Yes")},
                                                                    {PopupElements.NOBUTTON, _localization.GetText("No")},
                                                                }, PopupElements.TITLE | PopupElements.DESCRIPTION | PopupElements.YESBUTTON | PopupElements.NOBUTTON, OnPopupResponseReceived);
        PopupRequest.Send(PopupPriority.HIGH, popup);
    }

    private void OnPopupResponseReceived(PopupElements response)
    {
        switch (response)
        {
            case PopupElements.YESBUTTON:
                Add();
                break;
        }
    }

    private void Add()
    {
        _friendManager.AddFriend(_otherPlayer);
        gameObject.SetActive(false);
    }

    private void OnSessionChanged(BeerQuizSession session)
    {
        _otherPlayer = new User
                       {
                           InventoryJson = session.OpponentsAvatarJson,
                           Name = session.MyOpponentsName,
                           UserId = session.MyOpponentId
                       };
        // Sets visibility both ways, unlike Awake, which can only hide the button.
        gameObject.SetActive(!_friendManager.IsFriend(_otherPlayer));
    }
}
