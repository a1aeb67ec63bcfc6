// Stand-in for Unity's Selectable and Button (engine not rebuilt), with the members of the game's modified UGUI that the
// game calls: showing and hiding a widget like an object (SetActive, Show, Hide, activeSelf), rectTransform,
// Button.text, Selectable.otherChangeColorGraphics. No pointer input: a click is onClick.Invoke().
using System;
using System.Collections.Generic;
using UnityEngine.Events;
using UnityEngine.EventSystems;

namespace UnityEngine.UI
{
    public partial class Selectable : UIBehaviour
    {
        [SerializeField] bool m_Interactable = true;
        [SerializeField] Graphic m_TargetGraphic;

        /// <summary>Graphics recoloured with the target graphic when the state changes (no transitions are drawn).</summary>
        public List<Graphic> otherChangeColorGraphics = new List<Graphic>();

        public bool interactable { get { return m_Interactable; } set { m_Interactable = value; } }

        /// <summary>
        /// The graphic that shows the widget's state. When none was set, the graphic on the same object, or a new Image
        /// there, as a widget made in the editor has.
        /// </summary>
        public Graphic targetGraphic
        {
            get
            {
                if (m_TargetGraphic == null)
                    m_TargetGraphic = GetComponent<Graphic>() ?? gameObject.AddComponent<Image>();
                return m_TargetGraphic;
            }
            set { m_TargetGraphic = value; }
        }

        public Image image { get { return targetGraphic as Image; } set { targetGraphic = value; } }

        public RectTransform rectTransform { get { return (RectTransform)transform; } }

        public virtual void SetActive(bool value) { gameObject.SetActive(value); }
        public virtual void Show() { SetActive(true); }
        public virtual void Hide() { SetActive(false); }
        public bool activeSelf { get { return gameObject.activeSelf; } }

        /// <summary>The label: the first Text on this object or below it, made as a child "Text" when there is none.</summary>
        internal string LabelText
        {
            get { Text t = GetComponentInChildren<Text>(true); return t != null ? t.text : ""; }
            set
            {
                Text t = GetComponentInChildren<Text>(true);
                if (t == null)
                {
                    var go = new GameObject("Text");
                    go.transform.SetParent(transform, false);
                    t = go.AddComponent<Text>();
                }
                t.text = value;
            }
        }
    }

    public partial class Button : Selectable
    {
        [Serializable]
        public partial class ButtonClickedEvent : UnityEvent { }

        ButtonClickedEvent m_OnClick = new ButtonClickedEvent();

        public ButtonClickedEvent onClick { get { return m_OnClick; } set { m_OnClick = value; } }

        /// <summary>The button's label text (modified UGUI).</summary>
        public string text { get { return LabelText; } set { LabelText = value; } }
    }
}
