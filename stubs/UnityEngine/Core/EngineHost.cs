// Stand-in for the Unity engine core (UnityEngine): the frame loop that the Unity player runs; EngineHost drives it for the start and the tests.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;
using System.Runtime.CompilerServices;
using UnityEngine.SceneManagement;

namespace UnityEngine
{
    public static partial class EngineHost
    {
        public static Action<string> SceneBuilder;
        public static readonly List<Exception> Exceptions = new List<Exception>();
        public static readonly List<string> OpenedUrls = new List<string>();
        public static bool QuitRequested { get; private set; }

        internal static readonly List<Transform> s_roots = new List<Transform>();
        internal static readonly List<MonoBehaviour> s_behaviours = new List<MonoBehaviour>();
        internal static readonly List<Coroutine> s_coroutines = new List<Coroutine>();
        internal static readonly List<Invocation> s_invokes = new List<Invocation>();
        internal static readonly List<AsyncOperation> s_asyncOps = new List<AsyncOperation>();
        static readonly List<(Object obj, float at)> s_destroyQueue = new List<(Object, float)>();
        internal static bool s_building, s_inFrame, s_quit;
        internal static Scene s_activeScene = new Scene("");
        internal static string s_pendingLoad;
        static readonly Dictionary<(Type, string, int), MethodInfo> s_methods = new Dictionary<(Type, string, int), MethodInfo>();

        internal sealed class Invocation
        {
            public MonoBehaviour owner; public string name; public float at, rate; public int frame; public bool dead;
            public Invocation(MonoBehaviour o, string n, float delay, float r) { owner = o; name = n; at = Time.time + delay; rate = r; frame = Time.frameCount; }
        }

        public static void Step(float deltaTime = 1f / 60f)
        {
            s_inFrame = true;
            try
            {
                if (s_pendingLoad != null) DoPendingLoad();
                Time.frameCount++;
                Time.unscaledDeltaTime = deltaTime;
                Time.deltaTime = deltaTime * Time.timeScale;
                // Here realtimeSinceStartup only grows by the simulated step, while in Unity it
                // follows the wall clock whatever the frame rate.
                Time.realtimeSinceStartup += deltaTime;
                Time.time += Time.deltaTime;
                int frame = Time.frameCount;

                foreach (var b in s_behaviours.ToArray())
                {
                    if (b.m_destroyed || !b.m_enabledCalled || b.m_started) continue;
                    b.m_started = true;
                    if (Call(b, "Start") is IEnumerator e) StartCoroutine(b, e, null);
                }
                // No FixedUpdate runs in this stub, and no physics step either, while Unity calls
                // FixedUpdate on its fixed timestep before Update.
                foreach (var b in s_behaviours.ToArray())
                    if (!b.m_destroyed && b.m_enabledCalled && b.m_started) Call(b, "Update");
                foreach (var i in s_invokes.ToArray())
                {
                    if (i.dead || Object.IsNull(i.owner)) { i.dead = true; continue; }
                    if (Time.time < i.at || i.frame >= frame) continue;
                    if (i.rate > 0f) i.at += i.rate; else i.dead = true;
                    var m = FindMethod(i.owner.GetType(), i.name, 0);
                    if (m == null) Debug.LogError("Trying to Invoke method: " + i.owner.GetType().Name + "." + i.name + " couldn't be called.");
                    else if (Invoke(m, i.owner, null) is IEnumerator e) StartCoroutine(i.owner, e, null);
                }
                s_invokes.RemoveAll(i => i.dead);
                Resume(c => c.m_frame < frame && !(c.m_wait is WaitForEndOfFrame || c.m_wait is Coroutine) &&
                    (c.m_wait is WaitForSeconds ? Time.time >= c.m_until : !(c.m_wait is AsyncOperation op) || op.isDone));
                foreach (var b in s_behaviours.ToArray())
                    if (!b.m_destroyed && b.m_enabledCalled && b.m_started) Call(b, "LateUpdate");
                // OnGUI is called once per frame here, while Unity calls it once per GUI event, so
                // at least for a layout pass and a repaint pass each frame.
                foreach (var b in s_behaviours.ToArray())
                    if (!b.m_destroyed && b.m_enabledCalled && b.m_started) Call(b, "OnGUI");
                foreach (var op in s_asyncOps.ToArray()) if (!op.isDone) op.m_tick(op);
                s_asyncOps.RemoveAll(op => op.isDone);
                Resume(c => c.m_wait is WaitForEndOfFrame);
                // Queued destroys run only after the end-of-frame coroutines here, while Unity
                // finishes a Destroy after the current Update loop and before rendering, which is
                // earlier in the frame.
                foreach (var d in s_destroyQueue.ToArray())
                    if (d.at <= Time.time) { s_destroyQueue.Remove(d); DestroyNow(d.obj); }
                if (s_pendingLoad != null) DoPendingLoad();
                if (s_quit && !QuitRequested)
                {
                    QuitRequested = true;
                    // Only OnApplicationQuit runs on quit here, and the objects stay alive, so
                    // later Steps still update them; Unity goes on to disable and destroy every
                    // object, calling OnDisable and OnDestroy.
                    foreach (var b in s_behaviours.ToArray()) if (!b.m_destroyed && b.m_awoken) Call(b, "OnApplicationQuit");
                }
                s_behaviours.RemoveAll(b => b.m_destroyed);
                s_coroutines.RemoveAll(c => c.m_done);
            }
            finally { s_inFrame = false; }
        }

