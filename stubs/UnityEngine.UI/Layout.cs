// Stand-in for Unity's UI layout types (engine not rebuilt): no layout pass runs, so marking a layout
// for rebuild does nothing and no rebuild is ever in progress. Only the members the game calls.
using UnityEngine.EventSystems;

namespace UnityEngine.UI
{
    public interface ILayoutGroup { }

    public partial class GridLayoutGroup : UIBehaviour, ILayoutGroup
    {
        public enum Corner { UpperLeft = 0, UpperRight = 1, LowerLeft = 2, LowerRight = 3 }
    }

    public partial class CanvasScaler : UIBehaviour { }

    public static partial class LayoutRebuilder
    {
        public static void MarkLayoutForRebuild(RectTransform rect) { }
    }

    public static partial class CanvasUpdateRegistry
    {
        public static bool IsRebuildingLayout() { return false; }
    }
}
