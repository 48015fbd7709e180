/*
 * Base for purchase commands: subclasses start a purchase in Buy and report through
 * OnPurchaseResultReceived, which skips a null callback.
 */
using System;
using Evolution.Interfaces;

public abstract class PurchaseCommand
{
    public abstract void Buy(Action<PurchaseResult> onPurchaseResultReceived);

    protected void OnPurchaseResultReceived(PurchaseResult result, Action<PurchaseResult> onPurchaseResultReceived)
    {
        var handler = onPurchaseResultReceived;
        if (handler != null) handler(result);
    }
}
