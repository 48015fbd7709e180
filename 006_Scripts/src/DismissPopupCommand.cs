/*
 * Closes the popup on the assigned GameObject through its IPopup interface.
 */
using Evolution.Common;
using Evolution.UI.Popup;
using UnityEngine;

public class DismissPopupCommand : Command
{
    public GameObject Popup;

    public override void Execute()
    {
        Popup.GetInterface<IPopup>().Kill();
    }
}
