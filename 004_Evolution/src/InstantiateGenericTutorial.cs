/*
 * Tutorial step that, if not yet seen, runs the start triggers, builds a ModularPopup from a
 * prefab with localized texts and sends it to PopupRequest at normal priority. Any button press
 * marks the tutorial seen and runs the exit triggers. If the tutorial was already seen, Invoke
 * goes straight to the exit triggers.
 */
using System;
using System.Collections.Generic;
using Evolution;
using Evolution.UI.Popup;
using UnityEngine;

public class InstantiateGenericTutorial : TutorialTrigger
{
    private ILocalization _localization;

    public ModularPopup Popup { get; private set; }

    public GameObject Prefab;
    public GenericPopupProperty[] PopupProperties;

    protected override void Awake()
    {
        base.Awake();
        _localization = Singleton<ServiceContainer>.Instance.GetService<ILocalization>();
    }

    public override void Invoke()
    {
        Invoke(null);
    }

    public override void Invoke(object args)
    {
        if (HasSeenTutorial())
        {
            Exit();
            return;
        }

        // Start triggers run before the popup is built.
        base.Invoke(null);
        var keyValuePairs = new Dictionary<PopupElements, string>();
        // Flags start empty and gain one bit per configured property; entries for Title and Yes
        // give Title|Yes, so only those parts are shown.
        var elements = (PopupElements)0;

        foreach (var popupProperty in PopupProperties)
        {
            // Dictionary.Add throws on a repeated Element, so each element may appear only once in
            // PopupProperties.
            keyValuePairs.Add(popupProperty.Element, _localization.GetText(popupProperty.Key));
            elements |= popupProperty.Element;
        }


        var go = Instantiate(Prefab);

        Popup = go.GetComponent<ModularPopup>();
        Popup.Init(keyValuePairs, elements, Callback);

        PopupRequest.Send(PopupPriority.Normal, Popup);
    }

    private void Callback(PopupElements popupElements)
    {
        // The pressed element is ignored, so Yes and No both mark the tutorial seen.
        _playerPrefService.Set("PLAYERPREFS", PlayerPrefKey, "1");
        Exit();
    }
}

[Serializable]
public class GenericPopupProperty
{
    public PopupElements Element;
    public string Key;
}
