// Stand-in for the Unity engine: a plain replacement of only the members this project calls, and the
// host's side (Engine): it runs frames, steps coroutines and keeps the live objects. Nothing is rendered.
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net.Http;
using System.Reflection;
using System.Threading.Tasks;
using Newtonsoft.Json.Linq;

namespace UnityEngine.SceneManagement { }

namespace UnityEngine
{
    public class Object
    {
        public string name;
        internal bool m_destroyed;
        public static implicit operator bool(Object o) { return o is not null && !o.m_destroyed; }
        // A prefab is instantiated by building it again from its resource.
        public static T Instantiate<T>(T original) where T : Object
        {
            // Unity copies the original object as it currently stands, but this stub loads the
            // prefab again from its resource path. Changes made to the original after loading are
            // therefore not carried over, and only a GameObject that came from Resources.Load can
            // be copied.
            return (T)Resources.Load((original as GameObject).m_prefabPath, typeof(GameObject));
        }
        /// <summary>
        /// Unity defers destruction to the end of the frame and also destroys components. Here a
        /// GameObject is destroyed at once, with OnDestroy run during the call, and a component
        /// passed in is ignored because the cast gives null.
        /// </summary>
        public static void Destroy(Object o) { Engine.Destroy(o as GameObject); }
    }

    public class GameObject : Object
    {
        internal string m_prefabPath;
        internal readonly List<Component> m_components = new List<Component>();
        public Transform transform { get; }
        public GameObject(string name)
        {
            this.name = name;
            transform = new Transform { gameObject = this };
            Engine.s_objects.Add(this);
        }
        public T AddComponent<T>() where T : Component { return (T)AddComponent(typeof(T)); }
        public Component AddComponent(Type type) { return AddComponent(type, null); }
        // Serialized fields are set before Awake, as the engine does.
        internal Component AddComponent(Type type, JObject fields)
        {
            var c = (Component)Activator.CreateInstance(type);
            c.gameObject = this;
            m_components.Add(c);
            if (fields != null) Resources.Fill(c, fields);
            Engine.Call(c, "Awake");
            return c;
        }
        public T GetComponent<T>() where T : class { return m_components.OfType<T>().FirstOrDefault(); }
        public T GetComponentInChildren<T>() where T : class { return GetComponentsInChildren<T>().FirstOrDefault(); }
        public T[] GetComponentsInChildren<T>() where T : class
        {
            return m_components.OfType<T>().Concat(transform.m_children.SelectMany(t => t.gameObject.GetComponentsInChildren<T>())).ToArray();
        }
    }

    public class Transform
    {
        public GameObject gameObject;
        public Vector3 position;
        internal readonly List<Transform> m_children = new List<Transform>();
        Transform m_parent;
        public Transform parent
        {
            get { return m_parent; }
            set { m_parent?.m_children.Remove(this); m_parent = value; value?.m_children.Add(this); }
        }
    }

    public class Component : Object
    {
        public GameObject gameObject { get; internal set; }
        public Transform transform { get { return gameObject.transform; } }
        public T GetComponent<T>() where T : class { return gameObject.GetComponent<T>(); }
        public T GetComponentInChildren<T>() where T : class { return gameObject.GetComponentInChildren<T>(); }
    }

    /// <summary>
    /// Unlike Unity, only Awake and OnDestroy are ever called on behaviours here; Start, Update and
    /// the other messages never run, so only coroutines advance between frames.
    /// </summary>
    public class MonoBehaviour : Component
    {
        public void StartCoroutine(IEnumerator routine) { Engine.StartCoroutine(this, routine); }
    }

    public class ScriptableObject : Object { }
    public class TextAsset : Object { public string text; }

    public struct Vector3
    {
        public float x, y, z;
        public Vector3(float x, float y, float z) { this.x = x; this.y = y; this.z = z; }
        public static Vector3 operator +(Vector3 a, Vector3 b) { return new Vector3(a.x + b.x, a.y + b.y, a.z + b.z); }
        public static Vector3 operator *(Vector3 a, float f) { return new Vector3(a.x * f, a.y * f, a.z * f); }
    }

    public struct Color
    {
        public float r, g, b, a;
        public static Color white { get { return new Color { r = 1, g = 1, b = 1, a = 1 }; } }
    }

    public static class Random
    {
        static System.Random s_random = new System.Random();
        public static void InitState(int seed) { s_random = new System.Random(seed); }
        public static int Range(int min, int max) { return s_random.Next(min, max); }
    }

    public static class Time
    {
        public static float time { get; internal set; }
        /// <summary>
        /// Fixed at STEP, unlike Unity's, which is the measured length of the last frame.
        /// </summary>
        public static float deltaTime { get { return Engine.STEP; } }
    }

