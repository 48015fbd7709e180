// Stands in for the Unity engine: the frame loop, messages, Invoke timers and destroys.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Diagnostics;
using System.Linq;
using System.Reflection;
using System.Threading;

namespace UnityEngine
{
    public static class EngineLoop
    {
        sealed class Invocation { public MonoBehaviour Target; public string Method; public float At, Rate; }
        static readonly List<GameObject> _objects = new List<GameObject>();
        static readonly List<Behaviour> _behaviours = new List<Behaviour>();
        static readonly List<Coroutine> _coroutines = new List<Coroutine>();
        static readonly List<Invocation> _invokes = new List<Invocation>();
        static readonly List<(Object obj, float at)> _destroys = new List<(Object, float)>();
        static readonly List<Action> _posted = new List<Action>();
        static readonly Dictionary<(Type, string, int), MethodInfo> _methods = new Dictionary<(Type, string, int), MethodInfo>();

        public static bool QuitRequested { get; internal set; }

        public static void Frame()
        {
            Time.Advance();
            Action[] posted; lock (_posted) { posted = _posted.ToArray(); _posted.Clear(); }
            foreach (var a in posted) { try { a(); } catch (Exception e) { Debug.LogException(e); } }
            foreach (var b in _behaviours.ToArray())
                if (!b._started && Live(b))
                {
                    b._started = true;
                    if (Send(b, "Start") is IEnumerator e && Live(b)) ((MonoBehaviour)b).StartCoroutine(e);
                }
            foreach (var b in _behaviours.ToArray()) if (b._started && Live(b)) Send(b, "Update");
            StepCoroutines(false);
            foreach (var i in _invokes.ToArray())
            {
                if (!_invokes.Contains(i) || Time.time < i.At) continue;
                if (!i.Target) { _invokes.Remove(i); continue; }
                if (i.Rate < 0) _invokes.Remove(i); else i.At += Math.Max(i.Rate, 0.0001f);
                var m = FindMethod(i.Target.GetType(), i.Method, 0);
                if (m == null) Debug.LogError($"Trying to Invoke method: {i.Target.GetType().Name}.{i.Method} couldn't be called.");
                else Call(i.Target, m, null);
            }
            foreach (var b in _behaviours.ToArray()) if (b._started && Live(b)) Send(b, "LateUpdate");
            StepCoroutines(true);
            foreach (var d in _destroys.ToArray())
                if (d.at <= Time.time) { _destroys.Remove(d); if (d.obj) DestroyNow(d.obj); }
        }

        public static bool RunUntil(Func<bool> cond, float timeoutSeconds)
        {
            var sw = Stopwatch.StartNew();
            while (!cond())
            {
                if (sw.Elapsed.TotalSeconds > timeoutSeconds) return cond();
                Frame();
                Thread.Sleep(2);
            }
            return true;
        }

        public static void RunFor(float seconds) => RunUntil(() => QuitRequested, seconds);

        public static void Reset()
        {
            PlayerPrefs._frozen = true;
            for (int i = 0; i < 5 && _objects.Count > 0; i++)
                foreach (var g in _objects.ToArray()) if (g) DestroyNow(g);
            foreach (var g in _objects) { g._destroyed = true; g._components.ForEach(c => c._destroyed = true); }
            _objects.Clear(); _posted.Clear(); _behaviours.Clear(); _coroutines.Clear(); _invokes.Clear(); _destroys.Clear();
            QuitRequested = false;
            Time.timeScale = 1f;
            Camera._main = null;
            EventSystems.EventSystem.current = null;
            PlayerPrefs._frozen = false;
            PlayerPrefs.Load();
        }

        public static void SendToAll(string message, params object[] args)
        {
            foreach (var b in _behaviours.ToArray()) if (b && b._awoken) Send(b, message, args);
        }

        public static void Post(Action action) { lock (_posted) _posted.Add(action); }

        internal static IEnumerable<GameObject> AllObjects() => _objects.Where(g => g).ToArray();
        internal static void Register(GameObject g) => _objects.Add(g);
        static bool Live(Behaviour b) => !b._destroyed && b._enabled && b.gameObject != null && b.gameObject.activeInHierarchy;

        internal static void Awake(Behaviour b)
        {
            b._awoken = true;
            _behaviours.Add(b);
            Send(b, "Awake");
        }

