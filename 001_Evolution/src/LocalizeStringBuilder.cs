/*
 * Fills a UI Text from a format string whose {0}, {1}… placeholders are replaced by parameters.
 * Each parameter is either literal text or a key looked up through the ILocalization service. The
 * text is built in Awake and rebuilt whenever the language changes. The subscription is removed in
 * OnDestroy.
 */
using UnityEngine;
using UnityEngine.UI;

namespace Evolution
{
    [RequireComponent(typeof(Text))]
    public class LocalizeStringBuilder : MonoBehaviour
    {
        private ILocalization _localization;
        public string Format;

        public LocalizeStringFormatter[] Parameters;

        private Text _text;
        /// <summary>
        /// Caches the component on first use; RequireComponent ensures the GameObject has one.
        /// </summary>
        public Text Text => _text ?? (_text = GetComponent<Text>());

        void Awake()
        {
            _localization = Singleton<ServiceContainer>.Instance.GetService<ILocalization>();
            _localization.LanguageChanged += OnLanguageChanged;
            Localize();
        }

        private void OnLanguageChanged()
        {
            Localize();
        }

        private void Localize()
        {
            // string.Format throws if Format uses an index past Parameters' length, for example
            // {1} with only one parameter.
            Text.text = string.Format(Format, GetStrings());
        }

        private object[] GetStrings()
        {
            var ret = new object[Parameters.Length];

            for (var i = 0; i < Parameters.Length; i++)
            {
                ret[i] = Parameters[i].GetText();
            }

            return ret;
        }

        private void OnDestroy()
        {
            _localization.LanguageChanged -= OnLanguageChanged;
        }
    }

    [System.Serializable]
    public class LocalizeStringFormatter
    {
        public bool TreatAsKey; // If true gets localized string from Key. If false just plain text.
        public string Text;

        /// <summary>
        /// Gets the localized text when TreatAsKey is set, otherwise the plain text.
        /// </summary>
        public string GetText()
        {
            if (TreatAsKey)
                return Singleton<ServiceContainer>.Instance.GetService<ILocalization>().GetText(Text);

            return Text;
        }
    }
}
