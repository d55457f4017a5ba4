// Stand-in for Unity's coroutine types (Coroutine, YieldInstruction, WaitForSeconds/EndOfFrame/FixedUpdate) and the wait hook of WWW/AsyncOperation.
using System.Collections;
using System.Collections.Generic;

namespace UnityEngine
{
    // A yielded object that implements this keeps its coroutine waiting (checked each frame after Update) while keepWaiting is true.
    public interface IYieldWait
    {
        bool keepWaiting { get; }
    }

    public partial class YieldInstruction
    {
    }

    public sealed partial class WaitForSeconds : YieldInstruction
    {
        internal float m_Seconds;

        public WaitForSeconds(float seconds)
        {
            m_Seconds = seconds;
        }
    }

    public sealed partial class WaitForEndOfFrame : YieldInstruction
    {
    }

    public sealed partial class WaitForFixedUpdate : YieldInstruction
    {
    }

    public sealed partial class Coroutine : YieldInstruction
    {
        internal MonoBehaviour m_Owner;
        internal IEnumerator m_Routine;
        internal string m_MethodName;
        internal bool m_Done;
        internal int m_Wait;
        internal int m_YieldFrame;
        internal double m_ResumeTime;
        internal object m_WaitObj;
        internal readonly List<Coroutine> m_Waiters = new List<Coroutine>();

        internal Coroutine()
        {
        }
    }
}