        public static void RunFrames(int n) { for (int i = 0; i < n; i++) Step(); }
        public static void RunSeconds(float s) { int n = (int)Math.Ceiling(s * 60f - 1e-3f); for (int i = 0; i < n; i++) Step(); }
        public static bool RunUntil(Func<bool> cond, int maxFrames)
        {
            for (int i = 0; i < maxFrames && !cond(); i++) Step();
            return cond();
        }

        // The device sends the app to the background (true) or back (false): OnApplicationFocus and OnApplicationPause as Unity calls them.
        public static void SetApplicationPaused(bool paused)
        {
            foreach (var b in s_behaviours.ToArray()) if (!b.m_destroyed && b.m_awoken) Call(b, "OnApplicationFocus", !paused);
            foreach (var b in s_behaviours.ToArray()) if (!b.m_destroyed && b.m_awoken) Call(b, "OnApplicationPause", paused);
        }

        public static void Reset()
        {
            // Objects that OnDisable/OnDestroy create while the rest is destroyed (a singleton's Instance) go too.
            for (int pass = 0; pass < 3; pass++)
                foreach (var r in s_roots.ToArray()) if (!r.m_destroyed) DestroyNow(r.m_gameObject);
            s_roots.Clear(); s_behaviours.Clear(); s_coroutines.Clear(); s_invokes.Clear(); s_asyncOps.Clear(); s_destroyQueue.Clear();
            s_pendingLoad = null; s_building = false; s_quit = false; QuitRequested = false;
            s_activeScene = new Scene("");
            SceneManager.ResetEvents();
            Time.time = Time.deltaTime = Time.unscaledDeltaTime = Time.realtimeSinceStartup = 0f;
            Time.frameCount = 0; Time.timeScale = 1f;
            Resources.s_cache.Clear();
            PlayerPrefs.Reload();
            OpenedUrls.Clear();
            AndroidJavaClass.Clear();
            Screen.Reset();
            Exceptions.Clear();
        }

