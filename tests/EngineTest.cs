/*
 * Test setup base: the constructor prepares a per-test data folder and resets shared engine state,
 * and Dispose undoes both after the test.
 */
using System;
using System.IO;
using Evolution;
using Evolution.Webservice;
using UnityEngine;

namespace Tests
{
    /// <summary>
    /// Each test starts from a clean engine: no objects, empty PlayerPrefs in a fresh folder,
    /// empty locators.
    /// </summary>
    public abstract class EngineTest : IDisposable
    {
        /// <summary>
        /// A new GUID per instance gives each test its own PlayerPrefs folder.
        /// </summary>
        protected readonly string DataPath = Path.Combine(Path.GetTempPath(), "quiz-tests", Guid.NewGuid().ToString("N"));

        protected EngineTest()
        {
            Directory.CreateDirectory(DataPath);
            Application.persistentDataPath = DataPath;
            EngineLoop.Reset();
            ServiceContainer.Instance.Clear();
            WebserviceLocator.Instance.Clear();
        }

        protected static bool RunUntil(Func<bool> condition, float seconds = 10f)
        {
            return EngineLoop.RunUntil(condition, seconds);
        }

        public virtual void Dispose()
        {
            EngineLoop.Reset();
            // Deletion is best effort: an IOException, such as a file still held open, is
            // swallowed so disposal still finishes.
            try { Directory.Delete(DataPath, true); } catch (IOException) { }
        }
    }
}
