// Stand-in for the Unity engine core (UnityEngine): Object, Component, Behaviour, ScriptableObject, only the members the game calls.
using System;
using System.Collections.Generic;
using System.Runtime.CompilerServices;

namespace UnityEngine
{
    public partial class Object
    {
        [NonSerialized] internal bool m_destroyed;
        [NonSerialized] string m_name = "";

        public virtual string name { get => m_name; set => m_name = value; }
        public override string ToString() => IsNull(this) ? "null" : name + " (" + GetType().FullName + ")";

        internal static bool IsNull(Object o) => ReferenceEquals(o, null) || o.m_destroyed;
        public static implicit operator bool(Object o) => !IsNull(o);
        public static bool operator ==(Object a, Object b)
        {
            bool an = IsNull(a), bn = IsNull(b);
            return an || bn ? an && bn : ReferenceEquals(a, b);
        }
        public static bool operator !=(Object a, Object b) => !(a == b);
        public override bool Equals(object other) => other is Object o ? this == o : other == null && IsNull(this);
        public override int GetHashCode() => RuntimeHelpers.GetHashCode(this);

        public static void Destroy(Object obj) => Destroy(obj, 0f);
        public static void Destroy(Object obj, float t) { if (!IsNull(obj)) EngineHost.ScheduleDestroy(obj, t); }
        public static void DontDestroyOnLoad(Object target)
        {
            // Unity only honours DontDestroyOnLoad on a root GameObject and warns for any other.
            // This stub instead walks up from a child to its root and marks that root, so the
            // whole hierarchy is kept.
            GameObject go = target as GameObject ?? (target as Component)?.gameObject;
            if (IsNull(go)) return;
            var t = go.transform;
            while (t.m_parent != null) t = t.m_parent;
            t.m_gameObject.m_dontDestroy = true;
        }

        public static T Instantiate<T>(T original) where T : Object => (T)EngineHost.Clone(original, null, null);
        public static T Instantiate<T>(T original, Vector3 position, Quaternion rotation) where T : Object => (T)EngineHost.Clone(original, position, rotation);

        public static T FindObjectOfType<T>() where T : Object => (T)FindObjectOfType(typeof(T));
        public static Object FindObjectOfType(Type type) { foreach (var c in EngineHost.FindComponents(type)) return c; return null; }
        public static T[] FindObjectsOfType<T>() where T : Object => EngineHost.FindComponents(typeof(T)).ConvertAll(c => (T)(object)c).ToArray();
    }

    public partial class Component : Object
    {
        [ThreadStatic] internal static GameObject s_constructingFor;
        [NonSerialized] internal GameObject m_gameObject;
        public Component() { m_gameObject = s_constructingFor; s_constructingFor = null; }

        public GameObject gameObject => m_gameObject;
        public Transform transform => m_gameObject?.transform;
        public override string name { get => m_gameObject?.name; set { if (m_gameObject != null) m_gameObject.name = value; } }
        public string tag { get => m_gameObject.tag; set => m_gameObject.tag = value; }
        public T GetComponent<T>() => m_gameObject.GetComponent<T>();
        public T[] GetComponents<T>() => m_gameObject.GetComponents<T>();
        public T[] GetComponentsInChildren<T>() => m_gameObject.GetComponentsInChildren<T>();
        public Component[] GetComponentsInChildren(Type type) => m_gameObject.GetComponentsInChildren(type);
    }

    public partial class Behaviour : Component
    {
        [NonSerialized] internal bool m_enabled = true;
        public bool enabled
        {
            get => m_enabled;
            set
            {
                if (m_enabled == value) return;
                m_enabled = value;
                if (this is MonoBehaviour mb && !m_destroyed && m_gameObject != null && m_gameObject.InScene && m_gameObject.activeInHierarchy && !EngineHost.s_building)
                {
                    if (value) EngineHost.Activate(mb); else EngineHost.Deactivate(mb, false);
                }
            }
        }
        public bool isActiveAndEnabled => m_enabled && m_gameObject != null && m_gameObject.activeInHierarchy;
    }

    public partial class ScriptableObject : Object
    {
        public static ScriptableObject CreateInstance(Type type)
        {
            var so = (ScriptableObject)Activator.CreateInstance(type, true);
            EngineHost.Call(so, "Awake"); EngineHost.Call(so, "OnEnable");
            return so;
        }
        public static T CreateInstance<T>() where T : ScriptableObject => (T)CreateInstance(typeof(T));
    }
}
