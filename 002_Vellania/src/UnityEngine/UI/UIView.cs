using UnityEngine.EventSystems;

namespace UnityEngine.UI
{
    /// <summary>
    /// A view of the game's UI: shown and hidden as a whole, Hide raises onHide; id is the index a
    /// list gives it.
    /// </summary>
    public class UIView : UIBehaviour, IPointerClickHandler
    {
        public int id;
        public System.Action onHide;

        public bool activeSelf
        {
            get { return gameObject.activeSelf; }
        }

        public RectTransform rectTransform
        {
            get { return transform as RectTransform; }
        }

        public virtual void Show()
        {
            gameObject.SetActive(true);
        }

        public virtual void Hide()
        {
            gameObject.SetActive(false);
            if (onHide != null)
            {
                onHide();
            }
        }

        public virtual void SetActive(bool active)
        {
            gameObject.SetActive(active);
        }

        public virtual void OnPointerClick(PointerEventData eventData)
        {
        }
    }
}
