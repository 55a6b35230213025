// Stand-in for Unity's Coroutine (UnityEngine): a running routine, also yieldable to wait for it to finish.
using System.Collections;

namespace UnityEngine
{
    /// <summary>
    /// A routine started by MonoBehaviour.StartCoroutine. Yielding it waits until it finishes.
    /// </summary>
    public sealed class Coroutine : YieldInstruction
    {
        internal MonoBehaviour owner;
        internal IEnumerator routine;
        internal bool done;
        /// <summary>What it waits on: null (next frame), WaitForSeconds, WaitForEndOfFrame, Coroutine or AsyncOperation.</summary>
        internal object wait;
        internal int frame;
        internal double resumeAt;
        /// <summary>The coroutine that yielded this one; it resumes as soon as this one finishes.</summary>
        internal Coroutine waiter;
    }
}
