/*
 * Drives one user row in a friend list: it shows the user's name and either an add or a remove
 * button, depending on whether the friend manager already counts that user as a friend. AddFriend
 * and RemoveFriend each ask for confirmation in a yes/no popup and call the friend manager only on
 * Yes. Their completion callbacks swap the visible button. Owners subscribe to Clicked, raised by
 * OnClick, and to FriendRemoved, raised after a confirmed removal so the owner can drop the row.
 */
using System;
using System.Collections.Generic;
using Evolution.Common;
using Evolution.Interfaces;
using Evolution.UI.Popup;
using Evolution.Social;
using UnityEngine;
using UnityEngine.UI;

namespace Evolution.UI.ViewControllers.Friends
{
    public class FriendListButtonController : MonoBehaviour, IViewModel<User>, IClickable {

        /// <summary>
        /// Backing delegates for the two events; they are null while nobody is subscribed, hence
        /// the null checks before raising.
        /// </summary>
        private Action _clicked;
        private Action<User> _friendRemoved;
        private ILocalization _localization;

        private User _model;
        public GameObject AddButtonGameObject;

        public bool IsFriend;
        public Text NameLabel;

        public GameObject RemoveButtonGameObject;

        public User Model {
            get {
                return _model;
            }
            // Setting the model is what renders the row: NameLabel must be assigned, while either
            // button object may be missing and is then skipped.
            set {
                _model = value;

                NameLabel.text = value.Name;

                // IsFriend holds the manager's answer at assignment time; the callbacks in
                // AddFriend and RemoveFriend change only the buttons.
                IsFriend = ServiceLocator<ServiceContainer>.Instance.GetService<IFriendManager>().IsFriend(value);
                if(AddButtonGameObject != null)
                    AddButtonGameObject.SetActive(!IsFriend);
                if(RemoveButtonGameObject != null) 
                    RemoveButtonGameObject.SetActive(IsFriend);
            }
        }

        public event Action<User> FriendRemoved {
            add {
                _friendRemoved += value;
            }
            remove {
                _friendRemoved -= value;
            }
        }

        public event Action Clicked {
            add {
                _clicked += value;
            }
            remove {
                _clicked -= value;
            }
        }

        public void AddFriend() {
            var texts = new Dictionary<PopupElements, string>();
            texts.Add(PopupElements.Title, _localization.GetText("AddFriendTitle"));
            // The localized description is a format string that receives the user's name.
            texts.Add(PopupElements.Description, string.Format(_localization.GetText("AddFriendDesc"), _model.Name));
            texts.Add(PopupElements.Yes, _localization.GetText("Yes"));
            texts.Add(PopupElements.No, _localization.GetText("No"));
            PopupElements visibleElements = PopupElements.YesAndNoWithTitleAndDesc;
            // The callback reacts only to Yes; No and any other response leave everything
            // unchanged.
            IPopup popup = MonoSingleton<PopupFactory>.Instance.Create(texts, visibleElements, (PopupElements response) => {
                switch(response) {
                    case PopupElements.Yes:
                        // Buttons are swapped only when the manager invokes this callback, not at
                        // the moment Yes is pressed.
                        ServiceLocator<ServiceContainer>.Instance.GetService<IFriendManager>().AddFriend(_model,() => {
                            EVODebug.GaltaRio.Logger.Info("Added Friend");
                            if(AddButtonGameObject != null)
                                AddButtonGameObject.SetActive(false);
                            if(RemoveButtonGameObject != null) 
                                RemoveButtonGameObject.SetActive(true);
                            });
                        break;
                    case PopupElements.No:
                        break;
                }
            });
            PopupRequest.Send(PopupPriority.Normal, popup, false);
        }

        public void RemoveFriend() {

            var texts = new Dictionary<PopupElements, string>();
            texts.Add(PopupElements.Title, _localization.GetText("RemoveFriendTitle"));
            texts.Add(PopupElements.Description, string.Format(_localization.GetText("RemoveFriendDesc"), _model.Name));
            texts.Add(PopupElements.Yes, _localization.GetText("Yes"));
            texts.Add(PopupElements.No, _localization.GetText("No"));
            PopupElements visibleElements = PopupElements.YesAndNoWithTitleAndDesc;
            IPopup popup = MonoSingleton<PopupFactory>.Instance.Create(texts, visibleElements, (PopupElements response) => {
                switch(response) {
                    case PopupElements.Yes:
                        ServiceLocator<ServiceContainer>.Instance.GetService<IFriendManager>().RemoveFriend(_model,() => {
                            EVODebug.GaltaRio.Logger.Info("Removed Friend");
                            if(AddButtonGameObject != null)
                                AddButtonGameObject.SetActive(true);
                            if(RemoveButtonGameObject != null)
                                RemoveButtonGameObject.SetActive(false);
                            // Raised last, after the buttons are updated, with the model this row
                            // shows; PlayVersusFriendViewController uses it to destroy the row.
                            if(_friendRemoved != null)
                                _friendRemoved(_model);
                        });

                        break;
                    case PopupElements.No:
                        break;
                }
            });
            PopupRequest.Send(PopupPriority.Normal, popup, false);
        }

        void Awake() {
            // Localization is needed by AddFriend and RemoveFriend, so those must not run before
            // Awake.
            _localization = ServiceLocator<ServiceContainer>.Instance.GetService<ILocalization>();
        }

        /// <summary>
        /// Called from the UI; raises Clicked only if something subscribed.
        /// </summary>
        public void OnClick() {
            if(_clicked != null)
                _clicked();
        }
    }
}
