/*
 * Opens a tutorial popup on click: a fresh copy of the prefab is created, its controller gets the
 * description key, and it is queued under PopupParent.
 */
using Evolution.Interfaces;
using Evolution.UI.Popup;
using UnityEngine;

public class OpenTutorialPopup : MonoBehaviour, ICommand, IClickable
{
    public string DescKey = string.Empty;
    public GameObject Prefab;
    public Transform PopupParent;

    public void OnClick()
    {
        Execute();
    }

    public void Execute()
    {
        var popupPrefab = Instantiate(Prefab);
        var controller = popupPrefab.GetComponent<GenericTutorialPopupViewController>();
        controller.DescKey = DescKey;
        PopupRequest.Send(PopupPriority.Medium, controller, PopupParent);
    }
}
