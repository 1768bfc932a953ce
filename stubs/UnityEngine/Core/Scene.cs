// Stand-in for the Unity engine core (UnityEngine.SceneManagement): scenes, only the members the game calls.
using System;
using System.Collections.Generic;

namespace UnityEngine.SceneManagement
{
    public enum LoadSceneMode { Single }

    public partial struct Scene
    {
        readonly string m_name;
        internal Scene(string name) { m_name = name; }
        public string name => m_name;
    }

    public static partial class SceneManager
    {
        // The build list: LoadingScene is the first scene.
        static readonly List<string> s_buildScenes = new List<string> { "LoadingScene", "MainScene", "GameEditor" };
        public static event Action<Scene, LoadSceneMode> sceneLoaded;

        public static Scene GetActiveScene() => EngineHost.s_activeScene;
        public static void LoadScene(string sceneName) => EngineHost.s_pendingLoad = sceneName;
        public static void LoadScene(int sceneBuildIndex) => LoadScene(s_buildScenes[sceneBuildIndex]);
        public static AsyncOperation LoadSceneAsync(string sceneName)
        {
            var op = new AsyncOperation();
            // Progress climbs a fixed 0.3 per tick (0, 0.3, 0.6, 0.9), so the scene loads on the
            // third tick, unlike Unity, where progress follows the real load.
            op.m_tick = o =>
            {
                if (o.progress < 0.9f) o.progress = Math.Min(0.9f, o.progress + 0.3f);
                if (o.progress >= 0.9f) { EngineHost.LoadSceneNow(sceneName); o.Finish(); }
            };
            EngineHost.s_asyncOps.Add(op);
            return op;
        }

        internal static void RaiseLoaded(Scene scene) => sceneLoaded?.Invoke(scene, LoadSceneMode.Single);
        internal static void ResetEvents() { sceneLoaded = null; }
    }
}
