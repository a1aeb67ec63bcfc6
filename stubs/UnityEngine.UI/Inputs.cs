// Stand-in for Unity's InputField, Slider and Dropdown (engine not rebuilt): only the members the game calls.
// No keyboard: typing is setting InputField.text; the end of editing is onEndEdit.Invoke(text).
using System;
using UnityEngine.Events;

namespace UnityEngine.UI
{
    public partial class InputField : Selectable, IScreenText
    {
        [Serializable]
        public partial class OnChangeEvent : UnityEvent<string> { }
        [Serializable]
        public partial class SubmitEvent : UnityEvent<string> { }

        [SerializeField] string m_Text = "";
        OnChangeEvent m_OnValueChanged = new OnChangeEvent();
        SubmitEvent m_OnEndEdit = new SubmitEvent();

        public OnChangeEvent onValueChanged { get { return m_OnValueChanged; } set { m_OnValueChanged = value; } }
        public SubmitEvent onEndEdit { get { return m_OnEndEdit; } set { m_OnEndEdit = value; } }

        /// <summary>A new value raises onValueChanged; null reads as "".</summary>
        public string text
        {
            get { return m_Text; }
            set
            {
                string v = value ?? "";
                if (v == m_Text) return;
                m_Text = v;
                m_OnValueChanged.Invoke(m_Text);
            }
        }

        string IScreenText.ScreenText { get { return m_Text; } }
    }

    public partial class Slider : Selectable
    {
        [Serializable]
        public partial class SliderEvent : UnityEvent<float> { }

        [SerializeField] float m_MinValue, m_MaxValue = 1f, m_Value;
        SliderEvent m_OnValueChanged = new SliderEvent();

        public SliderEvent onValueChanged { get { return m_OnValueChanged; } set { m_OnValueChanged = value; } }

        public float minValue { get { return m_MinValue; } set { m_MinValue = value; Set(m_Value); } }
        public float maxValue { get { return m_MaxValue; } set { m_MaxValue = value; Set(m_Value); } }

        /// <summary>Kept between minValue and maxValue; a change raises onValueChanged.</summary>
        public float value { get { return m_Value; } set { Set(value); } }

        void Set(float v)
        {
            v = m_MinValue <= m_MaxValue ? Mathf.Clamp(v, m_MinValue, m_MaxValue) : Mathf.Clamp(v, m_MaxValue, m_MinValue);
            if (v == m_Value) return;
            m_Value = v;
            m_OnValueChanged.Invoke(v);
        }
    }

    public partial class Dropdown : Selectable
    {
        [Serializable]
        public partial class DropdownEvent : UnityEvent<int> { }

        [SerializeField] int m_Value;
        DropdownEvent m_OnValueChanged = new DropdownEvent();

        public DropdownEvent onValueChanged { get { return m_OnValueChanged; } set { m_OnValueChanged = value; } }

        /// <summary>Index of the chosen option (the options are scene data); a change raises onValueChanged.</summary>
        public int value
        {
            get { return m_Value; }
            set
            {
                if (value == m_Value) return;
                m_Value = value;
                m_OnValueChanged.Invoke(value);
            }
        }
    }
}
