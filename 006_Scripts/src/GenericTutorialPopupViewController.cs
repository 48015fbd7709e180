/*
 * On Start, fills the popup's description with the localized text for the key set in DescKey.
 */
using Evolution;
using Evolution.UI.Popup;
using UnityEngine;

public class GenericTutorialPopupViewController : ModularPopup
{
    public string DescKey = string.Empty;

    void Start()
    {
        Description = ServiceContainer.Instance.GetService<ILocalization>().GetText(DescKey);
    }
}
