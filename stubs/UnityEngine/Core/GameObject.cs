// Stand-in for the Unity engine core (UnityEngine): GameObject, only the members the game calls.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    public sealed partial class GameObject : Object
    {
        [NonSerialized] internal readonly List<Component> m_components = new List<Component>();
        [NonSerialized] internal bool m_activeSelf = true;
        [NonSerialized] internal bool m_asset;
        [NonSerialized] internal bool m_dontDestroy;
        string m_tag = "Untagged";

        public GameObject() : this("New Game Object") { }
        public GameObject(string name) : this(name, false, true) { }
        internal GameObject(string name, bool asset, bool withTransform)
        {
            this.name = name;
            m_asset = asset;
            if (withTransform)
            {
                Component.s_constructingFor = this;
                var t = new Transform { m_gameObject = this };
                m_components.Add(t);
                if (!asset) EngineHost.s_roots.Add(t);
            }
        }

        public Transform transform => m_components.Count > 0 ? m_components[0] as Transform : null;
        public GameObject gameObject => this;
        /// <summary>
        /// Any string is accepted as a tag and any int as a layer in this stub, while Unity logs an
        /// error for a tag not defined in the project and for a layer outside 0 to 31.
        /// </summary>
        public string tag { get => m_tag; set => m_tag = value; }
        public int layer { get; set; }
        public bool activeSelf => m_activeSelf;
        public bool activeInHierarchy
        {
            get
            {
                for (var t = transform; t != null; t = t.m_parent) if (!t.m_gameObject.m_activeSelf) return false;
                return true;
            }
        }
        internal bool InScene => !m_asset && !m_destroyed;

        public void SetActive(bool value)
        {
            if (m_activeSelf == value || m_destroyed) return;
            bool was = activeInHierarchy;
            m_activeSelf = value;
            if (was == activeInHierarchy || !InScene || EngineHost.s_building) return;
            if (value) EngineHost.ActivateTree(this); else EngineHost.DeactivateTree(this);
        }

        public T AddComponent<T>() where T : Component => (T)AddComponent(typeof(T));
        internal Component AddComponent(Type type)
        {
            if (typeof(Transform).IsAssignableFrom(type))
            {
                if (type == typeof(RectTransform) && !(transform is RectTransform)) EngineHost.MakeRect(this);
                return transform;
            }
            // Only the first type a RequireComponent names is added here, while Unity also adds
            // the second and third types the attribute can carry.
            foreach (RequireComponent rc in type.GetCustomAttributes(typeof(RequireComponent), true))
                if (GetComponent(rc.m_Type0) == null) AddComponent(rc.m_Type0);
            Component.s_constructingFor = this;
            var c = (Component)Activator.CreateInstance(type, true);
            c.m_gameObject = this;
            m_components.Add(c);
            if (c is MonoBehaviour mb && InScene)
            {
                EngineHost.s_behaviours.Add(mb);
                if (activeInHierarchy && !EngineHost.s_building) EngineHost.Activate(mb);
            }
            return c;
        }

        public T GetComponent<T>()
        {
            foreach (var c in m_components) if (c is T t && !c.m_destroyed) return t;
            return default;
        }
        internal Component GetComponent(Type type) => m_components.Find(c => type.IsInstanceOfType(c) && !c.m_destroyed);
        public T[] GetComponents<T>()
        {
            var r = new List<T>();
            foreach (var c in m_components) if (c is T t && !c.m_destroyed) r.Add(t);
            return r.ToArray();
        }
        // Like Unity: this object and its children, depth first, only those active in the hierarchy.
        void Collect<T>(Transform t, List<T> r)
        {
            if (!t.m_gameObject.activeInHierarchy) return;
            foreach (var c in t.m_gameObject.m_components) if (c is T x && !c.m_destroyed) r.Add(x);
            foreach (var ch in t.m_children) Collect(ch, r);
        }
        public T[] GetComponentsInChildren<T>()
        {
            var r = new List<T>();
            Collect(transform, r);
            return r.ToArray();
        }
        public Component[] GetComponentsInChildren(Type type) => Array.FindAll(GetComponentsInChildren<Component>(), type.IsInstanceOfType);

        public void SendMessage(string methodName, object value, SendMessageOptions options)
        {
            if (!EngineHost.Send(this, methodName, value) && options == SendMessageOptions.RequireReceiver)
                Debug.LogError("SendMessage " + methodName + " has no receiver!");
        }

        public static GameObject Find(string name) => EngineHost.FindGameObject(name);
    }
}
