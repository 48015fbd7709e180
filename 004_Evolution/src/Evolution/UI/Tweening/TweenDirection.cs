/*
 * Direction a tween plays; From is an alias of Forwards.
 */
namespace Evolution.UI.Tweening
{
    public enum TweenDirection
    {
        Forwards,
        Backwards,
        Toggle,
        From = Forwards,
    }
}
