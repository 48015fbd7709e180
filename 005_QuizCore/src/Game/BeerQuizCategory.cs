/*
 * Plain data pairing a category name with its CategoryType.
 */
using UnityEngine;
using QuizCore.Enums;

namespace QuizCore.Game
{
    public class BeerQuizCategory
    {
        public string Name;
        public CategoryType Type;
    }
}
