// Stand-in for the Unity engine core (UnityEngine): MonoBehaviour, coroutines, yield instructions and Time, only the members the game calls.
using System;
using System.Collections;
using System.Collections.Generic;

namespace UnityEngine
{
    public partial class MonoBehaviour : Behaviour
    {
        [NonSerialized] internal bool m_awoken, m_enabledCalled, m_started;

        public Coroutine StartCoroutine(IEnumerator routine) => EngineHost.StartCoroutine(this, routine, null);
        public Coroutine StartCoroutine(string methodName) => StartCoroutine(methodName, null);
        public Coroutine StartCoroutine(string methodName, object value)
        {
            var m = EngineHost.FindMethod(GetType(), methodName, value == null ? -1 : 1);
            if (m == null) { Debug.LogError("Coroutine '" + methodName + "' couldn't be started!"); return null; }
            // A method that is not an IEnumerator runs at once, as in Unity, and starts no coroutine.
            var routine = EngineHost.Invoke(m, this, m.GetParameters().Length == 1 ? new[] { value } : null) as IEnumerator;
            return routine == null ? null : EngineHost.StartCoroutine(this, routine, methodName);
        }
        // As in Unity, only coroutines started by name stop by name.
        public void StopCoroutine(string methodName)
        {
            foreach (var c in EngineHost.s_coroutines.ToArray()) if (c.m_owner == this && c.m_methodName == methodName) EngineHost.Finish(c);
        }

        public void Invoke(string methodName, float time) => EngineHost.s_invokes.Add(new EngineHost.Invocation(this, methodName, time, -1f));
        public void InvokeRepeating(string methodName, float time, float repeatRate) => EngineHost.s_invokes.Add(new EngineHost.Invocation(this, methodName, time, repeatRate));
        public void CancelInvoke(string methodName) { foreach (var i in EngineHost.s_invokes) if (i.owner == this && i.name == methodName) i.dead = true; }
        public bool IsInvoking(string methodName) => EngineHost.s_invokes.Exists(i => i.owner == this && !i.dead && i.name == methodName);
    }

    public partial class YieldInstruction { }

    public sealed partial class Coroutine : YieldInstruction
    {
        internal MonoBehaviour m_owner;
        internal string m_methodName;
        internal readonly Stack<IEnumerator> m_stack = new Stack<IEnumerator>();
        internal object m_wait;
        internal float m_until;
        internal int m_frame;
        internal bool m_done;
        internal Coroutine() { }
    }

    public sealed partial class WaitForSeconds : YieldInstruction
    {
        internal float m_Seconds;
        public WaitForSeconds(float time) { m_Seconds = time; }
    }
    public sealed partial class WaitForEndOfFrame : YieldInstruction { }

    public abstract partial class CustomYieldInstruction : IEnumerator
    {
        public abstract bool keepWaiting { get; }
        public object Current => null;
        public bool MoveNext() => keepWaiting;
        public virtual void Reset() { }
    }
    public sealed partial class WaitUntil : CustomYieldInstruction
    {
        readonly Func<bool> m_Predicate;
        public WaitUntil(Func<bool> predicate) { m_Predicate = predicate; }
        public override bool keepWaiting => !m_Predicate();
    }
    public sealed partial class WaitWhile : CustomYieldInstruction
    {
        readonly Func<bool> m_Predicate;
        public WaitWhile(Func<bool> predicate) { m_Predicate = predicate; }
        public override bool keepWaiting => m_Predicate();
    }

    public partial class AsyncOperation : YieldInstruction
    {
        internal Action<AsyncOperation> m_tick;
        public bool isDone { get; internal set; }
        public float progress { get; internal set; }
        public int priority { get; set; }
        internal void Finish() { progress = 1f; isDone = true; }
    }

    public partial class Time
    {
        public static float time { get; internal set; }
        public static float deltaTime { get; internal set; }
        public static float unscaledDeltaTime { get; internal set; }
        public static float realtimeSinceStartup { get; internal set; }
        public static int frameCount { get; internal set; }
        static float s_timeScale = 1f;
        public static float timeScale { get => s_timeScale; set => s_timeScale = Math.Max(0f, value); }
    }
}
