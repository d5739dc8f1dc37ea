// Stand-in for the Unity engine, written for this project's scripts; it is not Unity. It keeps the
// object tree, the messages to behaviours, coroutines, time, randomness, saved prefs and resources,
// and renders, plays and animates nothing.
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using UnityEngine.Events;

namespace UnityEngine
{
    [AttributeUsage(AttributeTargets.Field)]
    public class SerializeField : Attribute { }

    public class Object
    {
        internal bool destroyed;
        public string name { get; set; }

        // As in Unity, a destroyed object compares equal to null.
        public static bool operator ==(Object a, Object b)
        {
            bool aNull = a is null || a.destroyed, bNull = b is null || b.destroyed;
            return aNull || bNull ? aNull && bNull : ReferenceEquals(a, b);
        }
        public static bool operator !=(Object a, Object b) { return !(a == b); }
        public override bool Equals(object other) { return other is Object o && this == o; }
        public override int GetHashCode() { return base.GetHashCode(); }

        /// <summary>
        /// Unlike Unity, which copies only serialized fields, the clone copies every field
        /// memberwise, private ones included, then points references into the copied tree and gives
        /// each UnityEvent field a new empty event.
        /// </summary>
        public static GameObject Instantiate(GameObject original, Transform parent)
        {
            var map = new Dictionary<Object, Object>();
            var copy = original.CloneTree(map);
            foreach (var component in map.Values.OfType<Component>().Where(c => !(c is Transform)))
                for (var type = component.GetType(); type != typeof(Object); type = type.BaseType)
                    foreach (var field in type.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                    {
                        var value = field.GetValue(component);
                        if (value is Object o && map.TryGetValue(o, out var mapped))
                            field.SetValue(component, mapped);
                        else if (value is UnityEvent)
                            field.SetValue(component, new UnityEvent());
                    }
            copy.transform.SetParent(parent);
            if (copy.activeInHierarchy)
                copy.Propagate(true);
            return copy;
        }

        /// <summary>
        /// Unlike Unity, which destroys at the end of the frame, this takes effect at once: the
        /// object leaves the tree and compares equal to null straight away, and no OnDisable or
        /// OnDestroy is sent.
        /// </summary>
        public static void Destroy(GameObject gameObject)
        {
            if (gameObject.activeInHierarchy)
                gameObject.Propagate(false);
            gameObject.transform.SetParent(null);
            GameObject.roots.Remove(gameObject);
            foreach (var component in gameObject.GetComponentsInChildren<Component>())
                component.destroyed = component.gameObject.destroyed = true;
        }
    }

    public class GameObject : Object
    {
        internal static readonly List<GameObject> roots = new List<GameObject>();
        readonly List<Component> components = new List<Component>();
        public Transform transform { get; }
        public bool activeSelf { get; private set; } = true;
        public bool activeInHierarchy { get { return activeSelf && (transform.parent == null || transform.parent.gameObject.activeInHierarchy); } }

        public GameObject(string name)
        {
            this.name = name;
            transform = new Transform { gameObject = this };
            components.Add(transform);
            roots.Add(this);
        }

        public T GetComponent<T>() { return components.OfType<T>().FirstOrDefault(); }

        public IEnumerable<T> GetComponentsInChildren<T>()
        {
            return components.OfType<T>().Concat(transform.children.SelectMany(child => child.gameObject.GetComponentsInChildren<T>()));
        }

        public T AddComponent<T>() where T : Component, new()
        {
            var component = new T { gameObject = this };
            components.Add(component);
            if (activeInHierarchy && component is MonoBehaviour behaviour)
                behaviour.Enable();
            return component;
        }

        public void SetActive(bool value)
        {
            if (activeSelf == value) return;
            bool was = activeInHierarchy;
            activeSelf = value;
            if (was != activeInHierarchy)
                Propagate(value);
        }

