// Stands in for the Unity engine: GameObject, Component, Behaviour, MonoBehaviour.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Runtime.CompilerServices;

namespace UnityEngine
{
    public enum SendMessageOptions { RequireReceiver, DontRequireReceiver }

    public sealed class GameObject : Object
    {
        [NonSerialized] internal readonly List<Component> _components = new List<Component>();
        [NonSerialized] internal bool _activeSelf = true;

        public GameObject() : this("New Game Object") { }
        public GameObject(string name) : this(name, Type.EmptyTypes) { }
        public GameObject(string name, params Type[] components)
        {
            this.name = name;
            var t = components.Contains(typeof(RectTransform)) ? new RectTransform() : new Transform();
            t._gameObject = this;
            _components.Add(t);
            EngineLoop.Register(this);
            foreach (var c in components) AddComponent(c);
        }

        public Transform transform => (Transform)_components[0];
        public GameObject gameObject => this;
        public bool activeSelf => _activeSelf;
        public bool activeInHierarchy => !_destroyed && _activeSelf && (transform._parent == null || transform._parent.gameObject.activeInHierarchy);

        public void SetActive(bool value)
        {
            if (_activeSelf == value) return;
            bool was = activeInHierarchy;
            _activeSelf = value;
            Transition(this, was);
        }

        internal static void Transition(GameObject root, bool was)
        {
            bool now = root.activeInHierarchy;
            if (now != was) Propagate(root, now, true);
        }
        internal static void Activate(GameObject root, bool was) => Transition(root, was);

        static void Propagate(GameObject go, bool on, bool root)
        {
            if (!root && !go._activeSelf || go._destroyed) return;
            foreach (var c in go._components.ToArray())
            {
                if (go.activeInHierarchy != on) return;
                if (!(c is Behaviour b) || b._destroyed) continue;
                if (on)
                {
                    if (!b._awoken) EngineLoop.Awake(b);
                    if (b._enabled && !b._destroyed) EngineLoop.Send(b, "OnEnable");
                }
                else
                {
                    if (b._awoken && b._enabled) EngineLoop.Send(b, "OnDisable");
                    (b as MonoBehaviour)?.StopAllCoroutines();
                }
            }
            foreach (var ch in go.transform._children.ToArray()) Propagate(ch.gameObject, on, false);
        }

        public T AddComponent<T>() where T : Component => (T)AddComponent(typeof(T));
        public Component AddComponent(Type type)
        {
            if (typeof(Transform).IsAssignableFrom(type))
            {
                if (type == typeof(RectTransform) && !(transform is RectTransform)) ToRect();
                return transform;
            }
            foreach (RequireComponent r in type.GetCustomAttributes(typeof(RequireComponent), true))
                foreach (var q in r._types)
                    if (!q.IsAbstract && GetComponent(q) == null) AddComponent(q);
            var c = (Component)New(type);
            EmptyCollections(c);
            c._gameObject = this;
            _components.Add(c);
            if (c is Behaviour b && activeInHierarchy)
            {
                EngineLoop.Awake(b);
                if (b._enabled && !b._destroyed && activeInHierarchy) EngineLoop.Send(b, "OnEnable");
            }
            return c;
        }

        void ToRect()
        {
            var o = transform;
            var n = new RectTransform { _gameObject = this, _parent = o._parent, localPosition = o.localPosition, localRotation = o.localRotation, localScale = o.localScale };
            n._children.AddRange(o._children);
            foreach (var ch in n._children) ch._parent = n;
            if (o._parent != null) o._parent._children[o._parent._children.IndexOf(o)] = n;
            _components[0] = n;
        }

        public T GetComponent<T>() => _components.OfType<T>().FirstOrDefault();
        public Component GetComponent(Type type) => _components.FirstOrDefault(type.IsInstanceOfType);
        public bool TryGetComponent<T>(out T component) => (component = GetComponent<T>()) != null;
        public T[] GetComponents<T>() => _components.OfType<T>().ToArray();

        IEnumerable<GameObject> Tree(bool inactive)
        {
            if (!inactive && !activeInHierarchy) yield break;
            yield return this;
            foreach (var ch in transform._children.ToArray())
                foreach (var g in ch.gameObject.Tree(inactive)) yield return g;
        }
        public T GetComponentInChildren<T>(bool includeInactive = false) => GetComponentsInChildren<T>(includeInactive).FirstOrDefault();
        public T[] GetComponentsInChildren<T>(bool includeInactive = false) => Tree(includeInactive).SelectMany(g => g._components.OfType<T>()).ToArray();
        public T GetComponentInParent<T>() => GetComponentsInParent<T>().FirstOrDefault();
        /// <summary>
        /// Internal here and without the includeInactive parameter that Unity's public
        /// GetComponentsInParent takes, so inactive ancestors are always skipped.
        /// </summary>
        internal T[] GetComponentsInParent<T>()
        {
            var r = new List<T>();
            for (var t = transform; t != null; t = t._parent) if (t.gameObject.activeInHierarchy) r.AddRange(t.gameObject._components.OfType<T>());
            return r.ToArray();
        }

        public void SendMessage(string methodName, object value = null, SendMessageOptions options = SendMessageOptions.RequireReceiver) => Deliver(new[] { this }, methodName, value, options);
        public void BroadcastMessage(string methodName, SendMessageOptions options) => BroadcastMessage(methodName, null, options);
        public void BroadcastMessage(string methodName, object parameter = null, SendMessageOptions options = SendMessageOptions.RequireReceiver) => Deliver(Tree(false).ToArray(), methodName, parameter, options);

