// Stand-in for Unity's event system data (engine not rebuilt): the pointer data the handlers read, and the handler interfaces.
// No input module: a run or a test makes a PointerEventData and calls the handler itself.
namespace UnityEngine.EventSystems
{
    public partial class EventSystem : UIBehaviour { }

    public partial class BaseEventData
    {
        public BaseEventData(EventSystem eventSystem) { }
    }

    public partial class PointerEventData : BaseEventData
    {
        public enum InputButton { Left = 0, Right = 1, Middle = 2 }

        public PointerEventData(EventSystem eventSystem) : base(eventSystem) { }

        public InputButton button { get; set; }
        /// <summary>Screen position (the stand-in's screen points are world positions of the UI).</summary>
        public Vector2 position { get; set; }
        /// <summary>Movement since the last event.</summary>
        public Vector2 delta { get; set; }
        public int clickCount { get; set; }
    }

    public enum MoveDirection { Left = 0, Up = 1, Right = 2, Down = 3, None = 4 }

    public interface IEventSystemHandler { }
    public interface IPointerDownHandler : IEventSystemHandler { void OnPointerDown(PointerEventData eventData); }
    public interface IPointerUpHandler : IEventSystemHandler { void OnPointerUp(PointerEventData eventData); }
    public interface IPointerClickHandler : IEventSystemHandler { void OnPointerClick(PointerEventData eventData); }
    public interface IBeginDragHandler : IEventSystemHandler { void OnBeginDrag(PointerEventData eventData); }
    public interface IDragHandler : IEventSystemHandler { void OnDrag(PointerEventData eventData); }
    public interface IEndDragHandler : IEventSystemHandler { void OnEndDrag(PointerEventData eventData); }
}
