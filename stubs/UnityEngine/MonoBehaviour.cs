// Stand-in for Unity's MonoBehaviour (engine not rebuilt): coroutines and Invoke; the engine calls its messages by name.
using System;
using System.Collections;
using System.Reflection;

namespace UnityEngine
{
    public partial class MonoBehaviour : Behaviour
    {
        internal bool m_Awoken, m_OnEnableCalled, m_Started;

        public Coroutine StartCoroutine(IEnumerator routine) { return EngineHost.StartCoroutine(this, routine, null); }
        public Coroutine StartCoroutine(string methodName) { return StartCoroutine(methodName, null); }
        public Coroutine StartCoroutine(string methodName, object value)
        {
            MethodInfo m = EngineHost.FindMethod(GetType(), methodName);
            if (m == null || !typeof(IEnumerator).IsAssignableFrom(m.ReturnType))
            {
                Debug.LogError("Coroutine '" + methodName + "' couldn't be started!");
                return null;
            }
            var routine = (IEnumerator)m.Invoke(this, m.GetParameters().Length == 1 ? new[] { value } : null);
            return EngineHost.StartCoroutine(this, routine, methodName);
        }

        /// <summary>Calls the method by name after time seconds of game time.</summary>
        public void Invoke(string methodName, float time) { EngineHost.AddInvoke(this, methodName, time, -1f); }
        public void CancelInvoke() { EngineHost.CancelInvoke(this, null); }
        public void CancelInvoke(string methodName) { EngineHost.CancelInvoke(this, methodName); }
        public bool IsInvoking(string methodName) { return EngineHost.IsInvoking(this, methodName); }
        public bool IsInvoking() { return EngineHost.IsInvoking(this, null); }
    }
}
