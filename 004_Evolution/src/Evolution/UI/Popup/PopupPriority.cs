/*
 * Popup priority levels ordered Low 0 to Critical 3; the extra names alias these values, so
 * comparisons between them still hold.
 */
namespace Evolution.UI.Popup
{
    public enum PopupPriority
    {
        Low,
        Normal,
        High,
        Critical,
        NORMAL = Normal,
        Medium = Normal,
        HIGH = High,
        ALERT = High,
        VeryHigh = Critical,
        Highest = Critical,
        Immediate = Critical,
        Blocking = Critical,
    }
}
