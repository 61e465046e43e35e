// Stand-in for the Unity engine (plain, not the engine): objects, components and the player loop that
// calls Awake, Start, Update and LateUpdate on active objects and runs coroutines, with the host's
// handle on it: levels, frames, keys and a text screen in place of the renderer.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Text;

namespace UnityEngine
{
    public class Object
    {
        public string name { get; set; } = "";
        internal bool destroyed;

        public static implicit operator bool(Object obj)
        {
            return obj != null && !obj.destroyed;
        }

        /// <summary>
        /// Removal and the OnDestroy calls happen at once here, while Unity delays destruction
        /// until the end of the current frame.
        /// </summary>
        public static void Destroy(Object obj)
        {
            if (obj is GameObject go) Engine.Remove(go);
            obj.destroyed = true;
        }
    }

    public class Component : Object
    {
        public GameObject gameObject { get; internal set; }
        public Transform transform => gameObject.transform;

        public bool active
        {
            get { return gameObject.activeSelf; }
            set { gameObject.SetActive(value); }
        }

        public T GetComponent<T>() => gameObject.GetComponent<T>();

        public T[] GetComponentsInChildren<T>(bool includeInactive = false) => gameObject.GetComponentsInChildren<T>(includeInactive);

        // What the text screen shows of this component, or null.
        internal virtual string Describe() => null;
    }

    public class MonoBehaviour : Component
    {
        internal bool awoken, started;

        public void StartCoroutine(IEnumerator routine)
        {
            if (routine.MoveNext()) Engine.routines.Add((this, routine, Engine.frame));
        }

        public static void print(object message) => Debug.Log(message);
    }

    public class Transform : Component
    {
        /// <summary>
        /// A plain world position: moving a parent leaves its children in place, unlike Unity,
        /// where children move with their parent.
        /// </summary>
        public Vector3 position;
        public Vector3 localScale = new Vector3(1, 1, 1);
        Transform parentTransform;
        internal readonly List<Transform> children = new List<Transform>();

        public Transform parent
        {
            get { return parentTransform; }
            set
            {
                parentTransform?.children.Remove(this);
                parentTransform = value;
                value?.children.Add(this);
            }
        }
    }

    public class GameObject : Object
    {
        internal readonly List<Component> components = new List<Component>();
        public bool activeSelf { get; private set; } = true;
        public Transform transform { get; }

        public GameObject(string name)
        {
            this.name = name;
            transform = AddComponent<Transform>();
            Engine.objects.Add(this);
        }

        public bool activeInHierarchy => activeSelf && !destroyed && (transform.parent == null || transform.parent.gameObject.activeInHierarchy);

        /// <summary>
        /// Sends no OnEnable or OnDisable, which Unity calls on the object's behaviours.
        /// </summary>
        public void SetActive(bool value) => activeSelf = value;

        /// <summary>
        /// Awake waits for the next Step here, while Unity calls it during AddComponent on an
        /// active object.
        /// </summary>
        public T AddComponent<T>() where T : Component, new()
        {
            T component = new T();
            component.gameObject = this;
            components.Add(component);
            return component;
        }

        public T GetComponent<T>() => components.OfType<T>().FirstOrDefault();

        public T[] GetComponentsInChildren<T>(bool includeInactive = false)
        {
            if (!includeInactive && !activeInHierarchy) return new T[0];
            return components.OfType<T>().Concat(transform.children.SelectMany(c => c.gameObject.GetComponentsInChildren<T>(includeInactive))).ToArray();
        }
    }

    /// <summary>The host's side of the engine: levels, frames, keys and the text screen.</summary>
    public static class Engine
    {
        internal static readonly List<GameObject> objects = new List<GameObject>();
        internal static readonly List<(MonoBehaviour owner, IEnumerator routine, int frame)> routines = new List<(MonoBehaviour, IEnumerator, int)>();
        static readonly Dictionary<int, Action> levels = new Dictionary<int, Action>();
        internal static int frame;
        internal static KeyCode key;
        static int nextLevel = -1;

