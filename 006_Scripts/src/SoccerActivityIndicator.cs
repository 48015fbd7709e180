/*
 * Overrides Update with an empty body and does not call base, so the base class's Update logic
 * never runs for this indicator.
 */
using Evolution.UI.Popup;

public class SoccerActivityIndicator : ActivityIndicatorViewController
{
    protected override void Update()
    {
    }
}