        // ---- messages (Unity calls them by name, private or public) ----
        internal static MethodInfo FindMethod(Type t, string name, int argc)
        {
            var key = (t, name, argc);
            if (s_methods.TryGetValue(key, out var found)) return found;
            for (var x = t; x != null && x != typeof(object) && found == null; x = x.BaseType)
                foreach (var m in x.GetMethods(BindingFlags.DeclaredOnly | BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic))
                {
                    if (m.Name != name || m.IsGenericMethodDefinition) continue;
                    int n = m.GetParameters().Length;
                    if (argc < 0 ? n <= 1 : n == argc) { found = m; if (n == 0 || argc >= 0) break; }
                }
            return s_methods[key] = found;
        }
        internal static object Invoke(MethodInfo m, object target, object[] args)
        {
            try { return m.Invoke(target, args); }
            catch (TargetInvocationException e) { Exceptions.Add(e.InnerException); Debug.LogException(e.InnerException); return null; }
        }
        internal static object Call(object target, string name, params object[] args)
        {
            var m = FindMethod(target.GetType(), name, args.Length);
            return m == null ? null : Invoke(m, target, args.Length == 0 ? null : args);
        }
        internal static bool Send(GameObject go, string name, object value)
        {
            if (go.m_destroyed || !go.activeInHierarchy) return false;
            bool any = false;
            foreach (var c in go.m_components.ToArray())
            {
                if (!(c is MonoBehaviour mb) || c.m_destroyed) continue;
                var m = FindMethod(c.GetType(), name, -1);
                if (m == null) continue;
                any = true;
                var ps = m.GetParameters();
                object arg = value ?? (ps.Length == 1 && ps[0].ParameterType.IsValueType ? Activator.CreateInstance(ps[0].ParameterType) : null);
                if (Invoke(m, c, ps.Length == 1 ? new[] { arg } : null) is IEnumerator e) StartCoroutine(mb, e, null);
            }
            return any;
        }

        // ---- lifecycle ----
        internal static void Activate(MonoBehaviour b)
        {
            if (b.m_destroyed) return;
            if (!b.m_awoken) { b.m_awoken = true; Call(b, "Awake"); }
            if (b.enabled && !b.m_enabledCalled && !b.m_destroyed && b.m_gameObject.activeInHierarchy) { b.m_enabledCalled = true; Call(b, "OnEnable"); }
        }
        internal static void Deactivate(MonoBehaviour b, bool stopCoroutines)
        {
            if (b.m_enabledCalled) { b.m_enabledCalled = false; Call(b, "OnDisable"); }
            if (stopCoroutines) StopAll(b);
        }
        internal static void ActivateTree(GameObject go)
        {
            if (!go.m_activeSelf || go.m_destroyed) return;
            foreach (var c in go.m_components.ToArray()) if (c is MonoBehaviour mb && go.activeInHierarchy) Activate(mb);
            foreach (var ch in go.transform.m_children.ToArray()) ActivateTree(ch.m_gameObject);
        }
        internal static void DeactivateTree(GameObject go, bool top = true)
        {
            if ((!top && !go.m_activeSelf) || go.m_destroyed) return;
            foreach (var c in go.m_components.ToArray()) if (c is MonoBehaviour mb) Deactivate(mb, true);
            foreach (var ch in go.transform.m_children.ToArray()) DeactivateTree(ch.m_gameObject, false);
        }

