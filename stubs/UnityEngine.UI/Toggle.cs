// Stand-in for Unity's Toggle and ToggleGroup (engine not rebuilt), with the members of the game's modified UGUI that the
// game calls: BaseToggle (base of Toggle, carries the id that ToggleGroup.ActiveToggles() callers read), Toggle.text,
// onValueChanged2 (listeners get the toggle too), SetState, ExecuteValueChangedEvent. No pointer input: a click is
// setting isOn.
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine.Events;
using UnityEngine.EventSystems;

namespace UnityEngine.UI
{
    public partial class BaseToggle : Selectable
    {
        /// <summary>A number the game gives each toggle (row, level, age...).</summary>
        public int id;
    }

    public partial class Toggle : BaseToggle
    {
        [Serializable]
        public partial class ToggleEvent : UnityEvent<bool> { }
        [Serializable]
        public partial class ToggleEvent2 : UnityEvent<Toggle, bool> { }

        [SerializeField] bool m_IsOn;
        ToggleGroup m_Group;
        ToggleEvent m_OnValueChanged = new ToggleEvent();
        ToggleEvent2 m_OnValueChanged2 = new ToggleEvent2();

        public ToggleEvent onValueChanged { get { return m_OnValueChanged; } set { m_OnValueChanged = value; } }
        public ToggleEvent2 onValueChanged2 { get { return m_OnValueChanged2; } set { m_OnValueChanged2 = value; } }

        /// <summary>
        /// Setting a new value raises onValueChanged and onValueChanged2; the same value raises nothing. Turning one on
        /// turns the others of its group off first (with their events); the last one on in a group that does not allow
        /// switching off stays on.
        /// </summary>
        public bool isOn { get { return m_IsOn; } set { Set(value, true); } }

        /// <summary>Sets isOn without raising any event, also for the others of the group (modified UGUI).</summary>
        public void SetState(bool value) { Set(value, false); }

        /// <summary>Raises the value events with the current value, changed or not (modified UGUI).</summary>
        public void ExecuteValueChangedEvent()
        {
            m_OnValueChanged.Invoke(m_IsOn);
            m_OnValueChanged2.Invoke(this, m_IsOn);
        }

        public ToggleGroup group
        {
            get { return m_Group; }
            set
            {
                if (m_Group == value) return;
                if (m_Group != null) m_Group.Unregister(this);
                m_Group = value;
                if (m_Group != null)
                {
                    m_Group.Register(this);
                    if (m_IsOn) m_Group.TurnOthersOff(this, true);
                }
            }
        }

        /// <summary>The toggle's label text (modified UGUI).</summary>
        public string text { get { return LabelText; } set { LabelText = value; } }

        internal void Set(bool value, bool notify)
        {
            if (m_IsOn == value) return;
            if (!value && m_Group != null && !m_Group.allowSwitchOff && !m_Group.AnyOtherOn(this)) return;
            m_IsOn = value;
            if (value && m_Group != null) m_Group.TurnOthersOff(this, notify);
            if (notify) ExecuteValueChangedEvent();
        }

        // A copy made by Instantiate keeps the group but is not in its list yet.
        protected override void Awake()
        {
            base.Awake();
            if (m_Group != null) m_Group.Register(this);
        }

        protected override void OnDestroy()
        {
            if (m_Group != null) m_Group.Unregister(this);
            base.OnDestroy();
        }
    }

    public partial class ToggleGroup : UIBehaviour
    {
        [SerializeField] bool m_AllowSwitchOff;
        List<Toggle> m_Toggles = new List<Toggle>();

        /// <summary>Whether the last toggle on may be turned off (off by default: one stays on).</summary>
        public bool allowSwitchOff { get { return m_AllowSwitchOff; } set { m_AllowSwitchOff = value; } }

        /// <summary>The toggles of the group that are on, in the order they joined it.</summary>
        public IEnumerable<Toggle> ActiveToggles() { return m_Toggles.Where(t => t != null && t.isOn).ToList(); }

        /// <summary>Turns every toggle of the group off, raising their events, even when switching off is not allowed.</summary>
        public void SetAllTogglesOff()
        {
            bool allow = m_AllowSwitchOff;
            m_AllowSwitchOff = true;
            try
            {
                foreach (Toggle t in m_Toggles.ToArray())
                    if (t != null) t.isOn = false;
            }
            finally { m_AllowSwitchOff = allow; }
        }

        internal void Register(Toggle toggle) { if (!m_Toggles.Contains(toggle)) m_Toggles.Add(toggle); }
        internal void Unregister(Toggle toggle) { m_Toggles.Remove(toggle); }
        internal bool AnyOtherOn(Toggle toggle) { return m_Toggles.Any(t => t != toggle && t != null && t.isOn); }
        internal void TurnOthersOff(Toggle toggle, bool notify)
        {
            foreach (Toggle t in m_Toggles.ToArray())
                if (t != toggle && t != null) t.Set(false, notify);
        }
    }
}
