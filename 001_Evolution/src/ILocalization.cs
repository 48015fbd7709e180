using System;
using UnityEngine;

namespace Evolution
{
    /// <summary>
    ///     Encapsulates a dynamic dictionary. Maintains and loads the language.
    ///     Allows to access strings pertaining to the selected language by using a key.
    /// </summary>
    public interface ILocalization
    {
        /// <summary>
        /// An event that is triggered on a language change.
        /// </summary>
        event Action LanguageChanged;

        /// <summary>
        /// Return the string associated to the given key from the current
        /// language. If no entry is found for the given key,
        /// null is returned.
        /// </summary>
        string GetText(string key);

        /// <summary>
        /// Returns all keys that start with <see cref="prefix"/>.
        /// If no entry is found for the given prefix, an empty array
        /// is returned.
        /// </summary>
        string[] GetKeys(string prefix);

        /// <summary>
        /// Sets the language. This invalidates the cache and reloads
        /// all strings for the new language.
        /// </summary>
        SystemLanguage Language { get; set; }

        /// <summary>
        /// Loads the language with the given name. This invalidates
        /// the cache and reloads all strings for the new language.
        /// </summary>
        void LoadLanguage(SystemLanguage language);
    }
}
