/*
 * Keeps services in one dictionary keyed by the type argument and an optional key.
 */
using System;
using System.Collections.Generic;

namespace Evolution.Common
{
    /// <summary>
    /// Services by interface type, optionally under a key. Instance is Singleton's, so
    /// Singleton&lt;X&gt;.Instance and X.Instance are one object.
    /// </summary>
    public class ServiceLocator<T> : Singleton<T> where T : ServiceLocator<T>, new()
    {
        private readonly Dictionary<Tuple<Type, string>, object> _services = new Dictionary<Tuple<Type, string>, object>();

        public TI AddService<TI>(TI service, string key = null)
        {
            // The key is typeof(TI), not the runtime type, so a service added under an interface
            // is found only through that same interface. Adding it again replaces the entry.
            _services[Tuple.Create(typeof(TI), key)] = service;
            return service;
        }

        public TI GetService<TI>()
        {
            return GetService<TI>(null);
        }

        public TI GetService<TI>(string key)
        {
            object service;
            // A type and key pair that was never registered gives default, which is null for
            // reference types.
            return _services.TryGetValue(Tuple.Create(typeof(TI), key), out service) ? (TI)service : default(TI);
        }

        public bool HasService<TI>()
        {
            // Checks only the unkeyed entry.
            return _services.ContainsKey(Tuple.Create(typeof(TI), (string)null));
        }

        public void Clear()
        {
            _services.Clear();
        }
    }
}
