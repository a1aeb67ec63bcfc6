// Stand-in for Unity's coroutine and yield instruction types (engine not rebuilt); EngineHost runs them.
using System;
using System.Collections;
using System.Collections.Generic;

namespace UnityEngine
{
    public partial class YieldInstruction { }

    public sealed partial class Coroutine : YieldInstruction
    {
        internal MonoBehaviour m_Owner;
        internal readonly Stack<IEnumerator> m_Stack = new Stack<IEnumerator>();
        internal object m_Wait;
        internal float m_WaitUntil;
        internal int m_YieldFrame;
        internal bool m_Done;
        internal Coroutine() { }
    }

    public sealed partial class WaitForSeconds : YieldInstruction
    {
        internal float m_Seconds;
        public WaitForSeconds(float seconds) { m_Seconds = seconds; }
    }

    public sealed partial class WaitForEndOfFrame : YieldInstruction { }

    public abstract partial class CustomYieldInstruction
    {
        /// <summary>The coroutine waits while this is true.</summary>
        public abstract bool keepWaiting { get; }
    }

    /// <summary>A coroutine yielding one waits until isDone.</summary>
    public abstract partial class AsyncOperation : YieldInstruction
    {
        public abstract bool isDone { get; }
    }
}
