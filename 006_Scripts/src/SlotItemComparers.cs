/*
 * Two comparers order character-creator items through fixed rank tables, one by Tag and one by
 * Set. A value missing from a table ranks as int.MaxValue, so such items sort after all ranked
 * ones and tie with each other. Several tags share a rank, such as Jacket and Trousers at 6, so
 * those items compare as equal.
 */
using System.Collections.Generic;
using QuizCore.CharacterCreator;

public class ItemTagComparer : IComparer<Item>
{
    private readonly Dictionary<string, int> _order;


    public ItemTagComparer()
    {
        _order = new Dictionary<string, int>
        {
            {"Footballer", 0},
            {"FootballerDefault", 1},
            {"FootballerReal", 1},
            {"FullBody", 2},
            {"Mask", 3},
            {"Hat", 4},
            {"Hair", 5},
            {"Jacket", 6},
            {"TShirt", 7},
            {"Traditional", 8},
            {"Dress", 9},
            {"Pullover", 10},
            {"Trousers", 6},
            {"Shorts", 7},
            {"Skirt", 9},
        };
    }

    public int Compare(Item x, Item y)
    {
        int tagX;
        // A null Tag makes Dictionary.TryGetValue throw ArgumentNullException rather than rank
        // last.
        if (!_order.TryGetValue(x.Tag, out tagX))
            tagX = int.MaxValue;

        int tagY;
        if (!_order.TryGetValue(y.Tag, out tagY))
            tagY = int.MaxValue;

        // Hat (4) against Hair (5) gives -1, so Hat comes first. An unknown tag against Mask (3)
        // gives 1.
        return tagX.CompareTo(tagY);
    }
}

public class ItemSetComparer : IComparer<Item>
{
    /// <summary>
    /// Ranks start at 1. Items whose Set has no entry, including an empty Set, sort last.
    /// </summary>
    private readonly Dictionary<string, int> _order;

    public ItemSetComparer()
    {
        _order = new Dictionary<string, int>
        {
            {"Rooney", 1},
            {"Ramos", 2},
            {"Buffon", 3},
            {"Benzema", 4},
            {"Ronaldo", 5},
            {"Hazard", 6},
            {"Turan", 7},
            {"Keane", 8},
            {"Modric", 9},
            {"Akinfeev", 10},
            {"Shaqiri", 11},
            {"Cech", 12},
            {"Ukraine", 13},
            {"Mueller", 14},
            {"Robben", 15},
            {"Lewandowski", 16},
            {"Alaba", 17},
            {"Sokratis", 18},
        };
    }

    public int Compare(Item x, Item y)
    {
        int setX;
        if (!_order.TryGetValue(x.Set, out setX))
            setX = int.MaxValue;

        int setY;
        if (!_order.TryGetValue(y.Set, out setY))
            setY = int.MaxValue;

        // Rooney (1) against Ramos (2) gives -1, so Rooney comes first.
        return setX.CompareTo(setY);
    }
}
