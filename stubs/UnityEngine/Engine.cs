// Stand-in of the Unity engine: the player loop. Not a Unity type; it is the part that Unity's
// native runtime plays. A host (the example, the tests) steps frames; the engine keeps the scene's
// objects, makes the lifecycle calls by name as Unity does, runs coroutines and destroys objects at
// the end of a frame. No rendering.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Threading;

namespace UnityEngine
{
    /// <summary>
    /// Step first empties the scheduler's queue of continuations, then runs the frame itself as a
    /// task on that same scheduler. The internal hooks for activation, enabling, destroying and
    /// cloning send lifecycle messages through FindMethod, which caches for each type the
    /// parameterless method of each name, including names it does not find. Delayed destroys wait
    /// in a list until Time.time reaches their due time, and they run at the end of a frame.
    /// </summary>
    public static class Engine
    {
        static readonly List<GameObject> _objects = new List<GameObject>();
        static readonly List<KeyValuePair<Object, float>> _pendingDestroy = new List<KeyValuePair<Object, float>>();
        static readonly Dictionary<Type, Dictionary<string, MethodInfo>> _methods = new Dictionary<Type, Dictionary<string, MethodInfo>>();

        /// <summary>Simulated seconds per frame.</summary>
        public static float FrameStep = 1f / 30f;
        public static int MainThreadId { get; private set; } = Thread.CurrentThread.ManagedThreadId;

        /// <summary>Called by a host before anything else, on the thread that will step frames.</summary>
        public static void Init(string persistentDataPath)
        {
            MainThreadId = Thread.CurrentThread.ManagedThreadId;
            Application.persistentDataPath = persistentDataPath;
            Application.isPlaying = true;
        }

        /// <summary>A blank prefab asset: an object outside the scene, instantiated by the game.</summary>
        public static GameObject CreatePrefab(string name)
        {
            var g = new GameObject(name);
            g._isAsset = true;
            return g;
        }

        /// <summary>
        /// The main thread's task scheduler. A frame runs as a task on it, so a continuation that
        /// the game attaches during a frame (ContinueWith) runs on the main thread in a later
        /// frame, as on Unity's main thread.
        /// </summary>
        public static readonly MainThreadScheduler Scheduler = new MainThreadScheduler();

        /// <summary>Runs one frame: queued continuations, Start, Update, coroutines, LateUpdate,
        /// end of frame, destroys.</summary>
        public static void Step()
        {
            Scheduler.RunQueued();
            Run(RunFrame);
        }

        /// <summary>Runs host work on the main thread as the engine would: scene loading, input.</summary>
        public static void Run(Action action)
        {
            var work = new System.Threading.Tasks.Task(action);
            work.RunSynchronously(Scheduler);
            if (work.Exception != null) Debug.LogException(work.Exception.InnerException);
        }

        /// <summary>
        /// Unlike Unity, a frame here calls no FixedUpdate, OnGUI or other physics and rendering
        /// messages. Only Start, Update, coroutines and LateUpdate run, and Time advances by the
        /// fixed FrameStep each frame rather than by real elapsed time.
        /// </summary>
        static void RunFrame()
        {
            Time.Advance(FrameStep);
            var behaviours = LiveComponents().OfType<MonoBehaviour>().ToList();
            foreach (var mb in behaviours)
            {
                if (mb.isActiveAndEnabled && !mb._started)
                {
                    mb._started = true;
                    Invoke(mb, "Start");
                }
            }
            foreach (var mb in behaviours) if (mb._started && mb.isActiveAndEnabled) Invoke(mb, "Update");
            StepCoroutines(behaviours, false);
            foreach (var mb in behaviours) if (mb._started && mb.isActiveAndEnabled) Invoke(mb, "LateUpdate");
            StepCoroutines(behaviours, true);
            ProcessDestroys();
        }

        public sealed class MainThreadScheduler : System.Threading.Tasks.TaskScheduler
        {
            readonly System.Collections.Concurrent.ConcurrentQueue<System.Threading.Tasks.Task> _queue = new System.Collections.Concurrent.ConcurrentQueue<System.Threading.Tasks.Task>();

            internal void RunQueued()
            {
                for (var n = _queue.Count; n > 0; n--)
                {
                    System.Threading.Tasks.Task task;
                    // A continuation that throws is logged, as the engine logs an exception on the main thread.
                    if (_queue.TryDequeue(out task) && TryExecuteTask(task) && task.Exception != null) Debug.LogException(task.Exception.InnerException);
                }
            }

            protected override void QueueTask(System.Threading.Tasks.Task task) { _queue.Enqueue(task); }

            protected override bool TryExecuteTaskInline(System.Threading.Tasks.Task task, bool taskWasPreviouslyQueued)
            {
                return Thread.CurrentThread.ManagedThreadId == MainThreadId && TryExecuteTask(task);
            }

