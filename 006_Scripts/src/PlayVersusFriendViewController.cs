/*
 * Lists the user's friends, filters them by a search query and challenges the one that is clicked.
 * Awake asks the friend manager for friends while an activity indicator is shown. OnFriendsFound
 * creates one list element per user and stores it in _userFriends, which filtering and removal go
 * through later. A click shows a loading popup and sends a challenge through the quiz session
 * manager. The response closes that popup and, on success, resets the view and opens the main
 * menu.
 */
using System;
using System.Collections.Generic;
using System.Text.RegularExpressions;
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
using Object = UnityEngine.Object;

// ReSharper disable once CheckNamespace
public class PlayVersusFriendViewController : MonoBehaviour
{
    /// <summary>
    /// Maps each friend to its list element. Lookups depend on User's equality, and Add throws if
    /// the same user arrives twice.
    /// </summary>
    private readonly Dictionary<User, GameObject> _userFriends = new Dictionary<User, GameObject>();
    private GameObject _activityIndicator;
    private IFriendManager _friendManager;
    private IPopup _loadingPopup;
    private ILocalization _localization;
    public InstantiatePrefab ActivityIndicator;
    public GameObject Buttons;
    public GameObject FriendElementPrefab;
    public InputField Input;
    public Transform ListTransform;
    [HideInInspector]
    public string Query;

    private void Awake()
    {
        _friendManager = Singleton<ServiceContainer>.Instance.GetService<IFriendManager>();
        _localization = Singleton<ServiceContainer>.Instance.GetService<ILocalization>();

        // Without a friend manager the whole object is deactivated, and no indicator or request is
        // started.
        if (_friendManager == null)
        {
            GaltaRio.Logger.Info("Unable to find FriendManager. Was it initialized correctly?");
            gameObject.SetActive(false);
            return;
        }

        ShowActivityIndicator(_localization.GetText("LookingForFriends"));
        _friendManager.GetFriends(OnFriendsFound);
    }

    private void OnEnable()
    {
    }

    private void Update()
    {
        // Query follows the input field every frame, so Find() always filters by the current text.
        Query = Input.text;
    }

    private void OnFriendsFound(User[] users)
    {
        // The indicator is removed even when no friends come back.
        Object.Destroy(_activityIndicator);

        if (users == null || users.Length == 0)
            return;

        foreach (var user in users)
        {
            _userFriends.Add(user, InstantiateFriendElement(user));
        }
    }

    private GameObject InstantiateFriendElement(User user)
    {
        var instance = Instantiate(FriendElementPrefab);
        instance.transform.SetParent(ListTransform, false);
        instance.transform.SetAsLastSibling();
        var viewController = instance.GetComponent<FriendListButton>();
        viewController.Model = user;
        // The lambda captures this user, so each element challenges its own friend.
        viewController.Clicked += () => { OnUserElementClicked(user.UserId); };
        viewController.FriendRemoved += OnFriendRemoved;

        return instance;
    }

    private void OnFriendRemoved(User user)
    {
        if (!_userFriends.ContainsKey(user))
            return;

        Object.Destroy(_userFriends[user]);
        _userFriends.Remove(user);
    }

    private void OnUserElementClicked(int userId)
    {
        _loadingPopup = MonoSingleton<PopupFactory>.Instance.CreateLoadingPopup(_localization.GetText("PleaseWait"));
        PopupRequest.Send(PopupPriority.VeryHigh, _loadingPopup, false);

        var quizService = Singleton<ServiceContainer>.Instance.GetService<IBeerQuizSessionManager>();
        if (quizService != null)
        {
            quizService.ChallengeUser(userId, OnChallengeResponseCodeReceived);
        }
    }

    private void OnChallengeResponseCodeReceived(ChallengeUserResponseCode challengeUserResponseCode)
    {
        // _loadingPopup is set in OnUserElementClicked, which must run before this response. Error
        // and UserNotFound only close the popup.
        _loadingPopup.Kill();

        switch (challengeUserResponseCode)
        {
            case ChallengeUserResponseCode.Error:
                break;

            case ChallengeUserResponseCode.NoError:
                Close();
                MonoSingleton<ScreenManager>.Instance.ChangeScreen(Assets.Scripts.Types.UIScreen.MainMenu, false);
                break;

            case ChallengeUserResponseCode.SessionAlreadyRunning:
                var sessionAlreadyRunningContent = new Dictionary<PopupElements, string>
                {
                    {PopupElements.Headline, _localization.GetText("SessionAlreadyRunning")},
                    {PopupElements.Message, _localization.GetText("SessionAlreadyRunningDesc")},
                    {PopupElements.Option1, _localization.GetText("Ok")}
                };

                var sessionAlreadyRunningDialog = MonoSingleton<PopupFactory>.Instance.Create(sessionAlreadyRunningContent, PopupElements.Message | PopupElements.Headline | PopupElements.Option1);
                PopupRequest.Send(PopupPriority.VeryHigh, sessionAlreadyRunningDialog, false);

                break;

            case ChallengeUserResponseCode.UserNotFound:
                break;

            default:
                throw new ArgumentOutOfRangeException("challengeUserResponseCode");
        }
    }

    public void Find(string text)
    {
        Query = text;
        foreach (var pair in _userFriends)
        {
            // A name is shown if it starts with the query, ignoring case, or matches the IsLike
            // pattern. For example, "an" shows "Anna" by prefix, and "%na" shows "Anna" through
            // IsLike.
            ShowUser(pair.Key, pair.Key.Name.ToUpper().StartsWith(Query.ToUpper()) || IsLike(pair.Key.Name, Query));
        }
    }

    public void Find()
    {
        Find(Query);
    }

    private void ShowUser(User user, bool show)
    {
        if (_userFriends.ContainsKey(user))
            _userFriends[user].SetActive(show);
    }

    /// <summary>
    /// Turns a LIKE-style pattern into an anchored regex. Regex metacharacters in toFind are
    /// escaped first; then '_' matches one character and '%' matches any run. For example, "A_n%"
    /// becomes \AA.n.*\z, which matches "Anna". Unlike the prefix test in Find, this match is
    /// case-sensitive.
    /// </summary>
    public bool IsLike(string toSearch, string toFind)
    {
        return
          new Regex(@"\A" + new Regex(@"\.|\$|\^|\{|\[|\(|\||\)|\*|\+|\?|\\")
            .Replace(toFind, ch => @"\" + ch).Replace('_', '.').
                Replace(@"%", @".*") + @"\z", RegexOptions.Singleline).IsMatch(toSearch);
    }

    public void ShowActivityIndicator(string text)
    {
        _activityIndicator = ActivityIndicator.Execute(true, true);
        ActivityIndicatorViewController controller;
        // The text is set only when the spawned indicator has an ActivityIndicatorViewController.
        if (_activityIndicator.TryGetComponent(out controller))
        {
            controller.Text = text;
        }
    }

    /// <summary>
    /// Undoes any filtering by showing every element again, then clears Query and brings Buttons
    /// back.
    /// </summary>
    public void Close()
    {
        foreach (var pair in _userFriends)
        {
            ShowUser(pair.Key, true);
        }

        Query = string.Empty;
        Buttons.SetActive(true);
    }
}
