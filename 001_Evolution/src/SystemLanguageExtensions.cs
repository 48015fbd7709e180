/*
 * Lets a SystemLanguage ask Localization for its two-letter ISO language name through extension
 * syntax.
 */
using UnityEngine;

namespace Evolution
{
    public static class SystemLanguageExtensions
    {
        public static string GetTwoLetterISOLanguageName(this SystemLanguage language)
        {
            return Localization.GetTwoLetterISOLanguageName(language);
        }
    }
}
