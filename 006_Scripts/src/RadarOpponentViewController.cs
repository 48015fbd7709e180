/*
 * Shows the detail card for one radar opponent. Setting Model fills the name, location and
 * distance text, spawns an avatar from the opponent's inventory and asks the friend service
 * whether the two are friends. The buttons run the challenge, add-friend and remove-friend
 * commands, and the friend callbacks update IsFriend. Awake must run before Model is set, because
 * the setter uses both services.
 */
using Evolution;
using Evolution.Common;
using Evolution.Interfaces;
using Evolution.Social;
using Evolution.UI.Popup;
using Evolution.Webservice;
using UnityEngine;

public class RadarOpponentViewController : MonoBehaviour, IViewModel<RadarOpponent>
{
    [HideInInspector]
    public string PlayerName;
    [HideInInspector]
    public string Location;
    [HideInInspector]
    public string Distance;
    public InstantiatePrefab InstantiateAvatarView;
    private RadarOpponent _model;
    private ILocalization _localization;
    private IFriendManager _friendManager;

    public bool IsFriend;

    private void Awake()
    {
        _localization = Singleton<ServiceContainer>.Instance.GetService<ILocalization>();
        _friendManager = Singleton<ServiceContainer>.Instance.GetService<IFriendManager>();
    }

    public RadarOpponent Model
    {
        get { return _model; }
        set
        {
            _model = value;
            PlayerName = _model.Name;
            Location = _model.Location;
            // F1 keeps one decimal, so a distance of 3.46 shows as the localized label followed by
            // ": 3.5 km".
            Distance = string.Format("{0}: {1:F1} km", _localization.GetText("Distance"), _model.Distance);

            var avatar = InstantiateAvatarView.Execute();
            var avatarViewController = avatar.GetComponent<CharacterViewController>();
            avatarViewController.Init(_model.Inventory());

            IsFriend = _friendManager.IsFriend(value);
        }
    }

    public void OnChallengeOpponent()
    {
        var command = new ChallengeOpponentCommand(_model.UserId);
        command.Execute();
    }

    public void OnFriendOpponent()
    {
        var command = new AddToFriendCommand(Model, OnFriendAdded);
        command.Execute();
    }

    private void OnFriendAdded(bool isFriend)
    {
        IsFriend = isFriend;
    }

    public void OnUnFriendOpponent()
    {
        var command = new RemoveFriendCommand(Model, OnFriendRemoved);
        command.Execute();
    }

    /// <summary>
    /// The callback reports whether the removal happened, so IsFriend is its inverse: true leaves
    /// IsFriend false.
    /// </summary>
    private void OnFriendRemoved(bool didUnFriend)
    {
        IsFriend = !didUnFriend;
    }
}
