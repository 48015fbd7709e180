namespace Evolution.UI.Popup
{
    /// <summary>
    /// Ordered from least to most urgent, so values compare by importance.
    /// </summary>
    public enum PopupPriority
    {
        Low,
        Normal,
        High,
        Critical,
    }
}
