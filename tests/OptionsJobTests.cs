/*
 * Checks options and background jobs end to end. The chosen language and the volumes apply at once
 * and are restored after RestartGame, and localized labels follow a language change. A tutorial
 * popup shows once, stores its seen flag locally and on the server, and runs its exit commands. UI
 * sounds, queued clips and per-screen music play at the stored volumes, and the notification
 * device is registered and unregistered. Helpers read a user's device set out of the stub
 * GameServer by reflection and build dropdowns with a caption, so the language and localization
 * components have somewhere to write.
 */
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using Assets.Scripts.Types;
using Evolution;
using Evolution.Interfaces;
using Evolution.UI.Components;
using Evolution.UI.Popup;
using Evolution.Webservice.Interfaces;
using StubServer;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using Xunit;

namespace Tests
{
    public class OptionsJobTests : GameTest
    {
        /// <summary>
        /// Reads the server's private Users dictionary, then the Devices field of the entry, and
        /// returns that very set, so each RunUntil poll sees the current count.
        /// </summary>
        HashSet<string> Devices(int userId)
        {
            var user = ((IDictionary)typeof(GameServer).GetField("Users", BindingFlags.NonPublic | BindingFlags.Instance).GetValue(Server))[userId];
            return (HashSet<string>)user.GetType().GetField("Devices").GetValue(user);
        }

        /// <summary>
        /// Options are created in the order of keys, so option i is keys[i], and the caption Text
        /// gives the selected option a place to show.
        /// </summary>
        static Dropdown Dropdown(GameObject go, params string[] keys)
        {
            var dropdown = go.AddComponent<Dropdown>();
            dropdown.captionText = new GameObject("Caption").AddComponent<Text>();
            dropdown.options = keys.Select(k => new Dropdown.OptionData(k)).ToList();
            return dropdown;
        }

        /// <summary>
        /// The five languages sit at fixed indexes (German 0, English 1, French 2, Spanish 3,
        /// Italian 4). The listener makes each value change call OnSelectionChanged.
        /// </summary>
        static LanguageSelectionViewController LanguageSelection()
        {
            return Make<LanguageSelectionViewController>(view =>
            {
                view.Dropdown = Dropdown(view.gameObject, "German", "English", "French", "Spanish", "Italian");
                view.Dropdown.onValueChanged.AddListener(view.OnSelectionChanged);
            });
        }

        [Fact]
        public void ChosenLanguageAndVolumesApplyAtOnceAndAreKeptForTheNextStart()
        {
            var languages = LanguageSelection();
            // With no stored choice yet, the selection starts on English.
            Assert.Equal("English", languages.Dropdown.captionText.text);
            var keys = Service<ILocalization>().GetKeys("");
            // Walks French, Spanish, Italian and then German, so the checks after the loop run in
            // German. At each step the loaded language maps back to the chosen index, and no key
            // listed by GetKeys("") falls back to the "[key]" form.
            foreach (var i in new[] { 2, 3, 4, 0 })
            {
                languages.Dropdown.value = i;
                Assert.Equal(i, languages.GetIndexFromSystemLanguage(Service<ILocalization>().Language));
                Assert.DoesNotContain(keys, k => Service<ILocalization>().GetText(k) == "[" + k + "]");
            }
            // The option labels themselves are translated, so in German the first two read
            // "Deutsch" and "Englisch".
            Assert.Equal(new[] { "Deutsch", "Englisch" }, languages.Dropdown.options.Take(2).Select(o => o.text));
            Assert.Equal("Deutsch", languages.Dropdown.captionText.text);
            Assert.Equal("Gewonnen", Service<ILocalization>().GetText("Won"));

            var volumes = new GameObject("Volumes").AddComponent<ChangeVolumeViewController>();
            volumes.OnMasterVolumeChanged(0.5f);
            volumes.OnMusicVolumeChanged(0.4f);
            volumes.OnEffectsVolumeChanged(0.3f);
            // Music plays at master times music: 0.5 × 0.4 = 0.2.
            Assert.Equal(0.2f, Service<IMusicPlayer>().AudioSource.volume, 4);

            RestartGame();
            Assert.Equal("Gewonnen", Service<ILocalization>().GetText("Won"));
            Assert.Equal("Deutsch", LanguageSelection().Dropdown.captionText.text);
            volumes = new GameObject("Volumes").AddComponent<ChangeVolumeViewController>();
            Assert.Equal(new[] { 0.5f, 0.4f, 0.3f }, new[] { volumes.MasterVolume, volumes.MusicVolume, volumes.EffectsVolume });
        }

