/*
 * Converts quiz answer flags to and from text and scores a given answer set against the correct
 * one. Parsing and formatting use the letters A to D. Scoring counts the correctly chosen flags
 * but gives zero points if any chosen flag is wrong.
 */
using QuizCore.Enums;
using Evolution.Common;
using System.Collections.Generic;
using System;
using System.Text.RegularExpressions;
using UnityEngine;

namespace QuizCore.Game
{
    public class BeerQuestionHelper
    {
        private static readonly char[] Delimiters = new char[] { ';', '|', ',' };



        public static BeerAnswerMask StringToAnswerMask(string answerMask)
        {
            if (String.IsNullOrEmpty(answerMask))            
                return BeerAnswerMask.None;


            var mask = BeerAnswerMask.None;
            // All whitespace is removed, so "A, C" becomes "A,C" and splits into A and C, giving
            // A|C.
            answerMask = answerMask.Trim();
            answerMask = Regex.Replace(answerMask, @"\s+", "");
            var parts  = answerMask.Split(Delimiters);

            BeerAnswerMask result;

            foreach (var part in parts)
            {
                if (EnumX.TryParse<BeerAnswerMask>(part, true, out result))
                {
                    mask |= result;
                }
                else
                {
                    // A bad part, including the empty one from "A;;B", is logged and skipped while
                    // the valid parts still count.
                    Debug.LogError("Error while parsing string: "+ part + " to answer mask");
                }
            }

            return mask;
        }

        public static string AnswerMaskToString(BeerAnswerMask mask)
        {
            var list = new List<string>();

            // Only A to D are written, in that order; other flags are dropped, and None gives an
            // empty string.
            if (mask.HasFlag(BeerAnswerMask.A)) list.Add("A");
            if (mask.HasFlag(BeerAnswerMask.B)) list.Add("B");
            if (mask.HasFlag(BeerAnswerMask.C)) list.Add("C");
            if (mask.HasFlag(BeerAnswerMask.D)) list.Add("D");

            var answerMask = "";
            for (var index = 0; index < list.Count; index++)
            {
                var item = list[index];
                // Every item except the last gets a trailing separator, e.g. A and C give A|C.
                if (list.Count - (index) > 1)
                    answerMask = answerMask + item + "|";
                else
                    answerMask = answerMask + item;
            }

            return answerMask;
        }

        public static int GetMaxCorrectAnswers(BeerAnswerMask correctAnswerMask)
        {
            var parts = new List<BeerAnswerMask>(correctAnswerMask.GetFlags());
            return parts.Count;
        }

        public static int GetNumberOfCorrectAnswers(BeerAnswerMask correctAnswerMask, BeerAnswerMask givenAnswers)
        {
            var numberOfCorrectAnswers = 0;
            // Counts the given flags that are also correct, e.g. correct A|B with given A|C gives
            // 1.
            foreach (var answer in givenAnswers.GetFlags())
            {
                if (correctAnswerMask.HasFlag(answer))
                    numberOfCorrectAnswers++;
            }
            return numberOfCorrectAnswers;
        }

        /// <summary>
        /// True when a given flag lies outside the correct set, or nothing was given. For example,
        /// with correct A|B, given C or A|C gives true, but given A gives false.
        /// </summary>
        public static bool AnyAnswersWereIncorrect(BeerAnswerMask correctAnswerMask, BeerAnswerMask givenAnswers)
        {
            // The complement covers every bit outside the correct set, including bits with no
            // named flag.
            var incorrectAnswers = ~correctAnswerMask;
            return givenAnswers == BeerAnswerMask.None || (incorrectAnswers & givenAnswers) != BeerAnswerMask.None;
        }

        public static bool IsAnswerCorrect(BeerAnswerMask correctAnswers, BeerAnswerMask givenAnswer)
        {
            // True when every given bit is in the correct set; a given None also yields true, as
            // HasFlag of zero does.
            return correctAnswers.HasFlag(givenAnswer);
        }

        public static bool AreAnswersCorrect(BeerAnswerMask correctAnswers, BeerAnswerMask givenAnswers)
        {
            // Exact match only: with correct A|B, given A is false.
            return correctAnswers == givenAnswers;
        }

        public static int GetPointsFromAnswers(BeerAnswerMask correctAnswerMask, BeerAnswerMask givenAnswers)
        {
            var points = GetNumberOfCorrectAnswers(correctAnswerMask, givenAnswers);
            // E.g. with correct A|B, given A scores 1, A|B scores 2, and A|C or None scores 0.
            return AnyAnswersWereIncorrect(correctAnswerMask, givenAnswers) ? 0 : points;
        }
    }
}
