/*
 * Holds the text table for one language at a time and looks strings up by key. LoadLanguage picks
 * a resource path for the language, loads that text asset (falling back to English when it is
 * missing) and feeds its bytes to LoadFromStream. LoadFromStream replaces the table line by line
 * from key=value entries and then raises LanguageChanged. GetText and GetKeys read the current
 * table, and two static helpers map a language to short codes independent of which languages have
 * resource files.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using Evolution;
using UnityEngine;

namespace Evolution
{
    public class Localization: ILocalization
    {
        /// <summary>
        /// Handlers run after every stream load, including the one done by the constructor, so
        /// subscribers added later miss that first load.
        /// </summary>
        public event Action LanguageChanged
        {
            add { this._languageChanged += value; }
            remove { this._languageChanged -= value; }
        }

        private readonly Dictionary<string, string> _texts = new Dictionary<string, string>();
        private Action _languageChanged;
        private static Localization _instance;

        /// <summary>
        /// The table is filled before the constructor returns, so GetText works right away if the
        /// resource was found.
        /// </summary>
        public Localization(SystemLanguage initialLanguage)
        {
            this.LoadLanguage(initialLanguage);
        }

        public void LoadFromStream(MemoryStream stream)
        {
            // The old table is cleared first, so keys absent from the new stream disappear rather
            // than keeping the previous language's text.
            _texts.Clear();
            TextReader reader = new StreamReader(stream);
            string line = null;
            while ((line = reader.ReadLine()) != null)
            {
                // Splits on the first = only: the line a=b=c gives key a and value b=c.
                var items = line.Split(new string[] { "=" }, 2, StringSplitOptions.None);
                if (items.Length == 2)
                {
                    if (!_texts.ContainsKey(items[0]))
                    {
                        // The two characters #n in a value become a line break.
                        _texts.Add(items[0], items[1].Replace("#n", Environment.NewLine));
                    }
                    else
                    {
                        // The first occurrence of a duplicate key wins; later ones are logged and
                        // ignored.
                        Debug.Log("LanguageDict - Line: " + line + "already in the dictionary!");
                    }
                }
                else
                {
                    // Lines without =, including blank ones, are logged and skipped.
                    Debug.Log("LanguageDict - Line: " + line + " is not valid");
                }
            }

            // The delegate is copied so the null check and the call see the same handlers.
            var action = this._languageChanged;
            action?.Invoke();

            // The reader is closed after the event, so handlers run while the stream is still
            // open.
            reader.Close();
        }

        /// <summary>
        /// Returns an empty string for a null or empty key, [key] when the key is missing and (key)
        /// when its value is empty, so untranslated text shows up on screen; e.g. a missing TITLE
        /// gives [TITLE].
        /// </summary>
        public string GetText(string key)
        {
            if (string.IsNullOrEmpty(key))
                return "";
            string text;
            // TryGetValue leaves text null for a missing key, which selects the bracket form
            // below.
            _texts.TryGetValue(key, out text);
            if (text == null)
            {
                text = $"[{key}]";
            }
            if (string.IsNullOrEmpty(text))
            {
                text = $"({key})";
            }

            return text;
        }

        public string[] GetKeys(string prefix)
        {
            // Filters with StartsWith and sorts with the default string comparer; the query is
            // enumerated twice, once by Count and once by the loop.
            var keys = this._texts.Keys.Where((t) => t.StartsWith(prefix) && (this._texts[t] != null)).OrderBy((t)=>t);
            var dataArray = new string[keys.Count()];
            var i = 0;
            foreach (var key in keys)
            {
                dataArray[i] = key;
                i++;
            }

            return dataArray;
        }

        /// <summary>
        /// Set by LoadLanguage to the requested language, or to English when its resource was
        /// missing.
        /// </summary>
        public SystemLanguage Language { get; set; }

        /// <summary>
        /// Loads straight from a stream without changing Language.
        /// </summary>
        public void LoadLanguage(MemoryStream stream)
        {
            this.LoadFromStream(stream);
        }
            
        /// <summary>
        /// Languages not in the switch, such as Korean, load the English file.
        /// </summary>
        public void LoadLanguage(SystemLanguage language)
        {            
            // Both paths start at English so an unmatched language still has a file to try.
            var langPath = "Languages/en";
            var defaultPath = "Languages/en";
            switch (language)
            {
                case SystemLanguage.English:
                    langPath = "Languages/en";
                    break;
                case SystemLanguage.German:
                    langPath = "Languages/de";
                    break;
                case SystemLanguage.French:
                    langPath = "Languages/fr";
                    break;
                case SystemLanguage.Italian:
                    langPath = "Languages/it";
                    break;
                case SystemLanguage.Japanese:
                    langPath = "Languages/jp";
                    break;
                case SystemLanguage.Chinese:
                    langPath = "Languages/cn";
                    break;
                case SystemLanguage.Dutch:
                    langPath = "Languages/nl";
                    break;
                case SystemLanguage.Russian:
                    langPath = "Languages/ru";
                    break;
                case SystemLanguage.Polish:
                    langPath = "Languages/pl";
                    break;
                case SystemLanguage.Spanish:
                    langPath = "Languages/es";
                    break;
                case SystemLanguage.Turkish:
                    langPath = "Languages/tr";
                    break;
                default:
                    langPath = "Languages/en";
                    break;
            }

            // Language is set before loading, so it keeps the requested value even if the asset
            // turns out not to be a TextAsset and no text is loaded.
            Language = language;

            var text = Resources.Load(langPath);
            // Resources.Load returns null when no asset exists at the path, so English is tried
            // instead.
            if (text == null)
            {
                this.Language = SystemLanguage.English;
                text = Resources.Load(defaultPath);
            }
            var textAsset = text as TextAsset;
            // If neither load gives a TextAsset, the previous table stays and no change event is
            // raised.
            if (textAsset == null)
                return;
            
            // The stream is disposed after parsing; LoadFromStream also closes its reader over it.
            using(var stream = new MemoryStream(textAsset.bytes))
                LoadLanguage(stream);
        }

        /// <summary>
        /// Covers more languages than LoadLanguage has files for, so a code from here need not
        /// match a loaded language; any language not listed returns en.
        /// </summary>
        public static string GetTwoLetterISOLanguageName(SystemLanguage language)
        {
            switch (language)
            {
                case SystemLanguage.English:
                    return "en";

                case SystemLanguage.German:
                    return "de";

                case SystemLanguage.French:
                    return "fr";

                case SystemLanguage.Italian:
                    return "it";

                case SystemLanguage.Japanese:
                    return "jp";

                case SystemLanguage.Chinese:
                    return "cn";

                case SystemLanguage.Dutch:
                    return "nl";

                case SystemLanguage.Russian:
                    return "ru";

                case SystemLanguage.Polish:
                    return "pl";
                case SystemLanguage.Spanish:
                    return "es";
                case SystemLanguage.Bulgarian:
                    return "bg";
                case SystemLanguage.Czech:
                    return "cz";
                case SystemLanguage.Danish:
                    return "dk";
                case SystemLanguage.Estonian:
                    return "ee";
                case SystemLanguage.Faroese:
                    return "fo";
                case SystemLanguage.Finnish:
                    return "fi";
                case SystemLanguage.Greek:
                    return "gr";
                case SystemLanguage.Icelandic:
                    return "is";
                case SystemLanguage.Indonesian:
                    return "id";
                case SystemLanguage.Korean:
                    return "kr";
                case SystemLanguage.Latvian:
                    return "lv";
                case SystemLanguage.Lithuanian:
                    return "lt";
                case SystemLanguage.Norwegian:
                    return "no";
                case SystemLanguage.Portuguese:
                    return "pt";
                case SystemLanguage.Romanian:
                    return "ro";
                case SystemLanguage.SerboCroatian:
                    return "rs";
                case SystemLanguage.Slovak:
                    return "sk";
                case SystemLanguage.Slovenian:
                    return "si";
                case SystemLanguage.Swedish:
                    return "se";
                case SystemLanguage.Thai:
                    return "th";
                case SystemLanguage.Turkish:
                    return "tr";
                case SystemLanguage.Ukrainian:
                    return "ua";
                case SystemLanguage.Vietnamese:
                    return "vn";
                // Both Chinese variants share the plain Chinese code.
                case SystemLanguage.ChineseSimplified:
                case SystemLanguage.ChineseTraditional:
                    return "cn";
            }
            return "en";
        }

        /// <summary>
        /// Same language set as the two-letter helper; anything else returns GBR.
        /// </summary>
        public static string GetThreeLetterISOLanguageName(SystemLanguage language)
        {
            switch (language)
            {
                case SystemLanguage.English:
                    return "GBR";

                case SystemLanguage.German:
                    return "DEU";

                case SystemLanguage.French:
                    return "FRA";

                case SystemLanguage.Italian:
                    return "ITA";

                case SystemLanguage.Japanese:
                    return "JPN";

                case SystemLanguage.Chinese:
                    return "CHN";

                case SystemLanguage.Dutch:
                    return "NLD";

                case SystemLanguage.Russian:
                    return "RUS";

                case SystemLanguage.Polish:
                    return "POL";
                case SystemLanguage.Spanish:
                    return "ESP";
                case SystemLanguage.Bulgarian:
                    return "BGR";
                case SystemLanguage.Czech:
                    return "CZE";
                case SystemLanguage.Danish:
                    return "DNK";
                case SystemLanguage.Estonian:
                    return "EST";
                case SystemLanguage.Faroese:
                    return "FRO";
                case SystemLanguage.Finnish:
                    return "FIN";
                case SystemLanguage.Greek:
                    return "GRC";
                case SystemLanguage.Icelandic:
                    return "ISL";
                case SystemLanguage.Indonesian:
                    return "IDN";
                case SystemLanguage.Korean:
                    return "KOR";
                case SystemLanguage.Latvian:
                    return "LVA";
                case SystemLanguage.Lithuanian:
                    return "LTU";
                case SystemLanguage.Norwegian:
                    return "NOR";
                case SystemLanguage.Portuguese:
                    return "PRT";
                case SystemLanguage.Romanian:
                    return "ROU";
                case SystemLanguage.SerboCroatian:
                    return "SRB";
                case SystemLanguage.Slovak:
                    return "SVK";
                case SystemLanguage.Slovenian:
                    return "SVN";
                case SystemLanguage.Swedish:
                    return "SWE";
                case SystemLanguage.Thai:
                    return "THA";
                case SystemLanguage.Turkish:
                    return "TUR";
                case SystemLanguage.Ukrainian:
                    return "UKR";
                case SystemLanguage.Vietnamese:
                    return "VNM";
                case SystemLanguage.ChineseSimplified:
                case SystemLanguage.ChineseTraditional:
                    return "CHN";
            }
            return "GBR";
        }
    }
}