        [Fact]
        public void LocalizedTextsShowTheLanguageFileAndFollowALanguageChange()
        {
            // Building the labels under an inactive root defers their Awake until keys and
            // parameters are set.
            var go = new GameObject("Labels");
            go.SetActive(false);
            T Label<T>(string name) where T : Component
            {
                var label = new GameObject(name, typeof(Text));
                label.transform.SetParent(go.transform);
                return label.AddComponent<T>();
            }
            var upper = Label<UITextToUpper>("Result");
            // Upper-casing on every Update picks up the text that LocalizeText on the same object
            // writes.
            upper.ExecuteOn = UpdateOn.Update;
            upper.gameObject.AddComponent<LocalizeText>().Key = "Draw";
            var question = Label<UILocalizeWithParams>("Question");
            question.Key = "RemoveFriendDesc";
            question.Parameters = new[] { "Rival" };
            var filter = Dropdown(go, "Won", "Lost");
            go.AddComponent<LocalizeDropdownItems>();
            // Index 1 makes "Lost" the caption.
            filter.value = 1;
            go.SetActive(true);
            // One frame runs before reading, so the per-frame components have updated. The array
            // is the upper-cased result, the question with its parameter, the first option and the
            // caption.
            string[] Shown() { EngineLoop.Frame(); return new[] { upper.GetComponent<Text>().text, question.GetComponent<Text>().text, filter.options[0].text, filter.captionText.text }; }

            Assert.Equal(new[] { "DRAW", "Do you want to remove Rival from your friends?", "Won", "Lost" }, Shown());
            // After switching to German, all four follow, including the upper-cased text and the
            // substituted parameter.
            Service<ILocalization>().LoadLanguage(SystemLanguage.German);
            Assert.Equal(new[] { "UNENTSCHIEDEN", "Willst du Rival aus deinen Freunden entfernen?", "Gewonnen", "Verloren" }, Shown());
        }

