// Stand-in for UnityEngine.Events (UnityEvent, UnityAction): working listener lists.
using System;
using System.Collections.Generic;

namespace UnityEngine.Events
{
    public delegate void UnityAction();

    public delegate void UnityAction<T0>(T0 arg0);

    [Serializable]
    public partial class UnityEvent
    {
        List<UnityAction> m_Calls = new List<UnityAction>();

        public void AddListener(UnityAction call) { m_Calls.Add(call); }
        /// <summary>
        /// Removes only the first copy of call, whereas Unity removes every runtime copy of it.
        /// </summary>
        public void RemoveListener(UnityAction call) { m_Calls.Remove(call); }

        public void Invoke()
        {
            foreach (UnityAction call in m_Calls.ToArray())
                call();
        }
    }

    [Serializable]
    public abstract partial class UnityEvent<T0>
    {
        List<UnityAction<T0>> m_Calls = new List<UnityAction<T0>>();
        int m_Persistent;

        public void AddListener(UnityAction<T0> call) { m_Calls.Add(call); }
        /// <summary>
        /// Removes only the last copy of call, whereas Unity removes every runtime copy; persistent
        /// listeners stay in both.
        /// </summary>
        public void RemoveListener(UnityAction<T0> call)
        {
            int i = m_Calls.LastIndexOf(call);
            if (i >= m_Persistent)
                m_Calls.RemoveAt(i);
        }

        // Stand-in API: plays the inspector's part, adding a listener that counts as persistent.
        public void AddPersistentListener(UnityAction<T0> call)
        {
            m_Calls.Insert(m_Persistent++, call);
        }

        public int GetPersistentEventCount()
        {
            return m_Persistent;
        }

        public void Invoke(T0 arg0)
        {
            foreach (UnityAction<T0> call in m_Calls.ToArray())
                call(arg0);
        }
    }
}
