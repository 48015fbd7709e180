/*
 * Asks the player, through a Yes/No popup, whether to add a given user as a friend, and reports
 * the answer. The constructor gets the friend manager and localization from the service container.
 * Execute builds and queues the popup. The popup's response handler adds the friend on Yes and
 * passes true or false to the optional callback.
 */
using System;
using Evolution;
using Evolution.Common;
using Evolution.Interfaces;
using Evolution.Social;
using Evolution.UI.Popup;

public class AddToFriendCommand : ICommand
{
    private readonly Evolution.ILocalization _localization;
    private readonly Evolution.Interfaces.IFriendManager _friendManager;
    private readonly User _user;
    private IPopup _popup;
    private readonly Action<bool> _callback;

    public AddToFriendCommand(User user, Action<bool> callback)
    {
        _user = user;
        _friendManager = Singleton<Evolution.ServiceContainer>.Instance.GetService<IFriendManager>();
        _localization = Singleton<ServiceContainer>.Instance.GetService<Evolution.ILocalization>();
        _callback = callback;
    }

    public void Execute()
    {
        // The description text is used as a format string, with the user's name as argument {0}.
        var popupModel = new System.Collections.Generic.Dictionary<PopupElements, string>
        {
            {PopupElements.Title, _localization.GetText("AddFriendTitle")},
            {PopupElements.Message, string.Format(_localization.GetText("AddFriendDesc"), _user.Name)},
            {PopupElements.PrimaryButton, _localization.GetText("Yes")},
            {PopupElements.SecondaryButton, _localization.GetText("No")}
        };

        _popup = MonoSingleton<PopupFactory>.Instance.Create(popupModel, PopupElements.Title | PopupElements.Message | PopupElements.PrimaryButton | PopupElements.SecondaryButton,
            OnPopupResponseReceived);
        PopupRequest.Send(PopupPriority.Medium, _popup, false);
    }

    private void OnPopupResponseReceived(PopupElements response)
    {
        // Only the primary (Yes) button counts as acceptance; any other response, including the
        // secondary button, reports false.
        if (response == PopupElements.PrimaryButton)
        {
            _friendManager.AddFriend(_user, null);
            if (_callback != null)
            {
                _callback(true);
            }
        }
        else
        {
            if (_callback != null)
                _callback(false);
        }
    }
}
