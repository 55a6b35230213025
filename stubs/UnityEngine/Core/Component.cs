// Stand-in for Unity's Component (UnityEngine): something attached to a GameObject.
namespace UnityEngine
{
    /// <summary>
    /// Base of everything attached to a GameObject; the lookups go through the GameObject.
    /// </summary>
    public class Component : Object
    {
        internal GameObject go;

        /// <summary>The GameObject this component is attached to.</summary>
        public GameObject gameObject { get { return go; } }

        /// <summary>The Transform of the GameObject.</summary>
        public Transform transform { get { return go.transform; } }

        /// <summary>The first component of the type on the same GameObject, or null.</summary>
        public T GetComponent<T>() { return go.GetComponent<T>(); }

        /// <summary>The first component of the type on this object or an active descendant.</summary>
        public T GetComponentInChildren<T>() { return go.GetComponentInChildren<T>(); }

        /// <summary>The first component of the type on this object or its nearest active parent having one.</summary>
        public T GetComponentInParent<T>() { return go.GetComponentInParent<T>(); }
    }
}
