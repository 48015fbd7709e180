/*
 * Returns categories as a dictionary from int keys to string values.
 */
using System.Collections.Generic;

namespace QuizCore.Interfaces
{
    public interface ICategoryProvider
    {
        Dictionary<int, string> Get();
    }
}
