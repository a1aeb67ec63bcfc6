// Stand-in for Unity's Transform and RectTransform (engine not rebuilt): parent/children and plain position data.
// World position is the sum of the local positions up the parents (no rotation or scale applied).
using System;
using System.Collections;
using System.Collections.Generic;

namespace UnityEngine
{
    public partial class Transform : Component, IEnumerable
    {
        internal Transform m_Parent;
        internal readonly List<Transform> m_Children = new List<Transform>();

        public Vector3 localPosition { get; set; }
        public Vector3 localScale { get; set; }
        public Quaternion localRotation { get; set; }

        internal Transform() { localScale = Vector3.one; }

        public Vector3 position
        {
            get { return m_Parent == null ? localPosition : m_Parent.position + localPosition; }
            set { localPosition = m_Parent == null ? value : value - m_Parent.position; }
        }
        public Vector3 localEulerAngles { get { return localRotation.eulerAngles; } set { localRotation = Quaternion.Euler(value); } }
        /// <summary>
        /// Unity's eulerAngles is the world rotation; here it is only the local angles, parents
        /// ignored, and setting it sets them.
        /// </summary>
        public Vector3 eulerAngles { get { return localEulerAngles; } set { localEulerAngles = value; } }

        public Transform parent { get { return m_Parent; } set { SetParent(value, true); } }
        public Transform root { get { Transform t = this; while (t.m_Parent != null) t = t.m_Parent; return t; } }
        /// <summary>
        /// Walks a copy of the child list, so children moved during the loop are still visited;
        /// Unity walks the live list by index.
        /// </summary>
        public IEnumerator GetEnumerator() { return m_Children.ToArray().GetEnumerator(); }

        public void SetParent(Transform parent) { SetParent(parent, true); }
        public void SetParent(Transform parent, bool worldPositionStays)
        {
            if (parent == m_Parent) return;
            for (Transform p = parent; p != null; p = p.m_Parent)
                if (p == this) return;
            GameObject go = gameObject;
            bool was = go.activeInHierarchy;
            Vector3 world = position;
            if (m_Parent != null) m_Parent.m_Children.Remove(this);
            m_Parent = parent;
            if (parent != null) parent.m_Children.Add(this);
            if (worldPositionStays) position = world;
            bool now = go.activeInHierarchy;
            if (!was && now) EngineHost.ActivateTree(go);
            else if (was && !now) EngineHost.DeactivateTree(go);
        }

        /// <summary>A child by name, or by path "a/b" below this transform (inactive ones too).</summary>
        public Transform Find(string n)
        {
            Transform t = this;
            foreach (string part in n.Split('/'))
            {
                Transform found = null;
                foreach (Transform c in t.m_Children)
                    if (c.name == part) { found = c; break; }
                if (found == null) return null;
                t = found;
            }
            return t;
        }

        List<Transform> Siblings { get { return m_Parent != null ? m_Parent.m_Children : null; } }
        public void SetSiblingIndex(int index)
        {
            List<Transform> s = Siblings;
            // A root keeps its place here; Unity reorders root objects within their scene.
            if (s == null) return;
            s.Remove(this);
            s.Insert(Mathf.Clamp(index, 0, s.Count), this);
        }
        public void SetAsFirstSibling() { SetSiblingIndex(0); }
        public void SetAsLastSibling() { SetSiblingIndex(int.MaxValue); }
    }

    public partial class RectTransform : Transform
    {
        public enum Edge { Left = 0, Right = 1, Top = 2, Bottom = 3 }
        public enum Axis { Horizontal = 0, Vertical = 1 }

        public Vector2 anchorMin = new Vector2(0.5f, 0.5f);
        public Vector2 anchorMax = new Vector2(0.5f, 0.5f);
        public Vector2 pivot = new Vector2(0.5f, 0.5f);
        /// <summary>New objects measure 100 x 100, as a new UI object does.</summary>
        public Vector2 sizeDelta = new Vector2(100f, 100f);

        internal RectTransform() { }

        /// <summary>Kept as the local position (the anchors are taken to sit at the parent's pivot).</summary>
        public Vector2 anchoredPosition
        {
            get { return localPosition; }
            set { localPosition = new Vector3(value.x, value.y, localPosition.z); }
        }

        Vector2 Size
        {
            get
            {
                RectTransform p = m_Parent as RectTransform;
                Vector2 parentSize = p != null ? p.Size : new Vector2(Screen.width, Screen.height);
                return sizeDelta + (anchorMax - anchorMin) * parentSize;
            }
        }

        public Rect rect
        {
            get { Vector2 s = Size; return new Rect(-pivot.x * s.x, -pivot.y * s.y, s.x, s.y); }
        }

        public Vector2 offsetMin
        {
            get { return anchoredPosition - sizeDelta * pivot; }
            set
            {
                Vector2 d = value - offsetMin;
                sizeDelta -= d;
                anchoredPosition += d * (Vector2.one - pivot);
            }
        }
        public Vector2 offsetMax
        {
            get { return anchoredPosition + sizeDelta * (Vector2.one - pivot); }
            set
            {
                Vector2 d = value - offsetMax;
                sizeDelta += d;
                anchoredPosition += d * pivot;
            }
        }

        public void SetInsetAndSizeFromParentEdge(Edge edge, float inset, float size)
        {
            int axis = edge == Edge.Top || edge == Edge.Bottom ? 1 : 0;
            bool end = edge == Edge.Top || edge == Edge.Right;
            float a = end ? 1f : 0f;
            anchorMin[axis] = a;
            anchorMax[axis] = a;
            sizeDelta[axis] = size;
            Vector2 pos = anchoredPosition;
            pos[axis] = end ? -inset - size * (1f - pivot[axis]) : inset + size * pivot[axis];
            anchoredPosition = pos;
        }
    }
}
