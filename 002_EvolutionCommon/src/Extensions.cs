/*
 * Helpers for Unity objects and collections: big-endian reads, finding components by interface,
 * bulk changes to a transform's children, and thin wrappers for enum parsing and for Array and
 * dictionary searches.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using UnityEngine;

namespace Evolution.Common
{
    public static class Extensions
    {
        /// <summary>
        /// Reads two bytes, the first the high one, as JPEG headers store their lengths.
        /// </summary>
        public static short ReadBigEndianInt16(BinaryReader reader)
        {
            var bytes = reader.ReadBytes(2);
            if (bytes.Length < 2)
                throw new EndOfStreamException();
            // Bytes 0x01 and 0x02 give 258. A first byte of 0x80 or more gives a negative short.
            return (short)((bytes[0] << 8) | bytes[1]);
        }

        public static T GetInterface<T>(this GameObject gameObject) where T : class
        {
            // OfType filters the components by interface, and the result is null when none
            // matches.
            return gameObject.GetComponents<Component>().OfType<T>().FirstOrDefault();
        }

        public static T[] GetInterfacesInChildren<T>(this GameObject gameObject) where T : class
        {
            // Passing true includes inactive children, and the object's own components are
            // included too.
            return gameObject.GetComponentsInChildren<Component>(true).OfType<T>().ToArray();
        }

        public static RectTransform AsRectTransform(this Transform transform)
        {
            return transform as RectTransform;
        }

        public static void DestroyChildren(this Transform transform)
        {
            // Destroy takes effect at the end of the frame, so removing children while enumerating
            // them does not disturb the loop.
            foreach (Transform child in transform)
                UnityEngine.Object.Destroy(child.gameObject);
        }

        public static void ShuffleChildren(this Transform transform)
        {
            // From the last index down, each step moves a random child from slots 0..i into slot
            // i. Slots above i stay fixed once filled.
            for (var i = transform.childCount - 1; i > 0; i--)
                transform.GetChild(UnityEngine.Random.Range(0, i + 1)).SetSiblingIndex(i);
        }

        public static TEnum Parse<TEnum>(this string value) where TEnum : struct
        {
            return (TEnum)Enum.Parse(typeof(TEnum), value, true);
        }

        public static T Find<T>(this T[] array, Predicate<T> match)
        {
            return Array.Find(array, match);
        }

        public static int IndexOf<T>(this T[] array, T value)
        {
            return Array.IndexOf(array, value);
        }

        public static KeyValuePair<TK, TV> Find<TK, TV>(this IDictionary<TK, TV> dictionary, Predicate<KeyValuePair<TK, TV>> match)
        {
            // With no match the default pair is returned, not an exception.
            return dictionary.FirstOrDefault(pair => match(pair));
        }

        public static List<KeyValuePair<TK, TV>> FindAll<TK, TV>(this IDictionary<TK, TV> dictionary, Predicate<KeyValuePair<TK, TV>> match)
        {
            return dictionary.Where(pair => match(pair)).ToList();
        }
    }
}