        // Sends Awake and OnEnable to what becomes active, and stops the coroutines of what does not.
        internal void Propagate(bool active)
        {
            foreach (var behaviour in components.OfType<MonoBehaviour>().ToList())
                if (active) behaviour.Enable(); else behaviour.Disable();
            foreach (var child in transform.children.ToList())
                if (child.gameObject.activeSelf)
                    child.gameObject.Propagate(active);
        }

        internal GameObject CloneTree(Dictionary<Object, Object> map)
        {
            var copy = new GameObject(name) { activeSelf = activeSelf };
            map[this] = copy;
            map[transform] = copy.transform;
            copy.transform.localScale = transform.localScale;
            copy.transform.localPosition = transform.localPosition;
            foreach (var component in components.Where(c => !(c is Transform)))
            {
                var clone = (Component)component.MemberwiseCopy();
                clone.gameObject = copy;
                if (clone is MonoBehaviour behaviour)
                    behaviour.ResetState();
                copy.components.Add(clone);
                map[component] = clone;
            }
            foreach (var child in transform.children)
                child.gameObject.CloneTree(map).transform.SetParent(copy.transform);
            return copy;
        }
    }

    public class Component : Object
    {
        public GameObject gameObject { get; internal set; }
        public Transform transform { get { return gameObject.transform; } }
        public T GetComponent<T>() { return gameObject.GetComponent<T>(); }
        internal object MemberwiseCopy() { return MemberwiseClone(); }
    }

    public class Transform : Component
    {
        internal readonly List<Transform> children = new List<Transform>();
        public Transform parent { get; private set; }
        public Vector3 localScale { get; set; } = Vector3.one;
        public Vector3 localPosition { get; set; }
        public int childCount { get { return children.Count; } }
        public Transform GetChild(int index) { return children[index]; }

        public void SetParent(Transform newParent)
        {
            // The local position and scale are kept as they are, whereas Unity's SetParent by
            // default changes them to keep the world position.
            if (parent != null) parent.children.Remove(this); else GameObject.roots.Remove(gameObject);
            parent = newParent;
            if (parent != null) parent.children.Add(this); else GameObject.roots.Add(gameObject);
        }

        public void SetAsLastSibling()
        {
            if (parent == null) return;
            parent.children.Remove(this);
            parent.children.Add(this);
        }
    }

    public class MonoBehaviour : Component
    {
        static readonly Dictionary<(Type, string), MethodInfo> messages = new Dictionary<(Type, string), MethodInfo>();
        List<IEnumerator> coroutines = new List<IEnumerator>();
        bool awoken, started;
        internal bool live;

        internal void ResetState() { coroutines = new List<IEnumerator>(); awoken = started = live = false; }

        // Calls a message method by name, private ones and those of base classes included.
        internal void Send(string message)
        {
            var key = (GetType(), message);
            if (!messages.TryGetValue(key, out var method))
            {
                for (var type = GetType(); method == null && type != typeof(MonoBehaviour); type = type.BaseType)
                    method = type.GetMethod(message, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly, null, Type.EmptyTypes, null);
                messages[key] = method;
            }
            method?.Invoke(this, null);
        }

        internal void Enable()
        {
            if (live) return;
            live = true;
            if (!awoken) { awoken = true; Send("Awake"); }
            Send("OnEnable");
        }

        /// <summary>
        /// Unlike Unity, no OnDisable message is sent.
        /// </summary>
        internal void Disable() { live = false; coroutines.Clear(); }

        internal void StartIfNeeded() { if (live && !started) { started = true; Send("Start"); } }

        internal List<IEnumerator> Coroutines { get { return coroutines.ToList(); } }

        internal void StepCoroutine(IEnumerator routine)
        {
            // Whatever the coroutine yields, it resumes the next frame; unlike Unity, a yielded
            // WaitForSeconds or nested coroutine does not wait.
            if (live && coroutines.Contains(routine) && !routine.MoveNext())
                coroutines.Remove(routine);
        }