        // ---- coroutines: a stack of enumerators; a yielded enumerator runs at once inside the same coroutine ----
        internal static Coroutine StartCoroutine(MonoBehaviour owner, IEnumerator routine, string methodName)
        {
            if (routine == null) { Debug.LogError("StartCoroutine: routine is null"); return null; }
            if (owner.m_destroyed || !owner.m_gameObject.activeInHierarchy)
            {
                Debug.LogError("Coroutine couldn't be started because the the game object '" + owner.name + "' is inactive!");
                return null;
            }
            var co = new Coroutine { m_owner = owner, m_methodName = methodName };
            co.m_stack.Push(routine);
            s_coroutines.Add(co);
            Advance(co);
            return co;
        }
        static void Resume(Func<Coroutine, bool> ready)
        {
            foreach (var c in s_coroutines.ToArray()) if (!c.m_done && ready(c)) Advance(c);
        }
        static void Advance(Coroutine co)
        {
            while (!co.m_done)
            {
                if (co.m_stack.Count == 0) { Finish(co); return; }
                var top = co.m_stack.Peek();
                bool moved;
                try { moved = top.MoveNext(); }
                catch (Exception e) { Exceptions.Add(e); Debug.LogException(e); Finish(co); return; }
                if (co.m_done) return;
                if (!moved) { co.m_stack.Pop(); continue; }
                object y = top.Current;
                if (y is IEnumerator nested) { co.m_stack.Push(nested); continue; }
                if (y is Coroutine other && (other.m_done || other == co)) continue;
                co.m_wait = y;
                co.m_frame = Time.frameCount;
                if (y is WaitForSeconds w) co.m_until = Time.time + w.m_Seconds;
                return;
            }
        }
        internal static void Finish(Coroutine co)
        {
            if (co.m_done) return;
            co.m_done = true;
            foreach (var c in s_coroutines.ToArray()) if (!c.m_done && ReferenceEquals(c.m_wait, co)) Advance(c);
        }
        static void StopAll(MonoBehaviour b) { foreach (var c in s_coroutines.ToArray()) if (c.m_owner == (object)b) Finish(c); }

        // ---- destruction ----
        internal static void ScheduleDestroy(Object obj, float t)
        {
            if (obj is GameObject g && g.m_asset) { Debug.LogError("Destroying assets is not permitted to avoid data loss."); return; }
            s_destroyQueue.Add((obj, Time.time + t));
        }
        internal static void DestroyNow(Object obj)
        {
            if (obj.m_destroyed) return;
            if (obj is GameObject go)
            {
                var all = new List<GameObject>();
                Collect(go, all);
                var mbs = new List<MonoBehaviour>();
                foreach (var g in all) foreach (var c in g.m_components) if (c is MonoBehaviour mb) mbs.Add(mb);
                foreach (var mb in mbs) Deactivate(mb, true);
                foreach (var mb in mbs) if (mb.m_awoken && !mb.m_destroyed) Call(mb, "OnDestroy");
                var t = go.transform;
                if (t.m_parent != null) t.m_parent.m_children.Remove(t); else s_roots.Remove(t);
                foreach (var g in all)
                {
                    g.m_destroyed = true;
                    foreach (var c in g.m_components) Kill(c);
                }
            }
            else if (obj is Transform) Debug.LogError("Destroying the transform component is not allowed.");
            else if (obj is Component comp)
            {
                if (comp is MonoBehaviour mb) { Deactivate(mb, true); if (mb.m_awoken) Call(mb, "OnDestroy"); }
                comp.m_gameObject.m_components.Remove(comp);
                Kill(comp);
            }
            else obj.m_destroyed = true;
        }
        static void Kill(Component c)
        {
            c.m_destroyed = true;
            if (c is MonoBehaviour mb) { StopAll(mb); foreach (var i in s_invokes) if (i.owner == (object)mb) i.dead = true; }
        }
        static void Collect(GameObject go, List<GameObject> all)
        {
            all.Add(go);
            foreach (var ch in go.transform.m_children) Collect(ch.m_gameObject, all);
        }

        // ---- finding: objects active in the hierarchy, scene order ----
        static List<GameObject> ActiveGameObjects()
        {
            var r = new List<GameObject>();
            foreach (var t in s_roots.ToArray()) if (!t.m_destroyed) Collect(t.m_gameObject, r);
            r.RemoveAll(g => !g.activeInHierarchy);
            return r;
        }
        internal static List<Object> FindComponents(Type type)
        {
            var r = new List<Object>();
            foreach (var g in ActiveGameObjects()) foreach (var c in g.m_components) if (type.IsInstanceOfType(c) && !c.m_destroyed) r.Add(c);
            return r;
        }
        internal static GameObject FindGameObject(string name)
        {
            bool fromRoot = name.StartsWith("/");
            var parts = name.TrimStart('/').Split(new[] { '/' }, 2);
            foreach (var g in ActiveGameObjects())
            {
                if (g.name != parts[0] || (fromRoot && g.transform.m_parent != null)) continue;
                var t = parts.Length > 1 ? g.transform.Find(parts[1]) : g.transform;
                if (t != null && t.m_gameObject.activeInHierarchy) return t.m_gameObject;
            }
            return null;
        }

