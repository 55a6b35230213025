// Stand-in for Unity's GameObject (UnityEngine): a named node holding a Transform and components.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    /// <summary>
    /// A scene object: a Transform, a list of components and an active flag.
    /// </summary>
    public sealed class GameObject : Object
    {
        internal readonly List<Component> components = new List<Component>();
        internal Transform tr;
        internal bool selfActive = true;
        internal bool keepOnLoad;
        /// <summary>Part of a loaded prefab asset: outside the scene, never awake.</summary>
        internal bool asset;
        /// <summary>Being destroyed: counts as inactive.</summary>
        internal bool dying;

        /// <summary>Creates an active object with a Transform and the given components (RectTransform replaces the Transform).</summary>
        public GameObject(string name, params Type[] components) : this(name, false)
        {
            Engine.Register(this);
            foreach (Type type in components)
            {
                AddComponent(type);
            }
        }

        internal GameObject(string name, bool isAsset)
        {
            this.name = name;
            asset = isAsset;
            tr = new Transform();
            Attach(tr);
        }

        /// <summary>The object's Transform.</summary>
        public Transform transform { get { return tr; } }

        /// <summary>This object.</summary>
        public GameObject gameObject { get { return this; } }

        /// <summary>The object's own active flag.</summary>
        public bool activeSelf { get { return selfActive; } }

        /// <summary>Active itself and all its parents (never for prefab assets or objects being destroyed).</summary>
        public bool activeInHierarchy
        {
            get { return selfActive && !asset && !dying && (tr.parentTransform == null || tr.parentTransform.go.activeInHierarchy); }
        }

        /// <summary>Activates or deactivates the object; its scripts get Awake/OnEnable, or OnDisable and lose their coroutines.</summary>
        public void SetActive(bool value)
        {
            if (selfActive != value)
            {
                selfActive = value;
                Engine.Cascade(this);
            }
        }

        /// <summary>Adds a component (and those it requires); it is awake before this returns if the object is active.</summary>
        public T AddComponent<T>() where T : Component
        {
            return (T)AddComponent(typeof(T));
        }

        /// <summary>Adds a component (and those it requires); it is awake before this returns if the object is active.</summary>
        public Component AddComponent(Type type)
        {
            if (typeof(Transform).IsAssignableFrom(type))
            {
                if (type == typeof(RectTransform) && !(tr is RectTransform))
                {
                    tr.ReplaceWith(new RectTransform());
                }
                return tr;
            }
            foreach (RequireComponent need in type.GetCustomAttributes(typeof(RequireComponent), true))
            {
                if (GetComponent(need.m_Type0) == null)
                {
                    AddComponent(need.m_Type0);
                }
            }
            Component c = (Component)Activator.CreateInstance(type, true);
            Attach(c);
            if (c is MonoBehaviour b)
            {
                Engine.Refresh(b);
            }
            return c;
        }

        internal void Attach(Component c)
        {
            c.go = this;
            components.Add(c);
            if (c is MonoBehaviour b && !asset)
            {
                Engine.Register(b);
            }
        }

        /// <summary>The first component of the type, or null.</summary>
        public T GetComponent<T>()
        {
            Component c = GetComponent(typeof(T));
            return c == null ? default(T) : (T)(object)c;
        }

        /// <summary>The first component of the type, or null.</summary>
        public Component GetComponent(Type type) { return components.FirstOrDefault(c => type.IsInstanceOfType(c)); }

        /// <summary>The first component of the type on this object or an active descendant, depth first.</summary>
        public T GetComponentInChildren<T>()
        {
            return activeInHierarchy ? Below(this).Where(g => g.activeInHierarchy).SelectMany(g => g.components.OfType<T>()).FirstOrDefault() : default(T);
        }

        internal static IEnumerable<GameObject> Below(GameObject g)
        {
            return new[] { g }.Concat(g.tr.children.SelectMany(c => Below(c.go)));
        }

        /// <summary>The first component of the type on this object or its nearest active parent having one.</summary>
        public T GetComponentInParent<T>()
        {
            for (Transform t = tr; t != null; t = t.parentTransform)
            {
                T found = t.go.activeInHierarchy ? t.go.GetComponent<T>() : default(T);
                if (found != null)
                {
                    return found;
                }
            }
            return default(T);
        }

        /// <summary>An active object with the name, or null.</summary>
        public static GameObject Find(string name)
        {
            return Engine.Objects.FirstOrDefault(g => g.name == name && g.activeInHierarchy);
        }
    }
}
