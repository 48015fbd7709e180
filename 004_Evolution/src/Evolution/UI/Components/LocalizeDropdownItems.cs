/*
 * Replaces a Dropdown's option labels with localized text and keeps them current when the language
 * changes. Awake saves each option's authored text as its lookup key and then localizes. Each
 * LanguageChanged event looks the labels up again from those saved keys, so text that is already
 * translated is never used as a key. OnDestroy removes the subscription.
 */
using Evolution.Common;
using UnityEngine;
using UnityEngine.UI;

namespace Evolution.UI.Components
{
    [RequireComponent(typeof(Dropdown))]
    public class LocalizeDropdownItems : MonoBehaviour
    {
        private ILocalization _localization;
        private Dropdown _dropdown;
        private string[] _keys;

        private void Awake()
        {
            _localization = Singleton<ServiceContainer>.Instance.GetService<ILocalization>();
            _localization.LanguageChanged += OnLanguageChanged;

            _dropdown = GetComponent<Dropdown>();
 
            // Sized once from the options present at Awake; Localize relies on the option count
            // not growing afterwards.
            _keys = new string[_dropdown.options.Count];

            GetKeys();
            Localize();
        }

        private void GetKeys()
        {
            var options = _dropdown.options;
            for (var i = 0; i < options.Count; i++)
            {
                _keys[i] = options[i].text;
            }
        }


        private void OnLanguageChanged()
        {
            Localize();
        }

        private void Localize()
        {
            var options = _dropdown.options;
            for (var i = 0; i < options.Count; i++)
            {
                options[i].text = _localization.GetText(_keys[i]);
            }

            // The caption is set directly from the selected option's key so the visible label
            // follows the new language too.
            _dropdown.captionText.text = _localization.GetText(_keys[_dropdown.value]);
        }

        void OnDestroy()
        {
            _localization.LanguageChanged -= OnLanguageChanged;
        }
    }
}
