// Stand-in for the Unity engine (UnityEngine: Animator and animation assets): only the members the game calls. Nothing is animated; an Animator keeps its parameters and played state.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    public partial class AnimationClip : Object
    {
        public float length { get; set; }
    }

    public partial class RuntimeAnimatorController : Object { }

    public partial class AnimatorOverrideController : RuntimeAnimatorController
    {
        readonly Dictionary<string, AnimationClip> overrides = new Dictionary<string, AnimationClip>();
        public RuntimeAnimatorController runtimeAnimatorController { get; set; }
        public AnimationClip this[string name]
        {
            get => overrides.TryGetValue(name, out var c) ? c : null;
            set => overrides[name] = value;
        }
    }

    public partial struct AnimatorStateInfo
    {
        internal string name, tag;
        public bool IsName(string name) => this.name == name;
        public bool IsTag(string tag) => this.tag == tag;
    }

    public partial struct AnimatorClipInfo
    {
        public AnimationClip clip { get; internal set; }
    }

    public partial class StateMachineBehaviour : ScriptableObject
    {
        public virtual void OnStateEnter(Animator animator, AnimatorStateInfo stateInfo, int layerIndex) { }
        public virtual void OnStateExit(Animator animator, AnimatorStateInfo stateInfo, int layerIndex) { }
    }

    public partial class Animator : Behaviour
    {
        readonly Dictionary<string, object> parameters = new Dictionary<string, object>();
        string state;
        public RuntimeAnimatorController runtimeAnimatorController { get; set; }

        /// <summary>
        /// A trigger stays true until ResetTrigger, as no transition consumes it the way Unity's
        /// transitions do.
        /// </summary>
        public void SetTrigger(string name) => parameters[name] = true;
        public void ResetTrigger(string name) => parameters[name] = false;
        public void SetBool(string name, bool value) => parameters[name] = value;
        public bool GetBool(string name) => parameters.TryGetValue(name, out var v) && v is bool b && b;
        public void SetInteger(string name, int value) => parameters[name] = value;
        public int GetInteger(string name) => parameters.TryGetValue(name, out var v) && v is int i ? i : 0;
        /// <summary>
        /// The state changes at once and no StateMachineBehaviour callback runs, whereas Unity
        /// switches state on its next update and calls them.
        /// </summary>
        public void Play(string stateName) => state = stateName;
        /// <summary>
        /// The tag is never set, so IsTag answers false for any non-null tag.
        /// </summary>
        public AnimatorStateInfo GetCurrentAnimatorStateInfo(int layerIndex) => new AnimatorStateInfo { name = state };
        // No controller data is loaded, so no clip is known to be playing (as for an Animator without a controller).
        public AnimatorClipInfo[] GetCurrentAnimatorClipInfo(int layerIndex) => Array.Empty<AnimatorClipInfo>();
    }

    public partial struct Keyframe
    {
        public Keyframe(float time, float value) { this.time = time; this.value = value; }
        public float time { get; set; }
        public float value { get; set; }
    }

    public partial class AnimationCurve
    {
        readonly Keyframe[] keys;
        public AnimationCurve(params Keyframe[] keys) => this.keys = keys ?? Array.Empty<Keyframe>();
        // Linear between keys, clamped at the ends.
        public float Evaluate(float time)
        {
            if (keys.Length == 0) return 0f;
            if (time <= keys[0].time) return keys[0].value;
            for (int i = 1; i < keys.Length; i++)
                if (time <= keys[i].time)
                {
                    var a = keys[i - 1]; var b = keys[i];
                    return b.time == a.time ? b.value : a.value + (b.value - a.value) * (time - a.time) / (b.time - a.time);
                }
            return keys[keys.Length - 1].value;
        }
    }
}
