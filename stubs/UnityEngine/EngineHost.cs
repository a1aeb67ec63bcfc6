// Stand-in for the Unity engine's player loop (engine not rebuilt): object registry, lifecycle messages,
// frame loop on a simulated clock, serialized-field filling, Instantiate, and the text "screen".
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Text;

namespace UnityEngine
{
    /// <summary>What a component shows on the text screen (UGUI's Text and InputField implement it).</summary>
    public interface IScreenText
    {
        string ScreenText { get; }
    }

    public static partial class EngineHost
    {
        /// <summary>The scene table: scene name -> builder creating that scene's root objects.</summary>
        public static readonly Dictionary<string, Action> Scenes = new Dictionary<string, Action>();
        /// <summary>Simulated seconds per frame.</summary>
        public static float DeltaTime = 1f / 30f;
        /// <summary>How many levels deep the serialized-field filling makes child objects.</summary>
        public static int FillDepth = 3;
        /// <summary>Exceptions the game's messages and coroutines threw (logged and skipped, as Unity does).</summary>
        public static readonly List<Exception> Exceptions = new List<Exception>();
        /// <summary>Every Debug line, "Log: ..." / "Warning: ..." / "Error: ...".</summary>
        public static readonly List<string> Log = new List<string>();

        static readonly List<GameObject> objects = new List<GameObject>();
        static readonly List<MonoBehaviour> behaviours = new List<MonoBehaviour>();
        static readonly List<Coroutine> coroutines = new List<Coroutine>();
        static readonly List<KeyValuePair<float, Object>> destroyQueue = new List<KeyValuePair<float, Object>>();
        static readonly Dictionary<KeyValuePair<Type, string>, MethodInfo> methods = new Dictionary<KeyValuePair<Type, string>, MethodInfo>();
        internal static bool inFrame, quitRequested;
        static bool quitDone;

        // ---------------- the loop ----------------

        /// <summary>Runs one frame: Start for new scripts, Update, coroutines, LateUpdate, end of frame, destroys.</summary>
        public static void Step()
        {
            inFrame = true;
            try
            {
                // Each Step moves the clock forward by the fixed DeltaTime, whatever wall time has
                // passed, unlike Unity, whose Time.deltaTime measures how long the real frame
                // took.
                Time.Advance(DeltaTime);
                RunStarts();
                foreach (MonoBehaviour mb in behaviours.ToArray())
                    if (mb.m_Started && !mb.m_Destroyed && mb.isActiveAndEnabled) Call(mb, "Update");
                RunCoroutines(false);
                foreach (MonoBehaviour mb in behaviours.ToArray())
                    if (mb.m_Started && !mb.m_Destroyed && mb.isActiveAndEnabled) Call(mb, "LateUpdate");
                RunCoroutines(true);
                RunDestroys(false);
                SceneManagement.SceneManager.RunPending();
                if (quitRequested) SendQuit();
            }
            finally
            {
                inFrame = false;
                Input.EndFrame();
            }
        }

        /// <summary>Runs frames until Application.Quit or the simulated time has passed.</summary>
        public static void Run(float seconds)
        {
            float end = Time.unscaledTime + seconds;
            while (!quitRequested && Time.unscaledTime < end - 1e-4f) Step();
        }

        /// <summary>Runs frames until done() is true (checked before each frame); false when the time ran out or the game quit.</summary>
        public static bool RunUntil(Func<bool> done, float maxSeconds)
        {
            float end = Time.unscaledTime + maxSeconds;
            while (true)
            {
                if (done()) return true;
                if (quitRequested || Time.unscaledTime >= end - 1e-4f) return false;
                Step();
            }
        }

        internal static void RequestQuit()
        {
            quitRequested = true;
            if (!inFrame) SendQuit();
        }

        static void SendQuit()
        {
            if (quitDone) return;
            quitDone = true;
            foreach (MonoBehaviour mb in behaviours.ToArray())
                if (!mb.m_Destroyed) Call(mb, "OnApplicationQuit");
        }

        /// <summary>Whether Application.Quit was called.</summary>
        public static bool QuitRequested { get { return quitRequested; } }

        /// <summary>Destroys every object and resets time, scenes, input, logs and PlayerPrefs' cache (tests call it between cases).</summary>
        public static void Reset()
        {
            foreach (GameObject go in objects.ToArray())
                if (!go.m_Destroyed && go.m_Transform.m_Parent == null) DestroyNow(go);
            objects.Clear();
            behaviours.Clear();
            coroutines.Clear();
            destroyQueue.Clear();
            Exceptions.Clear();
            Log.Clear();
            quitRequested = quitDone = inFrame = false;
            Time.ResetClock();
            Input.Clear();
            // Reset puts back a fixed Application.version and always reports a local-network
            // connection, unlike Unity, which reads the version from the player settings and
            // internetReachability from the device's actual network state.
            Application.version = "1.1.0";
            Application.internetReachability = NetworkReachability.ReachableViaLocalAreaNetwork;
            SceneManagement.SceneManager.ResetState();
            PlayerPrefs.Reload();
        }