    public static class Application
    {
        public static string persistentDataPath = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData), "SlotGame");
    }

    public static class Debug
    {
        public static void Log(object message) { Console.WriteLine(message); }
        public static void LogWarning(object message) { Console.WriteLine("[warning] " + message); }
        public static void LogError(object message) { Console.WriteLine("[error] " + message); }
        public static void LogWarningFormat(string format, params object[] args) { LogWarning(string.Format(format, args)); }
        public static void LogErrorFormat(string format, params object[] args) { LogError(string.Format(format, args)); }
    }

    public class WaitForSeconds
    {
        internal readonly float m_seconds;
        public WaitForSeconds(float seconds) { m_seconds = seconds; }
    }
    public class WaitForEndOfFrame { }

    // Reads src/Resources from the output folder: .txt is a TextAsset; .json is an asset filled field by
    // field (an engine object given as the path of another resource), or a prefab of components and children.
    public static class Resources
    {
        public static T Load<T>(string path) where T : Object { return (T)Load(path, typeof(T)); }

        internal static Object Load(string path, Type type)
        {
            string file = Path.Combine(AppContext.BaseDirectory, "Resources", path + (type == typeof(TextAsset) ? ".txt" : ".json"));
            if (!File.Exists(file)) return null;
            string text = File.ReadAllText(file);
            if (type == typeof(TextAsset)) return new TextAsset { name = Path.GetFileName(path), text = text };
            if (type == typeof(GameObject))
            {
                var prefab = Build(JObject.Parse(text), Path.GetFileName(path));
                prefab.m_prefabPath = path;
                return prefab;
            }
            var asset = (Object)Activator.CreateInstance(type);
            Fill(asset, JObject.Parse(text));
            asset.name = Path.GetFileName(path);
            return asset;
        }

        static GameObject Build(JObject json, string name)
        {
            var go = new GameObject(name);
            foreach (var c in (json["components"] as JObject)?.Properties() ?? Enumerable.Empty<JProperty>())
                go.AddComponent(Type.GetType(c.Name), (JObject)c.Value);
            foreach (var child in json["children"] ?? new JArray())
                Build((JObject)child, name).transform.parent = go.transform;
            return go;
        }

        internal static void Fill(object target, JObject json)
        {
            foreach (var p in json.Properties())
            {
                var f = target.GetType().GetField(p.Name);
                f.SetValue(target, typeof(Object).IsAssignableFrom(f.FieldType) ? Load((string)p.Value, f.FieldType) : p.Value.ToObject(f.FieldType));
            }
        }
    }

    // Really downloads. Each poll of isDone lets one frame's worth of real time pass, as a running engine would.
    public class WWW : IDisposable
    {
        static readonly HttpClient s_client = new HttpClient();
        readonly Task<string> m_task;
        public WWW(string url) { m_task = s_client.GetStringAsync(url); }
        public bool isDone { get { return ((IAsyncResult)m_task).AsyncWaitHandle.WaitOne(TimeSpan.FromSeconds(Engine.STEP)); } }
        public string error { get { return m_task.IsFaulted ? m_task.Exception.GetBaseException().Message : null; } }
        public string text { get { return m_task.Result; } }
        public void Dispose() { }
    }

    // The host: each Frame advances Time.time by STEP and steps every running coroutine. A yielded
    // IEnumerator runs nested and is waited for, WaitForSeconds waits game time, anything else a frame.
    public static class Engine
    {
        public const float STEP = 0.02f;
        internal static readonly List<GameObject> s_objects = new List<GameObject>();
        static readonly List<Routine> s_routines = new List<Routine>();

        class Routine
        {
            public MonoBehaviour owner;
            public readonly Stack<IEnumerator> stack = new Stack<IEnumerator>();
            public float wakeTime;
        }

        public static bool IsIdle { get { return s_routines.Count == 0; } }

        public static void Frame()
        {
            Time.time += STEP;
            foreach (var r in s_routines.ToArray())
                if (s_routines.Contains(r)) Step(r);
        }

        // Destroys every object, as loading a new scene does.
        public static void Clear()
        {
            foreach (var go in s_objects.ToArray()) Destroy(go);
            s_routines.Clear();
        }

        internal static void StartCoroutine(MonoBehaviour owner, IEnumerator routine)
        {
            var r = new Routine { owner = owner };
            r.stack.Push(routine);
            s_routines.Add(r);
            Step(r);
        }

        static void Step(Routine r)
        {
            if (Time.time < r.wakeTime) return;
            while (r.owner && r.stack.Count > 0)
            {
                var top = r.stack.Peek();
                if (!top.MoveNext()) { r.stack.Pop(); continue; }
                if (top.Current is IEnumerator nested) { r.stack.Push(nested); continue; }
                if (top.Current is WaitForSeconds wait) r.wakeTime = Time.time + wait.m_seconds;
                return;
            }
            s_routines.Remove(r);
        }

        internal static void Destroy(GameObject go)
        {
            if (!go) return;
            foreach (var c in go.m_components) Call(c, "OnDestroy");
            foreach (var c in go.m_components) c.m_destroyed = true;
            go.m_destroyed = true;
            s_objects.Remove(go);
            foreach (var child in go.transform.m_children.ToArray()) Destroy(child.gameObject);
        }

        internal static void Call(Component c, string method)
        {
            c.GetType().GetMethod(method, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic)?.Invoke(c, null);
        }
    }
}