            protected override IEnumerable<System.Threading.Tasks.Task> GetScheduledTasks() { return _queue.ToArray(); }
        }

        /// <summary>A parameterless Unity message (OnApplicationQuit) to every live behaviour.</summary>
        public static void SendToAll(string message)
        {
            foreach (var mb in LiveComponents().OfType<MonoBehaviour>().ToList()) Invoke(mb, message);
        }

        static void StepCoroutines(List<MonoBehaviour> behaviours, bool endOfFrame)
        {
            foreach (var mb in behaviours)
            {
                if (mb._destroyed || !mb.gameObject.activeInHierarchy) continue;
                foreach (var co in mb._coroutines.ToList())
                {
                    if (!co.Done && co.Ready(endOfFrame)) co.Step();
                }
            }
        }

        internal static void Register(GameObject g) { lock (_objects) _objects.Add(g); }

        internal static List<GameObject> LiveObjects()
        {
            lock (_objects) return _objects.Where(g => !g._destroyed).ToList();
        }

        internal static List<Component> LiveComponents()
        {
            return LiveObjects().SelectMany(g => g._components.Where(c => !c._destroyed).ToList()).ToList();
        }

        internal static void Collect<T>(Transform t, bool includeInactive, List<T> list)
        {
            if (!includeInactive && !t.gameObject.activeInTree) return;
            list.AddRange(t.gameObject.GetComponents<T>());
            foreach (var c in t._children.ToList()) Collect(c, includeInactive, list);
        }

        internal static MethodInfo FindMethod(Type type, string name)
        {
            lock (_methods)
            {
                Dictionary<string, MethodInfo> byName;
                if (!_methods.TryGetValue(type, out byName)) _methods[type] = byName = new Dictionary<string, MethodInfo>();
                MethodInfo found;
                if (byName.TryGetValue(name, out found)) return found;
                for (var t = type; t != null && t != typeof(MonoBehaviour); t = t.BaseType)
                {
                    found = t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly)
                        .FirstOrDefault(m => m.Name == name && m.GetParameters().Length == 0);
                    if (found != null) break;
                }
                byName[name] = found;
                return found;
            }
        }

        internal static void Invoke(Component c, string name)
        {
            var m = FindMethod(c.GetType(), name);
            if (m == null) return;
            try
            {
                var result = m.Invoke(c, null);
                var routine = result as IEnumerator;
                if (routine != null) ((MonoBehaviour)c).StartCoroutine(routine);
            }
            catch (TargetInvocationException e)
            {
                Debug.LogException(e.InnerException);
            }
        }

        // ---- activation ----

        internal struct ActiveState { public MonoBehaviour Behaviour; public bool GameObjectActive; public bool Enabled; }

        internal static List<ActiveState> ActiveStates(GameObject root)
        {
            var list = new List<ActiveState>();
            foreach (var mb in root.transform.GetComponentsInChildren<MonoBehaviour>(true))
                list.Add(new ActiveState { Behaviour = mb, GameObjectActive = mb.gameObject.activeInHierarchy, Enabled = mb.isActiveAndEnabled });
            return list;
        }

        internal static void ApplyActiveChanges(List<ActiveState> before)
        {
            foreach (var s in before)
            {
                var mb = s.Behaviour;
                if (mb._destroyed) continue;
                var goActive = mb.gameObject.activeInHierarchy;
                if (goActive && !mb._awoken)
                {
                    mb._awoken = true;
                    Invoke(mb, "Awake");
                }
                if (mb.isActiveAndEnabled && !s.Enabled) Invoke(mb, "OnEnable");
                else if (!mb.isActiveAndEnabled && s.Enabled) Invoke(mb, "OnDisable");
                if (!goActive && s.GameObjectActive) mb.StopAllCoroutines();
            }
        }

        internal static void Added(Component c)
        {
            var mb = c as MonoBehaviour;
            if (mb == null || !c.gameObject.activeInHierarchy) return;
            mb._awoken = true;
            Invoke(mb, "Awake");
            if (mb.isActiveAndEnabled) Invoke(mb, "OnEnable");
        }

        internal static void EnabledChanged(Behaviour b, bool wasActive)
        {
            var mb = b as MonoBehaviour;
            if (mb == null || mb._destroyed) return;
            if (mb.isActiveAndEnabled && !wasActive)
            {
                if (!mb._awoken) { mb._awoken = true; Invoke(mb, "Awake"); }
                Invoke(mb, "OnEnable");
            }
            else if (!mb.isActiveAndEnabled && wasActive) Invoke(mb, "OnDisable");
        }

        // ---- destruction ----

        internal static void ScheduleDestroy(Object obj, float delay)
        {
            _pendingDestroy.Add(new KeyValuePair<Object, float>(obj, Time.time + delay));
        }

        static void ProcessDestroys()
        {
            var due = _pendingDestroy.Where(p => p.Value <= Time.time).ToList();
            foreach (var p in due)
            {
                _pendingDestroy.Remove(p);
                if (!p.Key._destroyed) DestroyNow(p.Key);
            }
        }

