// Stand-in for the Unity engine core (UnityEngine.Resources): a test hook that gives a Resources prefab the contents its asset would hold (prefab contents are not in the repository).
namespace UnityEngine
{
    public static partial class Resources
    {
        // The object (built by a test, a root with no parent) becomes the asset at that path: it leaves the scene, its scripts
        // never run, and it loads from Resources (active, as prefab assets are) until the engine is reset.
        public static void TestSetPrefab(string path, GameObject prefab)
        {
            EngineHost.s_roots.Remove(prefab.transform);
            MakeAsset(prefab.transform);
            prefab.m_activeSelf = true;
            s_cache[(path, typeof(Object))] = prefab;
            s_cache[(path, typeof(GameObject))] = prefab;
        }

        static void MakeAsset(Transform t)
        {
            t.m_gameObject.m_asset = true;
            foreach (var c in t.m_gameObject.m_components) if (c is MonoBehaviour mb) EngineHost.s_behaviours.Remove(mb);
            foreach (var ch in t.m_children) MakeAsset(ch);
        }
    }
}
