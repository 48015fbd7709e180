/*
 * Generic store of items keyed by an integer id, with listing, lookup, removal and clearing.
 */
using System.Collections.Generic;

namespace Evolution.Interfaces
{
    public interface IRepository<T>
    {
        IEnumerable<T> GetAll();
        void Store(int id, T t);
        void Store(T t);
        T Get(int id);
        void Clear();
        T Remove(int id);
    }
}
