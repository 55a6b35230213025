// Stand-in for Unity's UnityEvent<T0> (UnityEngine.Events): callbacks with one argument.
using System.Collections.Generic;

namespace UnityEngine.Events
{
    /// <summary>
    /// An event with one argument; Invoke calls the listeners in the order they were added.
    /// </summary>
    public abstract class UnityEvent<T0>
    {
        private readonly List<UnityAction<T0>> listeners = new List<UnityAction<T0>>();

        /// <summary>Adds a listener.</summary>
        public void AddListener(UnityAction<T0> call)
        {
            listeners.Add(call);
        }

        /// <summary>Calls the listeners registered at the time of the call with arg0.</summary>
        public void Invoke(T0 arg0)
        {
            foreach (UnityAction<T0> call in listeners.ToArray())
            {
                call(arg0);
            }
        }
    }
}
