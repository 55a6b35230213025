// Stand-in for the Unity player loop (UnityEngine): runs simulated frames, level loads and object lifecycles for the host.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using UnityEngine.EventSystems;

namespace UnityEngine
{
    /// <summary>
    /// The host's handle on the engine: step frames, register and load scenes, press keys, reset between tests.
    /// Internally it keeps the live objects, scripts and coroutines and sends Unity's messages in Unity's order.
    /// </summary>
    public static class Engine
    {
        private static readonly List<GameObject> objects = new List<GameObject>();
        private static readonly List<MonoBehaviour> behaviours = new List<MonoBehaviour>();
        private static readonly List<Coroutine> coroutines = new List<Coroutine>();
        private static readonly List<Object> doomed = new List<Object>();
        private static readonly List<string> pendingLevels = new List<string>();
        private static readonly List<AsyncOperation> loads = new List<AsyncOperation>();
        private static readonly Dictionary<string, Action> scenes = new Dictionary<string, Action>();
        private static readonly Dictionary<(Type, string), MethodInfo> messages = new Dictionary<(Type, string), MethodInfo>();
        private static bool inFrame;
        private static int building;
        private static GameObject pressed;
        private static GameObject dragged;
        private static Vector2 pressPosition;
        private static Vector2 dragPosition;

        /// <summary>Length of one simulated frame in seconds (default 1/60).</summary>
        public static float FrameTime { get; set; } = 1f / 60f;

        /// <summary>What Application.internetReachability reports: this machine is online.</summary>
        public static NetworkReachability InternetReachability { get { return NetworkReachability.ReachableViaLocalAreaNetwork; } }

        /// <summary>Where the pointer is, in screen pixels: what Input.mousePosition reports.</summary>
        public static Vector3 MousePosition { get; set; }

        /// <summary>Set when the game calls Application.Quit.</summary>
        public static bool QuitRequested { get; internal set; }

        /// <summary>The last URL the game passed to Application.OpenURL.</summary>
        public static string LastUrl { get; internal set; }

        /// <summary>Exceptions thrown by scripts' messages and coroutines (Unity logs them and carries on, so does this).</summary>
        public static List<Exception> Exceptions { get; } = new List<Exception>();

        internal static string LevelName { get; private set; } = "";

        internal static bool Building { get { return building > 0; } }

        internal static IEnumerable<GameObject> Objects { get { return objects; } }

        /// <summary>
        /// Runs one frame: Destroy calls made between frames take effect, time advances by FrameTime (scaled by
        /// Time.timeScale), the pointer's drag, then Start, Update, coroutines, LateUpdate, OnGUI, end-of-frame
        /// coroutines, deferred Destroy and level loads requested during the frame.
        /// </summary>
        public static void Step()
        {
            FlushDestroys();
            inFrame = true;
            Time.Advance(FrameTime);
            Input.NextFrame();
            Drag();
            Each(null);
            Each("Update");
            Resume(false);
            Each("LateUpdate");
            foreach (Event e in Input.Events())
            {
                Event.current = e;
                Each("OnGUI");
            }
            Event.current = null;
            Resume(true);
            FlushDestroys();
            inFrame = false;
            string[] levels = pendingLevels.ToArray();
            pendingLevels.Clear();
            Array.ForEach(levels, LoadNow);
            foreach (AsyncOperation op in loads.ToArray())
            {
                op.progress = 0.9f;
                if (op.allowSceneActivation)
                {
                    loads.Remove(op);
                    LoadNow(op.level);
                    op.progress = 1f;
                    op.isDone = true;
                }
            }
        }

        /// <summary>Steps frames until the given unscaled time has passed.</summary>
        public static void Run(float seconds)
        {
            for (int i = (int)Math.Ceiling(seconds / FrameTime - 1e-4); i > 0; i--)
            {
                Step();
            }
        }

        /// <summary>
        /// Registers the builder that creates a level's objects when Application.LoadLevel(name) loads it. As in a
        /// Unity scene load, Awake/OnEnable of what it creates run after it returns (so it can wire fields first),
        /// and the references it leaves null are filled as a scene file would fill them (see Wire).
        /// </summary>
        public static void RegisterScene(string name, Action build) { scenes[name] = build; }

