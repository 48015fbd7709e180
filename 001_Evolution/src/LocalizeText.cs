/*
 * Fills a sibling Text component with the translation of Key from the ILocalization service,
 * optionally uppercased, and keeps it current. Awake resolves the component and the service and
 * subscribes to LanguageChanged. OnEnable re-reads the text each time the object is enabled,
 * SetKey swaps the key at runtime, and OnDestroy unsubscribes. When a lookup fails, the raw Key is
 * shown instead.
 */
using System;
using Evolution.EVODebug;
using UnityEngine;
using UnityEngine.UI;
using GaltaRio = Evolution.EVODebug.GaltaRio;

namespace Evolution
{
    public class LocalizeText : MonoBehaviour
    {
        public string Key;
        public bool ToUpper = false;
        private ILocalization _localization;
        private Text _textComponent;
        /// <summary>
        /// Write-only: assigning a key re-resolves both the component and the service itself, so it
        /// does not depend on Awake having run.
        /// </summary>
        public string SetKey
        {
            set
            {
                Key = value;
                try
                {
                    _textComponent = GetComponent<Text>();
                    _localization = ServiceContainer.Instance.GetService<ILocalization>();
                    // ToUpper uses the current culture, e.g. "Start" becomes "START".
                    _textComponent.text = ToUpper ? _localization.GetText(Key).ToUpper() : _localization.GetText(Key);
                }
                catch (Exception e)
                {
                    GaltaRio.Logger.Warn("Couldn't find text: " + Key + " setting Key as Text");
                    _textComponent.text = Key;
                }
            }
        }

        public virtual void Awake()
        {
            try
            {
                _textComponent = GetComponent<Text>();
                _localization = ServiceContainer.Instance.GetService<ILocalization>();
                // OnDestroy removes this subscription; without that, the service would keep
                // calling into a destroyed component.
                _localization.LanguageChanged += OnLanguageChanged;
                _textComponent.text = ToUpper ? _localization.GetText(Key).ToUpper() : _localization.GetText(Key);
            }
            catch (Exception e)
            {
                GaltaRio.Logger.Warn("Couldn't find text: " + Key + " setting Key as Text");
                _textComponent.text = Key;
            }
        }

        void OnEnable()
        {
            try
            {
                _textComponent = GetComponent<Text>();
                // Relies on _localization from Awake, which Unity calls before the first OnEnable.
                _textComponent.text = ToUpper ? _localization.GetText(Key).ToUpper() : _localization.GetText(Key);
            }
            catch (Exception e)
            {
                GaltaRio.Logger.Warn("Couldn't find text: " + Key + " setting Key as Text");
                _textComponent.text = Key;
            }
        }

        public void OnLanguageChanged()
        {
            try
            {
                // Unlike the other paths, a failed lookup here only logs and leaves the previous
                // text in place.
                _textComponent.text = ToUpper ? _localization.GetText(Key).ToUpper() : _localization.GetText(Key);
            }
            catch (Exception e)
            {
                GaltaRio.Logger.Warn("Couldnt find key: " + Key + " for Language: " + _localization.Language);
            }
        }

        void OnDestroy()
        {
            if (_localization != null)
                _localization.LanguageChanged -= OnLanguageChanged;
        }
    }
}
