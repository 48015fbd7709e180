// Stands in for the Unity engine: Object base, destroy, instantiate and find.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Runtime.CompilerServices;

namespace UnityEngine
{
    public class Object
    {
        static int _nextId;
        [NonSerialized] internal bool _destroyed;
        [NonSerialized] int _id;
        [NonSerialized] string _name;
        public virtual string name { get => _name ?? ""; set => _name = value; }
        public override string ToString() => $"{name} ({GetType().FullName})";
        public override int GetHashCode() => _id != 0 ? _id : (_id = ++_nextId);
        public override bool Equals(object o) => o is Object x ? this == x : o is null && _destroyed;

        public static implicit operator bool(Object o) => o is not null && !o._destroyed;
        public static bool operator ==(Object a, Object b)
        {
            if (a is null && b is null) return true;
            if (b is null) return a._destroyed;
            if (a is null) return b._destroyed;
            return ReferenceEquals(a, b);
        }
        public static bool operator !=(Object a, Object b) => !(a == b);

        public static void Destroy(Object obj) => Destroy(obj, 0f);
        public static void Destroy(Object obj, float t)
        {
            if (!obj) return;
            EngineLoop.ScheduleDestroy(obj, t);
        }
        public static void DestroyImmediate(Object obj) { if (obj) EngineLoop.DestroyNow(obj); }
        /// <summary>
        /// Does nothing in this stub, unlike Unity, where the target and its hierarchy are kept
        /// when a new scene loads.
        /// </summary>
        public static void DontDestroyOnLoad(Object target) { }

        public static T FindObjectOfType<T>() where T : Object => FindObjectsOfType<T>().FirstOrDefault();
        public static T[] FindObjectsOfType<T>() where T : Object => FindObjectsOfType(typeof(T)).Cast<T>().ToArray();
        static Object[] FindObjectsOfType(Type type)
        {
            var r = new List<Object>();
            foreach (var go in EngineLoop.AllObjects())
            {
                if (!go.activeInHierarchy) continue;
                if (type.IsInstanceOfType(go)) r.Add(go);
                foreach (var c in go._components) if (type.IsInstanceOfType(c)) r.Add(c);
            }
            return r.ToArray();
        }

        public static T Instantiate<T>(T original) where T : Object => (T)Clone(original);
        public static Object Instantiate(Object original) => Clone(original);

        static Object Clone(Object original)
        {
            if (!original) throw new ArgumentException("The Object you want to instantiate is null.");
            GameObject srcGo = original as GameObject ?? (original as Component)?.gameObject;
            if (srcGo == null)
            {
                var o = (Object)New(original.GetType());
                // With all set to true, every field not marked NonSerialized is copied, private
                // ones without SerializeField included, whereas Unity's Instantiate copies only
                // the serialized fields of such an object.
                CopyFields(original, o, new Dictionary<object, object>(), true);
                o.name = original.name + "(Clone)";
                return o;
            }
            var map = new Dictionary<object, object>(ReferenceEqualityComparer.Instance);
            var root = CreateShell(srcGo, map);
            foreach (var kv in map.ToList())
                if (kv.Key is Component sc) { CopyFields(sc, (Component)kv.Value, map, sc.GetType().Assembly == typeof(Object).Assembly); EmptyCollections(kv.Value); }
            root.name = srcGo.name + "(Clone)";
            GameObject.Activate(root, false);
            return original is GameObject ? root : (Object)map[original];
        }

        static GameObject CreateShell(GameObject src, Dictionary<object, object> map)
        {
            var go = new GameObject(src.name, src.transform is RectTransform ? new[] { typeof(RectTransform) } : Type.EmptyTypes);
            go._activeSelf = src._activeSelf;
            map[src] = go;
            map[src.transform] = go.transform;
            foreach (var c in src._components)
            {
                if (c is Transform) continue;
                var n = (Component)New(c.GetType());
                n._gameObject = go;
                go._components.Add(n);
                map[c] = n;
            }
            foreach (var ch in src.transform._children) CreateShell(ch.gameObject, map).transform.SetParent(go.transform, false);
            return go;
        }

        internal static object New(Type t) => t.IsValueType || t.GetConstructor(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic, Type.EmptyTypes) != null ? Activator.CreateInstance(t, true) : RuntimeHelpers.GetUninitializedObject(t);
        /// <summary>As Unity's serializer: a script's serialized list or array field is never null.</summary>
        internal static void EmptyCollections(object c)
        {
            for (var t = c.GetType(); t.Assembly != typeof(Object).Assembly; t = t.BaseType)
                foreach (var f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                {
                    var ft = f.FieldType;
                    if (f.GetValue(c) == null && !f.IsNotSerialized && !f.IsInitOnly && (f.IsPublic || f.IsDefined(typeof(SerializeField))) && (ft.IsArray || ft.IsGenericType && ft.GetGenericTypeDefinition() == typeof(List<>)))
                        f.SetValue(c, ft.IsArray ? Array.CreateInstance(ft.GetElementType(), 0) : Activator.CreateInstance(ft));
                }
        }
        static readonly object Skip = new object();
        static void CopyFields(object src, object dst, Dictionary<object, object> map, bool all, int depth = 0)
        {
            for (var t = src.GetType(); t != null && t != typeof(object); t = t.BaseType)
                foreach (var f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                {
                    bool engine = all || t.Assembly == typeof(Object).Assembly;
                    if (f.IsNotSerialized || !engine && (f.IsInitOnly || !f.IsPublic && !f.IsDefined(typeof(SerializeField)))) continue;
                    var v = CloneValue(f.GetValue(src), map, depth, engine);
                    if (v != Skip) f.SetValue(dst, v);
                }
        }

        static object CloneValue(object v, Dictionary<object, object> map, int depth, bool engine)
        {
            if (v == null || v is string || v.GetType().IsValueType) return v;
            if (v is Object o) return map.TryGetValue(o, out var m) ? m : o;
            var t = v.GetType();
            if (v is Events.UnityEventBase ue)
            {
                // Listeners on objects of the cloned tree are persistent calls: they follow the clone.
                var ne = (Events.UnityEventBase)New(t);
                foreach (var d in ue.Calls) if (d.Target is Object to && map.TryGetValue(to, out var m)) ne.Calls.Add(Delegate.CreateDelegate(d.GetType(), m, d.Method));
                return ne;
            }
            if (depth > 8 || v is Delegate) return engine ? v : Skip;
            if (v is Array a)
            {
                var na = Array.CreateInstance(t.GetElementType(), a.Length);
                for (int i = 0; i < a.Length; i++) { var e = CloneValue(a.GetValue(i), map, depth + 1, engine); na.SetValue(e == Skip ? null : e, i); }
                return na;
            }
            if (t.IsGenericType && t.GetGenericTypeDefinition() == typeof(List<>))
            {
                var nl = (IList)Activator.CreateInstance(t);
                foreach (var e in (IList)v) { var c = CloneValue(e, map, depth + 1, engine); nl.Add(c == Skip ? null : c); }
                return nl;
            }
            bool own = t.Assembly == typeof(Object).Assembly;
            if (own || t.IsSerializable && !t.Assembly.GetName().Name.StartsWith("System") && t.Assembly != typeof(object).Assembly)
            {
                var n = New(t);
                CopyFields(v, n, map, own, depth + 1);
                return n;
            }
            return engine ? v : Skip;
        }
    }

    public class ScriptableObject : Object { }
}
