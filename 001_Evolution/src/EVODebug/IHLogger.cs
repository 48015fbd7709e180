using System;
using UnityEngine;

namespace Evolution.EVODebug
{
    /// <summary>
    /// Writes to the Unity console with a level prefix. Errors and warnings go to the matching
    /// Unity log levels.
    /// </summary>
    public class IHLogger : ILog
    {
        public void Debug(string p0)
        {
            UnityEngine.Debug.Log("[Debug] " + p0);
        }

        public void Info(string s)
        {
            UnityEngine.Debug.Log("[INFO] " + s);
        }

        /// <summary>
        /// The exception overload prints "[DEBUG]" in upper case, unlike the string overload.
        /// </summary>
        public void Debug(Exception p0)
        {
            UnityEngine.Debug.Log("[DEBUG] "+p0);
        }

        public void Error(string s)
        {
            UnityEngine.Debug.LogError("[ERROR] " + s);
        }

        public void Warn(string s)
        {
            UnityEngine.Debug.LogWarning("[WARN] " + s);
        }
    }
}
