// Stand-in for Unity's ScrollRect (engine not rebuilt): only the members the game calls. No dragging or inertia: the
// content is moved by setting its anchoredPosition, and the scroll raises onValueChanged at the end of that frame.
using System;
using UnityEngine.Events;
using UnityEngine.EventSystems;

namespace UnityEngine.UI
{
    public partial class ScrollRect : UIBehaviour
    {
        [Serializable]
        public partial class ScrollRectEvent : UnityEvent<Vector2> { }

        RectTransform m_Viewport, m_Content;
        [SerializeField] bool m_Horizontal = true, m_Vertical = true;
        ScrollRectEvent m_OnValueChanged = new ScrollRectEvent();
        bool m_Seen;
        Vector2 m_LastPosition;

        public ScrollRectEvent onValueChanged { get { return m_OnValueChanged; } set { m_OnValueChanged = value; } }
        public bool horizontal { get { return m_Horizontal; } set { m_Horizontal = value; } }
        public bool vertical { get { return m_Vertical; } set { m_Vertical = value; } }

        /// <summary>When none was set, the child "Viewport" (made, filling the scroll's rect, if missing), as the editor makes it.</summary>
        public RectTransform viewport
        {
            get
            {
                if (m_Viewport == null) m_Viewport = (RectTransform)transform.Find("Viewport");
                if (m_Viewport == null)
                {
                    m_Viewport = NewChild("Viewport", transform);
                    m_Viewport.anchorMin = Vector2.zero;
                    m_Viewport.anchorMax = Vector2.one;
                    m_Viewport.sizeDelta = Vector2.zero;
                }
                return m_Viewport;
            }
            set { m_Viewport = value; }
        }

        /// <summary>When none was set, the viewport's child "Content" (made, stretched along its top edge, if missing).</summary>
        public RectTransform content
        {
            get
            {
                if (m_Content == null) m_Content = (RectTransform)viewport.Find("Content");
                if (m_Content == null)
                {
                    m_Content = NewChild("Content", viewport);
                    m_Content.anchorMin = new Vector2(0f, 1f);
                    m_Content.anchorMax = Vector2.one;
                    m_Content.pivot = new Vector2(0f, 1f);
                    m_Content.sizeDelta = Vector2.zero;
                }
                return m_Content;
            }
            set { m_Content = value; }
        }

        static RectTransform NewChild(string name, Transform parent)
        {
            var go = new GameObject(name);
            go.transform.SetParent(parent, false);
            return (RectTransform)go.transform;
        }

        protected virtual void LateUpdate()
        {
            if (m_Content == null) return;
            Vector2 pos = m_Content.anchoredPosition;
            if (m_Seen && pos != m_LastPosition) m_OnValueChanged.Invoke(NormalizedPosition());
            m_Seen = true;
            m_LastPosition = pos;
        }

        /// <summary>0..1 on each axis: 0 at the left / bottom end of the content's travel, 1 at the right / top end.</summary>
        Vector2 NormalizedPosition()
        {
            Rect v = viewport.rect, c = m_Content.rect;
            Vector3 vp = viewport.position, cp = m_Content.position;
            Vector2 n;
            float travelX = c.width - v.width, travelY = c.height - v.height;
            n.x = travelX > 0f ? Mathf.Clamp01((vp.x + v.xMin - (cp.x + c.xMin)) / travelX) : 0f;
            n.y = travelY > 0f ? Mathf.Clamp01((vp.y + v.yMin - (cp.y + c.yMin)) / travelY) : 0f;
            return n;
        }
    }
}
