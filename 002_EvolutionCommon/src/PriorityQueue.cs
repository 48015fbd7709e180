/*
 * A list kept sorted as items are inserted: Enqueue scans for the item's slot, Dequeue takes index
 * 0, and enumeration yields items in queue order.
 */
using System.Collections;
using System.Collections.Generic;

namespace Evolution.Common
{
    /// <summary>
    /// Highest Priority first; among equal priorities in order of arrival, or ahead of them with
    /// InsertMode.First.
    /// </summary>
    public class PriorityQueue<T> : IEnumerable<T> where T : IPriorityItem
    {
        /// <summary>
        /// Sorted from highest to lowest Priority, so index 0 is the next item out.
        /// </summary>
        private readonly List<T> _items = new List<T>();

        public int Count
        {
            get { return _items.Count; }
        }

        public void Enqueue(T item)
        {
            Enqueue(item, InsertMode.Normal);
        }

        public void Enqueue(T item, InsertMode mode)
        {
            var i = 0;
            // Normal also skips past equal priorities, so a new 5 lands after the existing 5s.
            // First stops at the first 5 and goes ahead of them.
            while (i < _items.Count && (_items[i].Priority > item.Priority || (mode == InsertMode.Normal && _items[i].Priority == item.Priority)))
                i++;
            _items.Insert(i, item);
        }

        public T Dequeue()
        {
            // Throws on an empty queue, so check Count first.
            var item = _items[0];
            _items.RemoveAt(0);
            return item;
        }

        public void Clear()
        {
            _items.Clear();
        }

        public IEnumerator<T> GetEnumerator()
        {
            return _items.GetEnumerator();
        }

        IEnumerator IEnumerable.GetEnumerator()
        {
            return GetEnumerator();
        }
    }
}