        static void Deliver(GameObject[] gos, string name, object arg, SendMessageOptions options)
        {
            bool any = false;
            foreach (var g in gos)
                foreach (var c in g._components.ToArray())
                {
                    if (c is Behaviour b && !b._awoken) continue;
                    var m = EngineLoop.FindMethod(c.GetType(), name, 1, arg) ?? EngineLoop.FindMethod(c.GetType(), name, 0);
                    if (m == null) continue;
                    any = true;
                    try { m.Invoke(c, m.GetParameters().Length == 1 ? new[] { arg } : null); }
                    catch (TargetInvocationException e) { Debug.LogException(e.InnerException ?? e); }
                }
            if (!any && options == SendMessageOptions.RequireReceiver && gos.Length > 0)
                Debug.LogError($"SendMessage {name} has no receiver!");
        }
    }

    public class Component : Object
    {
        [NonSerialized] internal GameObject _gameObject;
        public GameObject gameObject => _gameObject;
        public Transform transform => _gameObject?.transform;
        public override string name { get => _gameObject?.name ?? base.name; set { if (_gameObject != null) _gameObject.name = value; else base.name = value; } }
        public T GetComponent<T>() => _gameObject.GetComponent<T>();
        public Component GetComponent(Type type) => _gameObject.GetComponent(type);
        public bool TryGetComponent<T>(out T component) => _gameObject.TryGetComponent(out component);
        public T[] GetComponents<T>() => _gameObject.GetComponents<T>();
        public T GetComponentInChildren<T>(bool includeInactive = false) => _gameObject.GetComponentInChildren<T>(includeInactive);
        public T[] GetComponentsInChildren<T>(bool includeInactive = false) => _gameObject.GetComponentsInChildren<T>(includeInactive);
        public T GetComponentInParent<T>() => _gameObject.GetComponentInParent<T>();
        internal T[] GetComponentsInParent<T>() => _gameObject.GetComponentsInParent<T>();
        public void SendMessage(string methodName, object value = null, SendMessageOptions options = SendMessageOptions.RequireReceiver) => _gameObject.SendMessage(methodName, value, options);
        public void BroadcastMessage(string methodName, SendMessageOptions options) => _gameObject.BroadcastMessage(methodName, options);
        public void BroadcastMessage(string methodName, object parameter = null, SendMessageOptions options = SendMessageOptions.RequireReceiver) => _gameObject.BroadcastMessage(methodName, parameter, options);
    }
    public class Behaviour : Component
    {
        internal bool _enabled = true;
        [NonSerialized] internal bool _awoken, _started;
        public bool enabled
        {
            get => _enabled;
            set
            {
                if (_enabled == value) return;
                _enabled = value;
                if (_awoken && !_destroyed && gameObject != null && gameObject.activeInHierarchy) EngineLoop.Send(this, value ? "OnEnable" : "OnDisable");
            }
        }
        /// <summary>
        /// Internal in this stub, while Unity exposes isActiveAndEnabled publicly on Behaviour.
        /// </summary>
        internal bool isActiveAndEnabled => _enabled && gameObject != null && gameObject.activeInHierarchy;
    }

    public class MonoBehaviour : Behaviour
    {
        public static void print(object message) => Debug.Log(message);

        public void Invoke(string methodName, float time) => EngineLoop.AddInvoke(this, methodName, time, -1f);
        public void InvokeRepeating(string methodName, float time, float repeatRate) => EngineLoop.AddInvoke(this, methodName, time, repeatRate);
        public void CancelInvoke() => EngineLoop.CancelInvoke(this, null);
        public void CancelInvoke(string methodName) => EngineLoop.CancelInvoke(this, methodName);
        public bool IsInvoking() => EngineLoop.IsInvoking(this, null);
        public bool IsInvoking(string methodName) => EngineLoop.IsInvoking(this, methodName);

        public Coroutine StartCoroutine(IEnumerator routine) => StartCoroutine(routine, null);
        public Coroutine StartCoroutine(string methodName) => StartCoroutine(methodName, null);
        public Coroutine StartCoroutine(string methodName, object value)
        {
            var m = EngineLoop.FindMethod(GetType(), methodName, 1, value) ?? EngineLoop.FindMethod(GetType(), methodName, 0);
            if (m == null) { Debug.LogError($"Coroutine '{methodName}' couldn't be started!"); return null; }
            return StartCoroutine((IEnumerator)m.Invoke(this, m.GetParameters().Length == 1 ? new[] { value } : null), methodName);
        }
        Coroutine StartCoroutine(IEnumerator routine, string methodName)
        {
            if (routine == null) throw new NullReferenceException("routine is null");
            if (gameObject == null || !gameObject.activeInHierarchy)
            {
                Debug.LogError($"Coroutine couldn't be started because the the game object '{name}' is inactive!");
                return null;
            }
            var c = new Coroutine(this, routine, methodName);
            EngineLoop.StartCoroutine(c);
            return c;
        }
        public void StopCoroutine(Coroutine routine) => routine?.Stop();
        public void StopCoroutine(IEnumerator routine) => EngineLoop.StopCoroutines(this, c => c._routine == routine);
        public void StopCoroutine(string methodName) => EngineLoop.StopCoroutines(this, c => c._method == methodName);
        public void StopAllCoroutines() => EngineLoop.StopCoroutines(this, c => true);
    }
}
