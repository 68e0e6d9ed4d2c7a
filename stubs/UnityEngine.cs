// Stand-in for the Unity engine's object model and life cycle (UnityEngine), so the game's scripts
// run without Unity. The host drives frames through Engine.Step; nothing is rendered.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
    public class Object
    {
        string mName;
        internal bool destroyed;
        public virtual string name { get { return mName; } set { mName = value; } }

        static bool IsNull(Object o) { return ReferenceEquals(o, null) || o.destroyed; }
        public static bool operator ==(Object a, Object b) { return IsNull(a) ? IsNull(b) : !IsNull(b) && ReferenceEquals(a, b); }
        public static bool operator !=(Object a, Object b) { return !(a == b); }
        public static implicit operator bool(Object o) { return !IsNull(o); }
        public override bool Equals(object o) { return this == o as Object; }
        public override int GetHashCode() { return base.GetHashCode(); }

        /// <summary>Done at the end of the frame, or t seconds of scaled time later.</summary>
        public static void Destroy(Object obj, float t = 0f)
        {
            if (obj) Engine.destroyQueue.Add((obj, Time.time + t));
        }

        public static GameObject Instantiate(GameObject original, Transform parent = null)
        {
            return Engine.BuildPrefab(original, parent);
        }

        public static void DontDestroyOnLoad(Object target)
        {
            GameObject go = target is Component c ? c.gameObject : target as GameObject;
            // A child marks its root, so the whole tree survives later loads; Unity applies
            // DontDestroyOnLoad only to root objects and warns for a child.
            go.transform.root.gameObject.dontDestroy = true;
        }

        public static T FindObjectOfType<T>() where T : Object { return FindObjectsOfType<T>().FirstOrDefault(); }

        public static T[] FindObjectsOfType<T>() where T : Object
        {
            return Engine.objects.Where(go => go.activeInHierarchy).SelectMany(go => go.components).OfType<T>().ToArray();
        }
    }

    public class GameObject : Object
    {
        internal List<Component> components = new List<Component>();
        internal GameObject parentGo;
        internal List<GameObject> children = new List<GameObject>();
        internal bool dontDestroy;
        internal string[] prefabLines;
        bool mActive = true;
        public string tag = "Untagged";

        public GameObject(string name)
        {
            this.name = name;
            // Every object gets a RectTransform here, so GetComponent<RectTransform>() is never
            // null; Unity gives objects outside UI a plain Transform.
            components.Add(new RectTransform { gameObject = this });
            Engine.objects.Add(this);
        }

        internal GameObject(string name, string[] prefabLines)
        {
            this.name = name;
            this.prefabLines = prefabLines;
        }

        public Transform transform { get { return (Transform)components[0]; } }
        public bool activeSelf { get { return mActive; } }
        public bool activeInHierarchy { get { return mActive && (parentGo == null || parentGo.activeInHierarchy); } }

        public void SetActive(bool value)
        {
            if (mActive == value) return;
            bool was = activeInHierarchy;
            mActive = value;
            if (!was && activeInHierarchy) Engine.Activate(this);
            else if (was && !activeInHierarchy) Engine.Deactivate(this);
        }

        internal void SetActiveSilently(bool value) { mActive = value; }

        public T GetComponent<T>() { return components.OfType<T>().FirstOrDefault(); }

        public T AddComponent<T>() where T : Component { return (T)AddComponent(typeof(T)); }

        public Component AddComponent(Type type)
        {
            var c = (Component)Activator.CreateInstance(type);
            c.gameObject = this;
            components.Add(c);
            if (!Engine.building && activeInHierarchy) Engine.Wake(c);
            return c;
        }

        public T GetComponentInParent<T>()
        {
            for (GameObject go = this; go != null; go = go.parentGo)
            {
                T c = go.GetComponent<T>();
                if (c != null) return c;
            }
            return default(T);
        }

        public static GameObject Find(string name)
        {
            return Engine.objects.FirstOrDefault(go => go.name == name && go.activeInHierarchy);
        }

        public void SendMessage(string methodName, object value = null)
        {
            // A message that no component implements is silently skipped here, whereas Unity's
            // SendMessage by default logs an error when there is no receiver.
            foreach (var c in components.OfType<MonoBehaviour>().ToList()) Engine.Call(c, methodName, value);
        }
    }

    public class Component : Object
    {
        public GameObject gameObject { get; internal set; }
        internal bool awoken, started;
        public Transform transform { get { return gameObject.transform; } }
        public string tag { get { return gameObject.tag; } set { gameObject.tag = value; } }
        public override string name { get { return gameObject.name; } set { gameObject.name = value; } }
        public T GetComponent<T>() { return gameObject.GetComponent<T>(); }
    }

    public class Behaviour : Component
    {
        bool mEnabled = true;
        public bool enabled
        {
            get { return mEnabled; }
            set
            {
                if (mEnabled == value) return;
                mEnabled = value;
                if (awoken && gameObject.activeInHierarchy && this is MonoBehaviour) Engine.Call(this, value ? "OnEnable" : "OnDisable");
            }
        }
    }

    public class MonoBehaviour : Behaviour
    {
        public void Invoke(string methodName, float time)
        {
            Engine.invokes.Add((this, methodName, Time.time + time));
        }

        public void CancelInvoke(string methodName)
        {
            Engine.invokes.RemoveAll(i => i.target == this && i.method == methodName);
        }
    }

    public class Transform : Component
    {
        internal List<GameObject> Children { get { return gameObject.children; } }
        public Vector3 localPosition;
        public Vector3 localScale = Vector3.one;
        public Vector3 localEulerAngles;
        public Transform parent { get { return gameObject.parentGo == null ? null : gameObject.parentGo.transform; } }
        public Transform root { get { return parent == null ? this : parent.root; } }
        public int childCount { get { return Children.Count; } }
        public Transform GetChild(int index) { return Children[index].transform; }

        public Vector3 position
        {
            // World position is only the sum of local positions up the chain, with none of the
            // parent rotation or scale that Unity applies: a child at (1,0,0) under a parent at
            // (5,0,0) scaled by 2 is at (6,0,0) here but (7,0,0) in Unity.
            get { return parent == null ? localPosition : parent.position + localPosition; }
            set { localPosition = parent == null ? value : value - parent.position; }
        }

        /// <summary>Keeps the local position, as Unity does with worldPositionStays false.</summary>
        public void SetParent(Transform newParent)
        {
            bool was = gameObject.activeInHierarchy;
            if (gameObject.parentGo != null) gameObject.parentGo.children.Remove(gameObject);
            gameObject.parentGo = newParent == null ? null : newParent.gameObject;
            if (newParent != null) newParent.Children.Add(gameObject);
            if (Engine.building) return;
            if (!was && gameObject.activeInHierarchy) Engine.Activate(gameObject);
            else if (was && !gameObject.activeInHierarchy) Engine.Deactivate(gameObject);
        }

        public void SetAsFirstSibling()
        {
            // A root object keeps its place here; Unity would move it first among the scene's root
            // objects.
            if (parent == null) return;
            parent.Children.Remove(gameObject);
            parent.Children.Insert(0, gameObject);
        }
    }

    public class RectTransform : Transform
    {
        public Vector2 anchoredPosition
        {
            // Reads and writes localPosition's x and y directly, with no anchors or pivot, which
            // Unity takes into account.
            get { return localPosition; }
            set { localPosition = new Vector3(value.x, value.y, localPosition.z); }
        }
    }

    /// <summary>
    /// The host's part: drives frames (Start, Update, Invoke, tweens, deferred Destroy), holds the
    /// registered scenes, builds prefabs, and resets everything for a test.
    /// </summary>
    public static class Engine
    {
        internal static List<GameObject> objects = new List<GameObject>();
        internal static List<(Object obj, float at)> destroyQueue = new List<(Object, float)>();
        internal static List<(MonoBehaviour target, string method, float at)> invokes = new List<(MonoBehaviour, string, float)>();
        internal static Dictionary<string, Action> scenes = new Dictionary<string, Action>();
        internal static bool building;
        static Dictionary<(Type, string), MethodInfo> s_methods = new Dictionary<(Type, string), MethodInfo>();
        static Dictionary<string, Type> s_types = new Dictionary<string, Type>();

        /// <summary>Registers what SceneManager.LoadScene(name) builds.</summary>
        public static void RegisterScene(string name, Action build) { scenes[name] = build; }

        public static void Step(float seconds)
        {
            Time.Advance(seconds);
            var behaviours = objects.Where(go => go.activeInHierarchy).SelectMany(go => go.components).OfType<MonoBehaviour>().ToList();
            foreach (var b in behaviours.Where(b => b.awoken && !b.started).ToList())
            {
                if (b.destroyed || !b.enabled || !b.gameObject.activeInHierarchy) continue;
                b.started = true;
                Call(b, "Start");
            }
            foreach (var b in behaviours)
            {
                // Only Start and Update are sent each frame; LateUpdate, FixedUpdate and collision
                // or trigger messages never are, unlike in Unity.
                if (b.started && !b.destroyed && b.enabled && b.gameObject.activeInHierarchy) Call(b, "Update");
            }
            foreach (var i in invokes.Where(i => i.at <= Time.time).ToList())
            {
                invokes.Remove(i);
                if (i.target) Call(i.target, i.method);
            }
            DG.Tweening.DOTween.Step(Time.deltaTime, Time.unscaledDeltaTime);
            foreach (var d in destroyQueue.Where(d => d.at <= Time.time).ToList())
            {
                destroyQueue.Remove(d);
                DestroyNow(d.obj);
            }
        }

        /// <summary>Runs frames of 1/30 s for the given seconds of real time.</summary>
        public static void Run(float seconds)
        {
            for (float t = 0; t < seconds - 0.0001f; t += 1f / 30f) Step(1f / 30f);
        }

        /// <summary>Drops every object without callbacks and clears all engine state.</summary>
        public static void Reset()
        {
            foreach (var go in objects) { go.destroyed = true; go.components.ForEach(c => c.destroyed = true); }
            objects.Clear();
            destroyQueue.Clear();
            invokes.Clear();
            scenes.Clear();
            Time.Reset();
            PlayerPrefs.DeleteAll();
            Application.Reset();
            SceneManagement.SceneManager.Reset();
            Social.Reset();
            Analytics.Analytics.events.Clear();
            DG.Tweening.DOTween.Reset();
            global::MTApplication.Reset();
        }

        internal static MethodInfo Find(Type type, string name, bool withArg)
        {
            var key = (type, name + withArg);
            MethodInfo m;
            if (s_methods.TryGetValue(key, out m)) return m;
            for (Type t = type; t != null && m == null; t = t.BaseType)
            {
                m = t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly)
                    .Where(x => x.Name == name && x.GetParameters().Length <= 1)
                    .OrderBy(x => x.GetParameters().Length == (withArg ? 1 : 0) ? 0 : 1).FirstOrDefault();
            }
            return s_methods[key] = m;
        }

        /// <summary>Calls a message by name, most derived class first, private ones included.</summary>
        internal static void Call(Component target, string name, object arg = null)
        {
            MethodInfo m = Find(target.GetType(), name, arg != null);
            if (m == null) return;
            try
            {
                m.Invoke(target, m.GetParameters().Length == 1 ? new[] { arg } : null);
            }
            catch (TargetInvocationException e)
            {
                // An exception from a message leaves Step and skips the rest of the frame; Unity
                // logs such an exception and goes on with the other behaviours.
                System.Runtime.ExceptionServices.ExceptionDispatchInfo.Capture(e.InnerException).Throw();
            }
        }

        internal static void Wake(Component c)
        {
            if (!c.awoken)
            {
                c.awoken = true;
                if (c is MonoBehaviour) Call(c, "Awake");
            }
            if (c is MonoBehaviour b && b.enabled && !c.destroyed && c.gameObject.activeInHierarchy) Call(c, "OnEnable");
        }

        internal static void Activate(GameObject go)
        {
            foreach (var c in go.components.ToList()) if (!c.destroyed && go.activeInHierarchy) Wake(c);
            foreach (var child in go.children.ToList()) if (child.activeSelf) Activate(child);
        }

        internal static void Deactivate(GameObject go)
        {
            foreach (var c in go.components.OfType<MonoBehaviour>().ToList()) if (c.awoken && c.enabled) Call(c, "OnDisable");
            foreach (var child in go.children.ToList()) if (child.activeSelf) Deactivate(child);
        }

        internal static void DestroyNow(Object obj)
        {
            if (!obj) return;
            if (obj is Component c)
            {
                if (c.awoken && c is MonoBehaviour)
                {
                    if (c.gameObject.activeInHierarchy && ((Behaviour)c).enabled) Call(c, "OnDisable");
                    Call(c, "OnDestroy");
                }
                c.destroyed = true;
                c.gameObject.components.Remove(c);
                return;
            }
            var go = (GameObject)obj;
            if (go.activeInHierarchy) Deactivate(go);
            DestroyTree(go);
            if (go.parentGo != null) go.parentGo.children.Remove(go);
        }

        static void DestroyTree(GameObject go)
        {
            foreach (var c in go.components.OfType<MonoBehaviour>().ToList()) if (c.awoken && !c.destroyed) Call(c, "OnDestroy");
            go.destroyed = true;
            go.components.ForEach(c => c.destroyed = true);
            objects.Remove(go);
            foreach (var child in go.children.ToList()) DestroyTree(child);
        }

        internal static void DestroyScene()
        {
            foreach (var go in objects.Where(go => go.parentGo == null && !go.dontDestroy).ToList()) DestroyNow(go);
        }

        /// <summary>
        /// Builds a prefab from its plain text: one object a line, two spaces of indent a level,
        /// "name [tag=T] [active=0] Component field=value ... Component ...". Awake and OnEnable run
        /// once the whole prefab and its field values exist.
        /// </summary>
        internal static GameObject BuildPrefab(GameObject prefab, Transform parent)
        {
            var stack = new List<GameObject>();
            building = true;
            try
            {
                // Instantiate rebuilds from the prefab's text, so an object with no prefab text
                // cannot be cloned and changes made to the original are not copied; Unity clones
                // any object as it stands.
                foreach (string line in prefab.prefabLines.Where(l => l.Trim().Length > 0))
                {
                    int depth = (line.Length - line.TrimStart(' ').Length) / 2;
                    string[] tokens = line.Trim().Split(' ', StringSplitOptions.RemoveEmptyEntries);
                    var go = new GameObject(tokens[0]);
                    Component current = null;
                    foreach (string token in tokens.Skip(1))
                    {
                        int eq = token.IndexOf('=');
                        if (eq < 0) { current = go.AddComponent(FindType(token)); continue; }
                        string key = token.Substring(0, eq), value = token.Substring(eq + 1);
                        if (current != null) SetField(current, key, value);
                        else if (key == "tag") go.tag = value;
                        else if (key == "active") go.SetActiveSilently(value == "1");
                    }
                    stack.RemoveRange(depth, stack.Count - depth);
                    go.transform.SetParent(depth == 0 ? parent : stack[depth - 1].transform);
                    stack.Add(go);
                }
            }
            finally
            {
                building = false;
            }
            if (stack[0].activeInHierarchy) Activate(stack[0]);
            return stack[0];
        }

        static Type FindType(string name)
        {
            Type type;
            if (!s_types.TryGetValue(name, out type))
            {
                type = AppDomain.CurrentDomain.GetAssemblies().SelectMany(a => a.GetTypes())
                    .First(t => t.Name == name && typeof(Component).IsAssignableFrom(t));
                s_types[name] = type;
            }
            return type;
        }

        static void SetField(Component c, string key, string value)
        {
            FieldInfo f = c.GetType().GetField(key);
            Type type = f.FieldType;
            object v;
            if (type.IsGenericType)
            {
                var list = (System.Collections.IList)Activator.CreateInstance(type);
                foreach (string s in value.Split(',')) list.Add(Enum.Parse(type.GetGenericArguments()[0], s));
                v = list;
            }
            else if (type.IsEnum) v = Enum.Parse(type, value);
            else v = Convert.ChangeType(value, type, System.Globalization.CultureInfo.InvariantCulture);
            f.SetValue(c, v);
        }
    }

    public static class Time
    {
        public static float deltaTime { get; private set; }
        public static float unscaledDeltaTime { get; private set; }
        public static float time { get; private set; }
        public static float unscaledTime { get; private set; }
        public static float realtimeSinceStartup { get; private set; }
        public static float timeScale = 1f;

        internal static void Advance(float seconds)
        {
            unscaledDeltaTime = seconds;
            deltaTime = seconds * timeScale;
            time += deltaTime;
            unscaledTime += seconds;
            // Counts the simulated seconds given to Step, not wall-clock time as in Unity.
            realtimeSinceStartup += seconds;
        }

        /// <summary>Real time never runs back: a reset lets a second of it pass instead.</summary>
        internal static void Reset()
        {
            deltaTime = unscaledDeltaTime = time = unscaledTime = 0f;
            timeScale = 1f;
            realtimeSinceStartup += 1f;
        }
    }

    public static class Debug
    {
        public static void Log(object message) { Console.WriteLine(message); }
    }

    /// <summary>Saved values, kept in memory.</summary>
    public static class PlayerPrefs
    {
        static Dictionary<string, int> s_ints = new Dictionary<string, int>();
        public static int GetInt(string key, int defaultValue = 0) { int v; return s_ints.TryGetValue(key, out v) ? v : defaultValue; }
        public static void SetInt(string key, int value) { s_ints[key] = value; }
        public static void DeleteAll() { s_ints.Clear(); }
        public static void Save() { }
    }

    public enum RuntimePlatform { OSXPlayer, WindowsPlayer, LinuxPlayer, IPhonePlayer, Android }

    public static class Application
    {
        /// <summary>
        /// Reports the desktop the tests run on, so it is never IPhonePlayer or Android unless a
        /// test assigns it.
        /// </summary>
        public static RuntimePlatform platform = HostPlatform();

        static RuntimePlatform HostPlatform()
        {
            if (OperatingSystem.IsWindows()) return RuntimePlatform.WindowsPlayer;
            return OperatingSystem.IsMacOS() ? RuntimePlatform.OSXPlayer : RuntimePlatform.LinuxPlayer;
        }

        internal static void Reset() { platform = HostPlatform(); }

        /// <summary>Sends OnApplicationQuit to every behaviour, then destroys every object.</summary>
        public static void Quit()
        {
            foreach (var b in Engine.objects.SelectMany(go => go.components).OfType<MonoBehaviour>().ToList()) Engine.Call(b, "OnApplicationQuit");
            foreach (var go in Engine.objects.Where(go => go.parentGo == null).ToList()) Engine.DestroyNow(go);
        }
    }

    public static class Random
    {
        static System.Random s_random = new System.Random();
        public static int Range(int min, int max) { return s_random.Next(min, max); }
        /// <summary>
        /// NextDouble stays below 1, so max itself is never returned, whereas Unity's float Range
        /// includes max.
        /// </summary>
        public static float Range(float min, float max) { return min + (float)s_random.NextDouble() * (max - min); }
    }

    public static class Mathf
    {
        public const float PI = (float)Math.PI;
        public const float Rad2Deg = 180f / PI;
        public static float Atan2(float y, float x) { return (float)Math.Atan2(y, x); }
        public static float Cos(float f) { return (float)Math.Cos(f); }
        public static float Clamp01(float f) { return Math.Clamp(f, 0f, 1f); }
    }
}
