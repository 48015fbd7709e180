// The game's first scene, built in code as the scene file would hold it (scene files and prefabs are engine assets).
using System;
using System.Collections.Generic;
using System.Linq;
using Assets.Scripts.Types;
using Evolution;
using Evolution.UI.Popup;
using QuizCore.CharacterCreator;
using UnityEngine;
using UnityEngine.EventSystems;

/// <summary>
/// Prefab parents to Prefabs, which only Build creates, so Prefab belongs to Build and later use;
/// before Build has run, its objects get no holder to go under.
/// </summary>
public static class FirstScene
{
    /// <summary>Inactive holder of the prefab-like objects, so they stay out of the running scene as assets do.</summary>
    public static Transform Prefabs { get; private set; }

    /// <summary>A prefab-like object (active itself, under the inactive holder) carrying the given components.</summary>
    public static GameObject Prefab(string name, params Type[] components)
    {
        var go = new GameObject(name, typeof(RectTransform));
        go.transform.SetParent(Prefabs, false);
        foreach (var c in components) go.AddComponent(c);
        return go;
    }

    /// <summary>Builds the scene's objects inactive, sets their fields, then activates them (Awake sees the fields);
    /// returns the screen container of each screen.</summary>
    public static Dictionary<UIScreen, UIScreenContainer> Build()
    {
        // Collects the top-level objects to activate at the end. Their order matters: they are
        // activated in this order, and roots[2] is read back as the EventSystem.
        var roots = new List<GameObject>();
        GameObject Root(string name, params Type[] components)
        {
            var go = new GameObject(name, typeof(RectTransform));
            // Deactivating before adding components defers their Awake until the final activation,
            // after Build has filled in their fields.
            go.SetActive(false);
            foreach (var c in components) go.AddComponent(c);
            roots.Add(go);
            return go;
        }
        Prefabs = new GameObject("Prefabs").transform;
        // An inactive holder keeps every object under it inactive in the hierarchy, so the
        // components on these templates never wake.
        Prefabs.gameObject.SetActive(false);

        Root("ScreenManager", typeof(ScreenManager));
        Root("Preloader", typeof(Preloader));
        Root("EventSystem", typeof(EventSystem));
        var canvas = Root("Canvas", typeof(Canvas));
        Root("Main Camera", typeof(Camera), typeof(AudioListener));

        var screens = new Dictionary<UIScreen, UIScreenContainer>();
        // Makes one container for each UIScreen value except None, each with an empty template
        // named after its screen; for example, Login gets LoginContainer with a template named
        // Login. They sit under the inactive canvas until it is activated.
        foreach (UIScreen s in Enum.GetValues(typeof(UIScreen)))
        {
            if (s == UIScreen.None) continue;
            var go = new GameObject(s + "Container", typeof(RectTransform));
            go.transform.SetParent(canvas.transform, false);
            var container = go.AddComponent<UIScreenContainer>();
            container.screen = s;
            container.prefab = Prefab(s.ToString());
            screens[s] = container;
        }

        var popups = new GameObject("Popups", typeof(RectTransform));
        popups.transform.SetParent(canvas.transform, false);
        var factory = popups.AddComponent<PopupFactory>();
        factory.prefab = Prefab("Popup", typeof(ModularPopup));
        var loading = Prefab("LoadingPopup", typeof(LoadingPopupView), typeof(InstantiatePrefab));
        var icon = Prefab("LoadingIcon", typeof(SoccerActivityIndicator));
        icon.GetComponent<SoccerActivityIndicator>().Image = icon.transform;
        loading.GetComponent<InstantiatePrefab>().Prefab = icon;
        // LoadingIconPrefab is given the InstantiatePrefab component of the loading popup, which
        // itself holds the icon template, rather than the icon object.
        loading.GetComponent<LoadingPopupView>().LoadingIconPrefab = loading.GetComponent<InstantiatePrefab>();
        factory.LoadingPopupPrefab = loading;
        factory.TutorialPrefab = Prefab("TutorialPopup", typeof(GenericTutorialPopupViewController));
        new GameObject("Panel", typeof(RectTransform)).transform.SetParent(factory.TutorialPrefab.transform, false);
        factory.TutorialPopupRoundOverPrefab = Prefab("TutorialPopupRoundOver", typeof(ModularPopup));
        factory.MultiplayerPopupGameOver = Prefab("MultiplayerPopupGameOver", typeof(ModularPopup));
        factory.FindLiveMatchPrefab = Prefab("FindLiveMatchPopup", typeof(LiveMatchPoup));

        Root("ConnectionObserver", typeof(ConnectionObserver));
        var sessionPopups = Root("SessionsPopupManager", typeof(SessionsPopupManager));
        sessionPopups.GetComponent<SessionsPopupManager>().MatchResultPopup = Prefab("MatchResultPopup", typeof(ModularPopup));
        // Removed from roots so the final loop leaves it inactive. It is switched on only by the
        // SetActiveTrigger below, once the preloader completes.
        roots.Remove(sessionPopups);

        var items = Root("ItemLibrary", typeof(ItemLibrary)).GetComponent<ItemLibrary>();
        // For each slot name, reflection sets the list field of that name and the field with
        // Default appended; for example, Head gets a list holding Head_01, and HeadDefault gets
        // that same item. A name without such a public field makes GetField return null and
        // SetValue throw.
        foreach (var slot in new[] { "Head", "Body", "Nose", "Mouth", "Eyes", "Pants", "Beard", "Hat" })
        {
            var item = new Item { Id = slot + "_01", Path = slot + "_01" };
            typeof(ItemLibrary).GetField(slot).SetValue(items, new List<Item> { item });
            typeof(ItemLibrary).GetField(slot + "Default").SetValue(items, item);
        }
        Root("SoundLibrary", typeof(SoundLibrary)).GetComponent<SoundLibrary>().Sounds =
            Enum.GetValues(typeof(SoundType)).Cast<SoundType>().Select(t => new SoundInfo { Type = t, Clip = new AudioClip { name = t.ToString() } }).ToList();
        var miniGames = Root("MiniGameLibrary", typeof(MiniGameLibrary)).GetComponent<MiniGameLibrary>();
        miniGames.BalanceMiniGame = Prefab("Balance", typeof(BalanceMiniGameController));
        miniGames.CatchBottlesMiniGame = Prefab("CatchBottles", typeof(CatchBottlesMiniGameController));

        // Leaving the splash: when Preloader completes, the session popups start (they need the services) and Login shows.
        var onComplete = Root("OnPreloaderComplete", typeof(CommandExecutor), typeof(SetActiveTrigger), typeof(ChangeScreenTrigger));
        var show = onComplete.GetComponent<SetActiveTrigger>();
        show.Target = sessionPopups;
        show.SetActive = true;
        onComplete.GetComponent<ChangeScreenTrigger>().Screen = UIScreen.Login;
        var executor = onComplete.GetComponent<CommandExecutor>();
        executor.Commands = new Command[] { show, onComplete.GetComponent<ChangeScreenTrigger>() };
        // Subscribed before any root is activated, so a raise during the Preloader's Awake or
        // later is still caught.
        Preloader.IsComplete += executor.Execute;

        // Activating in list order gives the Awake calls the same order, with ScreenManager first.
        foreach (var go in roots) go.SetActive(true);
        // Index 2 is the EventSystem because it came from the third Root call; adding a Root call
        // before it shifts this index.
        EventSystem.current = roots[2].GetComponent<EventSystem>();
        return screens;
    }
}
