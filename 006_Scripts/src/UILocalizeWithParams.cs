using System;
using Evolution;
using Evolution.Common;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// UILocalizeWithParams is a slightly modified version of UILocalize for use with Uguis Text component.
/// Added support for using strings with parameters.
/// </summary>
[RequireComponent(typeof(Text))]
public class UILocalizeWithParams : MonoBehaviour {
	private ILocalization _localization;
    private Text _textComponent;

	/// <summary>
	/// Key to use for Localizing.
	/// </summary>
	public string Key;

	/// <summary>
	/// Parameters go here. Example: Key = "hello_there_number"; English = "Hello There {0}" in dictionary; Parameters={"10 with pickles!"} will write "Hello There 10 with pickles!".
	/// </summary>
	public string[] Parameters;
	public bool SetParametersAsKeys;

	public void Awake()
	{
	    // If the service or lookup fails, the raw key is shown as the text. _textComponent may
	    // still be null here if GetComponent was not yet reached.
	    try
	    {
        _localization = ServiceLocator<ServiceContainer>.Instance.GetService<ILocalization>();
        _localization.LanguageChanged += OnLanguageChanged;

		_textComponent = GetComponent<Text>();
		Execute();
	    }
	    catch (Exception)
	    {
	        Evolution.EVODebug.GaltaRio.Logger.Warn("Couldn't find text: " + Key + " setting Key as Text");
            _textComponent.text = Key;
	    }
	}
    
	/// <summary>
	/// Updates the text when the language changes.
	/// </summary>
	public void OnLanguageChanged()
	{
        try
        {
            Execute();
        }
        catch (Exception)
	    {
	        Evolution.EVODebug.GaltaRio.Logger.Warn("Couldnt find key: " + Key + " for Language: " + _localization.Language);
	    }
	}

	/// <summary>
	/// Evaluates and formats the value to use.
	/// </summary>
	private void Execute ()
	{
		// Execute may run before Awake, so initialisation is done lazily.
		if(_textComponent == null)
			Awake();

		var parameters = new object[Parameters.Length];
	    for (int i = 0; i < parameters.Length; i++)
		{
			// With SetParametersAsKeys, each parameter is localized itself before being put into
			// the format string.
			if(SetParametersAsKeys)
				parameters[i] = _localization.GetText(Parameters[i]);
			else
			    parameters[i] = Parameters[i];
		}
		
		// The localized text is a composite format string. A placeholder index with no matching
		// parameter throws FormatException.
		_textComponent.text = string.Format(_localization.GetText (Key), parameters);
	}

	/// <summary>
	/// Sets the parameters.
	/// </summary>
	/// <param name="args">Arguments.</param>
	public void SetParameters (params string[] args)
	{
		// Copies the arguments into a new array, so the caller's array is not kept. Passing an
		// explicit null array throws.
		Parameters = new string[args.Length];
		for (var i = 0; i < args.Length; i++)
		{
			this.Parameters[i] = args[i];
		}

		Execute ();
	}

	void OnDestroy ()
	{
		// Throws if Awake failed before the localization service was assigned.
		_localization.LanguageChanged -= OnLanguageChanged;
	}
}
