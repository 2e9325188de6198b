// Stand-in for the Unity engine (not Unity's code): the object model, the life cycle, coroutines,
// prefabs and scenes that the game's scripts use. A host (example/) registers the scenes and
// prefabs as builders and runs the frames through Engine.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
    public class Object
    {
        public string name;
        internal bool dead;

        // Like Unity, a destroyed object compares equal to null and reads as false.
        public static implicit operator bool(Object o) { return !ReferenceEquals(o, null) && !o.dead; }
        public static bool operator ==(Object a, Object b) { bool an = !a, bn = !b; return an || bn ? an && bn : ReferenceEquals(a, b); }
        public static bool operator !=(Object a, Object b) { return !(a == b); }
        public override bool Equals(object o) { return ReferenceEquals(this, o); }
        public override int GetHashCode() { return base.GetHashCode(); }

        public static T Instantiate<T>(T original) where T : Object { return (T)Instantiate((Object)original); }
        /// <summary>
        /// This stub builds a fresh object from the builder of a prefab given by Resources.Load;
        /// Unity's Instantiate copies any object, including scene objects and components.
        /// </summary>
        public static Object Instantiate(Object original) { return Engine.Build(((GameObject)original).prefab); }
        /// <summary>
        /// This stub destroys at once and accepts only a GameObject; Unity delays destruction to
        /// the end of the frame and also accepts components.
        /// </summary>
        public static void Destroy(Object obj) { Engine.Destroy((GameObject)obj); }
        public static void DontDestroyOnLoad(Object target) { ((GameObject)target).keep = true; }

        public static T FindObjectOfType<T>() where T : Object
        {
            return Engine.objects.Where(g => g.activeInHierarchy).Select(g => g.GetComponent<T>()).FirstOrDefault(c => c);
        }
    }

    public class GameObject : Object
    {
        internal List<Component> components = new List<Component>();
        internal Func<GameObject> prefab;
        internal bool keep;

        public GameObject(string name = "New Game Object")
        {
            this.name = name;
            activeSelf = true;
            // Every object gets a RectTransform here, where Unity gives plain objects a Transform.
            transform = AddComponent<RectTransform>();
            Engine.Add(this);
        }

        // What Resources.Load hands out: a prefab, which is not in the scene.
        internal GameObject(string name, Func<GameObject> prefab) { this.name = name; this.prefab = prefab; }

        public Transform transform { get; private set; }
        public bool activeSelf { get; private set; }
        public bool activeInHierarchy { get { return activeSelf && (!transform.parent || transform.parent.gameObject.activeInHierarchy); } }

        public void SetActive(bool value)
        {
            if (activeSelf == value)
                return;
            activeSelf = value;
            Engine.Refresh(this);
        }

        public T AddComponent<T>() where T : Component, new()
        {
            T c = new T { name = name, gameObject = this };
            components.Add(c);
            if (c is MonoBehaviour m)
                Engine.Refresh(m);
            return c;
        }

        public T GetComponent<T>() { return components.OfType<T>().FirstOrDefault(); }
        public T[] GetComponents<T>() { return components.OfType<T>().ToArray(); }
    }

    public class Component : Object
    {
        public GameObject gameObject { get; internal set; }
        public Transform transform { get { return gameObject.transform; } }

        public T GetComponent<T>() { return gameObject.GetComponent<T>(); }
        public T[] GetComponents<T>() { return gameObject.GetComponents<T>(); }

        public T GetComponentInParent<T>()
        {
            for (Transform t = transform; t; t = t.parent)
                if (t.GetComponent<T>() != null)
                    return t.GetComponent<T>();
            return default(T);
        }

        public T GetComponentInChildren<T>() { return GetComponentsInChildren<T>().FirstOrDefault(); }

        public T[] GetComponentsInChildren<T>()
        {
            // Inactive children are searched too in this stub, while Unity's call without
            // includeInactive skips them.
            return GetComponents<T>().Concat(transform.children.SelectMany(c => c.GetComponentsInChildren<T>())).ToArray();
        }
    }

    public class Behaviour : Component
    {
        /// <summary>
        /// Setting enabled here is a plain field write and calls neither OnEnable nor OnDisable,
        /// which Unity calls when the value changes.
        /// </summary>
        public bool enabled = true;
    }

    public class MonoBehaviour : Behaviour
    {
        static Dictionary<(Type, string), MethodInfo> methods = new Dictionary<(Type, string), MethodInfo>();
        internal bool awoken, isOn, started;

        public Coroutine StartCoroutine(IEnumerator routine)
        {
            Coroutine c = new Coroutine { owner = this, routine = routine };
            Engine.coroutines.Add(c);
            c.Step();
            return c;
        }

        // Messages are found by name, private ones too, as Unity does.
        internal void Call(string message)
        {
            (Type, string) key = (GetType(), message);
            if (!methods.TryGetValue(key, out MethodInfo m))
                methods[key] = m = GetType().GetMethod(message, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic, Type.EmptyTypes);
            m?.Invoke(this, BindingFlags.DoNotWrapExceptions, null, null, null);
        }
    }

    [AttributeUsage(AttributeTargets.Class)]
    public class RequireComponent : Attribute
    {
        /// <summary>
        /// The type is ignored, so this stub adds nothing, while Unity adds the required component
        /// along with the one that asks for it.
        /// </summary>
        public RequireComponent(Type type) { }
    }

    public class Transform : Component, IEnumerable
    {
        internal List<Transform> children = new List<Transform>();
        public Vector3 localPosition;
        public Transform parent { get; private set; }

        /// <summary>
        /// worldPositionStays is ignored and localPosition is kept as it is; in Unity, true shifts
        /// the local position so that the world position stays the same.
        /// </summary>
        public void SetParent(Transform p, bool worldPositionStays = true)
        {
            parent?.children.Remove(this);
            parent = p;
            p?.children.Add(this);
            Engine.Refresh(gameObject);
        }

        public IEnumerator GetEnumerator() { return children.ToArray().GetEnumerator(); }
    }

    public class RectTransform : Transform
    {
        public Vector2 sizeDelta;
        public Vector2 anchoredPosition
        {
            get { return new Vector2(localPosition.x, localPosition.y); }
            set { localPosition = new Vector3(value.x, value.y, localPosition.z); }
        }
        /// <summary>
        /// The rect always starts at 0,0 and is sized by sizeDelta alone; Unity places it by the
        /// pivot and also sizes it by the anchors.
        /// </summary>
        public Rect rect { get { return new Rect(0, 0, sizeDelta.x, sizeDelta.y); } }
    }

    public class WaitForSeconds
    {
        internal float seconds;
        public WaitForSeconds(float seconds) { this.seconds = seconds; }
    }

    public sealed class Coroutine
    {
        internal MonoBehaviour owner;
        internal IEnumerator routine;
        internal bool done;
        object wait;
        float left;
        int frame;

        internal void Step()
        {
            frame = Engine.frameCount;
            if (!routine.MoveNext())
            {
                done = true;
                return;
            }
            wait = routine.Current;
            if (wait is WaitForSeconds w)
                left = w.seconds;
        }

        internal void Tick()
        {
            // Stops with its owner; resumes the frame after it yielded.
            if (!owner || !owner.gameObject.activeInHierarchy)
                done = true;
            if (done || frame == Engine.frameCount)
                return;
            if (wait is WaitForSeconds && (left -= Time.deltaTime) > 0)
                return;
            if (wait is Coroutine inner && !inner.done)
                return;
            Step();
        }
    }

    public static class Resources
    {
        public static Object Load(string path)
        {
            return Engine.prefabs.TryGetValue(path, out Func<GameObject> builder) ? new GameObject(path, builder) : null;
        }

        public static T Load<T>(string path) where T : Object { return (T)Load(path); }
    }

    /// <summary>The host's side of the stand-in: registration, the frame loop and a reset.</summary>
    public static class Engine
    {
        internal static List<GameObject> objects = new List<GameObject>();
        internal static List<Coroutine> coroutines = new List<Coroutine>();
        internal static Dictionary<string, Func<GameObject>> prefabs = new Dictionary<string, Func<GameObject>>();
        static Dictionary<string, Action> scenes = new Dictionary<string, Action>();
        static List<GameObject> building;
        internal static string nextScene;

        public static int frameCount { get; private set; }
        public static string scene { get; private set; }
        public static bool quit { get; internal set; }
        public static IEnumerable<GameObject> Objects { get { return objects.ToArray(); } }

        public static void RegisterScene(string name, Action builder) { scenes[name] = builder; }
        public static void RegisterPrefab(string name, Func<GameObject> builder) { prefabs[name] = builder; }

        /// <summary>Destroys everything, kept objects too, and puts time and input back.</summary>
        public static void Reset()
        {
            foreach (GameObject g in objects.ToArray())
                Destroy(g);
            coroutines.Clear();
            nextScene = scene = null;
            quit = false;
            Time.time = 0;
            Time.timeScale = 1;
            Input.keyDown = KeyCode.None;
        }

        public static void Frame(float deltaTime = 1 / 60f)
        {
            frameCount++;
            Time.unscaledDeltaTime = deltaTime;
            Time.deltaTime = deltaTime * Time.timeScale;
            Time.time += Time.deltaTime;

            MonoBehaviour[] live = objects.SelectMany(g => g.GetComponents<MonoBehaviour>()).ToArray();
            foreach (MonoBehaviour m in live)
                if (m.isOn && !m.started && !m.dead)
                {
                    m.started = true;
                    m.Call("Start");
                }
            foreach (MonoBehaviour m in live)
                if (m.isOn && m.started && !m.dead)
                    m.Call("Update");
            foreach (Coroutine c in coroutines.ToArray())
                c.Tick();
            coroutines.RemoveAll(c => c.done);

            // A scene load takes effect at the end of the frame.
            if (nextScene != null)
            {
                scene = nextScene;
                nextScene = null;
                foreach (GameObject g in objects.ToArray())
                    if (!g.transform.parent && !g.keep)
                        Destroy(g);
                Build(() => { scenes[scene](); return null; });
            }
            Input.keyDown = KeyCode.None;
        }

        // Objects made while a builder runs wake only once it is done, as a loaded scene does.
        internal static GameObject Build(Func<GameObject> builder)
        {
            List<GameObject> outer = building;
            building = new List<GameObject>();
            GameObject root;
            List<GameObject> made = building;
            try { root = builder(); }
            finally { building = outer; }
            if (building != null)
                building.AddRange(made);
            else
                foreach (GameObject g in made)
                    foreach (MonoBehaviour m in g.GetComponents<MonoBehaviour>())
                        Refresh(m);
            return root;
        }

        internal static void Add(GameObject g)
        {
            objects.Add(g);
            building?.Add(g);
        }

        internal static void Refresh(GameObject g)
        {
            foreach (MonoBehaviour m in g.GetComponents<MonoBehaviour>())
                Refresh(m);
            foreach (Transform child in g.transform)
                Refresh(child.gameObject);
        }

        internal static void Refresh(MonoBehaviour m)
        {
            if (building != null || m.dead)
                return;
            if (!m.awoken && m.gameObject.activeInHierarchy)
            {
                m.awoken = true;
                m.Call("Awake");
            }
            bool on = m.awoken && !m.dead && m.gameObject.activeInHierarchy && m.enabled;
            if (on != m.isOn)
            {
                m.isOn = on;
                m.Call(on ? "OnEnable" : "OnDisable");
            }
        }

        internal static void Destroy(GameObject g)
        {
            if (!g)
                return;
            foreach (Transform child in g.transform)
                Destroy(child.gameObject);
            foreach (Component c in g.components)
            {
                if (c is MonoBehaviour m && m.isOn)
                {
                    m.isOn = false;
                    m.Call("OnDisable");
                }
                c.dead = true;
            }
            g.dead = true;
            objects.Remove(g);
            g.transform.parent?.children.Remove(g.transform);
        }
    }
}

namespace UnityEngine.SceneManagement
{
    public static class SceneManager
    {
        public static void LoadScene(string sceneName) { Engine.nextScene = sceneName; }
    }
}
