// Stand-in for Unity's SceneManager (engine not rebuilt): scenes are built by EngineHost.Scenes' builders.
using System;
using System.Linq;

namespace UnityEngine.SceneManagement
{
    public enum LoadSceneMode { Single = 0, Additive = 1 }

    public partial struct Scene
    {
        internal string m_Name;
        internal int m_BuildIndex;
        public string name { get { return m_Name ?? ""; } }
        public int buildIndex { get { return m_BuildIndex; } }
        public bool isLoaded { get { return m_Name != null; } }
        public bool IsValid() { return m_Name != null; }
    }

    public static partial class SceneManager
    {
        static Scene active;
        static string pending;
        static AsyncOperation pendingOp;
        static bool building;

        /// <summary>Raised after a scene is built.</summary>
        public static event Action<Scene, LoadSceneMode> sceneLoaded;

        public static Scene GetActiveScene() { return active; }
        public static int sceneCountInBuildSettings { get { return EngineHost.Scenes.Count; } }

        /// <summary>Loads at the end of the current frame (at once when no frame runs and no scene is being built).</summary>
        public static void LoadScene(string sceneName) { Request(sceneName, null); }
        /// <summary>The index counts the scene table's entries in the order they were added.</summary>
        public static void LoadScene(int sceneBuildIndex) { Request(NameAt(sceneBuildIndex), null); }

        /// <summary>Always loads at the end of a frame; the operation is done once the scene is built.</summary>
        public static AsyncOperation LoadSceneAsync(string sceneName)
        {
            var op = new AsyncOperation();
            Request(sceneName, op);
            return op;
        }
        public static AsyncOperation LoadSceneAsync(int sceneBuildIndex) { return LoadSceneAsync(NameAt(sceneBuildIndex)); }

        static string NameAt(int index)
        {
            if (index < 0 || index >= EngineHost.Scenes.Count) throw new ArgumentException("Scene index " + index + " is not in the scene table");
            return EngineHost.Scenes.Keys.ElementAt(index);
        }

        static void Request(string name, AsyncOperation op)
        {
            if (!EngineHost.Scenes.ContainsKey(name))
            {
                Debug.LogError("Scene '" + name + "' couldn't be loaded because it is not in the scene table");
                return;
            }
            pending = name;
            pendingOp = op;
            if (!EngineHost.inFrame && !building && op == null) RunPending();
        }

        internal static void RunPending()
        {
            if (pending == null) return;
            string name = pending;
            AsyncOperation op = pendingOp;
            pending = null;
            pendingOp = null;
            foreach (GameObject go in EngineHost.Roots())
                if (!go.m_DontDestroy) EngineHost.DestroyNow(go);
            active = new Scene { m_Name = name, m_BuildIndex = EngineHost.Scenes.Keys.ToList().IndexOf(name) };
            Time.LevelLoaded();
            building = true;
            try { EngineHost.Scenes[name](); }
            finally { building = false; }
            if (op != null) op.SetDone();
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
            pendingOp = null;
            sceneLoaded = null;
        }
    }
}
