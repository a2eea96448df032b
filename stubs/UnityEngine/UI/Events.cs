// Stand-in for Unity's UnityEvent/UnityAction (engine not available here): listeners added in code, invoked in order.
using System;
using System.Collections.Generic;

namespace UnityEngine.Events
{
    public delegate void UnityAction();

    [Serializable]
    public abstract class UnityEventBase
    {
        // Copied by Instantiate like the inspector's persistent calls, a listener on a copied component moving to its copy.
        internal List<UnityAction> calls = new List<UnityAction>();

        public void RemoveAllListeners()
        {
            calls.Clear();
        }
    }

    [Serializable]
    public class UnityEvent : UnityEventBase
    {
        public void AddListener(UnityAction call)
        {
            calls.Add(call);
        }

        public void RemoveListener(UnityAction call)
        {
            calls.RemoveAll(c => c.Equals(call));
        }

        internal void Invoke()
        {
            foreach (UnityAction call in calls.ToArray())
                call();
        }
    }
}