        [Fact]
        public void TutorialShowsOnceStoresTheSeenFlagAndRunsItsExitCommands()
        {
            RegisterAndLogIn();
            var hint = new GameObject("Hint");
            hint.SetActive(false);
            // The tutorial and its exit command sit on the main menu prefab, so each new menu
            // instance starts the tutorial on Awake.
            var menu = Screens[UIScreen.MainMenu].prefab;
            var tutorial = menu.AddComponent<InstantiateCustomTutorialPopup>();
            tutorial.StartOnAwake = true;
            tutorial.PlayerPrefKey = "MainMenuTutorial";
            tutorial.Prefab = PopupFactory.Instance.TutorialPrefab;
            var exit = menu.AddComponent<SetActiveTrigger>();
            exit.Target = hint;
            exit.SetActive = true;
            tutorial.OnExitTriggers = new Command[] { exit };

            ScreenManager.Instance.ChangeScreen(UIScreen.MainMenu);
            EngineLoop.Frame();
            var popup = (ModularPopup)PopupManager.Instance.Current;
            Assert.True(popup.gameObject.activeSelf);
            // The exit command waits until the popup is confirmed.
            Assert.False(hint.activeSelf);
            popup.OnOk();
            Assert.True(hint.activeSelf);
            Assert.Equal("1", PlayerPrefs.GetString("MainMenuTutorial"));
            // The seen flag is also sent as a SetKeyValue call whose JSON has the key and the
            // value "1".
            Assert.True(RunUntil(() => Server.Calls.Any(c => c.StartsWith("SetKeyValue") && c.Contains("\"Key\":\"MainMenuTutorial\"") && c.Contains("\"Value\":\"1\""))));

            hint.SetActive(false);
            // Going to Shop and back builds the menu again. Because the flag is stored, no popup
            // appears, yet the exit command still turns the hint on.
            foreach (var screen in new[] { UIScreen.Shop, UIScreen.MainMenu })
            {
                ScreenManager.Instance.ChangeScreen(screen);
                EngineLoop.Frame();
            }
            Assert.Null(PopupManager.Instance.Current);
            Assert.True(hint.activeSelf);

            // The after-question tutorial, seen already: its exit commands run once and it listens to no question.
            var rounds = new GameObject("Rounds").AddComponent<NextRoundTutorialTrigger>();
            (rounds.PlayerPrefKey, rounds.OnExitTriggers) = ("MainMenuTutorial", new Command[] { exit });
            hint.SetActive(false);
            rounds.Execute();
            Assert.True(hint.activeSelf);
            // Each static delegate is null when it has no subscribers, and an empty array then
            // stands in for its invocation list.
            foreach (var (type, name) in new[] { (typeof(QuestionViewController), "_questionOver"), (typeof(InGameViewController), "_nextQuestionClicked") })
                Assert.DoesNotContain(rounds, ((System.Delegate)type.GetField(name, BindingFlags.NonPublic | BindingFlags.Static).GetValue(null))?.GetInvocationList().Select(d => d.Target) ?? new object[0]);

            // The popup's description comes from the localized text of DescKey.
            var help = new GameObject("Help").AddComponent<OpenTutorialPopup>();
            help.Prefab = PopupFactory.Instance.TutorialPrefab;
            help.DescKey = "FeatureNotAvailableYet";
            help.OnClick();
            EngineLoop.Frame();
            Assert.Equal("This feature is not available yet.", ((GenericTutorialPopupViewController)PopupManager.Instance.Current).Description);
        }

