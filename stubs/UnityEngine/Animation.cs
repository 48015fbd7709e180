// Stands in for the Unity engine: Animator (keeps parameters; with no clips every state has played through) and AnimationCurve.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    public struct AnimatorStateInfo
    {
        internal string _state;
        /// <summary>
        /// Always false, while Unity reports true during a state transition.
        /// </summary>
        public float normalizedTime => 1f;
        /// <summary>
        /// Before any Play every name matches, unlike Unity, where only the current state's name
        /// matches.
        /// </summary>
        public bool IsName(string name) => _state == null || _state == name;
    }

    public class Animator : Behaviour
    {
        [NonSerialized] Dictionary<string, object> _params = new Dictionary<string, object>();
        [NonSerialized] string _state;
        public bool isInitialized => isActiveAndEnabled;
        public void SetTrigger(string name) => _params[name] = true;
        public void SetBool(string name, bool value) => _params[name] = value;
        public void SetFloat(string name, float value) => _params[name] = value;
        public void SetInteger(string name, int value) => _params[name] = value;
        public bool GetBool(string name) => _params.TryGetValue(name, out var v) && v is bool b && b;
        public void Play(string stateName) => _state = stateName;
        public bool IsInTransition(int layerIndex) => false;
        public AnimatorStateInfo GetCurrentAnimatorStateInfo(int layerIndex) => new AnimatorStateInfo { _state = _state };
        public void Rebind() { _params.Clear(); _state = null; }
    }

    [Serializable]
    public class AnimationCurve
    {
        float _t0, _v0, _t1, _v1;
        public static AnimationCurve EaseInOut(float timeStart, float valueStart, float timeEnd, float valueEnd) => new AnimationCurve { _t0 = timeStart, _v0 = valueStart, _t1 = timeEnd, _v1 = valueEnd };
        public float Evaluate(float time)
        {
            float t = _t1 > _t0 ? Mathf.Clamp01((time - _t0) / (_t1 - _t0)) : 1f;
            return _v0 + (_v1 - _v0) * t * t * (3f - 2f * t);
        }
    }
}
