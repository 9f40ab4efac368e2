// Stand-in for the Unity engine (UnityEngine): not Unity, only the objects, components and
// messages that the game's scripts use, run frame by frame by Host in a plain .NET process.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    public class Object
    {
        internal bool destroyed;

        public virtual string name { get; set; }

        static bool IsNull(Object o) { return o is null || o.destroyed; }

        // Unity's test: a destroyed object equals null and is false.
        public static implicit operator bool(Object o) { return !IsNull(o); }
        public static bool operator ==(Object a, Object b)
        {
            if (IsNull(a) || IsNull(b)) return IsNull(a) && IsNull(b);
            return ReferenceEquals(a, b);
        }
        public static bool operator !=(Object a, Object b) { return !(a == b); }

        public override string ToString() { return name + " (" + GetType().FullName + ")"; }

        internal Object Copy() { return (Object)MemberwiseClone(); }

        public static void Destroy(Object obj) { Host.ScheduleDestroy(obj); }

        public static void DontDestroyOnLoad(Object target)
        {
            // Unity accepts only a root object and warns on a child; here the child's topmost
            // ancestor is marked to survive scene loads instead.
            Transform t = target is GameObject g ? g.transform : ((Component)target).transform;
            while (t.parent != null) t = t.parent;
            t.gameObject.persistent = true;
        }

        public static T Instantiate<T>(T original) where T : Object { return Host.Clone(original); }
    }

    public sealed class GameObject : Object
    {
        internal readonly List<Component> components = new List<Component>();
        internal bool active = true;
        internal bool persistent;

        public string tag = "Untagged";
        public Transform transform { get; internal set; }
        public GameObject gameObject { get { return this; } }

        public GameObject(string name)
        {
            this.name = name;
            // Every transform here is a RectTransform, so UI scripts find one on any object.
            transform = new RectTransform();
            Attach(transform);
            Host.Register(this);
        }

        public bool activeSelf { get { return active; } }
        public bool activeInHierarchy
        {
            get { return active && !destroyed && (transform.parent == null || transform.parent.gameObject.activeInHierarchy); }
        }

        public void SetActive(bool value)
        {
            // Switching an object off only clears this flag; Unity would also send OnDisable to
            // its behaviours.
            active = value;
            if (value) Host.Wake(this);
        }

        internal void Attach(Component c)
        {
            c.gameObject = this;
            components.Add(c);
        }

        public T AddComponent<T>() where T : Component, new()
        {
            T c = new T();
            Attach(c);
            // Only Awake runs; on an active object Unity also calls OnEnable before AddComponent
            // returns.
            if (c is MonoBehaviour mb && activeInHierarchy) mb.Wake();
            return c;
        }

        public T GetComponent<T>() where T : class
        {
            return components.Where(c => !c.destroyed).OfType<T>().FirstOrDefault();
        }

        /// <summary>
        /// A name that no behaviour declares is silently ignored, whereas Unity by default logs an
        /// error that the message had no receiver.
        /// </summary>
        public void SendMessage(string methodName, object value = null)
        {
            foreach (MonoBehaviour mb in components.OfType<MonoBehaviour>().ToList())
            {
                if (!mb.destroyed) mb.Call(methodName, value);
            }
        }
    }

    public class Component : Object
    {
        public GameObject gameObject { get; internal set; }
        public Transform transform { get { return gameObject.transform; } }
        public string tag { get { return gameObject.tag; } }
        public override string name { get { return gameObject.name; } set { gameObject.name = value; } }

        public T GetComponent<T>() where T : class { return gameObject.GetComponent<T>(); }
    }

    public class Behaviour : Component
    {
        /// <summary>
        /// Setting this sends no OnEnable or OnDisable, as Unity would.
        /// </summary>
        public bool enabled { get; set; } = true;
    }

    public class MonoBehaviour : Behaviour
    {
        internal bool awoken;
        internal bool started;

        public static void print(object message) { Debug.Log(message); }

        public Coroutine StartCoroutine(IEnumerator routine) { return Host.StartCoroutine(this, routine); }
        public void StopAllCoroutines() { Host.StopCoroutines(this); }

        internal void Wake()
        {
            if (awoken) return;
            awoken = true;
            Call("Awake");
        }

        // Messages are found by name, public or private, as Unity finds them.
        internal void Call(string message, object argument = null)
        {
            for (Type t = GetType(); t != typeof(MonoBehaviour); t = t.BaseType)
            {
                var m = t.GetMethod(message, System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.Public
                    | System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.DeclaredOnly);
                if (m == null) continue;
                try
                {
                    m.Invoke(this, m.GetParameters().Length == 0 ? null : new[] { argument });
                }
                catch (System.Reflection.TargetInvocationException e)
                {
                    Debug.LogError(e.InnerException.ToString());
                }
                return;
            }
        }
    }

    public sealed class Coroutine { }

    public class Transform : Component
    {
        Transform m_parent;
        internal List<Transform> children = new List<Transform>();

        /// <summary>
        /// A plain stored value with no local or world space: moving a parent leaves its children's
        /// positions unchanged, unlike Unity.
        /// </summary>
        public Vector3 position { get; set; }
        public Vector3 localEulerAngles { get; set; }

        public Transform parent { get { return m_parent; } set { SetParent(value); } }
        public Transform GetChild(int index) { return children[index]; }

        /// <summary>
        /// worldPositionStays is ignored; nothing is moved or recomputed when the parent changes.
        /// </summary>
        public void SetParent(Transform parent, bool worldPositionStays = true)
        {
            if (m_parent != null) m_parent.children.Remove(this);
            m_parent = parent;
            if (parent != null) parent.children.Add(this);
        }

        internal Transform CloneFor(GameObject owner)
        {
            Transform t = (Transform)Copy();
            t.m_parent = null;
            t.children = new List<Transform>();
            t.gameObject = owner;
            return t;
        }
    }

    public class RectTransform : Transform
    {
        public Vector2 anchorMin { get; set; }
        public Vector2 anchorMax { get; set; }
        public Vector2 offsetMin { get; set; }
        public Vector2 offsetMax { get; set; }
        public Vector2 anchoredPosition { get; set; }
        public Vector2 sizeDelta { get; set; }
    }

    public class ScriptableObject : Object
    {
        /// <summary>
        /// Built with new() only, so no Awake or OnEnable is sent, as Unity does for a new
        /// ScriptableObject.
        /// </summary>
        public static T CreateInstance<T>() where T : ScriptableObject, new() { return new T(); }
    }

    [AttributeUsage(AttributeTargets.Field)]
    public sealed class SerializeField : Attribute { }

    [AttributeUsage(AttributeTargets.Class)]
    public sealed class CreateAssetMenuAttribute : Attribute
    {
        public string menuName { get; set; }
        public string fileName { get; set; }
    }

    public class TextAsset : Object
    {
        public TextAsset(string text) { this.text = text; }
        public string text { get; }
    }

    public class Texture : Object { }

    public class Texture2D : Texture
    {
        public Texture2D(int width, int height) { }

        // No image is decoded: a texture here only says that the bytes came.
        public bool LoadImage(byte[] data) { return data.Length > 0; }
    }

    public class Sprite : Object { }

    public class SpriteRenderer : Behaviour
    {
        public Sprite sprite { get; set; }
    }

    public class Animator : Behaviour
    {
        // What the scripts triggered, oldest first, for the host to read.
        public readonly List<string> triggers = new List<string>();

        public void SetTrigger(string name) { triggers.Add(name); }
    }

    public class Animation : Behaviour
    {
        // How long one play lasts, in seconds of frame time; set by the host.
        public float length = 1f;
        float m_endTime = -1f;

        public bool isPlaying { get { return Time.time < m_endTime; } }

        public bool Play()
        {
            m_endTime = Time.time + length;
            return true;
        }
    }

    public class Rigidbody2D : Component
    {
        public Vector2 velocity { get; set; }
        public float gravityScale { get; set; } = 1f;
        public float drag { get; set; }
        public bool simulated { get; set; } = true;

        // Nothing moves the body: a force only changes its velocity over one fixed step.
        public void AddForce(Vector2 force) { velocity += force * Time.fixedDeltaTime; }
    }

    public class Collider2D : Behaviour { }

    public class Collision2D
    {
        public Collision2D(Collider2D other) { collider = other; }
        public Collider2D collider { get; }
        public Transform transform { get { return collider.transform; } }
    }
}

namespace UnityEngine.SceneManagement
{
    public struct Scene
    {
        public string name;
    }

    public static class SceneManager
    {
        public static Scene GetActiveScene() { return new Scene { name = Host.ActiveScene }; }

        public static void LoadScene(string sceneName) { Host.LoadScene(sceneName); }
    }
}
