/*
 * Answer flags A to D, one bit each, so A | C gives 5.
 */
using System;

namespace QuizCore.Enums
{
    [Flags]
    public enum BeerAnswerMask
    {
        None = 0,
        A = 1 << 0,
        B = 1 << 1,
        C = 1 << 2,
        D = 1 << 3
    }
}
