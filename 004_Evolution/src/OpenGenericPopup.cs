/*
 * On click, builds a generic popup from localized texts through the PopupFactory singleton and
 * queues it at the configured priority. The element the user presses is forwarded as a
 * PopupElements value to the inspector-assigned Callback event.
 */
using System;
using Evolution;
using Evolution.Common;
using Evolution.UI.Popup;
using UnityEngine;
using UnityEngine.Events;
using Evolution.Interfaces;

[Serializable]
public class GenericPopupCallback : UnityEvent<PopupElements> { }

public class OpenGenericPopup : MonoBehaviour, IClickable
{
    private ILocalization _localization;

    public GenericPopupCallback Callback;
    public PopupPriority PopupPriority;

    public GenericPopupProperty[] PopupProperties;

    public void OnClick()
    {
        var keyValuePairs = new System.Collections.Generic.Dictionary<PopupElements, string>();
        var popupElements = (PopupElements) 0;

        foreach (var popupProperty in PopupProperties)
        {
            // Each property adds one localized text and sets its element bit; a repeated Element
            // makes Dictionary.Add throw, so list each element only once.
            keyValuePairs.Add(popupProperty.Element, _localization.GetText(popupProperty.Key));
            popupElements |= popupProperty.Element;
        }

        var popup = MonoSingleton<PopupFactory>.Instance.Create(keyValuePairs, popupElements, OnCallback);

        PopupRequest.Send(PopupPriority, popup);
    }

    private void Awake()
    {
        _localization = Singleton<ServiceContainer>.Instance.GetService<ILocalization>();
    }

    private void OnCallback(PopupElements elements)
    {
        if (Callback != null)
            Callback.Invoke(elements);
    }
}
