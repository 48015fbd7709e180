/*
 * Shows one popup at a time and holds the rest in a priority queue. A PopupRequest registers
 * itself through AddPopup when it is constructed. A request with strictly higher priority than the
 * current one displaces it back into the queue, while any other request waits hidden. The manager
 * listens to Closed only on the current popup, and each close pulls the next request, skipping any
 * whose popup is gone or already closed.
 */
using UnityEngine;
using Evolution.Common;

namespace Evolution.UI.Popup {
public class PopupManager : MonoSingleton<PopupManager> {
    private readonly PriorityQueue<PopupRequest> _popupRequests = new PriorityQueue<PopupRequest>();
    private PopupRequest _current;
    public IPopup Current { get { return (_current == null ? null : _current.Popup); } }


    public void AddPopup(PopupRequest popupRequest, Transform customTarget = null, bool flip = false) {
        if (customTarget == null) {
            popupRequest.Popup.SetParent(transform);
        } else {
            popupRequest.Popup.SetParent(customTarget);
            // Moving it to last sibling makes it draw above the target's other children in Unity
            // UI.
            popupRequest.Popup.transform.SetAsLastSibling();
        }

        if (flip) {
            // Flip turns the popup upside down around the axis facing the screen.
            popupRequest.Popup.transform.Rotate(Vector3.forward, 180);
        }

        if (_current != null) {
            if (popupRequest.Priority > _current.Priority) {
                _current.Popup.Hide();
                // Unsubscribing keeps a later close of the displaced popup from advancing the
                // queue while it is not current.
                _current.Popup.Closed -= OnCurrentPopupClosed;
                _popupRequests.Enqueue(_current);
                _current = popupRequest;
                _current.Popup.Show();
                _current.Popup.Closed += OnCurrentPopupClosed;
            } else {
                _popupRequests.Enqueue(popupRequest, InsertMode.TopItems);
                popupRequest.Popup.Hide();
            }
        } else {
            _current = popupRequest;
            _current.Popup.Show();
            _current.Popup.Closed += OnCurrentPopupClosed;
        }
    }

    private void ShowNextPopup() {
        _current = _popupRequests.Dequeue();
        // A request whose popup closed while waiting is skipped; OnCurrentPopupClosed then
        // dequeues again, so runs of closed requests are passed over until a live one is found or
        // the queue is empty.
        if (_current.Popup == null || _current.Destroyed) {
            OnCurrentPopupClosed();
            return;
        }

        _current.Popup.Show();
        _current.Popup.Closed += OnCurrentPopupClosed;
    }


    public void OnCurrentPopupClosed() {
        _current = null;
        if (_popupRequests.Count == 0) {
            return;
        }

        ShowNextPopup();
    }

    public void Clear() {
        foreach (PopupRequest request in _popupRequests) {
            request.Popup.Kill();            
        }

        if (_current != null && _current.Popup != null) {
            _current.Popup.Kill();            
        }

        _current = null;
        _popupRequests.Clear();
    }

    public void PushCurrentToQueueAndShowNext() {
        // Puts the current popup back into the queue and shows the next one; it requires a current
        // request to exist.
        _popupRequests.Enqueue(_current, InsertMode.TopItems);
        _current.Popup.Closed -= OnCurrentPopupClosed;
        _current.Popup.Hide();
        ShowNextPopup();
    }
}

/// <summary>
/// Binds a popup to a priority. Constructing one through Send immediately hands it to PopupManager,
/// and its own Closed handler sets Destroyed so the manager can skip it if it closes while queued.
/// </summary>
public class PopupRequest : IPriorityItem {
    public int Priority { get; private set; }
    public IPopup Popup { get; private set; }
    public bool Destroyed { get; private set; }

    protected PopupRequest(PopupPriority priority, IPopup popup) {
        Priority    = (int)priority;
        Popup       = popup;
        PopupManager.Instance.AddPopup(this);
        Popup.Closed += OnPopupClosed;
    }

    protected PopupRequest(PopupPriority priority, IPopup popup, Transform customTarget) {
        Priority = (int)priority;
        Popup = popup;
        PopupManager.Instance.AddPopup(this, customTarget);
        Popup.Closed += OnPopupClosed;
    }

    private void OnPopupClosed() {
        Destroyed = true;
    }

    protected PopupRequest(PopupPriority priority, IPopup popup, bool flip = false) {
        Priority    = (int)priority;
        Popup       = popup;
        PopupManager.Instance.AddPopup(this, null, flip);
        Popup.Closed += OnPopupClosed;
    }

    public static PopupRequest Send(PopupPriority priority, IPopup popup, bool flip = false) {
        return new PopupRequest(priority, popup, flip);
    }

    public static PopupRequest Send(PopupPriority priority, IPopup popup, Transform customTarget) {
        return new PopupRequest(priority, popup, customTarget);
    }
}
}
