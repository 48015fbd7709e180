/*
 * A list row for one user. Setting Model fills the name label and spawns a character view set up
 * from the user's inventory. It also asks the friend manager whether the user is already a friend,
 * which decides whether the add or the remove button shows. AddFriend and RemoveFriend each ask
 * for confirmation in a yes/no popup; only on yes do they call the friend manager, and they swap
 * the buttons in its completion callback. Removal also raises FriendRemoved, and OnClick raises
 * Clicked and then FriendButtonClicked.
 */
using System;
using System.Collections.Generic;
using Assets.Scripts.UI.ViewControllers;
using Evolution;
using Evolution.Common;
using Evolution.EVODebug;
using Evolution.Interfaces;
using Evolution.Social;
using Evolution.UI.Popup;
using UnityEngine;
using UnityEngine.UI;

public class FriendListButton : MonoBehaviour, IViewModel<User>, IClickable
{

    /// <summary>
    /// Raised by OnClick with this row's user, after Clicked has been raised.
    /// </summary>
    public event Action<User> FriendButtonClicked;

    public Text NameLabel;
    public InstantiatePrefab PrefabInstantiator;
    public bool IsFriend;
    private User _model;
    /// <summary>
    /// Backing delegate for Clicked, reached through the explicit add and remove accessors.
    /// _friendRemoved backs FriendRemoved in the same way.
    /// </summary>
    private Action _clicked;
    private ILocalization _localization;
    private Action<User> _friendRemoved;
    public GameObject AddButtonGameObject;
    public GameObject RemoveButtonGameObject;

    public event Action<User> FriendRemoved
    {
        add { _friendRemoved += value; }
        remove { _friendRemoved -= value; }
    }

    public event Action Clicked
    {
        add { _clicked += value; }
        remove { _clicked -= value; }
    }

    /// <summary>
    /// value must not be null, because its Name is read at once. Each assignment calls
    /// PrefabInstantiator.Execute again and looks up the friend manager. The add and remove button
    /// objects are optional and are skipped when unassigned.
    /// </summary>
    public User Model
    {
        get { return _model; }
        set
        {
            _model = value;
            NameLabel.text = value.Name;
            var go = PrefabInstantiator.Execute(true);
            var characterViewController = go.GetComponent<CharacterViewController>();
            characterViewController.Init(_model.Inventory());
            IsFriend = ServiceContainer.Instance.GetService<IFriendManager>().IsFriend(value);
            if (AddButtonGameObject != null)
            {
                AddButtonGameObject.SetActive(!IsFriend);
            }
            if (RemoveButtonGameObject != null)
            {
                RemoveButtonGameObject.SetActive(IsFriend);
            }
        }
    }

    /// <summary>
    /// The localized AddFriendDesc text is used as a format string, with the user's name as
    /// argument 0. Choosing No (BUTTON2) does nothing. The buttons change only when the friend
    /// manager's completion callback runs.
    /// </summary>
    public void AddFriend()
    {
        var dictionary = new Dictionary<PopupElements, string>
        {
            {PopupElements.HEADER, _localization.GetText("AddFriendTitle")},
            {PopupElements.BODY, string.Format(_localization.GetText("AddFriendDesc"), _model.Name)},
            {PopupElements.BUTTON1, _localization.GetText("Yes")},
            {PopupElements.BUTTON2, _localization.GetText("No")}
        };
        var popup = PopupFactory.Instance.Create(dictionary, PopupElements.HEADER | PopupElements.BODY | PopupElements.BUTTON1 | PopupElements.BUTTON2, response =>
        {
            switch (response)
            {
                case PopupElements.BUTTON1:
                    ServiceContainer.Instance.GetService<IFriendManager>().AddFriend(_model, () =>
                    {
                        GaltaRio.Logger.Info("Added Friend");
                        if (AddButtonGameObject !=  null)
                        {
                            AddButtonGameObject.SetActive(false);
                        }

                        if (RemoveButtonGameObject != null)
                        {
                            RemoveButtonGameObject.SetActive(true);
                        }
                    });
                    break;
                case PopupElements.BUTTON2:
                    break;
            }

        });
        PopupRequest.Send(PopupPriority.Medium, popup);
    }

    /// <summary>
    /// Works like AddFriend with the buttons swapped the other way. After the manager confirms the
    /// removal, FriendRemoved subscribers receive the model.
    /// </summary>
    public void RemoveFriend()
    {
        var dictionary = new Dictionary<PopupElements, string>
        {
            {PopupElements.HEADER, _localization.GetText("RemoveFriendTitle")},
            {PopupElements.BODY, string.Format(_localization.GetText("RemoveFriendDesc"), _model.Name)},
            {PopupElements.BUTTON1, _localization.GetText("Yes")},
            {PopupElements.BUTTON2, _localization.GetText("No")}
        };
        var popup = PopupFactory.Instance.Create(dictionary, PopupElements.HEADER | PopupElements.BODY | PopupElements.BUTTON1 | PopupElements.BUTTON2, response =>
        {
            switch (response)
            {
                case PopupElements.BUTTON1:
                    ServiceContainer.Instance.GetService<IFriendManager>().RemoveFriend(_model, () =>
                    {
                        GaltaRio.Logger.Info("Removed Friend");
                        if (AddButtonGameObject != null)
                        {
                            AddButtonGameObject.SetActive(true);
                        }

                        if (RemoveButtonGameObject != null)
                        {
                            RemoveButtonGameObject.SetActive(false);
                        }

                        if (_friendRemoved != null)
                        {
                            _friendRemoved(_model);
                        }
                    });
                    break;
                case PopupElements.BUTTON2:
                    break;
            }
        });
        PopupRequest.Send(PopupPriority.Medium, popup);
    }

    /// <summary>
    /// Each event is checked for subscribers before it is invoked, so a click with no listeners
    /// does nothing.
    /// </summary>
    public void OnClick()
    {
        if (_clicked != null)
        {
            _clicked();
        }

        if (FriendButtonClicked != null)
        {
            FriendButtonClicked(_model);
        }
    }

    /// <summary>
    /// Localization is fetched here. AddFriend and RemoveFriend read it, so they rely on Awake
    /// having run.
    /// </summary>
    private void Awake()
    {
        _localization = ServiceContainer.Instance.GetService<ILocalization>();
    }
}