        [Fact]
        public void UiSoundsOnClickQueuedSoundsAndMusicPerScreenPlayAtTheStoredVolumes()
        {
            var audio = Service<IAudioService>();
            // Effects play at master times effects, 0.8 × 0.5 = 0.4. Screen music plays at its
            // clip volume times master times music, 0.5 × 0.8 × 0.25 = 0.1.
            audio.MasterVolume = 0.8f;
            audio.EffectsVolume = 0.5f;
            audio.MusicVolume = 0.25f;

            var button = new GameObject("Button");
            button.SetActive(false);
            button.AddComponent<UIPlaySound>().AudioClip = new AudioClip { name = "Click" };
            button.AddComponent<UiPlaySound>().Sound = SoundType.ButtonSwoosh_01;
            button.SetActive(true);
            // Clicks are delivered by calling each IPointerClickHandler directly, with no raycast
            // through an event system.
            foreach (var h in button.GetComponents<IPointerClickHandler>()) h.OnPointerClick(new PointerEventData(EventSystem.current));
            var effects = Camera.main.GetComponent<AudioSource>();
            // Both click sound components play one-shots on the main camera's AudioSource, in the
            // order the components were added.
            Assert.Equal(new[] { "Click", "ButtonSwoosh_01" }, effects.oneShots.Select(c => c.name));
            Assert.All(effects.oneShotVolumes, v => Assert.Equal(0.4f, v, 4));

            var queue = new GameObject("Cheers", typeof(AudioSource), typeof(UIPlaySoundStandalone), typeof(QueueSound));
            queue.GetComponent<QueueSound>().Clips = new List<AudioClipData> { new AudioClipData { Name = "Won", Clip = new AudioClip { name = "Fanfare" } } };
            // "Lost" has no matching clip and plays nothing. "Won" plays its Fanfare clip on the
            // object's own source at the effects volume.
            queue.GetComponent<QueueSound>().PlayClip("Lost");
            queue.GetComponent<QueueSound>().PlayClip("Won");
            Assert.Equal("Fanfare", queue.GetComponent<AudioSource>().oneShots.Single().name);
            Assert.Equal(0.4f, queue.GetComponent<AudioSource>().oneShotVolumes[0], 4);
            // One object sounds when disabled and one when destroyed. Both sounds should follow
            // the two click sounds on the camera's source.
            foreach (var (trigger, clip) in new[] { (TriggerSoundOn.OnDisable, "Closed"), (TriggerSoundOn.OnDestroy, "Gone") })
            {
                var closing = new GameObject(clip, typeof(AudioSource), typeof(UIPlaySoundStandalone)).GetComponent<UIPlaySoundStandalone>();
                (closing.TriggerOn, closing.Clip) = (trigger, new AudioClip { name = clip });
                UnityEngine.Object.Destroy(closing.gameObject); // OnDisable, then OnDestroy
                EngineLoop.Frame();
            }
            Assert.Equal(new[] { "Closed", "Gone" }, effects.oneShots.Skip(2).Select(c => c.name)); // heard: the closing object's own source goes with it

            var music = Screens[UIScreen.MainMenu].prefab.AddComponent<PlayMusicClip>();
            music.Clip = new AudioClip { name = "Anthem" };
            music.Volume = 0.5f;
            // The flags let the music carry on in Shop. CacheScreenIn keeps the menu instance, and
            // with it PlayMusicClip, while Shop is shown. Login is in neither, so the music stops
            // there.
            music.PlayInScreens = UIScreen.MainMenu | UIScreen.Shop;
            Screens[UIScreen.MainMenu].CacheScreenIn = UIScreen.Shop;
            var player = Service<IMusicPlayer>().AudioSource;
            var playing = new List<bool>();
            foreach (var screen in new[] { UIScreen.MainMenu, UIScreen.Shop, UIScreen.Login })
            {
                ScreenManager.Instance.ChangeScreen(screen);
                EngineLoop.Frame();
                playing.Add(player.isPlaying);
            }
            Assert.Equal(new[] { true, true, false }, playing);
            Assert.Equal("Anthem", player.clip.name);
            Assert.Equal(0.1f, player.volume, 4);

            // After the main camera is replaced, an effect must reach the new camera's
            // AudioSource. The ?. turns a missing source into a failed equality rather than an
            // exception.
            GameObject.Destroy(Camera.main.gameObject);
            EngineLoop.Frame();
            var camera = new GameObject("Main Camera", typeof(Camera), typeof(AudioListener));
            audio.PlayEffect(new AudioClip { name = "Swoosh" }, 1f);
            Assert.Equal("Swoosh", camera.GetComponent<AudioSource>()?.oneShots.Single().name);
        }

        [Fact]
        public void DeviceIdIsRegisteredAfterLoginAndUnregisteredFromTheSettingsAndAtLogout()
        {
            RegisterAndLogIn();
            var me = Service<Evolution.Webservice.IWebserviceManager>().UserId;
            Assert.True(RunUntil(() => Devices(me).Count == 1));
            // The device is registered as "ANDROID:" followed by the device id.
            Assert.Equal("ANDROID:" + AndroidJavaObject.DeviceId, Devices(me).Single());

            var options = new GameObject("Options");
            var settings = options.AddComponent<NotificationSettingsViewController>();
            settings.UnRegisterForNotification();
            Assert.True(RunUntil(() => Devices(me).Count == 0));
            settings.RegisterForNotification();
            Assert.True(RunUntil(() => Devices(me).Count == 1));

            // Logging out with Option1 as the answer unregisters the device. The ten frames give
            // the move to the Login screen and the closing of popups time to finish.
            options.AddComponent<OptionViewController>().Logout(PopupElements.Option1);
            Assert.True(RunUntil(() => Devices(me).Count == 0));
            for (var i = 0; i < 10; i++) EngineLoop.Frame();
            Assert.Equal(UIScreen.Login, CurrentScreen);
            Assert.Null(PopupManager.Instance.Current);
        }
    }
}
