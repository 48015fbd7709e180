/*
 * Adapts ILog to Unity's console, prefixing each message with a level tag. Debug and Info go to
 * Debug.Log, Warn goes to LogWarning and Error goes to LogError.
 */
using System;
using UnityEngine;

namespace Evolution.EVODebug
{
    public class IHLogger : ILog
    {
        public void Debug(string message)
        {
            UnityEngine.Debug.Log("[Debug] " + message);
        }

        public void Info(string message)
        {
            UnityEngine.Debug.Log("[INFO] " + message);
        }

        /// <summary>
        /// Logs the exception's ToString, which includes its stack trace.
        /// </summary>
        public void Debug(Exception exception)
        {
            UnityEngine.Debug.Log("[DEBUG] "+exception);
        }

        public void Error(string message)
        {
            UnityEngine.Debug.LogError("[ERROR] " + message);
        }

        public void Warn(string message)
        {
            UnityEngine.Debug.LogWarning("[WARN] " + message);
        }
    }
}
