// Stand-in for Unity's MonoBehaviour (UnityEngine): script base whose messages (Awake, Start, Update...) the engine calls by name.
using System.Collections;

namespace UnityEngine
{
    /// <summary>
    /// Base of game scripts. The engine finds Awake, OnEnable, Start, Update, LateUpdate, OnGUI, OnDisable,
    /// OnDestroy, OnApplicationPause(bool), OnApplicationFocus(bool) and OnApplicationQuit by name, any access;
    /// a message returning IEnumerator runs as a coroutine.
    /// </summary>
    public class MonoBehaviour : Behaviour
    {
        internal bool awoken;
        internal bool started;
        internal bool live;

        /// <summary>Runs the routine to its first yield now, then on later frames; null (logged) if the object is inactive.</summary>
        public Coroutine StartCoroutine(IEnumerator routine)
        {
            if (!gameObject.activeInHierarchy && !Engine.Building)
            {
                Debug.LogError("Coroutine couldn't be started because the game object '" + name + "' is inactive!");
                return null;
            }
            return Engine.StartCoroutine(this, routine);
        }

        /// <summary>Stops this behaviour's coroutine running the routine.</summary>
        public void StopCoroutine(IEnumerator routine) { Engine.StopCoroutines(this, routine); }

        /// <summary>Stops every coroutine of this behaviour.</summary>
        public void StopAllCoroutines() { Engine.StopCoroutines(this, null); }
    }
}
