// Stand-in for the Unity engine: UnityEvent with 0, 2 and 3 arguments.
using System;

namespace UnityEngine.Events
{
    public class UnityEvent
    {
        event Action calls;
        public void AddListener(Action call) { calls += call; }
        public void Invoke() { calls?.Invoke(); }
    }

    /// <summary>
    /// Unlike Unity's, this two-argument event has no AddListener, so Invoke reaches no listener.
    /// </summary>
    public class UnityEvent<T0, T1>
    {
        event Action<T0, T1> calls;
        public void Invoke(T0 arg0, T1 arg1) { calls?.Invoke(arg0, arg1); }
    }

    public class UnityEvent<T0, T1, T2>
    {
        event Action<T0, T1, T2> calls;
        public void AddListener(Action<T0, T1, T2> call) { calls += call; }
        public void Invoke(T0 arg0, T1 arg1, T2 arg2) { calls?.Invoke(arg0, arg1, arg2); }
    }
}
