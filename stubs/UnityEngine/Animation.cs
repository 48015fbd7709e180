// Stands in for the Unity engine: Animator (keeps parameters; with no clips every state is played through) and AnimationCurve.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    public enum AnimatorControllerParameterType { Float = 1, Int = 3, Bool = 4, Trigger = 9 }
    public class RuntimeAnimatorController : Object { }

    public struct AnimatorStateInfo
    {
        internal string _state;
        public float normalizedTime { get; internal set; }
        public float length { get; internal set; }
        public int fullPathHash => Animator.StringToHash(_state ?? "");
        public int shortNameHash => fullPathHash;
        public bool loop => false;
        public bool IsName(string name) => _state == null || _state == name || _state.EndsWith("." + name);
        public bool IsTag(string tag) => true;
    }

    public class Animator : Behaviour
    {
        [NonSerialized] Dictionary<string, object> _params;
        Dictionary<string, object> P => _params ??= new Dictionary<string, object>();
        string _state;
        public RuntimeAnimatorController runtimeAnimatorController { get; set; }
        public float speed { get; set; } = 1f;
        public bool applyRootMotion { get; set; }
        public bool isInitialized => isActiveAndEnabled;
        public bool hasBoundPlayables => runtimeAnimatorController != null;
        public int layerCount => 1;
        public static int StringToHash(string name) { unchecked { int h = 17; foreach (var c in name) h = h * 31 + c; return h; } }
        static string Key(int id, Dictionary<string, object> p) => p.Keys.FirstOrDefault(k => StringToHash(k) == id) ?? "#" + id;

        public void SetTrigger(string name) => P[name] = true;
        public void SetTrigger(int id) => SetTrigger(Key(id, P));
        public void ResetTrigger(string name) => P[name] = false;
        public void ResetTrigger(int id) => ResetTrigger(Key(id, P));
        public void SetBool(string name, bool value) => P[name] = value;
        public void SetBool(int id, bool value) => SetBool(Key(id, P), value);
        public bool GetBool(string name) => P.TryGetValue(name, out var v) && v is bool b && b;
        public bool GetBool(int id) => GetBool(Key(id, P));
        public void SetFloat(string name, float value) => P[name] = value;
        public void SetFloat(int id, float value) => SetFloat(Key(id, P), value);
        public void SetFloat(string name, float value, float dampTime, float deltaTime) => SetFloat(name, value);
        public float GetFloat(string name) => P.TryGetValue(name, out var v) && v is float f ? f : 0f;
        public float GetFloat(int id) => GetFloat(Key(id, P));
        public void SetInteger(string name, int value) => P[name] = value;
        public void SetInteger(int id, int value) => SetInteger(Key(id, P), value);
        public int GetInteger(string name) => P.TryGetValue(name, out var v) && v is int i ? i : 0;
        public int GetInteger(int id) => GetInteger(Key(id, P));
        public void Play(string stateName, int layer = -1, float normalizedTime = 0f) => _state = stateName;
        public void Play(int stateNameHash, int layer = -1, float normalizedTime = 0f) { }
        public void CrossFade(string stateName, float transitionDuration, int layer = -1) => _state = stateName;
        public bool IsInTransition(int layerIndex) => false;
        public AnimatorStateInfo GetCurrentAnimatorStateInfo(int layerIndex) => new AnimatorStateInfo { _state = _state, normalizedTime = 1f, length = 0f };
        public AnimatorStateInfo GetNextAnimatorStateInfo(int layerIndex) => new AnimatorStateInfo { _state = _state, normalizedTime = 0f };
        public void Rebind() { _params = null; _state = null; }
        public void Update(float deltaTime) { }
    }

    public enum WrapMode { Once = 1, Loop = 2, PingPong = 4, Default = 0, ClampForever = 8 }

    [Serializable]
    public struct Keyframe
    {
        public float time, value, inTangent, outTangent;
        public Keyframe(float time, float value) { this.time = time; this.value = value; inTangent = outTangent = 0f; }
        public Keyframe(float time, float value, float inTangent, float outTangent) { this.time = time; this.value = value; this.inTangent = inTangent; this.outTangent = outTangent; }
    }

    [Serializable]
    public class AnimationCurve
    {
        public Keyframe[] keys = new Keyframe[0];
        public WrapMode preWrapMode { get; set; }
        public WrapMode postWrapMode { get; set; }
        public AnimationCurve() { }
        public AnimationCurve(params Keyframe[] keys) => this.keys = keys.OrderBy(k => k.time).ToArray();
        public int length => keys.Length;
        public Keyframe this[int index] => keys[index];
        public int AddKey(float time, float value) => AddKey(new Keyframe(time, value));
        public int AddKey(Keyframe key) { keys = keys.Append(key).OrderBy(k => k.time).ToArray(); return Array.IndexOf(keys, key); }
        public static AnimationCurve Linear(float ts, float vs, float te, float ve) { float t = (ve - vs) / (te - ts); return new AnimationCurve(new Keyframe(ts, vs, 0f, t), new Keyframe(te, ve, t, 0f)); }
        public static AnimationCurve EaseInOut(float ts, float vs, float te, float ve) => new AnimationCurve(new Keyframe(ts, vs), new Keyframe(te, ve));
        public static AnimationCurve Constant(float ts, float te, float v) => new AnimationCurve(new Keyframe(ts, v), new Keyframe(te, v));
        public float Evaluate(float time)
        {
            if (keys.Length == 0) return 0f;
            if (time <= keys[0].time) return keys[0].value;
            for (int i = 1; i < keys.Length; i++)
            {
                Keyframe a = keys[i - 1], b = keys[i];
                if (time > b.time) continue;
                float dt = b.time - a.time, t = dt > 0 ? (time - a.time) / dt : 1f, t2 = t * t, t3 = t2 * t;
                return (2 * t3 - 3 * t2 + 1) * a.value + (t3 - 2 * t2 + t) * a.outTangent * dt + (-2 * t3 + 3 * t2) * b.value + (t3 - t2) * b.inTangent * dt;
            }
            return keys[keys.Length - 1].value;
        }
    }
}
