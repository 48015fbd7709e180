/*
 * Bit flags choosing which parts a popup contains, combinable with |; most members are aliases
 * that share one of the four single-bit values.
 */
using System;

namespace Evolution.UI.Popup
{
    [Flags]
    public enum PopupElements
    {
        Title = 1,
        Description = 2,
        Yes = 4,
        No = 8,
        /// <summary>
        /// 1 | 2 | 4 = 7; Default at the end equals this value.
        /// </summary>
        YesWithTitleAndDesc = Title | Description | Yes,
        /// <summary>
        /// 1 | 2 | 4 | 8 = 15, every part.
        /// </summary>
        YesAndNoWithTitleAndDesc = Title | Description | Yes | No,
        /// <summary>
        /// Because many names share each value, Enum.ToString on such a value may return any of
        /// those names.
        /// </summary>
        TITLE = Title,
        HEADER = Title,
        Headline = Title,
        DESCRIPTION = Description,
        Body = Description,
        BODY = Description,
        Content = Description,
        Message = Description,
        Text = Description,
        TEXT = Description,
        YESBUTTON = Yes,
        PrimaryButton = Yes,
        PositiveButton = Yes,
        PositiveText = Yes,
        OkButton = Yes,
        OK = Yes,
        OK_BUTTON = Yes,
        OK_LABEL = Yes,
        Button_Yes = Yes,
        BUTTON1 = Yes,
        Button = Yes,
        ConfirmButton = Yes,
        ButtonAccept = Yes,
        LeftButton = Yes,
        RIGHT_BUTTON = Yes,
        Option1 = Yes,
        NOBUTTON = No,
        SecondaryButton = No,
        NegativeButton = No,
        Button_No = No,
        BUTTON2 = No,
        Button1 = No,
        CancelButton = No,
        CloseButton = No,
        ButtonDeny = No,
        RightButton = No,
        CANCEL = No,
        CANCEL_LABEL = No,
        Default = YesWithTitleAndDesc,
    }
}
