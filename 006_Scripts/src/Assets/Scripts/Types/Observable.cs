/*
 * Stores the new value before notifying, so a handler that reads Value already sees it.
 */
using System;

namespace Assets.Scripts.Types
{
    /// <summary>
    /// Holds a value and raises PropertyChanged on every assignment.
    /// </summary>
    public class Observable<T>
    {
        private T _value;

        public event Action<T> PropertyChanged;

        public Observable(T initial)
        {
            _value = initial;
        }

        public T Value
        {
            get { return _value; }
            set
            {
                _value = value;
                // The local copy keeps the null check and the call on the same delegate.
                var handler = PropertyChanged;
                if (handler != null) handler(value);
            }
        }
    }
}
