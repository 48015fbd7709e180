/*
 * Searches users by the text in SearchField and shows each result as a FriendListButton row under
 * ListTransform. FindFriends turns on the activity indicator and asks the friend manager. Its
 * callback assigns Model, and the Model setter destroys the existing rows before building new
 * ones. The no-friends text is toggled from the result, and the indicator is hidden again when the
 * reply arrives.
 */
using System.Collections.Generic;
using System.Linq;
using Evolution;
using Evolution.EVODebug;
using Evolution.Interfaces;
using Evolution.Social;
using UnityEngine;
using UnityEngine.UI;

public class FindFriendViewController : MonoBehaviour, IViewModel<List<User>>
{
    public InputField SearchField;
    public GameObject ActivityIndicator;
    public GameObject NoFriendsFoundText;

    public Transform ListTransform;
    public GameObject FriendCellPrefab;
    private List<User> _friendList;
    private IFriendManager _friendManager;

    /// <summary>
    /// Returns null and builds nothing when the prefab lacks a FriendListButton. Otherwise the
    /// row's model is set before it is parented. Passing false to SetParent keeps the prefab's
    /// local layout values.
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


    public List<User> Model
    {
        get { return _friendList; }
        set
        {
            _friendList = value;
            PopulateView(value);
        }
    }

    /// <summary>
    /// Destroys every current child from last to first, then creates one row per user in value.
    /// Unity's Destroy is deferred, so the old rows stay in the hierarchy until the end of the
    /// frame.
    /// </summary>
    private void PopulateView(List<User> value)
    {
        //Destroy all existing children
        var childCount = ListTransform.childCount;
        for (int i = childCount - 1; i >= 0; i--)
        {
            Destroy(ListTransform.GetChild(i).gameObject);
        }

        //Instantiate new objects
        foreach (var user in value)
        {
            CreateFrindListItem(user);
        }
    }

    /// <summary>
    /// Without a friend manager only this component is destroyed, not its GameObject.
    /// </summary>
    private void Awake()
    {
        _friendManager = ServiceContainer.Instance.GetService<IFriendManager>();
        if (_friendManager == null)
        {
            GaltaRio.Logger.Error("Unable to get the Friend manager. Did you forget to initialize it?");
            Destroy(this);
            return;
        }
    }

    public void FindFriends()
    {
        ActivityIndicator.SetActive(true);
        _friendManager.FindFriends(SearchField.text, users =>
        {
            
            // A null result shows the "none found" text and keeps the previous rows. An empty
            // array clears the rows and shows the text.
            if (users == null)
            {
                NoFriendsFoundText.SetActive(true);
            }
            else
            {
                NoFriendsFoundText.SetActive(users.Length == 0);
                Model = users.ToList();
            }
            // Hidden whichever branch ran, so the indicator never outlives the reply.
            ActivityIndicator.SetActive(false);
        }, true);
    }
}
