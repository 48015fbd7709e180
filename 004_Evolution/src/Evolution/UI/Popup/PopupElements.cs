using System;

namespace Evolution.UI.Popup
{
    /// <summary>
    /// Single bits can be combined; the composite members are ready-made combinations.
    /// </summary>
    [Flags]
    public enum PopupElements
    {
        Title = 1,
        Description = 2,
        Yes = 4,
        No = 8,
        YesWithTitleAndDesc = Title | Description | Yes,
        YesAndNoWithTitleAndDesc = Title | Description | Yes | No,
    }
}