        /// <summary>Presses the key for the next frame (GetKeyDown/GetKey, an OnGUI key event); GetKeyUp is true the frame after.</summary>
        public static void PressKey(KeyCode key) { Input.Press(key); }

        /// <summary>
        /// Puts the pointer down at MousePosition on the object, as a touch there does: the first
        /// IPointerDownHandler on it or its parents is told, and the first object on it or its parents with an
        /// IDragHandler is dragged by the pointer's moves until it is lifted (told at each frame it moved).
        /// </summary>
        public static void PointerDown(GameObject target)
        {
            pressed = target;
            pressPosition = dragPosition = MousePosition;
            dragged = (target.GetComponentInParent<IDragHandler>() as Component)?.gameObject;
            target.GetComponentInParent<IPointerDownHandler>()?.OnPointerDown(Pointer());
        }

        /// <summary>
        /// Lifts the pointer put down by PointerDown: the object's IPointerUpHandler is told, and the dragged
        /// object's IEndDragHandlers too when the pointer moved in between (a swipe).
        /// </summary>
        public static void PointerUp()
        {
            Drag();
            GameObject target = pressed, drag = dragged;
            pressed = dragged = null;
            if (target == null)
            {
                return;
            }
            PointerEventData data = Pointer();
            target.GetComponentInParent<IPointerUpHandler>()?.OnPointerUp(data);
            if (drag != null && data.position != data.pressPosition)
            {
                Array.ForEach(drag.components.OfType<IEndDragHandler>().ToArray(), h => h.OnEndDrag(data));
            }
        }

        /// <summary>Tells the dragged object's IDragHandlers how far the pointer moved since they were last told.</summary>
        private static void Drag()
        {
            if (pressed != null && dragged != null && (Vector2)MousePosition != dragPosition)
            {
                PointerEventData data = Pointer();
                data.delta = data.position - dragPosition;
                dragPosition = data.position;
                Array.ForEach(dragged.components.OfType<IDragHandler>().ToArray(), h => h.OnDrag(data));
            }
        }

        /// <summary>
        /// The object a touch at the target's place lands on, as the event system's raycast finds it: the last drawn
        /// raycast target over that place, else the target itself (null for an inactive one). Root objects draw in
        /// the order of their Canvas's sortingOrder, then as made; an object's children draw over it, in order. A
        /// raycast target is an active, enabled Graphic under no CanvasGroup that lets raycasts through; it lies over
        /// the places its rect holds, or over the whole screen when it is at least the screen's size.
        /// </summary>
        public static GameObject Hit(GameObject target)
        {
            if (target == null || !target.activeInHierarchy)
            {
                return null;
            }
            List<GameObject> drawn = objects.Where(g => g.tr.parentTransform == null).OrderBy(g => g.GetComponent<Canvas>()?.sortingOrder ?? 0)
                .SelectMany(GameObject.Below).Where(g => g.activeInHierarchy).ToList();
            Vector3 place = target.tr.position;
            return drawn.Skip(drawn.IndexOf(target) + 1).LastOrDefault(g => Covers(g, place)) ?? target;
        }

        private static bool Covers(GameObject g, Vector3 place)
        {
            UI.Graphic graphic = g.GetComponent<UI.Graphic>();
            RectTransform rect = g.tr as RectTransform;
            if (graphic == null || !graphic.isEnabled || rect == null)
            {
                return false;
            }
            for (Transform t = g.tr; t != null; t = t.parentTransform)
            {
                CanvasGroup group = t.go.GetComponent<CanvasGroup>();
                if (group != null && group.isEnabled && !group.blocksRaycasts)
                {
                    return false;
                }
            }
            Vector2 size = rect.sizeDelta, offset = place - rect.position;
            return size.x >= Screen.width && size.y >= Screen.height
                || size.x > 0f && size.y > 0f && Mathf.Abs(offset.x) <= size.x / 2f && Mathf.Abs(offset.y) <= size.y / 2f;
        }

        private static PointerEventData Pointer()
        {
            return new PointerEventData { position = MousePosition, pressPosition = pressPosition };
        }

