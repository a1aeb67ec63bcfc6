// Stand-in for Unity's MonoBehaviour (engine not rebuilt): coroutines; the engine calls its messages by name.
using System.Collections;

namespace UnityEngine
{
    public partial class MonoBehaviour : Behaviour
    {
        internal bool m_Awoken, m_OnEnableCalled, m_Started;

        public Coroutine StartCoroutine(IEnumerator routine) { return EngineHost.StartCoroutine(this, routine); }
    }
}
