/*
 * On click, instantiates the assigned popup prefab and queues it with PopupRequest at the chosen
 * priority. If the copy has no component implementing IPopup, it logs an error and destroys the
 * copy instead.
 */
using Evolution.Common;
using Evolution.UI.Popup;
using UnityEngine;
using Evolution.Interfaces;

public class OpenCustomPopup : MonoBehaviour, IClickable
{
    public GameObject Popup;
    public PopupPriority Priority = PopupPriority.Normal;

    public void OnClick()
    {
        var instance = Instantiate(Popup);

        var iPopup = instance.GetInterface<IPopup>();

        if (iPopup == null)
        {
            Debug.LogError("Gameobject does not have a component which implements IPopup! Destroying gameobject...");
            Destroy(instance);
        }
        else
            PopupRequest.Send(Priority, iPopup);
    }
}