        /// <summary>Sends OnApplicationFocus(!paused) and OnApplicationPause(paused) to every live script.</summary>
        public static void Pause(bool paused)
        {
            Each("OnApplicationFocus", !paused);
            Each("OnApplicationPause", paused);
        }

        /// <summary>Sends OnApplicationQuit to every live script.</summary>
        public static void Quit() { Each("OnApplicationQuit"); }

        /// <summary>
        /// For tests: destroys every object (kept ones too), drops coroutines and pending work, and resets Time, Input,
        /// the level name, the in-memory PlayerPrefs (empty; the file is left alone) and the Resources cache.
        /// Scene registrations stay.
        /// </summary>
        public static void Reset()
        {
            for (int pass = 0; pass < 10 && objects.Count > 0; pass++)
            {
                // OnDestroy handlers may make new objects (e.g. a singleton's Instance); those go too.
                Array.ForEach(objects.Where(g => g.tr.parentTransform == null).ToArray(), DestroyNow);
            }
            objects.Clear();
            behaviours.Clear();
            coroutines.Clear();
            doomed.Clear();
            pendingLevels.Clear();
            loads.Clear();
            pressed = dragged = null;
            inFrame = false;
            building = 0;
            LevelName = "";
            QuitRequested = false;
            LastUrl = null;
            MousePosition = Vector3.zero;
            Exceptions.Clear();
            Time.Reset();
            Input.Reset();
            PlayerPrefs.Clear();
            Resources.ClearCache();
        }

        internal static void LoadLevel(string name)
        {
            if (!Known(name))
            {
                return;
            }
            if (inFrame)
            {
                pendingLevels.Add(name);
            }
            else
            {
                LoadNow(name);
            }
        }

        internal static AsyncOperation LoadLevelAsync(string name)
        {
            if (!Known(name))
            {
                return null;
            }
            AsyncOperation op = new AsyncOperation { level = name };
            loads.Add(op);
            return op;
        }

        private static bool Known(string name)
        {
            bool known = scenes.ContainsKey(name);
            if (!known)
            {
                Debug.LogError("Level '" + name + "' couldn't be loaded because it has not been registered.");
            }
            return known;
        }

        private static void LoadNow(string name)
        {
            Array.ForEach(objects.Where(g => g.tr.parentTransform == null && !g.keepOnLoad).ToArray(), DestroyNow);
            LevelName = name;
            building++;
            int first = objects.Count;
            try
            {
                scenes[name]();
                Wire(objects.Skip(first).ToList());
            }
            catch (Exception e)
            {
                Report(e);
            }
            building--;
            Array.ForEach(objects.Where(g => g.tr.parentTransform == null).ToArray(), Cascade);
        }

        /// <summary>
        /// What a scene file does for the builder's objects: in each script (theirs and those of the objects made
        /// here), a serialized reference (public or [SerializeField] field of a GameObject or component type) left
        /// null gets, for a script type or Canvas, the builder's object of that type if it made exactly one;
        /// otherwise a new GameObject named after the field, holding a new component of that type (an abstract
        /// type stays null). A reference to a destroyed object counts as set: a builder leaves a field None that way.
        /// </summary>
        private static void Wire(List<GameObject> scene)
        {
            Object[] made = scene.SelectMany(g => g.components).Where(c => c is Canvas || c.GetType().Assembly != typeof(Object).Assembly).ToArray();
            for (int i = 0; i < scene.Count; i++)
            {
                foreach (MonoBehaviour b in scene[i].components.OfType<MonoBehaviour>().Where(b => b.GetType().Assembly != typeof(Object).Assembly).ToArray())
                {
                    foreach (FieldInfo f in Serialized(b.GetType()).Where(f => f.FieldType == typeof(GameObject) || typeof(Component).IsAssignableFrom(f.FieldType)))
                    {
                        Object[] found = f.GetValue(b) != null ? null : made.Where(f.FieldType.IsInstanceOfType).Take(2).ToArray();
                        if (found?.Length == 1)
                        {
                            f.SetValue(b, found[0]);
                        }
                        else if (found != null && !f.FieldType.IsAbstract)
                        {
                            GameObject g = new GameObject(f.Name);
                            scene.Add(g);
                            f.SetValue(b, f.FieldType == typeof(GameObject) ? g : (object)g.AddComponent(f.FieldType));
                        }
                    }
                }
            }
        }

