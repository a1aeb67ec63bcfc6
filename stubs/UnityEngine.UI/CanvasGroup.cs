// Stand-in for UI types Unity keeps in namespace UnityEngine (engine not rebuilt): CanvasGroup, TextAnchor, RectOffset,
// DrivenRectTransformTracker; only the members the game calls.
namespace UnityEngine
{
    public partial class CanvasGroup : Behaviour
    {
        [SerializeField] float m_Alpha = 1f;

        public float alpha { get { return m_Alpha; } set { m_Alpha = Mathf.Clamp01(value); } }
    }

    /// <summary>Where text sits in its rect; the order (three per row, top row first) is what the layout code computes with.</summary>
    public enum TextAnchor
    {
        UpperLeft = 0, UpperCenter = 1, UpperRight = 2,
        MiddleLeft = 3, MiddleCenter = 4, MiddleRight = 5,
        LowerLeft = 6, LowerCenter = 7, LowerRight = 8
    }

    [System.Serializable]
    public partial class RectOffset
    {
        public int left, right, top, bottom;

        public RectOffset() { }
        public RectOffset(int left, int right, int top, int bottom) { this.left = left; this.right = right; this.top = top; this.bottom = bottom; }

        public int horizontal { get { return left + right; } }
        public int vertical { get { return top + bottom; } }
    }

    [System.Flags]
    public enum DrivenTransformProperties
    {
        None = 0,
        AnchoredPositionX = 1 << 1, AnchoredPositionY = 1 << 2,
        AnchorMinX = 1 << 5, AnchorMinY = 1 << 6, AnchorMaxX = 1 << 7, AnchorMaxY = 1 << 8,
        SizeDeltaX = 1 << 9, SizeDeltaY = 1 << 10,
        PivotX = 1 << 11, PivotY = 1 << 12,
        Anchors = AnchorMinX | AnchorMinY | AnchorMaxX | AnchorMaxY,
        SizeDelta = SizeDeltaX | SizeDeltaY,
        Pivot = PivotX | PivotY
    }

    /// <summary>Marks rect values as driven by a layout (an editor lock): nothing to do without an editor.</summary>
    public partial struct DrivenRectTransformTracker
    {
        public void Add(Object driver, RectTransform rectTransform, DrivenTransformProperties drivenProperties) { }
    }
}
