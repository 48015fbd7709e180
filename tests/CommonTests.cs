/*
 * Engine-level tests for shared helpers: localization files, a JSON-backed key-value store,
 * password hashes, PlayerPrefs repositories, frame-driven tasks, clamped audio volumes and anchor
 * mirroring. Each test builds its subject and drives it, using EngineLoop.Frame or RunUntil where
 * the code advances by frames. Persistence is checked through a second, freshly built instance, so
 * the assertions see what reached the file or PlayerPrefs and not what the writing object holds in
 * memory.
 */
using System.Collections;
using System.IO;
using System.Linq;
using Evolution;
using Evolution.Common;
using Evolution.Implementations;
using Evolution.Interfaces;
using UnityEngine;
using Xunit;

namespace Tests
{
    public class CommonTests : EngineTest
    {
        /// <summary>
        /// Writes Languages/&lt;code&gt;.txt under Resources.Root, creating the folder first so the
        /// write also works on a fresh data path.
        /// </summary>
        private void WriteLanguage(string code, string text)
        {
            Directory.CreateDirectory(Path.Combine(Resources.Root, "Languages"));
            File.WriteAllText(Path.Combine(Resources.Root, "Languages", code + ".txt"), text);
        }

        [Fact]
        public void LocalizationReadsTheLanguageFileAndFallsBackToEnglish()
        {
            // Points Resources at a folder under DataPath so the language files written below are
            // the ones Localization reads.
            Resources.Root = Path.Combine(DataPath, "Resources");
            // The English file also holds a line without '=', a second Hello and a "#n" sequence:
            // the later assertions show the first Hello is kept, the bad line does not stop other
            // keys loading, and "#n" turns into Environment.NewLine.
            WriteLanguage("en", "Hello=Hello\nLines=One#nTwo\nbroken line\nHello=Again\n");
            WriteLanguage("de", "Hello=Hallo\n");

            var localization = new Localization(SystemLanguage.German);
            Assert.Equal("Hallo", localization.GetText("Hello"));
            // A key found in no file comes back as its name in square brackets.
            Assert.Equal("[Missing]", localization.GetText("Missing"));

            var changed = 0;
            localization.LanguageChanged += () => changed++;
            // French has no file here, so loading it falls back to English; LanguageChanged still
            // fires exactly once.
            localization.LoadLanguage(SystemLanguage.French);
            Assert.Equal(1, changed);
            Assert.Equal(SystemLanguage.English, localization.Language);
            Assert.Equal("Hello", localization.GetText("Hello"));
            Assert.Equal("One" + System.Environment.NewLine + "Two", localization.GetText("Lines"));
        }

        [Fact]
        public void LocalKeyValueStoreKeepsItsValuesInItsFile()
        {
            var store = new LocalKeyValueStore("config", new JsonDotNetSerializer());
            store.SetValue("SETTINGS", "MusicVolume", "0.5");
            // Passing false keeps this write out of the file: the second store, reading the file
            // anew, still sees 0.5.
            store.SetValue("SETTINGS", "MusicVolume", "0.7", false);
            // A non-ASCII value checks that the file round-trips text that is not plain ASCII.
            store.SetValue("OPTIONS", "city", "München");

            var again = new LocalKeyValueStore("config", new JsonDotNetSerializer());
            Assert.Equal("0.5", again.GetValue("SETTINGS", "MusicVolume"));
            Assert.Equal("München", again.GetValue("OPTIONS", "city"));
            Assert.Null(again.GetValue("SETTINGS", "Other"));
        }

        [Fact]
        public void PasswordHashesTakeManyIterationsWhileOlderHashesStillCheck()
        {
            // New hashes start with their iteration count; the older-format hash below must still
            // verify its own password and reject a different one.
            Assert.StartsWith("1300000:", Evolution.Web.AccountCreator.CreateHash("pw"));
            const string older = "1000:EJOSNwxPEnjPKShekFbJQYmqJUyeBHFi:IQ8Z0HaNoXt5n0imFVGC3q8AJ5fWZVgz";
            Assert.Equal((true, false), (Evolution.Web.AccountCreator.IsCorrectPassword("pw", older), Evolution.Web.AccountCreator.IsCorrectPassword("pw2", older)));
        }

