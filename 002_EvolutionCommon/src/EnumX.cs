/*
 * Enum helpers: a TryParse that accepts null, and flag tests that widen values to long and compare
 * bits.
 */
using System;
using System.Collections.Generic;

namespace Evolution.Common
{
    public static class EnumX
    {
        public static bool TryParse<TE>(string value, bool ignoreCase, out TE result) where TE : struct
        {
            result = default(TE);
            // A null value returns false with result left at default, without calling
            // Enum.TryParse.
            return value != null && Enum.TryParse(value, ignoreCase, out result);
        }

        public static bool HasFlag<T>(T value, T flag)
        {
            var f = Convert.ToInt64(flag);
            return (Convert.ToInt64(value) & f) == f;
        }

        public static IEnumerable<T> GetFlags<T>(this T value)
        {
            // Zero members are skipped because every value contains them. For 5 (1 | 4), members 1
            // and 4 are yielded.
            foreach (T flag in Enum.GetValues(typeof(T)))
                if (Convert.ToInt64(flag) != 0 && HasFlag(value, flag))
                    yield return flag;
        }
    }
}
