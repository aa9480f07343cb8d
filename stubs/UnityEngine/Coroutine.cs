// Stand-in for Unity's coroutine and yield types; EngineHost resumes them frame by frame.
using System.Collections;
using System.Collections.Generic;

namespace UnityEngine
{
    public class YieldInstruction
    {
    }

    public sealed class Coroutine : YieldInstruction
    {
        internal readonly MonoBehaviour m_Owner;
        internal readonly Stack<IEnumerator> m_Stack = new Stack<IEnumerator>();
        internal object m_Wait;
        internal int m_WaitFrame;
        internal float m_ResumeAt;
        internal bool m_Done;

        internal Coroutine(MonoBehaviour owner, IEnumerator routine)
        {
            m_Owner = owner;
            m_Stack.Push(routine);
        }
    }

    public sealed class WaitForSeconds : YieldInstruction
    {
        internal readonly float m_Seconds;

        public WaitForSeconds(float seconds) { m_Seconds = seconds; }
    }

    public abstract class CustomYieldInstruction
    {
        public abstract bool keepWaiting { get; }
    }

    public class AsyncOperation : YieldInstruction
    {
        float m_Progress;

        public bool isDone { get; private set; }

        /// <summary>
        /// Progress stays 0 until Complete sets it to 1, with no values in between, whereas Unity's
        /// progress rises step by step while loading.
        /// </summary>
        public float progress { get { return m_Progress; } }

        internal void Complete()
        {
            m_Progress = 1f;
            isDone = true;
        }
    }
}
