/*
 * Describes one card zone as an id, a rect and a pivot point.
 */
using System;
using UnityEngine;

namespace Model
{
    /// <summary>
    /// 卡片区域
    /// </summary>
    [Serializable]
    public struct CardRect
    {
        /// <summary>
        /// 区域Id
        /// </summary>
        public int id;
        /// <summary>
        /// 区域大小
        /// </summary>
        public Rect rect;
        /// <summary>
        /// 区域中心
        /// </summary>
        public Vector2 pivot;

        public CardRect(int id, Rect rect)
        {
            this.id = id;
            this.rect = rect;
            // The pivot defaults to the rect's centre; for example, Rect(0, 0, 100, 50) gives the
            // pivot (50, 25).
            this.pivot = rect.center;
        }

        public CardRect(int id, float x, float y, float w, float h)
        {
            this.id = id;
            rect = new Rect(x, y, w, h);
            pivot = rect.center;
        }

        public CardRect(int id, float x, float y, float w, float h, float px, float py)
        {
            this.id = id;
            rect = new Rect(x, y, w, h);
            // The pivot here is given outright, so it need not be the centre and need not even lie
            // inside the rect.
            pivot.x = px;
            pivot.y = py;
        }
    }
}
