// Stand-in for the Unity engine core (UnityEngine): Transform and RectTransform, only the members the game calls.
using System;
using System.Collections;
using System.Collections.Generic;

namespace UnityEngine
{
    public partial class Transform : Component, IEnumerable
    {
        [NonSerialized] internal Transform m_parent;
        [NonSerialized] internal readonly List<Transform> m_children = new List<Transform>();
        [NonSerialized] internal Vector3 m_localPosition;
        [NonSerialized] internal Quaternion m_localRotation = Quaternion.identity;
        [NonSerialized] internal Vector3 m_localScale = Vector3.one;

        public Transform parent { get => m_parent; set => SetParent(value, true); }
        public int childCount => m_children.Count;
        /// <summary>
        /// An index out of range gives the List exception here, where Unity throws a UnityException
        /// saying the child is out of bounds.
        /// </summary>
        public Transform GetChild(int index) => m_children[index];
        public IEnumerator GetEnumerator() { for (int i = 0; i < m_children.Count; i++) yield return m_children[i]; }

        public Vector3 localPosition { get => m_localPosition; set => m_localPosition = value; }
        public Quaternion localRotation { get => m_localRotation; set => m_localRotation = value; }
        public Vector3 localScale { get => m_localScale; set => m_localScale = value; }
        public Vector3 localEulerAngles { get => m_localRotation.eulerAngles; set => m_localRotation = Quaternion.Euler(value); }
        // World values compose the parents' position, rotation and scale (scale per axis).
        Vector3 LossyScale => m_parent == null ? m_localScale : Vector3.Scale(m_parent.LossyScale, m_localScale);
        public Quaternion rotation
        {
            get => m_parent == null ? m_localRotation : m_parent.rotation * m_localRotation;
            set => m_localRotation = m_parent == null ? value : Quaternion.Inverse(m_parent.rotation) * value;
        }
        public Vector3 eulerAngles { get => rotation.eulerAngles; set => rotation = Quaternion.Euler(value); }
        public Vector3 position
        {
            get => m_parent == null ? m_localPosition : m_parent.position + m_parent.rotation * Vector3.Scale(m_parent.LossyScale, m_localPosition);
            set
            {
                if (m_parent == null) { m_localPosition = value; return; }
                Vector3 s = m_parent.LossyScale, v = Quaternion.Inverse(m_parent.rotation) * (value - m_parent.position);
                m_localPosition = new Vector3(s.x == 0 ? 0 : v.x / s.x, s.y == 0 ? 0 : v.y / s.y, s.z == 0 ? 0 : v.z / s.z);
            }
        }

        public void SetParent(Transform p) => SetParent(p, true);
        public void SetParent(Transform p, bool worldPositionStays)
        {
            if (ReferenceEquals(p, m_parent)) return;
            for (var t = p; t != null; t = t.m_parent) if (t == this) { Debug.LogError("SetParent: cannot parent to a child"); return; }
            var go = m_gameObject;
            bool wasActive = go.activeInHierarchy;
            Vector3 pos = position, scale = LossyScale; Quaternion rot = rotation;
            var oldRoot = this; while (oldRoot.m_parent != null) oldRoot = oldRoot.m_parent;
            if (m_parent != null) m_parent.m_children.Remove(this); else EngineHost.s_roots.Remove(this);
            m_parent = p;
            if (p != null) { p.m_children.Add(this); go.m_dontDestroy = false; }
            else { go.m_dontDestroy = oldRoot.m_gameObject.m_dontDestroy; if (go.InScene) EngineHost.s_roots.Add(this); }
            if (worldPositionStays)
            {
                rotation = rot; position = pos;
                Vector3 ps = p == null ? Vector3.one : p.LossyScale;
                // Scale is divided axis by axis and ignores any rotation between parent and child.
                // Unity's lossy scale also accounts for rotation under a non-uniform parent scale,
                // so the results differ in that case.
                m_localScale = new Vector3(ps.x == 0 ? 0 : scale.x / ps.x, ps.y == 0 ? 0 : scale.y / ps.y, ps.z == 0 ? 0 : scale.z / ps.z);
            }
            bool nowActive = go.activeInHierarchy;
            if (wasActive != nowActive && go.InScene && !EngineHost.s_building)
            {
                if (nowActive) EngineHost.ActivateTree(go); else EngineHost.DeactivateTree(go);
            }
        }

        public void SetSiblingIndex(int index)
        {
            var s = m_parent != null ? m_parent.m_children : EngineHost.s_roots;
            if (!s.Remove(this)) return;
            s.Insert(Math.Max(0, Math.Min(index, s.Count)), this);
        }
        public void SetAsFirstSibling() => SetSiblingIndex(0);
        public void SetAsLastSibling() => SetSiblingIndex(int.MaxValue);

        public Transform Find(string n)
        {
            Transform t = this;
            foreach (var part in n.Split('/'))
            {
                if (part.Length == 0) continue;
                t = t.m_children.Find(c => c.m_gameObject.name == part);
                if (t == null) return null;
            }
            return t;
        }

        internal virtual void CopyFrom(Transform o)
        {
            m_localPosition = o.m_localPosition; m_localRotation = o.m_localRotation; m_localScale = o.m_localScale;
        }
    }

    public partial class RectTransform : Transform
    {
        [NonSerialized] Vector2 m_anchorMin = new Vector2(0.5f, 0.5f), m_anchorMax = new Vector2(0.5f, 0.5f), m_sizeDelta = new Vector2(100, 100), m_pivot = new Vector2(0.5f, 0.5f);

        // The anchored position is kept as the local position (the anchor reference point is taken at the parent's pivot).
        public Vector2 anchoredPosition { get => new Vector2(m_localPosition.x, m_localPosition.y); set { m_localPosition.x = value.x; m_localPosition.y = value.y; } }
        public Vector3 anchoredPosition3D { get => m_localPosition; set => m_localPosition = value; }
        public Vector2 anchorMin { get => m_anchorMin; set => m_anchorMin = value; }
        public Vector2 anchorMax { get => m_anchorMax; set => m_anchorMax = value; }
        public Vector2 sizeDelta { get => m_sizeDelta; set => m_sizeDelta = value; }
        public Vector2 pivot { get => m_pivot; set => m_pivot = value; }
        public Vector2 offsetMin
        {
            get => anchoredPosition - Vector2.Scale(m_sizeDelta, m_pivot);
            set { Vector2 d = value - offsetMin; m_sizeDelta -= d; anchoredPosition += Vector2.Scale(d, Vector2.one - m_pivot); }
        }
        public Vector2 offsetMax
        {
            get => anchoredPosition + Vector2.Scale(m_sizeDelta, Vector2.one - m_pivot);
            set { Vector2 d = value - offsetMax; m_sizeDelta += d; anchoredPosition += Vector2.Scale(d, m_pivot); }
        }
        public Rect rect
        {
            get
            {
                Vector2 size = m_sizeDelta;
                if (m_parent is RectTransform p) size += Vector2.Scale(p.rect.size, m_anchorMax - m_anchorMin);
                return new Rect(-m_pivot.x * size.x, -m_pivot.y * size.y, size.x, size.y);
            }
        }

        internal override void CopyFrom(Transform o)
        {
            base.CopyFrom(o);
            if (o is RectTransform r) { m_anchorMin = r.m_anchorMin; m_anchorMax = r.m_anchorMax; m_sizeDelta = r.m_sizeDelta; m_pivot = r.m_pivot; }
        }
    }
}
