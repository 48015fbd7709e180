/*
 * Comparers that order sessions, or session-keyed pairs, by LastResponseTime with the newest
 * first.
 */
using System.Collections.Generic;
using Evolution.Multiplayer;

namespace Evolution.UI
{
    internal class SessionListSorter<T> : IComparer<GameSession<T>> where T : IStateConverter
    {
        public int Compare(GameSession<T> x, GameSession<T> y)
        {
            // Comparing y to x reverses the natural order, so the later response time sorts
            // earlier.
            return y.LastResponseTime.CompareTo(x.LastResponseTime);
        }
    }

    internal class SessionListGameObjectSorter<T,TK> : IComparer<KeyValuePair<GameSession<T>,TK>> where T : IStateConverter
    {
        public int Compare(KeyValuePair<GameSession<T>, TK> x, KeyValuePair<GameSession<T>, TK> y)
        {
            return y.Key.LastResponseTime.CompareTo(x.Key.LastResponseTime);
        }
    }
}
