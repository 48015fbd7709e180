/*
 * Keeps a localized credits line in step with the stored in-game money value. Awake reads the
 * value once, defaulting to "0", then rebuilds the text whenever the player-prefs service reports
 * a change to that key, until OnDestroy unsubscribes.
 */
using Evolution;
using Evolution.Common;
using Evolution.Interfaces;
using UnityEngine;

public class QuizCreditsViewController : MonoBehaviour
{
    private const string Key = "InGameMoney";

    public string CreditsString = string.Empty;
    private IPlayerPrefs _playerPrefs;
    private ILocalization _localization;

    private void Awake()
    {
        _playerPrefs = Singleton<ServiceContainer>.Instance.GetService<IPlayerPrefs>();
        _playerPrefs.PlayerPrefChanged += OnPlayerPrefValueChanged;

        // Must be fetched before CreateText below, which formats through it.
        _localization = Singleton<ServiceContainer>.Instance.GetService<ILocalization>();

        var credits = _playerPrefs.Get(Key, "0");
        CreditsString = CreateText(credits);
    }

    private void OnPlayerPrefValueChanged(PlayerPrefsChangedEventArgs e)
    {
        if (e.Key != Key)
        {
            return;
        }

        CreditsString = CreateText(e.NewValue);
    }

    /// <summary>
    /// The stored string goes into the template's {0} unchanged; for example, "150" appears as 150.
    /// </summary>
    private string CreateText(string credits)
    {
        return string.Format(_localization.GetText("UsersQuizCredits"), credits);
    }

    private void OnDestroy()
    {
        _playerPrefs.PlayerPrefChanged -= OnPlayerPrefValueChanged;
    }
}
