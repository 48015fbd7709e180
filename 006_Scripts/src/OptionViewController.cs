/*
 * Handles the answer to a logout popup: only Option1 logs the user out of the webservice, clears
 * the screen stack and shows the login screen.
 */
using Assets.Scripts.Types;
using Evolution;
using Evolution.UI.Popup;
using Evolution.Webservice;
using Evolution.Webservice.Interfaces;
using Facebook.Unity;
using UnityEngine;

// ReSharper disable once CheckNamespace
public class OptionViewController : MonoBehaviour
{
    public void Logout(PopupElements response)
    {
        if (response != PopupElements.Option1)
            return;

        Singleton<WebserviceLocator>.Instance.GetService<IUserAuthorization>().Logout();
        MonoSingleton<ScreenManager>.Instance.Clear();
        MonoSingleton<ScreenManager>.Instance.ChangeScreen(UIScreen.Login, false);

        // Facebook logout runs only in an Android or iPhone player outside the editor, and only
        // when the SDK is initialized and logged in.
        if (UnityEngine.Application.platform == UnityEngine.RuntimePlatform.Android || UnityEngine.Application.platform == UnityEngine.RuntimePlatform.IPhonePlayer)
        {
            if (!UnityEngine.Application.isEditor && FB.IsInitialized && FB.IsLoggedIn)
            {
                FB.LogOut();
            }
        }
    }
}
