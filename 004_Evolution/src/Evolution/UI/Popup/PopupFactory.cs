/*
 * Turns the assigned prefabs into popup views that are ready to use but not yet visible. Each
 * Create method instantiates its prefab and takes the popup component from the new object. It
 * initializes that component with text, element flags and a callback, or with a plain message,
 * then hides it and returns it as an IPopup. Showing is left to PopupManager, which calls Show
 * once a PopupRequest gives the popup its turn, so the Hide call keeps new popups invisible until
 * then. A missing prefab only logs an error and returns null, so callers must handle a null popup.
 */
using UnityEngine;
using System;
using System.Collections.Generic;

namespace Evolution.UI.Popup {
/// <summary>
/// Unity ensures a PopupManager sits on the same GameObject, so the factory and the manager that
/// displays its popups live together.
/// </summary>
[RequireComponent(typeof(PopupManager))]
public class PopupFactory : MonoSingleton<PopupFactory> {
    /// <summary>
    /// Prefab for the general modular popup used by Create; it must carry a ModularPopup component.
    /// </summary>
    public GameObject prefab;
    public GameObject LoadingPopupPrefab;
    public GameObject TutorialPrefab;
    public GameObject FindLiveMatchPrefab;

    public GameObject TutorialPopupRoundOverPrefab;
    public GameObject MultiplayerPopupGameOver;


    public IPopup Create(Dictionary<PopupElements, string> text, PopupElements popupElements , Action<PopupElements> callback = null) {
        if (prefab == null) {
            Debug.LogError("Unable to instantiate popup. Did you forget to assign the prefab?");
            return null;
        }

        var instance = Instantiate(prefab);
        ModularPopup popupView = instance.GetComponent<ModularPopup>();
        popupView.Init(text, popupElements, callback);
        popupView.Hide();

        return popupView;
    }

    public IPopup CreateLoadingPopup(string text) {
        if (LoadingPopupPrefab == null) {
            Debug.LogError("Unable to instantiate popup. Did you forget to assign the prefab?");
            return null;
        }

        var instance = Instantiate(LoadingPopupPrefab);
        LoadingPopupView  popupView = instance.GetComponent<LoadingPopupView>();
        popupView.Model = text;
        popupView.Hide();

        return popupView;   
    }

    public IPopup CreateTutorialPopupRoundOver(Dictionary<PopupElements, string> text, PopupElements popupElements, Action<PopupElements> callback) {
        if (TutorialPopupRoundOverPrefab == null) {
            Debug.LogError("Unable to instantiate popup. Did you forget to assign the prefab?");
            return null;
        }

        var instance = Instantiate(TutorialPopupRoundOverPrefab);
        ModularPopup popupView = instance.GetComponent<ModularPopup>();
        popupView.Init(text, popupElements, callback);
        popupView.Hide();

        return popupView;
    }


    public IPopup CreateTutorialPopup(Dictionary<PopupElements, string> text, PopupElements popupElements, Action<PopupElements> callback, Vector2 position) {
        if (TutorialPrefab == null) {
            Debug.LogError("Unable to instantiate popup. Did you forget to assign the prefab?");
            return null;
        }

        var instance = Instantiate(TutorialPrefab);
        ModularPopup popupView = instance.GetComponent<ModularPopup>();
        popupView.Init(text, popupElements, callback);
        popupView.Hide();

        // Only a direct child named Panel is moved, and its anchoredPosition is set to position
        // relative to its anchors. A prefab without that child still returns a working popup that
        // has not been positioned.
        var panelTransform = popupView.transform.FindChild("Panel");
        if (panelTransform == null) {
            return popupView;
        }

        var recttransform = panelTransform.GetComponent<RectTransform>();
        recttransform.anchoredPosition = position;


        return popupView;
    }

    public IPopup CreateMultiplayerPopupGameOver(Dictionary<PopupElements, string> text, PopupElements popupElements, Action<PopupElements> callback) {
        if (MultiplayerPopupGameOver == null) {
            Debug.LogError("Unable to instantiate popup. Did you forget to assign the prefab?");
            return null;
        }

        var instance = Instantiate(MultiplayerPopupGameOver);
        ModularPopup popupView = instance.GetComponent<ModularPopup>();
        popupView.Init(text, popupElements, callback);
        popupView.Hide();

        return popupView;
    }

    public IPopup CreateLiveMatchPopup(Action<PopupElements> callback) {
        if (FindLiveMatchPrefab == null) {
            Debug.LogError("Unable to instantiate popup. Did you forget to assign the prefab?");
            return null;
        }

        var instance = Instantiate(FindLiveMatchPrefab);
        // The prefab must carry a LiveMatchPoup; this popup takes only the callback and no text.
        LiveMatchPoup popupView = instance.GetComponent<LiveMatchPoup>();
        popupView.Init(callback);
        popupView.Hide();

        return popupView;   
    }
}
}