        internal static void DestroyNow(Object obj)
        {
            var g = obj as GameObject;
            if (g != null)
            {
                foreach (var child in g.transform._children.ToList()) DestroyNow(child.gameObject);
                foreach (var c in g._components.ToList().AsEnumerable().Reverse()) DestroyComponent(c);
                var parent = g.transform._parent;
                if (parent != null) parent._children.Remove(g.transform);
                g._destroyed = true;
                lock (_objects) _objects.Remove(g);
                return;
            }
            var comp = obj as Component;
            if (comp != null)
            {
                DestroyComponent(comp);
                comp.gameObject._components.Remove(comp);
                return;
            }
            obj._destroyed = true;
        }

        static void DestroyComponent(Component c)
        {
            var mb = c as MonoBehaviour;
            if (mb != null)
            {
                if (mb.isActiveAndEnabled) Invoke(mb, "OnDisable");
                mb.StopAllCoroutines();
                if (mb._awoken) Invoke(mb, "OnDestroy");
            }
            c._destroyed = true;
        }

        // ---- instantiation ----

        internal static Object Clone(Object original, Transform parent)
        {
            if (ReferenceEquals(original, null)) throw new ArgumentException("The Object you want to instantiate is null.");
            var go = original as GameObject;
            var comp = original as Component;
            if (go == null && comp == null) return original.CloneShallow();

            var source = go ?? comp.gameObject;
            var map = new Dictionary<Object, Object>();
            var copy = CopyHierarchy(source, map);
            copy.name = source.name + "(Clone)";
            copy._isAsset = true;
            if (parent != null) copy.transform.SetParent(parent, false);
            foreach (var pair in map) if (pair.Key is Component) CopyFields((Component)pair.Key, (Component)pair.Value, map);
            var before = ActiveStates(copy);
            copy._isAsset = false;
            ApplyActiveChanges(before);
            return go != null ? copy : map[comp];
        }

        static GameObject CopyHierarchy(GameObject source, Dictionary<Object, Object> map)
        {
            var copy = new GameObject(source.name);
            copy._isAsset = true;
            map[source] = copy;
            map[source.transform] = copy.transform;
            foreach (var c in source._components.Skip(1).Where(c => !c._destroyed)) map[c] = copy.AddComponent(c.GetType());
            foreach (var child in source.transform._children)
            {
                var childCopy = CopyHierarchy(child.gameObject, map);
                childCopy.transform.SetParent(copy.transform, false);
                childCopy._isAsset = false;
            }
            if (!source.activeSelf) copy.SetActive(false);
            return copy;
        }

        static readonly HashSet<string> _engineFields = new HashSet<string> { "_gameObject", "_parent", "_awoken", "_started" };

        static void CopyFields(Component from, Component to, Dictionary<Object, Object> map)
        {
            for (var t = from.GetType(); t != typeof(Object); t = t.BaseType)
            {
                var engineType = t.Assembly == typeof(Engine).Assembly;
                foreach (var f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                {
                    if (_engineFields.Contains(f.Name) || f.IsInitOnly || f.IsNotSerialized) continue;
                    // UnityEvent fields are not copied, so a clone keeps whatever its own new
                    // instance got when it was added and does not get the original's persistent
                    // listeners, unlike Unity's Instantiate.
                    if (typeof(Events.UnityEventBase).IsAssignableFrom(f.FieldType)) continue;
                    if (!engineType && !f.IsPublic && f.GetCustomAttribute<SerializeField>() == null) continue;
                    f.SetValue(to, Remap(f.GetValue(from), map));
                }
            }
        }

        /// <summary>
        /// Unity gives a clone its own copy of serialized arrays, lists and plain serializable
        /// class instances. Here an array of value types, and any object that is not an Object, an
        /// array of reference types or a List&lt;T&gt;, comes back as the same reference, so the
        /// original and the clone share it, and Objects nested inside such a value are not
        /// remapped.
        /// </summary>
        static object Remap(object value, Dictionary<Object, Object> map)
        {
            var o = value as Object;
            if (o != null) { Object mapped; return map.TryGetValue(o, out mapped) ? mapped : o; }
            var array = value as Array;
            if (array != null && !array.GetType().GetElementType().IsValueType)
            {
                var copy = (Array)array.Clone();
                for (var i = 0; i < copy.Length; i++) copy.SetValue(Remap(copy.GetValue(i), map), i);
                return copy;
            }
            var list = value as IList;
            if (list != null && value.GetType().IsGenericType && value.GetType().GetGenericTypeDefinition() == typeof(List<>))
            {
                var copy = (IList)Activator.CreateInstance(value.GetType());
                foreach (var item in list) copy.Add(Remap(item, map));
                return copy;
            }
            return value;
        }
    }
}