        /// <summary>What the engine and the device did for the host to read: sounds, opened URLs, launches, quit.</summary>
        public static readonly List<string> Said = new List<string>();

        public static void Say(string line)
        {
            Said.Add(line);
            Console.WriteLine(line);
        }

        public static void RegisterLevel(int level, Action build) => levels[level] = build;

        internal static void LoadLevelLater(int level) => nextLevel = level;

        public static void LoadLevel(int level)
        {
            foreach (GameObject go in objects.Where(o => o.transform.parent == null).ToList()) Remove(go);
            routines.Clear();
            levels[level]();
        }

        public static void Press(KeyCode pressed) => key = pressed;

        /// <summary>One frame: Awake and Start where due, Update, coroutines, LateUpdate.</summary>
        public static void Step()
        {
            frame++;
            Time.time += Time.deltaTime;
            foreach (MonoBehaviour b in Live().Where(b => !b.awoken)) { b.awoken = true; Send(b, "Awake"); }
            foreach (MonoBehaviour b in Live().Where(b => !b.started)) { b.started = true; Send(b, "Start"); }
            foreach (MonoBehaviour b in Live().Where(b => b.started)) Send(b, "Update");
            foreach (var r in routines.ToList())
            {
                // A coroutine of an inactive object is only skipped here and resumes once the
                // object is active again; Unity stops such coroutines for good when the object is
                // deactivated.
                if (!r.owner || r.frame == frame || !r.owner.gameObject.activeInHierarchy) continue;
                if (r.routine.Current is WaitForSeconds wait && Time.time < wait.until) continue;
                (r.routine.Current as WWW)?.Wait();
                if (!r.routine.MoveNext()) routines.Remove(r);
            }
            foreach (MonoBehaviour b in Live().Where(b => b.started)) Send(b, "LateUpdate");
            key = KeyCode.None;
            if (nextLevel >= 0)
            {
                int level = nextLevel;
                nextLevel = -1;
                LoadLevel(level);
            }
        }

        public static void Run(float seconds)
        {
            for (int i = (int)Math.Round(seconds / Time.deltaTime); i > 0; i--) Step();
        }

        // The behaviours on active objects, each checked again just before it is called.
        static IEnumerable<MonoBehaviour> Live()
        {
            return objects.Where(o => o.activeInHierarchy).SelectMany(o => o.components.OfType<MonoBehaviour>()).ToList()
                .Where(b => b.gameObject.activeInHierarchy);
        }

        internal static void Remove(GameObject go)
        {
            foreach (Transform child in go.transform.children.ToList()) Remove(child.gameObject);
            go.transform.parent = null;
            go.destroyed = true;
            objects.Remove(go);
            foreach (MonoBehaviour b in go.components.OfType<MonoBehaviour>()) Send(b, "OnDestroy");
        }

        static void Send(MonoBehaviour b, string message)
        {
            MethodInfo m = b.GetType().GetMethod(message, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic, null, Type.EmptyTypes, null);
            try
            {
                m?.Invoke(b, null);
            }
            catch (TargetInvocationException e)
            {
                // As the engine does, the error is logged and the frame goes on.
                Console.Error.WriteLine(b.GetType().Name + "." + message + ": " + e.InnerException);
            }
        }

        /// <summary>The text screen: the active objects with what they show, and the banner ad.</summary>
        public static string ScreenText()
        {
            StringBuilder text = new StringBuilder();
            foreach (GameObject go in objects.Where(o => o.transform.parent == null)) Write(text, go, "");
            text.AppendLine("banner ad: " + (AdMobPlugin.bannerShown ? "shown" : "hidden"));
            return text.ToString();
        }

        static void Write(StringBuilder text, GameObject go, string indent)
        {
            if (!go.activeSelf) return;
            text.Append(indent + go.name + " at " + go.transform.position + " scale " + go.transform.localScale);
            foreach (string part in go.components.Select(c => c.Describe()).Where(d => d != null)) text.Append(" | " + part);
            text.AppendLine();
            foreach (Transform child in go.transform.children) Write(text, child.gameObject, indent + "  ");
        }
    }
}
