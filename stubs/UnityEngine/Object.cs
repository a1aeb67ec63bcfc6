// Stand-in for Unity's Object (engine not rebuilt): names, destroying (== null afterwards, as Unity does), Instantiate, finding.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine
{
    public partial class Object
    {
        static int nextId;
        internal readonly int m_InstanceID = ++nextId;
        internal bool m_Destroyed;
        string m_Name = "";

        public virtual string name { get { return m_Name; } set { m_Name = value ?? ""; } }

        public int GetInstanceID() { return m_InstanceID; }

        static bool IsNull(Object o) { return (object)o == null || o.m_Destroyed; }

        public static bool operator ==(Object x, Object y)
        {
            bool xn = IsNull(x), yn = IsNull(y);
            if (xn || yn) return xn && yn;
            return ReferenceEquals(x, y);
        }
        public static bool operator !=(Object x, Object y) { return !(x == y); }
        public static implicit operator bool(Object o) { return !IsNull(o); }
        public override bool Equals(object other) { return other is Object ? this == (Object)other : other == null && IsNull(this); }
        public override int GetHashCode() { return m_InstanceID; }
        public override string ToString() { return name + " (" + GetType().FullName + ")"; }

        /// <summary>Destroyed at the end of the current frame (at once when no frame runs), or after t seconds.</summary>
        public static void Destroy(Object obj, float t = 0f)
        {
            if (IsNull(obj)) return;
            EngineHost.QueueDestroy(obj, t);
        }

        /// <summary>
        /// allowDestroyingAssets is ignored here; Unity refuses to destroy an asset unless it is
        /// true.
        /// </summary>
        public static void DestroyImmediate(Object obj, bool allowDestroyingAssets = false)
        {
            if (IsNull(obj)) return;
            EngineHost.DestroyNow(obj);
        }

        public static void DontDestroyOnLoad(Object target)
        {
            if (IsNull(target)) return;
            GameObject go = target as GameObject ?? (target is Component ? ((Component)target).gameObject : null);
            if (go == null) return;
            go.transform.root.gameObject.m_DontDestroy = true;
        }

        public static T Instantiate<T>(T original) where T : Object { return (T)EngineHost.Clone(original, null, false); }

        public static T FindObjectOfType<T>() where T : Object { return (T)FindObjectOfType(typeof(T)); }
        public static Object FindObjectOfType(Type type)
        {
            Object[] all = FindObjectsOfType(type);
            return all.Length > 0 ? all[0] : null;
        }
        public static T[] FindObjectsOfType<T>() where T : Object
        {
            Object[] all = FindObjectsOfType(typeof(T));
            T[] result = new T[all.Length];
            Array.Copy(all, result, all.Length);
            return result;
        }
        /// <summary>Live objects of the type on active GameObjects, in hierarchy order.</summary>
        public static Object[] FindObjectsOfType(Type type)
        {
            var result = new List<Object>();
            foreach (GameObject go in EngineHost.HierarchyOrder())
            {
                if (!go.activeInHierarchy) continue;
                if (type.IsInstanceOfType(go)) result.Add(go);
                foreach (Component c in go.m_Components)
                    if (type.IsInstanceOfType(c)) result.Add(c);
            }
            return result.ToArray();
        }
    }

}
