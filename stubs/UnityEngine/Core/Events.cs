// Stand-in for the Unity engine core (UnityEngine.Events, UnityEngine.EventSystems): events and the UI base behaviour, only the members the game calls.
using System.Collections.Generic;

namespace UnityEngine.Events
{
    public delegate void UnityAction();

    public abstract partial class UnityEventBase
    {
        internal readonly List<UnityAction> m_calls = new List<UnityAction>();
        public void RemoveAllListeners() => m_calls.Clear();
    }

    [System.Serializable]
    public partial class UnityEvent : UnityEventBase
    {
        public void AddListener(UnityAction call) { if (call != null) m_calls.Add(call); }
        public void Invoke() { foreach (var a in m_calls.ToArray()) a(); }
    }
}

namespace UnityEngine.EventSystems
{
    public abstract partial class UIBehaviour : MonoBehaviour
    {
        public virtual bool IsActive() => isActiveAndEnabled;
    }
}