        // ---- scenes ----
        static void DoPendingLoad()
        {
            var name = s_pendingLoad;
            s_pendingLoad = null;
            LoadSceneNow(name);
        }
        // Like a Unity scene load: the builder's objects wake up (Awake, OnEnable) only once the whole scene is built and wired.
        internal static void LoadSceneNow(string name)
        {
            foreach (var r in s_roots.ToArray()) if (!r.m_destroyed && !r.m_gameObject.m_dontDestroy) DestroyNow(r.m_gameObject);
            s_activeScene = new Scene(name);
            s_building = true;
            try { SceneBuilder?.Invoke(name); }
            catch (Exception e) { Exceptions.Add(e); Debug.LogException(e); }
            finally { s_building = false; }
            foreach (var r in s_roots.ToArray()) if (!r.m_destroyed) ActivateTree(r.m_gameObject);
            SceneManager.RaiseLoaded(s_activeScene);
        }
        internal static void MakeRect(GameObject go)
        {
            var old = go.transform;
            Component.s_constructingFor = go;
            var rt = new RectTransform { m_gameObject = go };
            rt.CopyFrom(old);
            rt.m_parent = old.m_parent;
            rt.m_children.AddRange(old.m_children);
            foreach (var ch in rt.m_children) ch.m_parent = rt;
            var sib = old.m_parent != null ? old.m_parent.m_children : s_roots;
            int i = sib.IndexOf(old);
            if (i >= 0) sib[i] = rt;
            go.m_components[0] = rt;
            old.m_destroyed = true;
        }

        // ---- Instantiate: copies the hierarchy; references into the copied hierarchy point to the copies ----
        internal static Object Clone(Object original, Vector3? pos, Quaternion? rot)
        {
            if (Object.IsNull(original)) throw new ArgumentException("The Object you want to instantiate is null.");
            var map = new Dictionary<object, object>(ReferenceEqualityComparer.Instance);
            if (!(original is GameObject) && !(original is Component))
            {
                var copy = (Object)CopyObject(original, map, 0);
                copy.name = original.name + "(Clone)";
                if (copy is ScriptableObject) { Call(copy, "Awake"); Call(copy, "OnEnable"); }
                return copy;
            }
            var srcGo = original as GameObject ?? ((Component)original).m_gameObject;
            var pairs = new List<(Component, Component)>();
            var root = CopyStructure(srcGo, map, pairs);
            foreach (var (s, d) in pairs) CopyFields(s, d, map, 0);
            root.name = srcGo.name + "(Clone)";
            root.transform.position = pos ?? srcGo.transform.position;
            root.transform.rotation = rot ?? srcGo.transform.rotation;
            var all = new List<GameObject>();
            Collect(root, all);
            foreach (var g in all)
            {
                g.m_asset = false;
                foreach (var c in g.m_components) if (c is MonoBehaviour mb) s_behaviours.Add(mb);
            }
            s_roots.Add(root.transform);
            if (!s_building) ActivateTree(root);
            return (Object)map[original];
        }
        static GameObject CopyStructure(GameObject src, Dictionary<object, object> map, List<(Component, Component)> pairs)
        {
            var dst = new GameObject(src.name, true, false) { m_activeSelf = src.m_activeSelf, tag = src.tag, layer = src.layer };
            map[src] = dst;
            foreach (var c in src.m_components)
            {
                if (c.m_destroyed) continue;
                Component.s_constructingFor = dst;
                var n = (Component)Activator.CreateInstance(c.GetType(), true);
                n.m_gameObject = dst;
                dst.m_components.Add(n);
                map[c] = n;
                if (n is Transform nt) nt.CopyFrom((Transform)c);
                else pairs.Add((c, n));
                if (c is Behaviour b) ((Behaviour)n).m_enabled = b.m_enabled;
            }
            foreach (var ch in src.transform.m_children)
            {
                var cg = CopyStructure(ch.m_gameObject, map, pairs);
                cg.transform.m_parent = dst.transform;
                dst.transform.m_children.Add(cg.transform);
            }
            return dst;
        }

