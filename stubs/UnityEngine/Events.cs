// Stands in for the Unity engine: UnityEngine.Events (UnityEvent, UnityAction).
using System;
using System.Collections.Generic;

namespace UnityEngine.Events
{
    public delegate void UnityAction();
    public delegate void UnityAction<T0>(T0 arg0);

    [Serializable]
    public abstract class UnityEventBase
    {
        [NonSerialized] List<Delegate> _calls;
        internal List<Delegate> Calls => _calls ??= new List<Delegate>();
        public void RemoveAllListeners() => Calls.Clear();
    }

    [Serializable] public class UnityEvent : UnityEventBase
    {
        public void AddListener(UnityAction call) => Calls.Add(call);
        public void RemoveListener(UnityAction call) => Calls.Remove(call);
        /// <summary>
        /// Calls only listeners added in code, whereas Unity's UnityEvent also calls persistent
        /// listeners set in the Inspector.
        /// </summary>
        public void Invoke() { foreach (UnityAction a in Calls.ToArray()) a(); }
    }

    [Serializable] public class UnityEvent<T0> : UnityEventBase
    {
        public void AddListener(UnityAction<T0> call) => Calls.Add(call);
        public void RemoveListener(UnityAction<T0> call) => Calls.Remove(call);
        public void Invoke(T0 arg0) { foreach (UnityAction<T0> a in Calls.ToArray()) a(arg0); }
    }
}