        public IEnumerator StartCoroutine(IEnumerator routine)
        {
            if (!gameObject.activeInHierarchy)
            {
                Debug.LogError("Coroutine couldn't be started because the game object '" + gameObject.name + "' is inactive!");
                return null;
            }
            if (routine.MoveNext())
                coroutines.Add(routine);
            return routine;
        }

        public void StopAllCoroutines() { coroutines.Clear(); }
    }

    /// <summary>Not Unity's API: the host's side of the engine, which runs the frames.</summary>
    public static class Host
    {
        // One frame: Start where it is due, Update, then the coroutines that were waiting before it.
        public static void Step(float deltaTime)
        {
            // Only Start, Update and coroutines run; unlike Unity, there is no FixedUpdate or
            // LateUpdate.
            Time.deltaTime = deltaTime;
            Time.time += deltaTime;
            var behaviours = GameObject.roots.ToList().Where(root => root.activeInHierarchy)
                .SelectMany(root => root.GetComponentsInChildren<MonoBehaviour>()).Where(b => b.live).ToList();
            var waiting = behaviours.Select(b => (b, b.Coroutines)).ToList();
            behaviours.ForEach(b => b.StartIfNeeded());
            behaviours.ForEach(b => { if (b.live) b.Send("Update"); });
            foreach (var (behaviour, routines) in waiting)
                routines.ForEach(behaviour.StepCoroutine);
        }

        /// <summary>Destroys every object and sets the clock back to 0, as a fresh start.</summary>
        public static void Reset()
        {
            GameObject.roots.ToList().ForEach(Object.Destroy);
            Time.time = 0;
        }
    }

    public static class Time
    {
        public static float deltaTime { get; internal set; }
        public static float time { get; internal set; }
    }

    public static class Random
    {
        static System.Random generator = new System.Random();
        /// <summary>
        /// The sequences for a seed differ from those of Unity's generator.
        /// </summary>
        public static void InitState(int seed) { generator = new System.Random(seed); }
        public static int Range(int minInclusive, int maxExclusive) { return generator.Next(minInclusive, maxExclusive); }
    }

    public static class Mathf
    {
        public static float Clamp01(float value) { return Math.Clamp(value, 0f, 1f); }
        public static float Pow(float f, float p) { return MathF.Pow(f, p); }
        public static float Sin(float f) { return MathF.Sin(f); }
    }

    public struct Vector3
    {
        public float x, y, z;
        public Vector3(float x, float y, float z) { this.x = x; this.y = y; this.z = z; }
        public static Vector3 one { get { return new Vector3(1, 1, 1); } }
        public static Vector3 right { get { return new Vector3(1, 0, 0); } }
        public static Vector3 operator +(Vector3 a, Vector3 b) { return new Vector3(a.x + b.x, a.y + b.y, a.z + b.z); }
        public static Vector3 operator *(Vector3 a, float d) { return new Vector3(a.x * d, a.y * d, a.z * d); }
        // Equal within a small distance, as in Unity.
        public static bool operator ==(Vector3 a, Vector3 b) { return Near(a.x - b.x, a.y - b.y, a.z - b.z, 0); }
        public static bool operator !=(Vector3 a, Vector3 b) { return !(a == b); }
        public override bool Equals(object other) { return other is Vector3 v && this == v; }
        public override int GetHashCode() { return (x, y, z).GetHashCode(); }
        internal static bool Near(float x, float y, float z, float w) { return x * x + y * y + z * z + w * w < 1e-10f; }
        public static Vector3 Lerp(Vector3 a, Vector3 b, float t)
        {
            t = Mathf.Clamp01(t);
            return new Vector3(a.x + (b.x - a.x) * t, a.y + (b.y - a.y) * t, a.z + (b.z - a.z) * t);
        }
        public override string ToString() { return string.Format("({0:0.##}, {1:0.##}, {2:0.##})", x, y, z); }
    }