        /// <summary>The text screen: each enabled IScreenText of every active object, in hierarchy order, one per line.</summary>
        public static string ScreenText()
        {
            var sb = new StringBuilder();
            foreach (GameObject go in HierarchyOrder())
            {
                if (!go.activeInHierarchy) continue;
                foreach (Component c in go.m_Components)
                {
                    var st = c as IScreenText;
                    var b = c as Behaviour;
                    if (st == null || c.m_Destroyed || (b != null && !b.enabled)) continue;
                    string text = st.ScreenText;
                    if (!string.IsNullOrEmpty(text)) sb.AppendLine(text);
                }
            }
            return sb.ToString();
        }

        public static void PrintScreen()
        {
            Console.WriteLine("----- screen -----");
            Console.Write(ScreenText());
            Console.WriteLine("------------------");
        }

        // ---------------- registry ----------------

        internal static void Register(GameObject go) { objects.Add(go); }

        /// <summary>Live objects: roots in creation order, each followed by its children in sibling order.</summary>
        internal static IEnumerable<GameObject> HierarchyOrder()
        {
            var result = new List<GameObject>();
            foreach (GameObject go in objects.ToArray())
                if (!go.m_Destroyed && go.m_Transform.m_Parent == null) AddTree(go.m_Transform, result);
            return result;
        }

        static void AddTree(Transform t, List<GameObject> result)
        {
            result.Add(t.gameObject);
            foreach (Transform c in t.m_Children) AddTree(c, result);
        }

        internal static IEnumerable<GameObject> Roots()
        {
            return objects.Where(go => !go.m_Destroyed && go.m_Transform.m_Parent == null).ToArray();
        }

        // ---------------- messages by name ----------------

