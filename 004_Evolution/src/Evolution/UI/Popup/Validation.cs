/*
 * Combinable flags for failed form checks; Success is zero, so test it by equality, since
 * HasFlag(0) is always true.
 */
using System;

namespace Evolution.UI.Popup
{
    [Flags]
    public enum Validation
    {
        Success = 0,
        InvalidUsername = 1 << 1,
        InvalidEmail = 1 << 2,
        InvalidPassword = 1 << 3,
        InvalidValidationPassword = 1 << 4,
    }
}