        internal static MethodInfo FindMethod(Type type, string name, int argc, object arg = null)
        {
            var key = (type, name, argc);
            if (!_methods.TryGetValue(key, out var m))
            {
                for (var t = type; t != null && m == null; t = t.BaseType)
                    m = t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly)
                        .FirstOrDefault(x => x.Name == name && x.GetParameters().Length == argc && !x.IsGenericMethodDefinition);
                _methods[key] = m;
            }
            if (m != null && argc == 1 && arg != null && !m.GetParameters()[0].ParameterType.IsInstanceOfType(arg)) return null;
            return m;
        }

        internal static object Send(Behaviour b, string message, params object[] args)
        {
            var m = FindMethod(b.GetType(), message, args?.Length ?? 0);
            return m == null ? null : Call(b, m, args);
        }

        static object Call(object target, MethodInfo m, object[] args)
        {
            try { return m.Invoke(target, args?.Length > 0 ? args : null); }
            catch (TargetInvocationException e) { Debug.LogException(e.InnerException ?? e); }
            catch (Exception e) { Debug.LogException(e); }
            return null;
        }

        internal static void AddInvoke(MonoBehaviour b, string method, float time, float rate) =>
            _invokes.Add(new Invocation { Target = b, Method = method, At = Time.time + time, Rate = rate });
        internal static void CancelInvoke(MonoBehaviour b, string method) => _invokes.RemoveAll(i => i.Target == b && (method == null || i.Method == method));
        internal static bool IsInvoking(MonoBehaviour b, string method) => _invokes.Any(i => i.Target == b && (method == null || i.Method == method));

        internal static void StartCoroutine(Coroutine c)
        {
            _coroutines.Add(c);
            Step(c);
        }
        internal static void StopCoroutines(MonoBehaviour owner, Func<Coroutine, bool> which)
        {
            foreach (var c in _coroutines.ToArray()) if (c._owner == owner && which(c)) c.Stop();
        }
        internal static void Finished(Coroutine c) => _coroutines.Remove(c);

        static void StepCoroutines(bool endOfFrame)
        {
            foreach (var c in _coroutines.ToArray())
            {
                if (c._done) continue;
                if (!c._owner || !c._owner.gameObject.activeInHierarchy) { c.Stop(); continue; }
                if (c.Ready(endOfFrame)) Step(c);
            }
        }

        static void Step(Coroutine c)
        {
            c._lastFrame = Time.frameCount;
            while (!c._done)
            {
                var top = c._stack.Peek();
                bool more;
                try { more = top.MoveNext(); }
                catch (Exception e) { Debug.LogException(e); c.Stop(); return; }
                if (!more)
                {
                    c._stack.Pop();
                    if (c._stack.Count == 0) { c.Stop(); return; }
                    continue;
                }
                var y = top.Current;
                if (y is IEnumerator nested) { c._stack.Push(nested); continue; }
                c.Wait(y);
                return;
            }
        }

        internal static void ScheduleDestroy(Object obj, float t) => _destroys.Add((obj, Time.time + t));

        internal static void DestroyNow(Object obj)
        {
            // A Transform takes its whole GameObject down here, whereas Unity refuses to destroy a
            // Transform and logs an error.
            if (obj is Transform t) obj = t.gameObject;
            if (obj is GameObject go)
            {
                go.transform._parent?._children.Remove(go.transform);
                DestroyTree(go);
            }
            else if (obj is Component c)
            {
                DestroyComponent(c);
                c._gameObject?._components.Remove(c);
            }
            else obj._destroyed = true;
        }

        static void DestroyTree(GameObject go)
        {
            if (go._destroyed) return;
            foreach (var c in go._components.ToArray()) DestroyComponent(c);
            foreach (var ch in go.transform._children.ToArray()) DestroyTree(ch.gameObject);
            go._destroyed = true;
            _objects.Remove(go);
        }

        static void DestroyComponent(Component c)
        {
            if (c._destroyed) return;
            if (c is Behaviour b && b._awoken)
            {
                if (b._enabled && b.gameObject.activeInHierarchy) Send(b, "OnDisable");
                Send(b, "OnDestroy");
                _behaviours.Remove(b);
            }
            if (c is MonoBehaviour m) { m.StopAllCoroutines(); CancelInvoke(m, null); }
            c._destroyed = true;
        }
    }
}