    public struct Color
    {
        public float r, g, b, a;
        public Color(float r, float g, float b, float a = 1) { this.r = r; this.g = g; this.b = b; this.a = a; }
        public static Color white { get { return new Color(1, 1, 1); } }
        public static bool operator ==(Color x, Color y) { return Vector3.Near(x.r - y.r, x.g - y.g, x.b - y.b, x.a - y.a); }
        public static bool operator !=(Color x, Color y) { return !(x == y); }
        public override bool Equals(object other) { return other is Color c && this == c; }
        public override int GetHashCode() { return (r, g, b, a).GetHashCode(); }
        public static Color Lerp(Color x, Color y, float t)
        {
            t = Mathf.Clamp01(t);
            return new Color(x.r + (y.r - x.r) * t, x.g + (y.g - x.g) * t, x.b + (y.b - x.b) * t, x.a + (y.a - x.a) * t);
        }
        public override string ToString() { return string.Format("({0:0.##}, {1:0.##}, {2:0.##}, {3:0.##})", r, g, b, a); }
    }

    public static class Debug
    {
        public static void Log(object message) { Console.Error.WriteLine(message); }
        public static void LogError(object message) { Console.Error.WriteLine("Error: " + message); }
    }

    /// <summary>Saved as key=value lines in a text file beside the program.</summary>
    public static class PlayerPrefs
    {
        static readonly string file = Path.Combine(AppContext.BaseDirectory, "PlayerPrefs.txt");
        static readonly Dictionary<string, int> values = File.Exists(file)
            ? File.ReadAllLines(file).Select(line => line.Split('=')).ToDictionary(pair => pair[0], pair => int.Parse(pair[1]))
            : new Dictionary<string, int>();

        static void Save() { File.WriteAllLines(file, values.Select(pair => pair.Key + "=" + pair.Value)); }
        public static bool HasKey(string key) { return values.ContainsKey(key); }
        public static int GetInt(string key, int defaultValue = 0) { return values.TryGetValue(key, out var value) ? value : defaultValue; }
        /// <summary>
        /// Writes the file on every change, where Unity saves on quit or on PlayerPrefs.Save.
        /// </summary>
        public static void SetInt(string key, int value) { values[key] = value; Save(); }
        public static void DeleteKey(string key) { if (values.Remove(key)) Save(); }
        public static void DeleteAll() { values.Clear(); Save(); }
    }

    /// <summary>Reads the Resources folder beside the program. Paths leave out the extension.</summary>
    public static class Resources
    {
        static readonly string folder = Path.Combine(AppContext.BaseDirectory, "Resources");

        static T Make<T>(string file) where T : Object, new()
        {
            var asset = new T { name = Path.GetFileNameWithoutExtension(file) };
            if (asset is TextAsset text) text.text = File.ReadAllText(file);
            return asset;
        }

        public static T Load<T>(string path) where T : Object, new()
        {
            var dir = Path.Combine(folder, Path.GetDirectoryName(path));
            // Takes the first file of that name whatever its type, and a Sprite or AudioClip
            // carries only a name; Unity loads the asset's content and matches the requested type.
            var file = Directory.Exists(dir) ? Directory.GetFiles(dir, Path.GetFileName(path) + ".*").FirstOrDefault() : null;
            return file == null ? null : Make<T>(file);
        }

        public static T[] LoadAll<T>(string path) where T : Object, new()
        {
            var dir = Path.Combine(folder, path);
            return Directory.Exists(dir) ? Directory.GetFiles(dir).OrderBy(f => f).Select(Make<T>).ToArray() : new T[0];
        }
    }

    public class TextAsset : Object { public string text { get; internal set; } }
    public class Sprite : Object { }
    public class AudioClip : Object { }

    /// <summary>Plays nothing: it logs the clip and the pitch.</summary>
    public class AudioSource : Component
    {
        public float pitch { get; set; } = 1;
        public void PlayOneShot(AudioClip clip) { Debug.Log("sound: " + clip?.name + " at pitch " + pitch.ToString("0.###")); }
    }

    /// <summary>Animates nothing.</summary>
    public class Animator : Component
    {
        public void SetBool(string name, bool value) { }
    }
}
