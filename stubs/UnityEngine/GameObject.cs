// Stand-in for Unity's GameObject (engine not rebuilt): hierarchy, components, activation, tags, SendMessage.
using System;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine
{
    public enum SendMessageOptions { RequireReceiver = 0, DontRequireReceiver = 1 }

    public sealed partial class GameObject : Object
    {
        internal readonly List<Component> m_Components = new List<Component>();
        internal RectTransform m_Transform;
        internal bool m_ActiveSelf = true;
        internal bool m_DontDestroy;
        /// <summary>A blank "prefab" made by the serialized-field filling: GetComponent adds what it is asked for.</summary>
        internal bool m_Blank;
        /// <summary>How deep the serialized-field filling has gone to make this object.</summary>
        internal int m_FillDepth;
        string m_Tag = "Untagged";

        public GameObject(string name) : this(name, true) { }

        internal GameObject(string name, bool register)
        {
            this.name = name;
            m_Transform = new RectTransform();
            m_Transform.m_GameObject = this;
            m_Components.Add(m_Transform);
            if (register) EngineHost.Register(this);
        }

        public GameObject gameObject { get { return this; } }
        public Transform transform { get { return m_Transform; } }
        public string tag { get { return m_Tag; } set { m_Tag = value; } }
        public int layer { get; set; }
        public bool activeSelf { get { return m_ActiveSelf; } }
        public bool activeInHierarchy
        {
            get
            {
                if (m_Destroyed || !m_ActiveSelf) return false;
                Transform p = m_Transform.m_Parent;
                return p == null || p.gameObject.activeInHierarchy;
            }
        }

        public void SetActive(bool value)
        {
            if (m_Destroyed || value == m_ActiveSelf) return;
            bool was = activeInHierarchy;
            m_ActiveSelf = value;
            bool now = activeInHierarchy;
            if (!was && now) EngineHost.ActivateTree(this);
            else if (was && !now) EngineHost.DeactivateTree(this);
        }

        public T AddComponent<T>() where T : Component { return (T)AddComponent(typeof(T)); }
        public Component AddComponent(Type componentType) { return EngineHost.AddComponent(this, componentType, true, true); }

        public T GetComponent<T>() { return (T)(object)GetComponent(typeof(T)); }
        public Component GetComponent(Type type)
        {
            foreach (Component c in m_Components)
                if (type.IsInstanceOfType(c) && !c.m_Destroyed) return c;
            // On a blank object made by the field filling, asking for a missing concrete component
            // adds one and returns it, unlike Unity, where GetComponent returns null.
            if (m_Blank && typeof(Component).IsAssignableFrom(type) && !type.IsAbstract)
                return AddComponent(type);
            return null;
        }
        public Component[] GetComponents(Type type)
        {
            var list = new List<Component>();
            foreach (Component c in m_Components)
                if (type.IsInstanceOfType(c) && !c.m_Destroyed) list.Add(c);
            return list.ToArray();
        }

        public T GetComponentInChildren<T>() { return GetComponentInChildren<T>(false); }
        public T GetComponentInChildren<T>(bool includeInactive)
        {
            T[] all = GetComponentsInChildren<T>(includeInactive);
            return all.Length > 0 ? all[0] : default(T);
        }
        public T[] GetComponentsInChildren<T>(bool includeInactive)
        {
            var list = new List<Component>();
            Collect(this, typeof(T), includeInactive, list, false);
            var result = new T[list.Count];
            for (int i = 0; i < result.Length; i++) result[i] = (T)(object)list[i];
            return result;
        }

        static bool Collect(GameObject go, Type type, bool includeInactive, List<Component> list, bool firstOnly)
        {
            if (!includeInactive && !go.activeInHierarchy) return false;
            foreach (Component c in go.m_Components)
                if (type.IsInstanceOfType(c) && !c.m_Destroyed)
                {
                    list.Add(c);
                    if (firstOnly) return true;
                }
            foreach (Transform child in go.m_Transform.m_Children.ToArray())
                if (Collect(child.gameObject, type, includeInactive, list, firstOnly) && firstOnly) return true;
            return false;
        }

        public T GetComponentInParent<T>()
        {
            for (Transform t = m_Transform; t != null; t = t.m_Parent)
            {
                if (!t.gameObject.activeInHierarchy) continue;
                foreach (Component c in t.gameObject.m_Components)
                    if (c is T && !c.m_Destroyed) return (T)(object)c;
            }
            return default(T);
        }

        public void SendMessage(string methodName, object value) { SendMessage(methodName, value, SendMessageOptions.RequireReceiver); }
        public void SendMessage(string methodName, object value, SendMessageOptions options)
        {
            bool received = false;
            foreach (Component c in m_Components.ToArray())
            {
                if (!(c is MonoBehaviour) || c.m_Destroyed) continue;
                MethodInfo m = EngineHost.FindMethod(c.GetType(), methodName);
                if (m == null) continue;
                received = true;
                EngineHost.Invoke(c, m, m.GetParameters().Length == 1 ? new[] { value } : null);
            }
            if (!received && options == SendMessageOptions.RequireReceiver)
                Debug.LogError("SendMessage " + methodName + " has no receiver!");
        }

        /// <summary>An active object by name, or by path "a/b/c" ("/" first: from a root).</summary>
        public static GameObject Find(string name)
        {
            string[] parts = name.TrimStart('/').Split('/');
            foreach (GameObject go in EngineHost.HierarchyOrder())
            {
                if (!go.activeInHierarchy || go.name != parts[parts.Length - 1]) continue;
                Transform t = go.m_Transform;
                bool match = true;
                for (int i = parts.Length - 2; i >= 0 && match; i--)
                {
                    t = t.m_Parent;
                    match = t != null && t.name == parts[i];
                }
                if (match && name.StartsWith("/") && t.m_Parent != null) match = false;
                if (match) return go;
            }
            return null;
        }

        public static GameObject FindGameObjectWithTag(string tag)
        {
            GameObject[] all = FindGameObjectsWithTag(tag);
            return all.Length > 0 ? all[0] : null;
        }
        /// <summary>
        /// A tag that was never defined gives an empty array here, unlike Unity, which throws a
        /// UnityException.
        /// </summary>
        public static GameObject[] FindGameObjectsWithTag(string tag)
        {
            var list = new List<GameObject>();
            foreach (GameObject go in EngineHost.HierarchyOrder())
                if (go.activeInHierarchy && go.m_Tag == tag) list.Add(go);
            return list.ToArray();
        }
    }
}
