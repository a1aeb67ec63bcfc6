// Stand-in for Unity's UnityAction delegates and UnityEvent classes (engine not rebuilt): runtime listeners only.
using System;
using System.Collections.Generic;

namespace UnityEngine.Events
{
    public delegate void UnityAction();
    public delegate void UnityAction<T0>(T0 arg0);
    public delegate void UnityAction<T0, T1>(T0 arg0, T1 arg1);
    public delegate void UnityAction<T0, T1, T2>(T0 arg0, T1 arg1, T2 arg2);
    public delegate void UnityAction<T0, T1, T2, T3>(T0 arg0, T1 arg1, T2 arg2, T3 arg3);

    // Listeners are delegates, so a copy made by Instantiate starts with none (they are not serialized).
    // Invoke calls the listeners registered when it starts, in the order they were added; an exception in a
    // listener goes to the caller.
    [Serializable]
    public partial class UnityEvent
    {
        List<UnityAction> m_Calls = new List<UnityAction>();

        public void AddListener(UnityAction call) { if (call != null) m_Calls.Add(call); }
        public void RemoveListener(UnityAction call) { int i = m_Calls.LastIndexOf(call); if (i >= 0) m_Calls.RemoveAt(i); }
        public void RemoveAllListeners() { m_Calls.Clear(); }
        public void Invoke() { foreach (UnityAction call in m_Calls.ToArray()) call(); }
    }

    [Serializable]
    public partial class UnityEvent<T0>
    {
        List<UnityAction<T0>> m_Calls = new List<UnityAction<T0>>();

        public void AddListener(UnityAction<T0> call) { if (call != null) m_Calls.Add(call); }
        public void Invoke(T0 arg0) { foreach (UnityAction<T0> call in m_Calls.ToArray()) call(arg0); }
    }

    [Serializable]
    public partial class UnityEvent<T0, T1>
    {
        List<UnityAction<T0, T1>> m_Calls = new List<UnityAction<T0, T1>>();

        public void AddListener(UnityAction<T0, T1> call) { if (call != null) m_Calls.Add(call); }
        public void Invoke(T0 arg0, T1 arg1) { foreach (UnityAction<T0, T1> call in m_Calls.ToArray()) call(arg0, arg1); }
    }
}
