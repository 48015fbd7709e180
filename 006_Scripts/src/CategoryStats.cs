/*
 * Holds one category's count of correct answers against the maximum possible, and gives their
 * ratio. It can be built from ready values or from strings. The string constructor never throws: a
 * failed category lookup falls back to a "Cat_" name, and bad numbers become zeros, each logged.
 */
using System;
using QuizCore;
using UnityEngine;

public class CategoryStats
{
    public CategoryStats(string category, string totalCorrect, string maxCorrect)
    {
        try
        {
            // The category must parse as an int and resolve through CategoryIdToString.GetKey; an
            // exception from either step goes to the catch.
            Category = CategoryIdToString.GetKey(int.Parse(category));
        }
        catch (Exception e)
        {
            // The raw string is used as it came, whether or not it was a number; for example, an
            // unresolved "7" becomes "Cat_7".
            Category = string.Format("Cat_{0}", category);
            Debug.LogError(e);
        }

        try
        {   
            TotalCorrect = int.Parse(totalCorrect);
            MaxCorrect = int.Parse(maxCorrect);
        }
        catch (Exception e)
        {
            // If either number fails to parse, both reset to zero, so a valid TotalCorrect is
            // never kept next to a bad MaxCorrect.
            TotalCorrect = 0;
            MaxCorrect = 0;

            Debug.LogError(e);
        }
    }

    public CategoryStats(string category, int totalCorrect, int maxCorrect)
    {
        Category = category;
        TotalCorrect = totalCorrect;
        MaxCorrect = maxCorrect;
    }

    public string Category { get; private set; }
    public int TotalCorrect { get; private set; }
    public int MaxCorrect { get; private set; }

    public float CorrectPercentage
    {
        // MaxCorrect is passed as the total and TotalCorrect as the count, so this is a 0..1 ratio
        // and not a percentage: 3 correct of 4 gives 0.75.
        get { return GetAverage(MaxCorrect, TotalCorrect); }
    }

    private float GetAverage(int total, int count)
    {
        // A zero maximum gives 0 instead of dividing by zero.
        if (total == 0)
        {
            return 0f;
        }

        return ((float) count / total);
    }
}
