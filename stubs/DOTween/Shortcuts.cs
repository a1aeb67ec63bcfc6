// Stand-in for DOTween's shortcut methods and DOTweenPath (outside code, not rebuilt): only the calls the game makes.
using System.Collections.Generic;
using UnityEngine;

namespace DG.Tweening
{
    public static partial class ShortcutExtensions
    {
        public static Tweener DOFade(this CanvasGroup target, float endValue, float duration)
        {
            return new Tweener(target, () => new[] { target.alpha }, v => target.alpha = v[0], new[] { endValue }, duration);
        }

        /// <param name="snapping">Round the position to whole units.</param>
        public static Tweener DOAnchorPos(this RectTransform target, Vector2 endValue, float duration, bool snapping = false)
        {
            return new Tweener(target,
                () => new[] { target.anchoredPosition.x, target.anchoredPosition.y },
                v => target.anchoredPosition = snapping ? new Vector2((float)System.Math.Round(v[0]), (float)System.Math.Round(v[1])) : new Vector2(v[0], v[1]),
                new[] { endValue.x, endValue.y }, duration);
        }

        public static Tweener DOScale(this Transform target, Vector3 endValue, float duration)
        {
            return new Tweener(target,
                () => new[] { target.localScale.x, target.localScale.y, target.localScale.z },
                v => target.localScale = new Vector3(v[0], v[1], v[2]),
                new[] { endValue.x, endValue.y, endValue.z }, duration);
        }

        /// <summary>Turns the rotation to the end angles; the transform keeps its angles between 0 and 360.</summary>
        public static Tweener DORotate(this Transform target, Vector3 endValue, float duration, RotateMode mode = RotateMode.Fast)
        {
            return new Tweener(target,
                () => new[] { target.eulerAngles.x, target.eulerAngles.y, target.eulerAngles.z },
                v => target.eulerAngles = new Vector3(Wrap(v[0]), Wrap(v[1]), Wrap(v[2])),
                new[] { endValue.x, endValue.y, endValue.z }, duration,
                mode == RotateMode.Fast ? (System.Func<float[], float[], float[]>)ShortWay : null);
        }

        static float Wrap(float angle)
        {
            angle %= 360f;
            return angle < 0f ? angle + 360f : angle;
        }

        static float[] ShortWay(float[] start, float[] end)
        {
            var change = new float[start.Length];
            for (int i = 0; i < start.Length; i++)
            {
                float d = Wrap(end[i] - start[i]);
                change[i] = d > 180f ? d - 360f : d;
            }
            return change;
        }
    }

    /// <summary>
    /// A path made in the editor: it starts at the object's position and runs straight through the waypoints (world
    /// positions, scene data). Its tween is only read for points on the path: it does not move the object.
    /// </summary>
    public partial class DOTweenPath : MonoBehaviour
    {
        public List<Vector3> waypoints = new List<Vector3>();
        PathTween m_Tween;

        public Tween GetTween()
        {
            if (m_Tween == null)
            {
                var points = new List<Vector3> { transform.position };
                points.AddRange(waypoints);
                m_Tween = new PathTween(points);
            }
            return m_Tween;
        }
    }

    internal partial class PathTween : Tween
    {
        readonly List<Vector3> points;

        internal PathTween(List<Vector3> points) { this.points = points; }

        internal override bool Playing { get { return false; } }

        /// <summary>The point at that fraction of the path's length.</summary>
        public override Vector3 PathGetPoint(float pathPercentage)
        {
            float total = 0f;
            for (int i = 1; i < points.Count; i++) total += Vector3.Distance(points[i - 1], points[i]);
            if (total <= 0f) return points[0];
            float d = Mathf.Clamp01(pathPercentage) * total;
            for (int i = 1; i < points.Count; i++)
            {
                float seg = Vector3.Distance(points[i - 1], points[i]);
                if (d <= seg && seg > 0f) return Vector3.Lerp(points[i - 1], points[i], d / seg);
                d -= seg;
            }
            return points[points.Count - 1];
        }

        internal override void Advance(float dt) { }
        internal override void Finish() { }
    }
}
