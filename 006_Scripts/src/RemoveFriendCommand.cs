/*
 * Asks the user to confirm removing a friend and removes the friend on confirmation. Execute
 * queues a Yes/No popup whose description fills the friend's name into a localized text. The
 * popup's response decides whether the friend manager is called and what the optional callback
 * receives.
 */
using System;
using System.Collections.Generic;
using Evolution;
using Evolution.Interfaces;
using Evolution.Social;
using Evolution.UI.Popup;

public class RemoveFriendCommand : ICommand
{
    private readonly User _user;
    private readonly IFriendManager _friendManager;
    private readonly ILocalization _localization;
    private readonly Action<bool> _callback;
    
    public RemoveFriendCommand(User user, Action<bool> callback)
    {
        _user = user;
        _friendManager = ServiceContainer.Instance.GetService<IFriendManager>();
        _localization = ServiceContainer.Instance.GetService<ILocalization>();
        _callback = callback;
    }

    public void Execute()
    {
        var texts = new Dictionary<PopupElements, string>
        {
            { PopupElements.Title, _localization.GetText("RemoveFriendTitle") },
            { PopupElements.Description, string.Format(_localization.GetText("RemoveFriendDesc"), _user.Name) },
            { PopupElements.OkButton, _localization.GetText("Yes") },
            { PopupElements.CloseButton, _localization.GetText("No") }
        };

        var popup = MonoSingleton<PopupFactory>.Instance.Create(texts, PopupElements.Title | PopupElements.Description | PopupElements.OkButton | PopupElements.CloseButton, OnPopupResponseReceived);        
        PopupRequest.Send(PopupPriority.High, popup);
    }

    private void OnPopupResponseReceived(PopupElements response)
    {
        // Only the OK (Yes) button removes the friend and reports true. The close (No) button or
        // any other response reports false and removes nothing.
        if (response == PopupElements.OkButton)
        {
            _friendManager.RemoveFriend(_user);
           if (_callback != null) _callback(true);
        }
        else
        {
            if (_callback != null) _callback(false);
        }
    }
}
