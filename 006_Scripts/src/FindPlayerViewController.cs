/*
 * Screen for searching players and challenging one of them. Update mirrors the input field into
 * Query every frame. Find clears the list, starts a friend-manager search, sets the in-progress
 * flag and shows a loading indicator. OnUsersFound removes that indicator and builds one row per
 * user. Clicking a row shows a please-wait popup and asks the quiz session manager to challenge
 * that user; the response code decides whether to close and go to the main menu or to show a
 * popup.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Assets.Scripts.Types;
using Evolution;
using Evolution.Common;
using Evolution.EVODebug;
using Evolution.Interfaces;
using Evolution.Social;
using Evolution.UI.Popup;
using Evolution.Webservice.Enums;
using QuizCore.Game;
using UnityEngine;
using UnityEngine.UI;

public class FindPlayerViewController : MonoBehaviour
{
    public InstantiatePrefab ActivityIndicator;
    /// <summary>
    /// Instance created by ShowLoadingIndicator and destroyed in OnUsersFound.
    /// </summary>
    private GameObject _activityIndicator;
    public GameObject Buttons;
    public InputField Input;
    /// <summary>
    /// Makes Find ignore further calls while a search is outstanding; it is cleared only in
    /// OnUsersFound.
    /// </summary>
    private bool _isFindingPlayers;
    /// <summary>
    /// Wait popup shown by OnUserElementClicked and killed when the challenge response code
    /// arrives.
    /// </summary>
    private IPopup _loadingPopup;

    private ILocalization _localization;
    private IFriendManager _socialService;

    [HideInInspector]
    public bool NoPlayersFound;

    [HideInInspector]
    public string Query;

    public GameObject UserElementPrefab;
    public Transform VerticalLayoutGroupTransform;

    /// <summary>
    /// If no friend manager is registered, the whole GameObject is destroyed, not only this
    /// component.
    /// </summary>
    private void Awake()
    {
        _localization = ServiceContainer.Instance.GetService<ILocalization>();
        _socialService = ServiceContainer.Instance.GetService<IFriendManager>();
        if (_socialService == null)
        {
            GaltaRio.Logger.Info("Could not get FriendManager from ServiceContainer! Was it initialized correctly?");
            Destroy(gameObject);
        }
    }

    private void OnEnable()
    {
    }

    /// <summary>
    /// Query is overwritten from the input field every frame, so values assigned elsewhere, such as
    /// in Close, last only until the next Update.
    /// </summary>
    private void Update()
    {
        Query = Input.text;
    }

    /// <summary>
    /// Ignores empty queries and any call made while a search is pending. The list is cleared
    /// before the request so that old rows never mix with new results.
    /// </summary>
    public void Find()
    {
        if (string.IsNullOrEmpty(Query) || _isFindingPlayers)
        {
            return;
        }

        ClearList();
        _socialService.FindFriends(Query, OnUsersFound, false);
        _isFindingPlayers = true;
        NoPlayersFound = false;
        ShowLoadingIndicator(_localization.GetText("LookingForPlayer"));
    }

    /// <summary>
    /// Resets the search state and shows Buttons again. A search already sent is not cancelled by
    /// this.
    /// </summary>
    public void Close()
    {
        ClearList();
        Query = string.Empty;
        NoPlayersFound = false;
        Buttons.SetActive(true);
    }

    //Found certain number of users. Instantiate a prefab for every result
    private void OnUsersFound(User[] foundUsers)
    {
        if (_activityIndicator != null)
        {
            Destroy(_activityIndicator);
        }
        _isFindingPlayers = false;
        PopulateList(foundUsers);
    }

    /// <summary>
    /// Null and empty results both set NoPlayersFound and add no rows.
    /// </summary>
    private void PopulateList(ICollection<User> users)
    {
        if (users == null || users.Count == 0)
        {
            NoPlayersFound = true;
            return;
        }
        foreach (var foundUser in users)
        {
            InstantiateUserElement(foundUser);
        }
    }

    private void ClearList()
    {
        VerticalLayoutGroupTransform.DestroyChildren();
    }

    /// <summary>
    /// Passing false to SetParent keeps the prefab's local layout values, and SetAsLastSibling puts
    /// the row after the existing ones. The click handler captures this user's id for the
    /// challenge.
    /// </summary>
    private void InstantiateUserElement(User user)
    {
        var go = Instantiate(UserElementPrefab);
        go.transform.SetParent(VerticalLayoutGroupTransform, false);
        go.transform.SetAsLastSibling();
        var friendListButton = go.GetComponent<FriendListButton>();
        friendListButton.Model = user;
        friendListButton.Clicked += () => OnUserElementClicked(user.UserId);
    }

    private void OnUserElementClicked(int userId)
    {
        _loadingPopup = PopupFactory.Instance.CreateLoadingPopup(_localization.GetText("PleaseWait"));
        PopupRequest.Send(PopupPriority.High, _loadingPopup);

        var quizService = ServiceContainer.Instance.GetService<IBeerQuizSessionManager>();
        if (quizService != null)
        {
            quizService.ChallengeUser(userId, OnChallengeResponseCodeReceived);
        }
    }

    /// <summary>
    /// Runs as the challenge callback and expects _loadingPopup to have been set by
    /// OnUserElementClicked. REQUEST_FAILED and USER_NOT_FOUND only close the wait popup, with no
    /// message. Any code not listed throws ArgumentOutOfRangeException.
    /// </summary>
    private void OnChallengeResponseCodeReceived(ChallengeUserResponseCode challengeUserResponseCode)
    {
        _loadingPopup.Kill();
        switch (challengeUserResponseCode)
        {
            case ChallengeUserResponseCode.SUCCEEDED:
                Close();
                ScreenManager.Instance.ChangeScreen(UIScreen.MainMenu);
                break;
            case ChallengeUserResponseCode.THERE_IS_ALREADY_A_SESSION:
                var dictionary = new Dictionary<PopupElements, string>
                {
                    {PopupElements.HEADER, _localization.GetText("SessionAlreadyRunning")},
                    {PopupElements.BODY, _localization.GetText("SessionAlreadyRunningDesc")},
                    {PopupElements.BUTTON1, _localization.GetText("Ok")}
                };
                var popup = PopupFactory.Instance.Create(dictionary, PopupElements.Default, null);
                PopupRequest.Send(PopupPriority.Medium, popup);
                break;
            case ChallengeUserResponseCode.REQUEST_FAILED:
            case ChallengeUserResponseCode.USER_NOT_FOUND:
                break;
            default:
                throw new ArgumentOutOfRangeException("challengeUserResponseCode");
        }
    }

    /// <summary>
    /// Creates the indicator through the InstantiatePrefab helper. If the indicator has an
    /// ActivityIndicatorViewController, the given text is shown on it.
    /// </summary>
    private void ShowLoadingIndicator(string text)
    {
        _activityIndicator = ActivityIndicator.Execute(true);
        ActivityIndicatorViewController activityIndicatorViewController;
        if (_activityIndicator.TryGetComponent(out activityIndicatorViewController))
        {
            activityIndicatorViewController.Text = text;
        }
    }
}
