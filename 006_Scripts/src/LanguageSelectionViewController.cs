/*
 * Lets the player pick the app language from a dropdown whose original option texts serve as
 * localization keys. Awake captures those keys, selects the option for the current language and
 * localizes all labels, and LocalizeOptions runs again whenever the language changes. A selection
 * loads the chosen language and stores its name in the local settings.
 */
using Evolution;
using Evolution.Common;
using Evolution.Interfaces;
using UnityEngine;
using UnityEngine.UI;

public class LanguageSelectionViewController : MonoBehaviour
{

    public Dropdown Dropdown;
    private ILocalization _localization;
    private string[] _languageKeys;
    private ILocalKeyValueStore _config;

    // Use this for initialization
    void Awake ()
    {
        _localization = ServiceLocator<ServiceContainer>.Instance.GetService<ILocalization>();
        _config = ServiceLocator<ServiceContainer>.Instance.GetService<ILocalKeyValueStore>();
        _localization.LanguageChanged += LocalizeOptions;
        // The keys must be captured before LocalizeOptions runs, because LocalizeOptions
        // overwrites the option texts with translated ones.
        _languageKeys = new string[Dropdown.options.Count];
        GetLanguageKeys();
        Dropdown.value = GetIndexFromSystemLanguage(_localization.Language);

        LocalizeOptions();
	}

    void GetLanguageKeys()
    {
        for (int i = 0; i < Dropdown.options.Count; i++)
        {
            _languageKeys[i] = Dropdown.options[i].text;
        }
    }

    void LocalizeOptions()
    {
        Dropdown.captionText.text = _localization.GetText(_languageKeys[Dropdown.value]);
        for (int i = 0; i < _languageKeys.Length; i++)
        {
            Dropdown.options[i].text = _localization.GetText(_languageKeys[i]);
        }
    }

    public void OnSelectionChanged(int index)
    {
        // Options are ordered German, English, French, Spanish, Italian; an index outside 0 to 4
        // keeps the German default.
        SystemLanguage language = SystemLanguage.German;
        switch (index)
        {
            case 0:
                language = SystemLanguage.German;
                break;
            case 1:
                language = SystemLanguage.English;
                break;
            case 2:
                language = SystemLanguage.French;
                break;
            case 3:
                language = SystemLanguage.Spanish;
                break;
            case 4:
                language = SystemLanguage.Italian;
                break;
        }
        _localization.LoadLanguage(language);
        // Saved under section OPTIONS with key language, as the enum name, for example French.
        _config.SetValue("OPTIONS", "language", language.ToString());
    }

    public int GetIndexFromSystemLanguage(SystemLanguage language)
    {
        switch (language)
        {
            case SystemLanguage.German:
                return 0;
            case SystemLanguage.English:
                return 1;
            case SystemLanguage.French:
                return 2;
            case SystemLanguage.Spanish:
                return 3;
            case SystemLanguage.Italian:
                return 4;
            // Any other language maps to index 1, which is English.
            default:
                return 1;
        }
    }

    void OnDestroy()
    {
        _localization.LanguageChanged -= LocalizeOptions;
    }
}