        // Copies what Unity serializes: public or [SerializeField] fields of serializable types; in engine types every field not [NonSerialized].
        static void CopyFields(object src, object dst, Dictionary<object, object> map, int depth)
        {
            var engine = typeof(Object).Assembly;
            for (var t = src.GetType(); t != null && t != typeof(object) && t != typeof(Object) && t != typeof(Component) && t != typeof(Behaviour) && t != typeof(MonoBehaviour); t = t.BaseType)
                foreach (var f in t.GetFields(BindingFlags.DeclaredOnly | BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic))
                {
                    if (f.IsNotSerialized || f.IsInitOnly) continue;
                    bool ser = Serializable(f.FieldType);
                    if (t.Assembly == engine ? !(ser || f.FieldType.IsValueType) : !(ser && (f.IsPublic || f.IsDefined(typeof(SerializeField), false)))) continue;
                    f.SetValue(dst, CopyValue(f.GetValue(src), map, depth));
                }
        }
        static bool Serializable(Type t)
        {
            if (t.IsPrimitive || t.IsEnum || t == typeof(string) || typeof(Object).IsAssignableFrom(t)) return true;
            if (t.IsArray) return t.GetArrayRank() == 1 && Serializable(t.GetElementType());
            if (t.IsGenericType && t.GetGenericTypeDefinition() == typeof(List<>)) return Serializable(t.GetGenericArguments()[0]);
            if (typeof(Delegate).IsAssignableFrom(t) || t.IsInterface || t.IsAbstract || t.IsGenericType || t.Assembly == typeof(object).Assembly) return false;
            return t.IsDefined(typeof(SerializableAttribute), false);
        }
        static object CopyValue(object v, Dictionary<object, object> map, int depth)
        {
            // A null value stays null in the copy, while Unity's serializer fills null fields of
            // serializable classes, arrays and lists with a new empty instance.
            if (v == null) return null;
            var t = v.GetType();
            if (v is Object o) return map.TryGetValue(o, out var m) ? m : o;
            if (t.IsPrimitive || t.IsEnum || v is string) return v;
            if (depth > 10) return null;
            if (v is Array a)
            {
                var na = Array.CreateInstance(t.GetElementType(), a.Length);
                for (int i = 0; i < a.Length; i++) na.SetValue(CopyValue(a.GetValue(i), map, depth + 1), i);
                return na;
            }
            if (v is IList l && t.IsGenericType && t.GetGenericTypeDefinition() == typeof(List<>))
            {
                var nl = (IList)Activator.CreateInstance(t);
                foreach (var e in l) nl.Add(CopyValue(e, map, depth + 1));
                return nl;
            }
            if (v is Events.UnityEventBase) return Activator.CreateInstance(t, true);
            return Serializable(t) ? CopyObject(v, map, depth + 1) : v;
        }
        static object CopyObject(object v, Dictionary<object, object> map, int depth)
        {
            var t = v.GetType();
            object n = !t.IsValueType && t.GetConstructor(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic, null, Type.EmptyTypes, null) != null
                ? Activator.CreateInstance(t, true) : RuntimeHelpers.GetUninitializedObject(t);
            CopyFields(v, n, map, depth);
            return n;
        }
    }
}