        [Fact]
        public void PlayerPrefRepositoriesStoreLoadAndDelete()
        {
            // Entries live in PlayerPrefs under the given prefix, so new repositories with the
            // same prefix see them; Store without an index appends, Store(5, "c") writes at index
            // 5.
            var repository = new PlayerPrefRepository<string>("Test_");
            repository.Store("a");
            repository.Store("b");
            repository.Store(5, "c");
            // Results are sorted before comparing because the test does not rely on the order
            // GetAll returns.
            Assert.Equal(new[] { "a", "b", "c" }, new PlayerPrefRepository<string>("Test_").GetAll().OrderBy(s => s));
            // Remove returns the value it took out of slot 1, here the second one stored.
            Assert.Equal("b", repository.Remove(1));
            Assert.Equal(new[] { "a", "c" }, new PlayerPrefRepository<string>("Test_").GetAll().OrderBy(s => s));

            var serialized = new PlayerPrefRepositoryS<string>("TestS_", new JsonDotNetSerializer());
            serialized.Store("x");
            serialized.Store("y");
            // Get(1) on a fresh instance returns the second stored value, so the serialized
            // entries are read back from PlayerPrefs.
            Assert.Equal("y", new PlayerPrefRepositoryS<string>("TestS_", new JsonDotNetSerializer()).Get(1));
            serialized.Clear();
            Assert.Empty(new PlayerPrefRepositoryS<string>("TestS_", new JsonDotNetSerializer()).GetAll());
        }

        /// <summary>
        /// The counter is a one-element array because an iterator cannot take a ref parameter; the
        /// caller sees each increment. This one never ends, so only Kill stops it.
        /// </summary>
        private static IEnumerator Count(int[] counter)
        {
            while (true)
            {
                counter[0]++;
                yield return null;
            }
        }

        /// <summary>
        /// Counts three times, yielding once per count, then ends on its own.
        /// </summary>
        private static IEnumerator Three(int[] counter)
        {
            for (var i = 0; i < 3; i++)
            {
                counter[0]++;
                yield return null;
            }
        }

        [Fact]
        public void TaskRunsByTheFrameLoopPausesAndStops()
        {
            var counter = new int[1];
            bool? ended = null;
            // This task is created with false and started by the explicit Start; the looping one
            // below is made with Task.Create and true and runs without a Start call.
            var task = new Task(Three(counter), false);
            task.TaskEnded += completed => ended = completed;
            task.Start();
            Assert.True(RunUntil(() => ended.HasValue));
            // TaskEnded passes true when the coroutine ran to its end; after Kill it passes false.
            Assert.True(ended.Value);
            Assert.Equal(3, counter[0]);

            var endless = new int[1];
            bool? killed = null;
            var looping = Task.Create(Count(endless), true);
            looping.TaskEnded += completed => killed = completed;
            RunUntil(() => endless[0] >= 2);
            looping.Pause();
            var paused = endless[0];
            // Five frames pass while paused, and the counter must not move during them.
            for (var i = 0; i < 5; i++) EngineLoop.Frame();
            Assert.Equal(paused, endless[0]);
            looping.Resume();
            RunUntil(() => endless[0] > paused);
            looping.Kill();
            Assert.True(RunUntil(() => killed.HasValue));
            Assert.False(killed.Value);
        }

        [Fact]
        public void AudioServiceStoresClampedVolumes()
        {
            Camera.main.gameObject.AddComponent<AudioListener>();
            var store = new LocalKeyValueStore("config", new JsonDotNetSerializer());
            var audio = new AudioService(new MusicPlayer(), store);
            // Out-of-range values are clamped: 1.5 becomes 1 and -1 becomes 0. The music volume
            // ends up in PlayerPrefs, and the effects volume is saved as "0" under SETTINGS in the
            // config store.
            audio.MasterVolume = 1.5f;
            audio.MusicVolume = 0.5f;
            audio.EffectsVolume = -1f;
            Assert.Equal(1f, audio.MasterVolume);
            Assert.Equal(0.5f, PlayerPrefs.GetFloat("MusicVolume", 1f));
            Assert.Equal("0", new LocalKeyValueStore("config", new JsonDotNetSerializer()).GetValue("SETTINGS", "EffectsVolume"));
            Assert.Equal(0f, audio.EffectsVolume);
        }

        [Fact]
        public void MirrorRectMirrorsAnchorsOnEitherAxis()
        {
            var mirror = new GameObject("Mirrored", typeof(RectTransform)).AddComponent<UIMirrorRect>();
            (mirror.Transform.anchorMin, mirror.Transform.anchorMax) = (new Vector2(0.1f, 0.2f), new Vector2(0.3f, 0.6f));
            mirror.Execute();
            mirror.MirrorAlongAxis = UIMirrorRect.Axis.YAxis;
            mirror.Execute();
            var t = mirror.Transform;
            // Trace: anchors (0.1, 0.2)-(0.3, 0.6). The first Execute, with the default axis,
            // mirrors x to min 1-0.3=0.7 and max 1-0.1=0.9. The YAxis pass then gives min
            // 1-0.6=0.4 and max 1-0.2=0.8. Rounding to four places absorbs float error.
            Assert.Equal(new[] { 0.7f, 0.4f, 0.9f, 0.8f }, new[] { t.anchorMin.x, t.anchorMin.y, t.anchorMax.x, t.anchorMax.y }.Select(v => (float)System.Math.Round(v, 4)));
        }
    }
}
