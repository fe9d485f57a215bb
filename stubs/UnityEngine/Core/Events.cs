// Stand-in for UnityEngine.Events: UnityEvent, UnityEvent<T...>, UnityAction; listeners run in order, an exception
// in one is written as an error line and the others still run.
using System;
using System.Collections.Generic;

namespace UnityEngine.Events
{
    /// <summary>
    /// Invoke runs a snapshot of the listeners; unlike Unity's, this UnityEvent&lt;T0&gt; has no
    /// RemoveListener, so its listeners cannot be removed.
    /// </summary>
    public delegate void UnityAction();
    public delegate void UnityAction<T0>(T0 arg0);
    public delegate void UnityAction<T0, T1>(T0 arg0, T1 arg1);

    [Serializable]
    public abstract class UnityEventBase
    {
        internal List<Delegate> m_Listeners = new List<Delegate>();
        protected void Add(Delegate d) { if (d != null) m_Listeners.Add(d); }
        protected void Remove(Delegate d) { int i = m_Listeners.LastIndexOf(d); if (i >= 0) m_Listeners.RemoveAt(i); }
        protected void Run(Action<Delegate> call)
        {
            foreach (var d in m_Listeners.ToArray()) Engine.Safe(() => call(d));
        }
    }

    [Serializable]
    public class UnityEvent : UnityEventBase
    {
        public void AddListener(UnityAction call) => Add(call);
        public void RemoveListener(UnityAction call) => Remove(call);
        public void Invoke() => Run(d => ((UnityAction)d)());
    }

    [Serializable]
    public class UnityEvent<T0> : UnityEventBase
    {
        public void AddListener(UnityAction<T0> call) => Add(call);
        public void Invoke(T0 arg0) => Run(d => ((UnityAction<T0>)d)(arg0));
    }
}
