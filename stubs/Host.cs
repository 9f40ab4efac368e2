// Stand-in for the Unity engine's player loop: the only non-Unity API here. The host builds
// scenes in code, runs frames, presses the pointer and sends the physics messages itself.
using System;
using System.Collections;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Threading.Tasks;

namespace UnityEngine
{
    public static class Host
    {
        class Routine
        {
            public MonoBehaviour owner;
            public Stack<IEnumerator> stack = new Stack<IEnumerator>();
            public int startFrame;
        }

        static readonly List<GameObject> s_objects = new List<GameObject>();
        static readonly List<Routine> s_routines = new List<Routine>();
        static readonly List<Object> s_pendingDestroy = new List<Object>();
        static readonly Dictionary<string, Action> s_scenes = new Dictionary<string, Action>();

        internal static bool pointerDown;
        internal static int pressFrame = -1;

        public static readonly List<string> Log = new List<string>();
        public static string ActiveScene { get; private set; } = "";

        public static string PersistentDataPath { get; set; } = Path.Combine(
            Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData), "abseil-player");
        public static string ResourcesPath { get; set; } = Path.Combine(AppContext.BaseDirectory, "Resources");
        public static string Version { get; set; } = "1.0";
        public static string Identifier { get; set; } = "com.example.abseil";
        public static RuntimePlatform Platform { get; set; } = RuntimePlatform.LinuxPlayer;

        /// <summary>Registers what building a scene of this name does, for SceneManager.LoadScene.</summary>
        public static void AddScene(string name, Action build) { s_scenes[name] = build; }

        public static void Press()
        {
            pointerDown = true;
            pressFrame = Time.frameCount + 1;
        }

        public static void Release() { pointerDown = false; }

        // Task continuations that the scripts queue from a frame run on the main thread at the start
        // of the next one, so a frame that takes microseconds here can't outrun them.
        sealed class MainThreadScheduler : TaskScheduler
        {
            readonly ConcurrentQueue<Task> m_queue = new ConcurrentQueue<Task>();

            protected override void QueueTask(Task task) { m_queue.Enqueue(task); }
            protected override bool TryExecuteTaskInline(Task task, bool queued) { return !queued && TryExecuteTask(task); }
            protected override IEnumerable<Task> GetScheduledTasks() { return m_queue.ToArray(); }

            public void Run(Action body)
            {
                Task frame = new Task(() =>
                {
                    Task queued;
                    for (int n = m_queue.Count; n > 0 && m_queue.TryDequeue(out queued); n--) TryExecuteTask(queued);
                    body();
                });
                frame.RunSynchronously(this);
                if (frame.Exception != null) throw frame.Exception.InnerException;
            }
        }

        static readonly MainThreadScheduler s_scheduler = new MainThreadScheduler();

        /// <summary>One frame: Start for new behaviours, FixedUpdate, Update, coroutines, destroys.</summary>
        public static void Frame() { s_scheduler.Run(RunFrame); }

        static void RunFrame()
        {
            Time.frameCount++;
            // Game time advances by exactly fixedDeltaTime each frame, however long the frame
            // really took. In Unity, Time.time follows the real time that has elapsed.
            Time.time += Time.fixedDeltaTime;

            foreach (MonoBehaviour b in Live())
            {
                if (!b.started && Runs(b))
                {
                    b.started = true;
                    b.Call("Start");
                }
            }
            // FixedUpdate runs exactly once per frame here. Unity runs it zero or more times per
            // frame so that it keeps a fixed time step.
            foreach (MonoBehaviour b in Live()) if (b.started && Runs(b)) b.Call("FixedUpdate");
            foreach (MonoBehaviour b in Live()) if (b.started && Runs(b)) b.Call("Update");

            foreach (Routine r in s_routines.ToList())
            {
                if (r.startFrame == Time.frameCount || !s_routines.Contains(r)) continue;
                if (r.owner.destroyed || !r.owner.gameObject.activeInHierarchy || !Step(r)) s_routines.Remove(r);
            }

            ApplyDestroys();
        }

        public static void Frames(int count)
        {
            for (int i = 0; i < count; i++) Frame();
        }

        /// <summary>Runs frames until the condition holds; false when it never did within the limit.</summary>
        public static bool RunUntil(Func<bool> condition, int maxFrames = 2000)
        {
            for (int i = 0; i < maxFrames && !condition(); i++) Frame();
            return condition();
        }

        /// <summary>A new launch: every object goes, with the frame count, the log and the loaded prefs.</summary>
        public static void Reset()
        {
            foreach (GameObject g in s_objects.ToList()) DestroyNow(g);
            s_objects.Clear();
            s_routines.Clear();
            s_pendingDestroy.Clear();
            s_scenes.Clear();
            Log.Clear();
            ActiveScene = "";
            pointerDown = false;
            Time.frameCount = 0;
            Time.time = 0f;
            PlayerPrefs.Unload();
        }

        static List<MonoBehaviour> Live()
        {
            return s_objects.Where(g => g.activeInHierarchy).SelectMany(g => g.components.OfType<MonoBehaviour>()).ToList();
        }

        static bool Runs(MonoBehaviour b) { return !b.destroyed && b.awoken && b.enabled && b.gameObject.activeInHierarchy; }

