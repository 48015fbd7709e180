/*
 * Passes received actions on to the set-active handling only while the shown round is the first
 * one, index 0.
 */
using Evolution;

public class BeerGlassesGlowTrigger : SetActiveTriggerReceiver
{
    public SingleRoundViewController ViewController;
    protected override void OnActionDataReceived(ActionData actionData)
    {
        // Only execute for first round.
        if (ViewController.Round.Index != 0)
            return;
        base.OnActionDataReceived(actionData);
    }
}