        /// <summary>
        /// The type's serialized fields below the engine's base classes: public or [SerializeField] (any with all),
        /// not readonly or [NonSerialized].
        /// </summary>
        internal static IEnumerable<FieldInfo> Serialized(Type type, bool all = false)
        {
            for (Type t = type; t != typeof(MonoBehaviour) && t != typeof(Behaviour) && t != typeof(Component) && t != typeof(object); t = t.BaseType)
            {
                foreach (FieldInfo f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                {
                    if ((all || f.IsPublic || f.IsDefined(typeof(SerializeField))) && !f.IsInitOnly && !f.IsDefined(typeof(NonSerializedAttribute)))
                    {
                        yield return f;
                    }
                }
            }
        }

        internal static void Register(GameObject g) { objects.Add(g); }

        internal static void Register(MonoBehaviour b) { behaviours.Add(b); }

        /// <summary>Brings every script in the object's hierarchy up to date with its active state.</summary>
        internal static void Cascade(GameObject g)
        {
            foreach (GameObject o in GameObject.Below(g).ToArray())
            {
                Array.ForEach(o.components.OfType<MonoBehaviour>().ToArray(), Refresh);
            }
        }

        /// <summary>
        /// Sends Awake the first time the script's object is active, and OnEnable/OnDisable when its enabled-and-active
        /// state changes; an inactive object's scripts lose their coroutines. Nothing wakes while a scene is built.
        /// </summary>
        internal static void Refresh(MonoBehaviour b)
        {
            if (b.destroyed)
            {
                return;
            }
            bool active = b.go.activeInHierarchy && building == 0;
            if (active && !b.awoken)
            {
                b.awoken = true;
                // As Unity's serializer leaves them, a script's serialized lists and arrays are never null.
                foreach (FieldInfo f in Serialized(b.GetType()).Where(f => (f.FieldType.IsArray || f.FieldType.IsGenericType && f.FieldType.GetGenericTypeDefinition() == typeof(List<>)) && f.GetValue(b) == null))
                {
                    f.SetValue(b, f.FieldType.IsArray ? Array.CreateInstance(f.FieldType.GetElementType(), 0) : Activator.CreateInstance(f.FieldType));
                }
                Send(b, "Awake");
            }
            if (!b.go.activeInHierarchy)
            {
                StopCoroutines(b, null);
            }
            bool live = active && b.enabled && !b.destroyed && b.go.activeInHierarchy;
            if (live != b.live)
            {
                b.live = live;
                Send(b, live ? "OnEnable" : "OnDisable");
            }
        }

        internal static void QueueDestroy(Object obj)
        {
            if (obj != null && !doomed.Contains(obj))
            {
                doomed.Add(obj);
            }
        }

        private static void FlushDestroys()
        {
            while (doomed.Count > 0)
            {
                Object[] batch = doomed.ToArray();
                doomed.Clear();
                Array.ForEach(batch, DestroyNow);
            }
        }

        /// <summary>Destroys now: OnDisable for live scripts, then OnDestroy for awoken ones; a GameObject takes its children along.</summary>
        internal static void DestroyNow(Object obj)
        {
            if (obj == null || obj is Transform)
            {
                return;
            }
            GameObject g = obj as GameObject;
            if (g != null)
            {
                g.dying = true;
            }
            List<GameObject> all = g == null ? new List<GameObject>() : GameObject.Below(g).ToList();
            Component[] parts = g == null ? new[] { obj as Component } : all.SelectMany(o => o.components).ToArray();
            foreach (MonoBehaviour b in parts.OfType<MonoBehaviour>().ToArray())
            {
                b.isEnabled = g != null && b.isEnabled;
                Refresh(b);
            }
            foreach (MonoBehaviour b in parts.OfType<MonoBehaviour>().Where(b => b.awoken).ToArray())
            {
                Send(b, "OnDestroy");
            }
            foreach (Component c in parts.Where(c => c != null))
            {
                c.destroyed = true;
                c.go.components.Remove(c);
                if (c is MonoBehaviour b)
                {
                    behaviours.Remove(b);
                    StopCoroutines(b, null);
                }
            }
            all.ForEach(o => { objects.Remove(o); o.destroyed = true; });
            g?.tr.parentTransform?.children.Remove(g.tr);
            obj.destroyed = true;
        }

        /// <summary>Sends the message to every live script (null: Start to those not started; others only after Start).</summary>
        private static void Each(string message, params object[] args)
        {
            foreach (MonoBehaviour b in behaviours.ToArray().Where(b => b.live && !b.destroyed))
            {
                if (message == null && !b.started)
                {
                    b.started = true;
                    Send(b, "Start");
                }
                else if (message != null && (b.started || args.Length > 0 || message == "OnApplicationQuit"))
                {
                    Send(b, message, args);
                }
            }
        }

        /// <summary>Calls the script's method of that name (any access) if it has one; an IEnumerator result runs as a coroutine.</summary>
        private static void Send(MonoBehaviour b, string message, params object[] args)
        {
            if (!messages.TryGetValue((b.GetType(), message), out MethodInfo method))
            {
                Type[] parameters = args.Length == 1 ? new[] { typeof(bool) } : Type.EmptyTypes;
                for (Type t = b.GetType(); method == null && t != typeof(MonoBehaviour); t = t.BaseType)
                {
                    method = t.GetMethod(message, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly, null, parameters, null);
                }
                messages[(b.GetType(), message)] = method;
            }
            try
            {
                if (method?.Invoke(b, BindingFlags.DoNotWrapExceptions, null, args, null) is IEnumerator routine && !b.destroyed)
                {
                    StartCoroutine(b, routine);
                }
            }
            catch (Exception e)
            {
                Report(e);
            }
        }

        private static void Report(Exception e)
        {
            Exceptions.Add(e);
            Debug.LogException(e);
        }

        internal static Coroutine StartCoroutine(MonoBehaviour owner, IEnumerator routine)
        {
            Coroutine c = new Coroutine { owner = owner, routine = routine };
            coroutines.Add(c);
            Advance(c);
            return c;
        }

        /// <summary>Stops the owner's coroutines running the routine (all of them for null).</summary>
        internal static void StopCoroutines(MonoBehaviour owner, IEnumerator routine)
        {
            foreach (Coroutine c in coroutines.Where(c => ReferenceEquals(c.owner, owner) && (routine == null || c.routine == routine)).ToArray())
            {
                c.done = true;
                coroutines.Remove(c);
            }
        }

        /// <summary>Runs the coroutine to its next yield and records what it waits on; a finished one resumes its waiter.</summary>
        private static void Advance(Coroutine c)
        {
            bool more = false;
            try
            {
                more = c.routine.MoveNext();
            }
            catch (Exception e)
            {
                Report(e);
            }
            if (c.done)
            {
                return;
            }
            if (!more)
            {
                c.done = true;
                coroutines.Remove(c);
                if (c.waiter != null && !c.waiter.done)
                {
                    Advance(c.waiter);
                }
                return;
            }
            c.frame = Time.frameCount;
            c.wait = c.routine.Current is IEnumerator nested ? StartCoroutine(c.owner, nested) : c.routine.Current;
            c.resumeAt = Time.exactTime + ((c.wait as WaitForSeconds)?.seconds ?? 0f);
            if (c.wait is Coroutine inner && !inner.done)
            {
                inner.waiter = c;
            }
        }

        /// <summary>Resumes the coroutines whose wait is over, or at the end of the frame those waiting for it.</summary>
        private static void Resume(bool endOfFrame)
        {
            foreach (Coroutine c in coroutines.ToArray())
            {
                bool later = Time.frameCount > c.frame;
                bool ready = c.wait switch
                {
                    WaitForEndOfFrame _ => endOfFrame,
                    WaitForSeconds _ => !endOfFrame && later && Time.exactTime >= c.resumeAt,
                    Coroutine inner => !endOfFrame && later && inner.done,
                    AsyncOperation op => !endOfFrame && op.isDone,
                    _ => !endOfFrame && later,
                };
                if (ready && !c.done && c.owner != null)
                {
                    Advance(c);
                }
            }
        }
    }
}
