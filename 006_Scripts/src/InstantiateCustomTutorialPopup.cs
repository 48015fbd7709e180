/*
 * Tutorial step that, unless already seen, runs the start triggers, instantiates Prefab and sends
 * its IPopup, hidden, to the popup system at CustomPopupTarget. Closing the popup marks the
 * tutorial as seen and runs the exit triggers.
 */
using Evolution;
using Evolution.Common;
using Evolution.UI.Popup;
using UnityEngine;

public class InstantiateCustomTutorialPopup : TutorialTrigger
{
    public Transform CustomPopupTarget;
    public GameObject Prefab;
    public GameObject Instance { get; private set; }
    public IPopup Popup { get; private set; }

    public override void Execute()
    {
        if (HasSeenTutorial())
        {
            Exit();
            return;
        }

        base.Execute();

        Instance = Instantiate(Prefab);
        var popup = Instance.GetInterface<IPopup>();
        if (popup != null)
        {
            Popup = popup;
            popup.Hide();
            popup.Closed += OnPopupClosed;
            PopupRequest.Send(PopupPriority.HIGH, popup, CustomPopupTarget);
        }
    }

    protected virtual void OnPopupClosed()
    {
        // Stores "1", the value HasSeenTutorial treats as seen.
        _playerPrefService.Set("PLAYERPREFS", PlayerPrefKey, "1");
        Exit();
    }
}
