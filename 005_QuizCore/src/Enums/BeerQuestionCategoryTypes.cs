/*
 * Question category flags, one bit each, so History | Duff gives 5.
 */
using System;

namespace QuizCore.Enums
{
    [Flags]
    public enum BeerQuestionCategoryTypes
    {
        None = 0,
        History = 1 << 0,
        Gardens = 1 << 1,
        Duff = 1 << 2,
        Hmm = 1 << 3,
        Leckers = 1 << 4,
    }
}
