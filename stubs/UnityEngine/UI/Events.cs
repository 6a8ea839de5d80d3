// Stand-in for Unity's UnityEngine.Events: listener lists called in order, each exception logged.
using System;
using System.Collections.Generic;

namespace UnityEngine.Events
{
    public delegate void UnityAction();
    public delegate void UnityAction<T0>(T0 arg0);

    public abstract class UnityEventBase<TAction> where TAction : Delegate
    {
        private readonly List<TAction> calls = new List<TAction>();

        public void AddListener(TAction call) => calls.Add(call);

        public void RemoveListener(TAction call) => calls.Remove(call);

        protected void Call(Action<TAction> invoke)
        {
            foreach (TAction call in calls.ToArray())
            {
                try
                {
                    invoke(call);
                }
                catch (Exception e)
                {
                    Debug.LogException(e);
                }
            }
        }
    }

    public class UnityEvent : UnityEventBase<UnityAction>
    {
        public void Invoke() => Call(call => call());
    }

    public class UnityEvent<T0> : UnityEventBase<UnityAction<T0>>
    {
        public void Invoke(T0 arg0) => Call(call => call(arg0));
    }
}
