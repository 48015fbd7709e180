/*
 * Shows the current user's friends as FriendListButton rows. Awake fetches the friend manager and
 * requests the friend list. The callback assigns Model, and the Model setter creates one row per
 * user under ListTransform. If no manager is registered, an error is logged and the component
 * removes itself.
 */
using System.Collections.Generic;
using System.Linq;
using Evolution;
using Evolution.Common;
using Evolution.EVODebug;
using Evolution.Interfaces;
using Evolution.Social;
using Evolution.UI.Popup;
using UnityEngine;
using UnityEngine.UI;

public class FriendListViewController : MonoBehaviour, IViewModel<List<User>>
{
    public Transform ListTransform;
    public GameObject FriendCellPrefab;
    private List<User> _friendList;
    private IFriendManager _friendManager;

    /// <summary>
    /// Returns null when the prefab has no FriendListButton. The model is set before the row is
    /// parented, and false keeps the prefab's local layout.
    /// </summary>
    private FriendListButton CreateFrindListItem(User user)
    {
        var go = Instantiate(FriendCellPrefab);
        var button = go.GetComponent<FriendListButton>();
        if (button == null)
        {
            GaltaRio.Logger.Error("Unable to get SessionListButtonBase from gameobject");
            return null;
        }
        button.Model = user;
        button.transform.SetParent(ListTransform, false);
        return button;
    }

    private void Awake()
    {
        _friendManager = ServiceContainer.Instance.GetService<IFriendManager>();
        // The ?. skips the request when no manager is registered; the check below then logs an
        // error and removes the component. Rows appear only when the callback runs.
        _friendManager?.GetFriends(users => Model = users.ToList());
        if (_friendManager == null)
        {
            GaltaRio.Logger.Error("Unable to get the Friend manager. Did you forget to initialize it?");
            Destroy(this);
            return;
        }
    }

    public List<User> Model
    {
        get { return _friendList; }
        set
        {
            _friendList = value;
            PopulateView(value);
        }
    }

    private void PopulateView(List<User> value)
    {
        //Instantiate new objects
        foreach (var user in value)
        {
            CreateFrindListItem(user);
        }
    }
}
