// Stand-in for UnityEngine.Events.UnityEvent and UnityEvent<T0>, written for this project: headless, not Unity.
using System;
using System.Collections.Generic;

namespace UnityEngine.Events
{
    /// <summary>Runtime listeners only; they are never copied when the owner is instantiated.</summary>
    [Serializable]
    public abstract class UnityEventBase
    {
        [NonSerialized] private List<Delegate> _calls;

        private List<Delegate> Calls => _calls ??= new List<Delegate>();

        protected void AddCall(Delegate call)
        {
            if (call != null) Calls.Add(call);
        }

        protected void RemoveCall(Delegate call)
        {
            if (call != null) Calls.RemoveAll(c => c.Equals(call));
        }

        public void RemoveAllListeners() => Calls.Clear();

        /// <summary>A snapshot of the listeners whose target object still exists, so a listener may remove itself.</summary>
        protected Delegate[] Snapshot()
        {
            var live = new List<Delegate>(Calls.Count);
            foreach (Delegate call in Calls)
            {
                // A listener on a destroyed Object is skipped, as the engine does.
                if (call.Target is Object target && !target) continue;
                live.Add(call);
            }
            return live.ToArray();
        }
    }

    [Serializable]
    public class UnityEvent : UnityEventBase
    {
        public void AddListener(UnityAction call) => AddCall(call);

        public void RemoveListener(UnityAction call) => RemoveCall(call);

        public void Invoke()
        {
            foreach (Delegate call in Snapshot()) ((UnityAction)call)();
        }
    }

    [Serializable]
    public class UnityEvent<T0> : UnityEventBase
    {
        public void AddListener(UnityAction<T0> call) => AddCall(call);

        public void RemoveListener(UnityAction<T0> call) => RemoveCall(call);

        public void Invoke(T0 arg0)
        {
            foreach (Delegate call in Snapshot()) ((UnityAction<T0>)call)(arg0);
        }
    }
}
