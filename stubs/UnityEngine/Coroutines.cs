// Stands in for the Unity engine: coroutine handles and yield instructions.
using System;
using System.Collections;
using System.Collections.Generic;

namespace UnityEngine
{
    public class YieldInstruction { }

    public sealed class Coroutine : YieldInstruction
    {
        internal readonly MonoBehaviour _owner;
        internal readonly IEnumerator _routine;
        internal readonly string _method;
        internal readonly Stack<IEnumerator> _stack = new Stack<IEnumerator>();
        internal bool _done;
        internal int _lastFrame;
        object _wait;
        float _until;

        internal Coroutine(MonoBehaviour owner, IEnumerator routine, string method)
        {
            _owner = owner; _routine = routine; _method = method;
            _stack.Push(routine);
        }

        internal void Stop() { _done = true; EngineLoop.Finished(this); }

        internal void Wait(object y)
        {
            _wait = y;
            if (y is WaitForSeconds w) _until = Time.time + w._seconds;
        }

        internal bool Ready(bool endOfFrame)
        {
            if (_wait is WaitForEndOfFrame) return endOfFrame;
            if (endOfFrame || _lastFrame == Time.frameCount) return false;
            switch (_wait)
            {
                case WaitForSeconds _: return Time.time >= _until;
                case Coroutine c: return c._done;
                // Any other yielded object resumes on the next frame; Unity gives AsyncOperation
                // and WaitForFixedUpdate waits of their own.
                default: return true;
            }
        }
    }

    public sealed class WaitForSeconds : YieldInstruction
    {
        internal readonly float _seconds;
        public WaitForSeconds(float seconds) => _seconds = seconds;
    }
    public sealed class WaitForEndOfFrame : YieldInstruction { }
    public abstract class CustomYieldInstruction : IEnumerator
    {
        public abstract bool keepWaiting { get; }
        public object Current => null;
        public bool MoveNext() => keepWaiting;
        public virtual void Reset() { }
    }
}
