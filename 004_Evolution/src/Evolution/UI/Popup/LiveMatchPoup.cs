/*
 * Yes/no popup that reports the first button press to the callback given in Init. Show activates
 * the object and plays an alpha fade-in through any ITransition on it. Kill plays a closing
 * transition when one exists and raises Closed and then the choice callback from its completion
 * delegate; this class does not itself destroy the object on that path. Without a transition, Kill
 * raises both immediately and destroys the object.
 */
using System;
using Evolution.Common;
using Evolution.UI.Popup;
using UnityEngine;

namespace Evolution.UI.Popup
{
    public class LiveMatchPoup : MonoBehaviour, IPopup
    {
        public event Action Closed
        {
            add { _closed += value; }
            remove { _closed -= value; }
        }

        private Action _closed;
        private Action<PopupElements> _callback;

        private bool _recievedClick;

        Transform IPopup.transform { get { return transform; } }

        public void Init(Action<PopupElements> callback)
        {
            _callback = callback;
        }

        public void OnOk()
        {
            // The flag is never reset, so after the first Yes or No every later press is ignored,
            // including presses during the closing transition.
            if (_recievedClick)
                return;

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

                // An empty completion delegate is passed because nothing has to happen when the
                // fade-in ends.
                panel.OpenPanel(delegate { }, Transition.AlphaFadeIn, 1f);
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
                    // Closed fires before the choice callback, so listeners learn the popup closed
                    // before the answer is acted on.
                    _closed?.Invoke();
                    onKilled?.Invoke();
                }, Transition.Custom, 1f);
            }
            else
            {
                _closed?.Invoke();
                onKilled?.Invoke();
                if (gameObject != null)
                    Destroy(gameObject);
            }
        }

        public void SetParent(Transform parent)
        {
            transform.SetParent(parent, false);
        }
    }
}