        internal static MethodInfo FindMethod(Type type, string name)
        {
            var key = new KeyValuePair<Type, string>(type, name);
            MethodInfo m;
            if (methods.TryGetValue(key, out m)) return m;
            for (Type t = type; t != null && t != typeof(MonoBehaviour) && m == null; t = t.BaseType)
                foreach (MethodInfo mi in t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                    if (mi.Name == name && mi.GetParameters().Length <= 1 && !mi.ContainsGenericParameters) { m = mi; break; }
            methods[key] = m;
            return m;
        }

        /// <summary>Calls a message by name if the script has it; an IEnumerator result runs as a coroutine.</summary>
        internal static void Call(MonoBehaviour mb, string name, object arg = null)
        {
            MethodInfo m = FindMethod(mb.GetType(), name);
            if (m == null) return;
            object r = Invoke(mb, m, m.GetParameters().Length == 1 ? new[] { arg } : null);
            var routine = r as IEnumerator;
            if (routine != null && !mb.m_Destroyed) StartCoroutine(mb, routine);
        }

        internal static object Invoke(object target, MethodInfo m, object[] args)
        {
            try { return m.Invoke(target, args); }
            catch (TargetInvocationException e) { Report(e.InnerException); return null; }
            catch (ArgumentException e) { Report(e); return null; }
        }

        internal static void Report(Exception e)
        {
            Exceptions.Add(e);
            Debug.LogException(e);
        }

        // ---------------- lifecycle ----------------

        internal static Component AddComponent(GameObject go, Type type, bool fill, bool activate)
        {
            if (go.m_Destroyed) throw new InvalidOperationException("AddComponent on a destroyed GameObject");
            if (typeof(Transform).IsAssignableFrom(type)) return go.m_Transform;
            if (type.IsAbstract || !typeof(Component).IsAssignableFrom(type))
            {
                Debug.LogError("AddComponent: " + type + " is not a concrete component type");
                return null;
            }
            if (activate)
                foreach (RequireComponent rc in type.GetCustomAttributes(typeof(RequireComponent), true))
                    foreach (Type t in new[] { rc.m_Type0, rc.m_Type1, rc.m_Type2 })
                        if (t != null && !t.IsAbstract && go.GetComponents(t).Length == 0) AddComponent(go, t, fill, true);
            var c = (Component)Activator.CreateInstance(type, true);
            c.m_GameObject = go;
            go.m_Components.Add(c);
            var mb = c as MonoBehaviour;
            if (mb != null) behaviours.Add(mb);
            if (fill) Filling.Fill(c, go, go.m_FillDepth);
            if (activate && mb != null && go.activeInHierarchy && !mb.m_Destroyed) Activate(mb);
            return c;
        }

        static void Activate(MonoBehaviour mb)
        {
            if (!mb.m_Awoken)
            {
                mb.m_Awoken = true;
                Call(mb, "Awake");
            }
            if (mb.enabled && !mb.m_Destroyed && mb.gameObject.activeInHierarchy) Enable(mb);
        }

        internal static void Enable(MonoBehaviour mb)
        {
            if (mb.m_OnEnableCalled) return;
            mb.m_OnEnableCalled = true;
            Call(mb, "OnEnable");
        }

        internal static void Disable(MonoBehaviour mb)
        {
            if (!mb.m_OnEnableCalled) return;
            mb.m_OnEnableCalled = false;
            Call(mb, "OnDisable");
        }

        /// <summary>The object just became active in the hierarchy: Awake / OnEnable down the tree.</summary>
        internal static void ActivateTree(GameObject go)
        {
            if (!go.activeInHierarchy) return;
            foreach (Component c in go.m_Components.ToArray())
            {
                var mb = c as MonoBehaviour;
                if (mb != null && !mb.m_Destroyed && go.activeInHierarchy) Activate(mb);
            }
            foreach (Transform child in go.m_Transform.m_Children.ToArray())
                if (child.gameObject.m_ActiveSelf) ActivateTree(child.gameObject);
        }

        /// <summary>The object just became inactive in the hierarchy: OnDisable down the tree, its coroutines stop.</summary>
        internal static void DeactivateTree(GameObject go)
        {
            foreach (Component c in go.m_Components.ToArray())
            {
                var mb = c as MonoBehaviour;
                if (mb == null || mb.m_Destroyed) continue;
                StopCoroutines(mb, co => true);
                Disable(mb);
            }
            foreach (Transform child in go.m_Transform.m_Children.ToArray())
                if (child.gameObject.m_ActiveSelf) DeactivateTree(child.gameObject);
        }

        static void RunStarts()
        {
            foreach (MonoBehaviour mb in behaviours.ToArray())
                if (!mb.m_Started && !mb.m_Destroyed && mb.isActiveAndEnabled && mb.m_Awoken)
                {
                    mb.m_Started = true;
                    Call(mb, "Start");
                }
        }

        // ---------------- destroying ----------------

        internal static void QueueDestroy(Object obj, float t)
        {
            // Outside a frame, a Destroy with no delay takes effect at once, unlike Unity's
            // Object.Destroy, which always defers destruction until after the current Update loop.
            if (!inFrame && t <= 0f) { DestroyNow(obj); return; }
            destroyQueue.Add(new KeyValuePair<float, Object>(Time.time + t, obj));
        }

        static void RunDestroys(bool all)
        {
            foreach (var e in destroyQueue.ToArray())
                if (all || e.Key <= Time.time)
                {
                    destroyQueue.Remove(e);
                    DestroyNow(e.Value);
                }
        }

        internal static void DestroyNow(Object obj)
        {
            if (obj == null) return;
            var go = obj as GameObject;
            var c = obj as Component;
            if (c is Transform) go = c.gameObject;
            if (go != null)
            {
                if (go.activeInHierarchy) DeactivateTree(go);
                DestroyTree(go);
                Transform p = go.m_Transform.m_Parent;
                if (p != null) p.m_Children.Remove(go.m_Transform);
                return;
            }
            if (c != null)
            {
                var mb = c as MonoBehaviour;
                if (mb != null)
                {
                    StopCoroutines(mb, co => true);
                    Disable(mb);
                    if (mb.m_Awoken) Call(mb, "OnDestroy");
                    behaviours.Remove(mb);
                }
                if (c.m_GameObject != null) c.m_GameObject.m_Components.Remove(c);
            }
            obj.m_Destroyed = true;
        }

        static void DestroyTree(GameObject go)
        {
            foreach (Transform child in go.m_Transform.m_Children.ToArray()) DestroyTree(child.gameObject);
            foreach (Component c in go.m_Components.ToArray())
            {
                var mb = c as MonoBehaviour;
                if (mb != null && !mb.m_Destroyed)
                {
                    StopCoroutines(mb, co => true);
                    if (mb.m_Awoken) Call(mb, "OnDestroy");
                    behaviours.Remove(mb);
                }
                c.m_Destroyed = true;
            }
            go.m_Destroyed = true;
            objects.Remove(go);
        }

        // ---------------- coroutines ----------------

        internal static Coroutine StartCoroutine(MonoBehaviour owner, IEnumerator routine)
        {
            if (routine == null) return null;
            if (owner.m_Destroyed || !owner.gameObject.activeInHierarchy)
            {
                Debug.LogError("Coroutine couldn't be started because the game object '" + owner.name + "' is inactive!");
                return null;
            }
            var co = new Coroutine { m_Owner = owner };
            co.m_Stack.Push(routine);
            coroutines.Add(co);
            Advance(co);
            return co;
        }

        internal static void StopCoroutines(MonoBehaviour owner, Func<Coroutine, bool> which)
        {
            foreach (Coroutine co in coroutines.ToArray())
                if (co.m_Owner == (object)owner && which(co)) { co.m_Done = true; coroutines.Remove(co); }
        }

        /// <summary>Runs the coroutine to its next yield and notes what it waits for.</summary>
        static void Advance(Coroutine co)
        {
            while (!co.m_Done)
            {
                if (co.m_Owner.m_Destroyed) { Finish(co); return; }
                IEnumerator top = co.m_Stack.Peek();
                bool moved;
                try { moved = top.MoveNext(); }
                catch (Exception e) { Report(e); Finish(co); return; }
                if (co.m_Done) return;
                if (!moved)
                {
                    co.m_Stack.Pop();
                    if (co.m_Stack.Count == 0) { Finish(co); return; }
                    continue;
                }
                object cur = top.Current;
                var nested = cur as IEnumerator;
                if (nested != null && !(cur is CustomYieldInstruction)) { co.m_Stack.Push(nested); continue; }
                co.m_Wait = cur;
                co.m_YieldFrame = Time.frameCount;
                var ws = cur as WaitForSeconds;
                if (ws != null) co.m_WaitUntil = Time.time + ws.m_Seconds;
                return;
            }
        }

        /// <summary>Ends the coroutine; one waiting for it goes on in the same frame.</summary>
        static void Finish(Coroutine co)
        {
            co.m_Done = true;
            coroutines.Remove(co);
            foreach (Coroutine waiting in coroutines.ToArray())
                if (waiting.m_Wait == co && !waiting.m_Done && waiting.m_YieldFrame < Time.frameCount) Advance(waiting);
        }

        static bool Ready(Coroutine co, bool endOfFrame)
        {
            object w = co.m_Wait;
            if (w is WaitForEndOfFrame) return endOfFrame;
            if (endOfFrame || co.m_YieldFrame >= Time.frameCount) return false;
            if (w is WaitForSeconds) return Time.time >= co.m_WaitUntil - 1e-5f;
            var nested = w as Coroutine;
            if (nested != null) return nested.m_Done;
            var op = w as AsyncOperation;
            if (op != null) return op.isDone;
            var cy = w as CustomYieldInstruction;
            if (cy != null) return !cy.keepWaiting;
            return true;
        }

        static void RunCoroutines(bool endOfFrame)
        {
            foreach (Coroutine co in coroutines.ToArray())
            {
                if (co.m_Done) continue;
                bool ready;
                try { ready = Ready(co, endOfFrame); }
                catch (Exception e) { Report(e); Finish(co); continue; }
                if (ready) Advance(co);
            }
        }

        // ---------------- Instantiate ----------------

        internal static Object Clone(Object original, Transform parent, bool worldPositionStays)
        {
            if (original == null) throw new ArgumentException("The Object you want to instantiate is null.");
            var srcGo = original as GameObject ?? (original is Component ? ((Component)original).gameObject : null);
            if (srcGo == null) return Filling.CloneAsset(original);
            var map = new Dictionary<object, object>();
            GameObject copy = CloneTree(srcGo, map);
            copy.name = srcGo.name + "(Clone)";
            foreach (var pair in map.ToArray())
            {
                var c = pair.Key as Component;
                if (c != null && !(c is Transform)) Filling.CopyFields(c, (Component)pair.Value, map);
            }
            if (parent != null) copy.m_Transform.SetParent(parent, worldPositionStays);
            ActivateTree(copy);
            return (Object)map[original];
        }

        static GameObject CloneTree(GameObject src, Dictionary<object, object> map)
        {
            var go = new GameObject(src.name, true);
            go.m_ActiveSelf = src.m_ActiveSelf;
            go.tag = src.tag;
            go.layer = src.layer;
            go.m_Blank = src.m_Blank;
            go.m_FillDepth = src.m_FillDepth;
            map[src] = go;
            RectTransform s = src.m_Transform, d = go.m_Transform;
            d.localPosition = s.localPosition; d.localRotation = s.localRotation; d.localScale = s.localScale;
            d.anchorMin = s.anchorMin; d.anchorMax = s.anchorMax; d.pivot = s.pivot; d.sizeDelta = s.sizeDelta;
            map[s] = d;
            foreach (Component c in src.m_Components)
            {
                if (c is Transform || c.m_Destroyed) continue;
                Component cc = AddComponent(go, c.GetType(), false, false);
                var b = c as Behaviour;
                if (b != null) ((Behaviour)cc).enabled = b.enabled;
                map[c] = cc;
            }
            foreach (Transform child in src.m_Transform.m_Children)
            {
                if (child.m_Destroyed) continue;
                GameObject cg = CloneTree(child.gameObject, map);
                cg.m_Transform.m_Parent = d;
                d.m_Children.Add(cg.m_Transform);
            }
            return go;
        }
    }
}
