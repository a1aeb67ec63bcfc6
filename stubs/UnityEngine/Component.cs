// Stand-in for Unity's Component and Behaviour (engine not rebuilt): a part of a GameObject; forwards to it.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    public partial class Component : Object
    {
        internal GameObject m_GameObject;

        public GameObject gameObject { get { return m_GameObject; } }
        public Transform transform { get { return m_GameObject == null ? null : m_GameObject.transform; } }
        public override string name
        {
            get { return m_GameObject == null ? base.name : m_GameObject.name; }
            set { if (m_GameObject == null) base.name = value; else m_GameObject.name = value; }
        }
        public string tag { get { return m_GameObject.tag; } set { m_GameObject.tag = value; } }

        public T GetComponent<T>() { return m_GameObject.GetComponent<T>(); }
        public Component GetComponent(Type type) { return m_GameObject.GetComponent(type); }
        public T GetComponentInChildren<T>(bool includeInactive) { return m_GameObject.GetComponentInChildren<T>(includeInactive); }
        public T[] GetComponentsInChildren<T>() { return m_GameObject.GetComponentsInChildren<T>(false); }
        public T[] GetComponentsInChildren<T>(bool includeInactive) { return m_GameObject.GetComponentsInChildren<T>(includeInactive); }
        public T GetComponentInParent<T>() { return m_GameObject.GetComponentInParent<T>(); }

    }

    public partial class Behaviour : Component
    {
        bool m_Enabled = true;

        /// <summary>Turning a script on or off calls its OnEnable / OnDisable while its object is active.</summary>
        public bool enabled
        {
            get { return m_Enabled; }
            set
            {
                if (m_Enabled == value) return;
                m_Enabled = value;
                MonoBehaviour mb = this as MonoBehaviour;
                if (mb == null || m_GameObject == null || !m_GameObject.activeInHierarchy) return;
                if (value) EngineHost.Enable(mb); else EngineHost.Disable(mb);
            }
        }

        public bool isActiveAndEnabled { get { return m_Enabled && m_GameObject != null && m_GameObject.activeInHierarchy; } }
    }
}
