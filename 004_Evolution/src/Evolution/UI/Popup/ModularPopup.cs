/*
 * Configurable popup with an optional title, description and yes/no buttons. Init copies each text
 * entry into the matching public field and sets each Show flag from the flags value. Only the
 * first Yes or No press counts. Kill then closes the popup through an ITransition if one is
 * attached, or right away if not. On either path it raises Closed, then the choice callback, then
 * destroys the object.
 */
using System;
using System.Collections.Generic;
using Evolution.Common;
using UnityEngine;

namespace Evolution.UI.Popup
{
    public class ModularPopup : MonoBehaviour, IPopup
    {
        public event Action Closed
        {
            add { _closed += value; }
            remove { _closed -= value; }
        }

        private Action _closed;
        private Action<PopupElements> _callback;

        private bool _recievedClick;

        public bool ShowDescription = true;
        public bool ShowNoButton = true;
        public bool ShowTitle = true;
        public bool ShowYesButton = true;

        public string Description;
        public string No = "No";

        public string Title;
        public string Yes;

        /// <summary>
        /// Texts and visibility are independent. A text for an element whose bit is absent sets the
        /// string but leaves that Show flag false. A bit with no text keeps the field's current
        /// value, so No stays "No".
        /// </summary>
        public void Init(Dictionary<PopupElements, string> text, PopupElements popupElements, Action<PopupElements> callback)
        {

            foreach (var keyValuePair in text)
            {
                switch (keyValuePair.Key)
                {
                    case PopupElements.Title:
                        Title = keyValuePair.Value;
                        break;
                    case PopupElements.Description:
                        Description = keyValuePair.Value;
                        break;
                    case PopupElements.Yes:
                        Yes = keyValuePair.Value;
                        break;
                    case PopupElements.No:
                        No = keyValuePair.Value;
                        break;
                    default:
                        // A key that is not one of the four single elements, such as a combined
                        // flag value, throws here; entries handled before it keep their new
                        // values.
                        throw new ArgumentOutOfRangeException();
                }
            }

            _callback = callback;

            // Each Show flag is taken from EnumX.HasFlag on popupElements for that single element.
            ShowTitle = EnumX.HasFlag(popupElements, PopupElements.Title);
            ShowDescription = EnumX.HasFlag(popupElements, PopupElements.Description);
            ShowYesButton = EnumX.HasFlag(popupElements, PopupElements.Yes);
            ShowNoButton = EnumX.HasFlag(popupElements, PopupElements.No);
        }

        public void OnOk()
        {
            if (_recievedClick)
                return;

            // Setting the guard before Kill means a double tap during the closing transition
            // cannot fire the callback twice.
            _recievedClick = true;

            Kill(() =>
            {
                if (_callback != null)
                    _callback(PopupElements.Yes);
            });
        }

        public void OnNo()
        {
            if (_recievedClick)
                return;

            _recievedClick = true;

            Kill(() =>
            {
                if (_callback != null)
                    _callback(PopupElements.No);
            });
        }

        public void Show()
        {
            gameObject.SetActive(true);

            var panel = gameObject.GetInterface<ITransition>();
            if (panel != null)
            {

                // Opens with the Custom transition; nothing needs to run when the opening
                // finishes.
                panel.OpenPanel(delegate { }, Transition.Custom, 1f);
            }
        }

        public void Hide()
        {
            gameObject.SetActive(false);
        }

        public void Kill(Action onKilled = null)
        {
            var panel = gameObject.GetInterface<ITransition>();
            if (panel != null)
            {
                panel.ClosePanel(true, delegate
                {
                    _closed?.Invoke();
                    onKilled?.Invoke();
                    if (gameObject != null)
                        Destroy(gameObject);
                }, Transition.Custom, 1f);
            }
            else
            {
                // Without a transition everything runs at once, in the same order as the animated
                // path: Closed, callback, destroy.
                _closed?.Invoke();
                onKilled?.Invoke();
                if (gameObject != null)
                    Destroy(gameObject);
            }
        }

        public void SetParent(Transform parent)
        {
            // Passing false keeps the popup's local RectTransform layout under the new parent.
            transform.SetParent(parent, false);
        }

        Transform IPopup.transform { get { return transform; } }
    }
}
