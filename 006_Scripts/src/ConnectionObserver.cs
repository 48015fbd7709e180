/*
 * Watches the webservice connection and, when it drops, shows one blocking popup that offers to
 * reconnect or to go back to login. Subscriptions start only after the preloader completes, and
 * Update moves the ConnectionLost handler over whenever the service container holds a different
 * IWebserviceManager. Reconnecting rebuilds the services through Preloader.Reinitialize and
 * subscribes to the new connection. It then logs in again with the email from PlayerPrefs and the
 * static Password. Success moves to loading player data; a wrong user name or password shows a
 * popup that leads back to the login screen.
 */
using System;
using System.Collections.Generic;
using Assets.Scripts.Types;
using Evolution;
using Evolution.UI.Popup;
using Evolution.Webservice;
using Evolution.Webservice.Enums;
using Evolution.Webservice.Interfaces;
using UnityEngine;

public class ConnectionObserver : MonoBehaviour
{
    private ILocalization _localization;

    /// <summary>
    /// The connection-lost popup that is currently open, or null; while it is set, further
    /// ConnectionLost events show nothing new.
    /// </summary>
    private IPopup                 _popup;
    private IWebserviceManager     _webserviceManager;

    /// <summary>
    /// The password of the last log-in, kept in memory only, for logging in again after a connection loss.
    /// </summary>
    public static string Password;

    private void Awake()
    {
        // Services are not fetched here, because they are only available once the preloader has
        // completed.
        Preloader.IsComplete += OnPreloaderCompleted;
    }

    private void OnPreloaderCompleted()
    {
        _webserviceManager = ServiceContainer.Instance.GetService<IWebserviceManager>();
        _webserviceManager.Connection.ConnectionLost += OnConnectionLost;
        _localization = ServiceContainer.Instance.GetService<ILocalization>();
    }

    /// <summary>
    /// A log-out builds new services (Preloader.Reinitialize): the observer follows the new connection.
    /// </summary>
    private void Update()
    {
        // While _webserviceManager is null (before the preloader completes) nothing happens. The
        // old connection is unsubscribed before rebinding, so it no longer calls OnConnectionLost.
        if (_webserviceManager != null && _webserviceManager != ServiceContainer.Instance.GetService<IWebserviceManager>())
        {
            _webserviceManager.Connection.ConnectionLost -= OnConnectionLost;
            OnPreloaderCompleted();
        }
    }

    private void OnConnectionLost()
    {
        if (_popup != null)
        {
            return;
        }

        Dictionary<PopupElements, string> content = new Dictionary<PopupElements, string>
        {
            { PopupElements.Text, _localization.GetText("ConnectionLostDesc") }, 
            { PopupElements.Title, _localization.GetText("ConnectionLostTitle") }, 
            { PopupElements.Button_No, _localization.GetText("No") }, 
            { PopupElements.Button_Yes, _localization.GetText("Yes") }
        };

        _popup = PopupFactory.Instance.Create(content, PopupElements.Title | PopupElements.Text | PopupElements.Button_Yes | PopupElements.Button_No, response =>
        {
            // Cleared before acting on the answer, so a later connection loss can open a new
            // popup.
            _popup = null;
            switch (response)
            {
                case PopupElements.Button_Yes:
                    OnTryReconnect();
                    break;
                case PopupElements.Button_No:

                    // "No" logs out, clears popups and screen history, and jumps to Login without
                    // pushing the current screen onto the history.
                    IUserAuthorization authorization = WebserviceLocator.Instance.GetService<IUserAuthorization>();
                    authorization.Logout();
                    
                    PopupManager.Instance.Clear();
                    ScreenManager.Instance.Clear();
                    ScreenManager.Instance.ChangeScreen(UIScreen.Login, true);
                    break;
                default:
                    // Only the Yes and No buttons are shown, so any other response throws.
                    throw new ArgumentOutOfRangeException("response");
            }
        });

        PopupRequest.Send(PopupPriority.Blocking, _popup, false);
    }

    private void OnTryReconnect()
    {
        // The credentials are copied into locals before the services are rebuilt, and written back
        // only after a successful login.
        string playername = PlayerPrefs.GetString("Email");
        string password = Password;

        // The handler is removed from the old connection before Reinitialize replaces it, and the
        // new manager is subscribed right after. Because _webserviceManager then matches the
        // container, Update does not subscribe a second time.
        _webserviceManager.Connection.ConnectionLost -= OnConnectionLost;

        Preloader.Instance.Reinitialize();

        _webserviceManager = ServiceContainer.Instance.GetService<IWebserviceManager>();
        _webserviceManager.Connection.ConnectionLost += OnConnectionLost;
        _localization = ServiceContainer.Instance.GetService<ILocalization>();

        IUserAuthorization userAuthorization = WebserviceLocator.Instance.GetService<IUserAuthorization>();

        userAuthorization.Login(playername, password, loginResponse =>
        {
            switch (loginResponse)
            {
                case LoginResponse.Success:
                    // Clears the screen history and goes to LoadingPlayerData without pushing the
                    // previous screen.
                    ScreenManager.Instance.Clear();
                    ScreenManager.Instance.ChangeScreen(UIScreen.LoadingPlayerData, true);
                    PlayerPrefs.SetString("Email", playername);
                    Password = password;
                    break;
                // A wrong password and a wrong user name show the same text, so the user is not
                // told which one was wrong. OK returns to Login and, this time, pushes the current
                // screen onto the history.
                case LoginResponse.WrongPassword:
                    Dictionary<PopupElements, string> wrongPasswordContent = new Dictionary<PopupElements, string>
                    {
                        { PopupElements.Title, _localization.GetText("LoginFailed") }
                        , { PopupElements.Text, _localization.GetText("UsernameOrPasswordWrong") }
                        , { PopupElements.Button_Yes, _localization.GetText("Ok") }
                    };

                    IPopup wrongPasswordPopup = PopupFactory.Instance.Create(wrongPasswordContent, PopupElements.Title | PopupElements.Text | PopupElements.Button_Yes, _ =>
                    {
                        ScreenManager.Instance.ChangeScreen(UIScreen.Login, false);
                    });

                    PopupRequest.Send(PopupPriority.Medium, wrongPasswordPopup, false);
                    break;
                case LoginResponse.WrongUserName:
                    Dictionary<PopupElements, string> content = new Dictionary<PopupElements, string>
                    {
                        { PopupElements.Title, _localization.GetText("LoginFailed") }
                        , { PopupElements.Text, _localization.GetText("UsernameOrPasswordWrong") }
                        , { PopupElements.Button_Yes, _localization.GetText("Ok") }
                    };

                    IPopup popup = PopupFactory.Instance.Create(content, PopupElements.Title | PopupElements.Text | PopupElements.Button_Yes, _ =>
                    {
                        ScreenManager.Instance.ChangeScreen(UIScreen.Login, false);
                    });

                    PopupRequest.Send(PopupPriority.Medium, popup, false);
                    break;
                default:
                    // Any other login response throws.
                    throw new ArgumentOutOfRangeException("loginResponse");
            }
        });
    }
}
