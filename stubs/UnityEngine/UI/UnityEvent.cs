// Stand-in for Unity's UnityEvent (UnityEngine.Events): a list of callbacks run by Invoke.
using System.Collections.Generic;

namespace UnityEngine.Events
{
    /// <summary>
    /// An event without arguments; Invoke calls the listeners in the order they were added.
    /// </summary>
    public class UnityEvent
    {
        private readonly List<UnityAction> listeners = new List<UnityAction>();

        /// <summary>Adds a listener.</summary>
        public void AddListener(UnityAction call)
        {
            listeners.Add(call);
        }

        /// <summary>Calls the listeners registered at the time of the call.</summary>
        public void Invoke()
        {
            foreach (UnityAction call in listeners.ToArray())
            {
                call();
            }
        }
    }
}
