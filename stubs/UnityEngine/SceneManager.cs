// Stand-in for Unity's SceneManager (engine not rebuilt): scenes are built by EngineHost.Scenes' builders.
using System;
using System.Linq;

namespace UnityEngine.SceneManagement
{
    public enum LoadSceneMode { Single = 0, Additive = 1 }

    public partial struct Scene
    {
        internal string m_Name;
        public string name { get { return m_Name ?? ""; } }
    }

    public static partial class SceneManager
    {
        static Scene active;
        static string pending;
        static bool building;

        /// <summary>Raised after a scene is built.</summary>
        public static event Action<Scene, LoadSceneMode> sceneLoaded;

        public static Scene GetActiveScene() { return active; }

        /// <summary>Loads at the end of the current frame (at once when no frame runs and no scene is being built).</summary>
        public static void LoadScene(string name)
        {
            if (!EngineHost.Scenes.ContainsKey(name))
            {
                Debug.LogError("Scene '" + name + "' couldn't be loaded because it is not in the scene table");
                return;
            }
            pending = name;
            if (!EngineHost.inFrame && !building) RunPending();
        }

        internal static void RunPending()
        {
            if (pending == null) return;
            string name = pending;
            pending = null;
            foreach (GameObject go in EngineHost.Roots())
                if (!go.m_DontDestroy) EngineHost.DestroyNow(go);
            active = new Scene { m_Name = name };
            building = true;
            try { EngineHost.Scenes[name](); }
            finally { building = false; }
            if (sceneLoaded == null) return;
            foreach (Action<Scene, LoadSceneMode> handler in sceneLoaded.GetInvocationList())
            {
                try { handler(active, LoadSceneMode.Single); }
                catch (Exception e) { EngineHost.Report(e); }
            }
        }

        internal static void ResetState()
        {
            active = new Scene();
            pending = null;
            sceneLoaded = null;
        }
    }
}
