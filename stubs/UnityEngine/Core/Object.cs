// Stand-in for Unity's Object (UnityEngine): base of engine objects, with Unity's null semantics for destroyed objects.
using System.Linq;
using System.Runtime.CompilerServices;

namespace UnityEngine
{
    /// <summary>
    /// Base of everything the engine owns. A destroyed object compares equal to null.
    /// </summary>
    public class Object
    {
        internal bool destroyed;
        private string objectName = "";

        /// <summary>The object's name; a component shares its GameObject's name.</summary>
        public string name
        {
            get { return this is Component c ? c.gameObject.name : objectName; }
            set
            {
                if (this is Component c)
                {
                    c.gameObject.name = value;
                }
                else
                {
                    objectName = value;
                }
            }
        }

        /// <summary>Destroys the object at the end of the frame (before the next frame when called between frames).</summary>
        public static void Destroy(Object obj) { Engine.QueueDestroy(obj); }

        /// <summary>Destroys the object now.</summary>
        public static void DestroyImmediate(Object obj) { Engine.DestroyNow(obj); }

        /// <summary>Keeps the object's root GameObject when another level is loaded.</summary>
        public static void DontDestroyOnLoad(Object target)
        {
            GameObject go = target as GameObject ?? (target as Component)?.gameObject;
            if (go != null)
            {
                go.transform.root.gameObject.keepOnLoad = true;
            }
        }

        /// <summary>Clones the object (a GameObject with its hierarchy); the clone is awake before this returns if active.</summary>
        public static Object Instantiate(Object original) { return Cloner.Clone(original, null); }

        /// <summary>Clones the object at the given world position and rotation.</summary>
        public static Object Instantiate(Object original, Vector3 position, Quaternion rotation)
        {
            return Cloner.Clone(original, t => { t.position = position; t.rotation = rotation; });
        }

        /// <summary>Clones the object and returns the clone with the original's type.</summary>
        public static T Instantiate<T>(T original) where T : Object
        {
            return (T)Cloner.Clone(original, null);
        }

        /// <summary>Clones the object under the parent, keeping its local place; it wakes only if the parent is active.</summary>
        public static T Instantiate<T>(T original, Transform parent) where T : Object
        {
            return (T)Cloner.Clone(original, t => t.SetParent(parent, false));
        }

        /// <summary>Clones the object at the given world position and rotation.</summary>
        public static T Instantiate<T>(T original, Vector3 position, Quaternion rotation) where T : Object
        {
            return (T)Instantiate((Object)original, position, rotation);
        }

        /// <summary>Every active GameObject or component of the type in the scene (not assets), in creation order.</summary>
        public static T[] FindObjectsOfType<T>() where T : Object
        {
            return Engine.Objects.Where(g => g.activeInHierarchy).SelectMany(g => new Object[] { g }.Concat(g.components)).OfType<T>().ToArray();
        }

        public static bool operator ==(Object a, Object b)
        {
            bool aNull = (object)a == null || a.destroyed;
            bool bNull = (object)b == null || b.destroyed;
            return aNull || bNull ? aNull && bNull : ReferenceEquals(a, b);
        }

        public static bool operator !=(Object a, Object b) { return !(a == b); }

        /// <summary>True when the object exists and is not destroyed.</summary>
        public static implicit operator bool(Object obj) { return obj != null; }

        public override bool Equals(object other) { return (other == null || other is Object) && this == (Object)other; }

        public override int GetHashCode() { return RuntimeHelpers.GetHashCode(this); }

        public override string ToString() { return name + " (" + GetType().FullName + ")"; }
    }
}