        internal static void Register(GameObject g) { s_objects.Add(g); }

        internal static void Wake(GameObject g)
        {
            if (!g.activeInHierarchy) return;
            foreach (MonoBehaviour mb in g.components.OfType<MonoBehaviour>().ToList()) mb.Wake();
            foreach (Transform child in g.transform.children.ToList()) Wake(child.gameObject);
        }

        internal static Coroutine StartCoroutine(MonoBehaviour owner, IEnumerator routine)
        {
            Routine r = new Routine { owner = owner, startFrame = Time.frameCount };
            r.stack.Push(routine);
            Action firstStep = () => { if (Step(r)) s_routines.Add(r); };
            if (TaskScheduler.Current == s_scheduler) firstStep();
            else s_scheduler.Run(firstStep);
            return new Coroutine();
        }

        internal static void StopCoroutines(MonoBehaviour owner) { s_routines.RemoveAll(r => r.owner == owner); }

        // Runs the routine to its next wait; an IEnumerator it yields runs to its end first.
        static bool Step(Routine r)
        {
            while (r.stack.Count > 0)
            {
                IEnumerator top = r.stack.Peek();
                try
                {
                    if (!top.MoveNext())
                    {
                        r.stack.Pop();
                        continue;
                    }
                }
                catch (Exception e)
                {
                    Debug.LogError(e.ToString());
                    return false;
                }
                if (top.Current is IEnumerator nested)
                {
                    r.stack.Push(nested);
                    continue;
                }
                return true;
            }
            return false;
        }

        internal static void ScheduleDestroy(Object o)
        {
            if (o != null && !s_pendingDestroy.Contains(o)) s_pendingDestroy.Add(o);
        }

        static void ApplyDestroys()
        {
            while (s_pendingDestroy.Count > 0)
            {
                List<Object> batch = s_pendingDestroy.ToList();
                s_pendingDestroy.Clear();
                foreach (Object o in batch) DestroyNow(o);
            }
        }

        static void DestroyNow(Object o)
        {
            if (o.destroyed) return;
            if (o is GameObject g)
            {
                foreach (Transform child in g.transform.children.ToList()) DestroyNow(child.gameObject);
                foreach (Component c in g.components.ToList()) DestroyComponent(c);
                g.destroyed = true;
                g.transform.SetParent(null);
                s_objects.Remove(g);
            }
            else if (o is Component c)
            {
                DestroyComponent(c);
                c.gameObject.components.Remove(c);
            }
            else o.destroyed = true;
        }

        static void DestroyComponent(Component c)
        {
            if (c is MonoBehaviour mb && mb.awoken) mb.Call("OnDestroy");
            c.destroyed = true;
        }

        internal static void LoadScene(string name)
        {
            foreach (GameObject g in s_objects.Where(g => g.transform.parent == null && !g.persistent).ToList())
            {
                ScheduleDestroy(g);
            }
            ActiveScene = name;
            Action build;
            // The new scene is built at once, inside the caller's frame, while the old scene's
            // root objects are destroyed only at the end of this frame. So for the rest of the
            // frame both scenes exist together. In Unity, LoadScene completes only in the next
            // frame.
            if (s_scenes.TryGetValue(name, out build)) build();
            else Debug.LogError("Scene '" + name + "' couldn't be loaded");
        }

        // Copies the object's hierarchy; references inside the copy point at the copy.
        internal static T Clone<T>(T original) where T : Object
        {
            Dictionary<Object, Object> map = new Dictionary<Object, Object>();
            GameObject source = original as GameObject ?? ((Component)(Object)original).gameObject;
            GameObject copy = CloneTree(source, null, map);
            foreach (Component c in map.Values.OfType<Component>()) Remap(c, map);
            Wake(copy);
            return (T)map[original];
        }

        static GameObject CloneTree(GameObject source, Transform parent, Dictionary<Object, Object> map)
        {
            GameObject g = new GameObject(parent == null ? source.name + "(Clone)" : source.name);
            g.tag = source.tag;
            g.active = source.active;
            g.components.Clear();
            map[source] = g;
            foreach (Component c in source.components)
            {
                Component copy = c is Transform t ? t.CloneFor(g) : (Component)c.Copy();
                if (copy is MonoBehaviour mb) mb.awoken = mb.started = false;
                if (copy is Transform ct) g.transform = ct;
                g.Attach(copy);
                map[c] = copy;
            }
            g.transform.SetParent(parent, false);
            foreach (Transform child in source.transform.children.ToList()) CloneTree(child.gameObject, g.transform, map);
            return g;
        }

        static void Remap(Component c, Dictionary<Object, Object> map)
        {
            for (Type t = c.GetType(); t != null && t != typeof(Component); t = t.BaseType)
            {
                // Only fields that hold an Object directly are pointed at the copy. A reference
                // inside an array or list still points at the original hierarchy, unlike Unity's
                // Instantiate, which also remaps serialized references held in arrays and lists.
                foreach (FieldInfo f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                {
                    Object value = f.GetValue(c) as Object;
                    Object copy;
                    if (value is not null && map.TryGetValue(value, out copy)) f.SetValue(c, copy);
                }
            }
        }
    }
}
