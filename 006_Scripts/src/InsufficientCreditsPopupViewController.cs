/*
 * Init turns the required and missing credit counts into the strings this popup displays.
 */
using Evolution;
using Evolution.Interfaces;
using Evolution.UI.Popup;

public class InsufficientCreditsPopupViewController : GenericPopup
{
    public string RequiredCredits;
    public string MissingCredits;

    public void Init(int creditsRequired, int creditsMissing)
    {
        RequiredCredits = creditsRequired.ToString();
        MissingCredits = creditsMissing.ToString();
    }
}
