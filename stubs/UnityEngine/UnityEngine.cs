// Stand-in for the Unity engine, not the engine itself: the few UnityEngine types that the game's
// scripts call, with Unity's life cycle (Awake, OnEnable, Start, Update, OnDisable), coroutines and
// Instantiate, so that the scripts build and run as a console program. Nothing is drawn, played or
// read from a device: AudioSource.PlayOneShot and Gizmos.DrawLine print one line each, and Host
// plays the part of the player loop and the editor.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
    public record struct Vector2(float x, float y);

    public record struct Vector3(float x, float y, float z)
    {
        public Vector3(float x, float y) : this(x, y, 0f) { }
        public static Vector3 operator +(Vector3 a, Vector3 b) => new(a.x + b.x, a.y + b.y, a.z + b.z);
        public static Vector3 operator -(Vector3 a, Vector3 b) => new(a.x - b.x, a.y - b.y, a.z - b.z);
        public static Vector3 operator *(Vector3 a, float d) => new(a.x * d, a.y * d, a.z * d);
        public static implicit operator Vector3(Vector2 v) => new(v.x, v.y, 0f);
        public static implicit operator Vector2(Vector3 v) => new(v.x, v.y);
    }

    public record struct Quaternion(float x, float y, float z, float w)
    {
        public static Quaternion identity => new(0f, 0f, 0f, 1f);
    }

    public record struct Color(float r, float g, float b, float a)
    {
        public static Color red => new(1f, 0f, 0f, 1f);
        public static Color black => new(0f, 0f, 0f, 1f);
        public static Color white => new(1f, 1f, 1f, 1f);
    }

    public static class Random
    {
        static System.Random random = new System.Random();
        public static int seed { set { random = new System.Random(value); } }
        // Both ends included, as in Unity.
        public static float Range(float min, float max) => min + random.Next(0x1000001) / (float)0x1000000 * (max - min);
        public static int Range(int min, int max) => max > min ? random.Next(min, max) : min;
    }

    public static class Time
    {
        public static float time { get; internal set; }
        public static float deltaTime { get; internal set; }
        internal static int frameCount;
    }

    public static class Mathf
    {
        public static float Abs(float f) => Math.Abs(f);
    }

    public static class Screen
    {
        /// <summary>
        /// Fixed at 1920 by 1080 and settable here; Unity reports the actual screen size.
        /// </summary>
        public static int width { get; set; } = 1920;
        public static int height { get; set; } = 1080;
    }

    public static class Input
    {
        internal static readonly Dictionary<string, float> axes = new();
        public static float GetAxis(string axisName) => axes.TryGetValue(axisName, out float value) ? value : 0f;
    }

    public static class Gizmos
    {
        public static Color color { get; set; }
        public static void DrawLine(Vector3 from, Vector3 to) => Console.WriteLine($"gizmo line ({from.x}, {from.y}) -> ({to.x}, {to.y})");
    }

    public class HeaderAttribute : Attribute
    {
        public HeaderAttribute(string header) { }
    }

    public class SerializeField : Attribute { }

    public class WaitForSeconds
    {
        internal readonly float seconds;
        public WaitForSeconds(float seconds) { this.seconds = seconds; }
    }

    public class Object
    {
        public string name { get; set; }

        /// <summary>
        /// Only null converts to false here; in Unity a destroyed object also tests false.
        /// </summary>
        public static implicit operator bool(Object o) => o is not null;

        /// <summary>
        /// Copies the whole hierarchy with its public and [SerializeField] fields; references to
        /// objects inside the copy point at their copies. The copy keeps the original's active state.
        /// </summary>
        public static GameObject Instantiate(GameObject original, Vector3 position, Quaternion rotation)
        {
            var map = new Dictionary<Object, Object>();
            GameObject copy = CloneTree(original, map);
            copy.activeSelf = false;
            foreach (var (from, to) in map)
            {
                for (Type t = from.GetType(); from is Component && t != typeof(Component); t = t.BaseType)
                {
                    foreach (FieldInfo field in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                    {
                        if ((field.IsPublic || field.IsDefined(typeof(SerializeField))) && !field.IsInitOnly)
                            field.SetValue(to, Remap(field.GetValue(from), map));
                    }
                }
            }
            copy.transform.position = position;
            copy.transform.rotation = rotation;
            copy.SetActive(original.activeSelf);
            return copy;
        }

        static GameObject CloneTree(GameObject original, Dictionary<Object, Object> map)
        {
            var copy = new GameObject(original.name) { tag = original.tag, activeSelf = original.activeSelf };
            map[original] = copy;
            map[original.transform] = copy.transform;
            foreach (Component component in original.components.Skip(1))
                map[component] = copy.Attach((Component)Activator.CreateInstance(component.GetType()));
            foreach (Transform child in original.transform.children)
                CloneTree(child.gameObject, map).transform.SetParent(copy.transform);
            return copy;
        }

        static object Remap(object value, Dictionary<Object, Object> map)
        {
            switch (value)
            {
                case Object o when map.TryGetValue(o, out Object copy):
                    return copy;
                case StateMachineBehaviour behaviour:
                    return behaviour.Clone();
                case Array array:
                    Array items = Array.CreateInstance(array.GetType().GetElementType(), array.Length);
                    for (int i = 0; i < array.Length; i++)
                        items.SetValue(Remap(array.GetValue(i), map), i);
                    return items;
                default:
                    return value;
            }
        }

        public static T[] FindObjectsOfType<T>() => GameObject.all.Where(g => g.activeInHierarchy).SelectMany(g => g.components.OfType<T>()).ToArray();
    }

    public class GameObject : Object
    {
        internal static readonly List<GameObject> all = new();
        internal readonly List<Component> components = new();

        public GameObject(string name = "New Game Object")
        {
            this.name = name;
            Attach(new Transform());
            all.Add(this);
        }

        public Transform transform => (Transform)components[0];
        /// <summary>
        /// Any string is accepted here; Unity throws when a tag that is not defined in the project
        /// is set.
        /// </summary>
        public string tag { get; set; } = "Untagged";
        public bool activeSelf { get; internal set; } = true;
        public bool activeInHierarchy => activeSelf && (!transform.parent || transform.parent.gameObject.activeInHierarchy);

        internal Component Attach(Component component)
        {
            component.gameObject = this;
            components.Add(component);
            return component;
        }

        public T AddComponent<T>() where T : Component, new()
        {
            var component = (T)Attach(new T());
            if (activeInHierarchy && component is MonoBehaviour behaviour)
                behaviour.Activate();
            return component;
        }

        public T GetComponent<T>() => components.OfType<T>().FirstOrDefault();

        public T[] GetComponentsInChildren<T>(bool includeInactive = false)
        {
            var found = new List<T>();
            if (includeInactive || activeInHierarchy)
                found.AddRange(components.OfType<T>());
            foreach (Transform child in transform.children)
                found.AddRange(child.gameObject.GetComponentsInChildren<T>(includeInactive));
            return found.ToArray();
        }

        public void SetActive(bool value)
        {
            bool wasActive = activeInHierarchy;
            activeSelf = value;
            if (wasActive != activeInHierarchy)
                Propagate(value);
        }

        // Calls Awake/OnEnable or OnDisable through this object and its children, component by
        // component, stopping where a callback has changed the object's state again.
        void Propagate(bool active)
        {
            foreach (MonoBehaviour behaviour in components.OfType<MonoBehaviour>().ToList())
            {
                if (activeInHierarchy != active)
                    return;
                if (active)
                    behaviour.Activate();
                else
                    behaviour.Deactivate();
            }
            foreach (Transform child in transform.children.ToList())
            {
                if (child.parent == transform && child.gameObject.activeSelf && activeInHierarchy == active)
                    child.gameObject.Propagate(active);
            }
        }

        /// <summary>
        /// An undefined tag gives null here and an empty array from FindGameObjectsWithTag; Unity
        /// throws in both cases.
        /// </summary>
        public static GameObject FindGameObjectWithTag(string tag) => FindGameObjectsWithTag(tag).FirstOrDefault();

        public static GameObject[] FindGameObjectsWithTag(string tag) => all.Where(g => g.activeInHierarchy && g.tag == tag).ToArray();
    }

    public class Component : Object
    {
        public GameObject gameObject { get; internal set; }
        public Transform transform => gameObject.transform;
        public T GetComponent<T>() => gameObject.GetComponent<T>();
        public T[] GetComponentsInChildren<T>(bool includeInactive = false) => gameObject.GetComponentsInChildren<T>(includeInactive);
    }

    public class Transform : Component
    {
        public Vector3 localPosition;
        public Vector3 localScale = new(1f, 1f, 1f);
        /// <summary>
        /// A plain stored field that ignores the parent, unlike Unity's world-space rotation
        /// property.
        /// </summary>
        public Quaternion rotation = Quaternion.identity;
        internal readonly List<Transform> children = new();

        public Transform parent { get; private set; }
        public int childCount => children.Count;
        public Transform GetChild(int index) => children[index];

        public Vector3 position
        {
            // Only adds the parent's position: parent rotation and scale are ignored, unlike
            // Unity's transform.
            get => parent ? parent.position + localPosition : localPosition;
            set => localPosition = parent ? value - parent.position : value;
        }

        public void SetParent(Transform newParent)
        {
            Vector3 world = position;
            parent?.children.Remove(this);
            parent = newParent;
            newParent?.children.Add(this);
            position = world;
        }
    }

    public class Behaviour : Component
    {
        [SerializeField] bool m_Enabled = true;

        public bool enabled
        {
            get => m_Enabled;
            set
            {
                if (m_Enabled == value)
                    return;
                m_Enabled = value;
                if (this is MonoBehaviour behaviour && behaviour.awake && gameObject.activeInHierarchy)
                    behaviour.Call(value ? "OnEnable" : "OnDisable");
            }
        }
    }

    public class MonoBehaviour : Behaviour
    {
        class Routine
        {
            public IEnumerator body;
            public int frame;
            public float until;
        }

        readonly List<Routine> routines = new();
        internal bool awake, started;

        internal bool Live => enabled && gameObject.activeInHierarchy;

        internal void Call(string method)
        {
            GetType().GetMethod(method, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic, Type.EmptyTypes)?.CreateDelegate<Action>(this)();
        }

        internal void Activate()
        {
            if (!awake)
            {
                awake = true;
                Call("Awake");
            }
            if (enabled)
                Call("OnEnable");
        }

        internal void Deactivate()
        {
            if (enabled)
                Call("OnDisable");
            routines.Clear();
        }

        /// <summary>Runs to the first yield at once; the rest runs after the frames' Updates.</summary>
        public void StartCoroutine(IEnumerator routine)
        {
            var started = new Routine { body = routine };
            routines.Add(started);
            Resume(started);
        }

        public void StopCoroutine(IEnumerator routine) => routines.RemoveAll(r => r.body == routine);

        void Resume(Routine routine)
        {
            routine.frame = Time.frameCount;
            if (!routine.body.MoveNext())
            {
                routines.Remove(routine);
                return;
            }
            routine.until = routine.body.Current is WaitForSeconds wait ? Time.time + wait.seconds : 0f;
        }

        internal void Tick()
        {
            foreach (Routine routine in routines.ToList())
            {
                if (routines.Contains(routine) && routine.frame < Time.frameCount && Time.time >= routine.until)
                    Resume(routine);
            }
        }
    }

    public class ScriptableObject : Object { }

    public class StateMachineBehaviour : ScriptableObject
    {
        internal StateMachineBehaviour Clone() => (StateMachineBehaviour)MemberwiseClone();
    }

    public class Camera : Behaviour
    {
        public float orthographicSize = 5f;
        /// <summary>
        /// The camera's enabled state is not checked here; Unity returns only an enabled camera
        /// tagged MainCamera.
        /// </summary>
        public static Camera main => GameObject.FindGameObjectWithTag("MainCamera")?.GetComponent<Camera>();
    }

    public class Renderer : Component
    {
        public int sortingOrder;
    }

    public class SpriteRenderer : Renderer
    {
        public Sprite sprite;
        public Color color = Color.white;
    }

    public class ParticleSystemRenderer : Renderer { }

    public class Sprite : Object { }

    public class ParticleSystem : Component
    {
        public bool isPlaying { get; private set; }
        /// <summary>
        /// isPlaying stays true once set, since nothing here stops or finishes playback, unlike
        /// Unity.
        /// </summary>
        public void Play() => isPlaying = true;
    }

    public class BoxCollider2D : Behaviour { }

    public class AudioClip : Object { }

    public class AudioSource : Behaviour
    {
        public void PlayOneShot(AudioClip clip) => Console.WriteLine($"sound {clip.name}");
    }

    /// <summary>The animator controller is the behaviours set on it; each copy gets its own.</summary>
    public class Animator : Behaviour
    {
        public StateMachineBehaviour[] behaviours = new StateMachineBehaviour[0];
        /// <summary>The host's view of the triggers set so far.</summary>
        public readonly List<int> triggers = new();

        /// <summary>
        /// Only records the id: no state change or behaviour callback follows, unlike Unity's
        /// animator.
        /// </summary>
        public void SetTrigger(int id) => triggers.Add(id);
        public T GetBehaviour<T>() where T : StateMachineBehaviour => behaviours.OfType<T>().FirstOrDefault();
        /// <summary>
        /// Uses .NET string hashing, which is randomized per process, so ids differ between runs,
        /// unlike Unity's fixed hashes.
        /// </summary>
        public static int StringToHash(string name) => name.GetHashCode();
    }

    /// <summary>
    /// The host's part: the player loop's frames, the editor's scene view, the input device and the
    /// scene's lifetime. Not a Unity type.
    /// </summary>
    public static class Host
    {
        static List<MonoBehaviour> Behaviours() => GameObject.all.SelectMany(g => g.components.OfType<MonoBehaviour>()).ToList();

        /// <summary>One frame: Start where due, Update, then the coroutines that are due.</summary>
        public static void Frame(float deltaTime)
        {
            Time.frameCount++;
            Time.deltaTime = deltaTime;
            Time.time += deltaTime;
            List<MonoBehaviour> behaviours = Behaviours();
            foreach (MonoBehaviour behaviour in behaviours.Where(b => b.Live && !b.started))
            {
                behaviour.started = true;
                behaviour.Call("Start");
            }
            foreach (MonoBehaviour behaviour in behaviours)
            {
                if (behaviour.Live && behaviour.started)
                    behaviour.Call("Update");
            }
            foreach (MonoBehaviour behaviour in behaviours)
                behaviour.Tick();
        }

        public static void Run(float seconds, float deltaTime = 1f / 30f)
        {
            for (float t = 0f; t < seconds; t += deltaTime)
                Frame(deltaTime);
        }

        public static void DrawGizmos()
        {
            foreach (MonoBehaviour behaviour in Behaviours().Where(b => b.Live))
                behaviour.Call("OnDrawGizmos");
        }

        public static void SetAxis(string axisName, float value) => Input.axes[axisName] = value;

        public static void Clear()
        {
            GameObject.all.Clear();
            Input.axes.Clear();
            Time.time = 0f;
            Time.frameCount = 0;
        }
    }
}
