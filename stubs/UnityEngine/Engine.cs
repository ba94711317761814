// Stand-in for Unity's player loop (messages, coroutines, Invoke, destroys, scenes) and its static
// services: Time, Application, Input/Touch/Gyroscope, Screen, PlayerPrefs, Resources, Debug, Random,
// the inspector attributes and the small enums.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
    public enum SendMessageOptions { RequireReceiver, DontRequireReceiver }
    /// <summary>
    /// The integer values of these enum members differ from Unity's (KeyCode.Space is 32 in Unity
    /// and 1 here; SystemLanguage.English is 10 in Unity and 0 here), so casting them to or from
    /// int gives other numbers.
    /// </summary>
    public enum SystemLanguage { English, French, German, Spanish, Italian, Unknown }
    public enum RuntimePlatform { OSXEditor, OSXPlayer, WindowsPlayer, WindowsEditor, IPhonePlayer, Android, LinuxPlayer }
    public enum KeyCode { None, Space, Return, Escape, UpArrow, DownArrow, RightArrow, LeftArrow, Mouse0 }
    public enum TouchPhase { Began, Moved, Stationary, Ended, Canceled }

    public sealed class HideInInspector : Attribute { }
    public sealed class SerializeField : Attribute { }
    public class TooltipAttribute : Attribute { public TooltipAttribute(string tooltip) { } }
    public sealed class RangeAttribute : Attribute { public RangeAttribute(float min, float max) { } }
    public sealed class ContextMenu : Attribute { public ContextMenu(string itemName) { } }
    [AttributeUsage(AttributeTargets.Class, AllowMultiple = true)]
    public sealed class RequireComponent : Attribute { public Type m_Type0; public RequireComponent(Type requiredComponent) { m_Type0 = requiredComponent; } }

    internal static class Engine
    {
        internal static readonly List<Object> all = new List<Object>();       // every object, creation order
        internal static int assetMode, building, frameCount, tick;
        static readonly List<GameObject> pending = new List<GameObject>();
        static readonly HashSet<GameObject> pendingSet = new HashSet<GameObject>();
        internal static readonly List<KeyValuePair<Object, double>> pendingDestroys = new List<KeyValuePair<Object, double>>();
        internal static double time, fixedTime, unscaledTime, levelLoadTime;
        internal static float deltaTime, timeScale = 1f, fixedDeltaTime = 0.02f;
        internal static bool inFixed;
        internal static readonly List<Coroutine> coroutines = new List<Coroutine>();
        internal class Invocation { public MonoBehaviour owner; public string method; public double at; public float rate; }
        internal static readonly List<Invocation> invokes = new List<Invocation>();
        internal static readonly Dictionary<string, Action> scenes = new Dictionary<string, Action>();
        internal static readonly Dictionary<string, Object> resources = new Dictionary<string, Object>();
        static readonly List<AsyncOperation> loads = new List<AsyncOperation>();
        internal static string loadedLevelName = "";

        internal static IEnumerable<T> Live<T>() { return all.Where(o => !o.destroyed && !o.isAsset).OfType<T>(); }
        internal static void Walk(GameObject g, Action<GameObject> action)
        {
            action(g);
            foreach (Transform c in g.transform.children.ToArray()) Walk(c.gameObject, action);
        }

        // Runs a, then gives Awake/OnEnable to what it made or changed (at once unless nested).
        internal static void Deferred(Action a)
        {
            building++;
            try { a(); } finally { building--; }
            if (building > 0 || pending.Count == 0) return;
            var p = pending.ToArray();
            pending.Clear(); pendingSet.Clear();
            foreach (var g in p) SyncTree(g);
        }
        internal static void SyncTree(GameObject g) { Walk(g, Sync); }
        internal static void Sync(GameObject g)
        {
            if (building > 0) { if (pendingSet.Add(g)) pending.Add(g); return; }
            foreach (var m in g.components.OfType<MonoBehaviour>().ToArray()) SyncOne(m);
        }
        // Brings a behaviour's Awake/OnEnable/OnDisable up to date with its enabled and active state.
        internal static void SyncOne(MonoBehaviour m)
        {
            if (building > 0) { Sync(m.go); return; }
            if (m.destroyed || m.dying || m.isAsset) return;
            if (m.go.activeInHierarchy && !m.awoken) { m.awoken = true; Call(m, "Awake"); }
            bool on = !m.destroyed && !m.dying && m.enabledField && m.go.activeInHierarchy;
            if (on && !m.isOn) { m.isOn = true; Call(m, "OnEnable"); }
            else if (!on && m.isOn) { m.isOn = false; Call(m, "OnDisable"); }
            if (!m.go.activeInHierarchy) StopCoroutines(c => c.owner == m);
        }

        static readonly Dictionary<string, Type> typeCache = new Dictionary<string, Type>();
        internal static Type FindType(string name)
        {
            if (!typeCache.TryGetValue(name, out Type t))
                typeCache[name] = t = AppDomain.CurrentDomain.GetAssemblies().SelectMany(a => { try { return a.GetTypes(); } catch (ReflectionTypeLoadException e) { return e.Types.Where(x => x != null).ToArray(); } })
                    .FirstOrDefault(x => (x.Name == name || x.FullName == name) && typeof(Component).IsAssignableFrom(x));
            return t;
        }

        // Message methods by name, any access, in the class and its bases; args = preferred parameter count.
        static readonly Dictionary<(Type, string, int, bool), MethodInfo> methodCache = new Dictionary<(Type, string, int, bool), MethodInfo>();
        internal static MethodInfo FindMethod(Type type, string name, int args, bool exact = false)
        {
            var key = (type, name, args, exact);
            if (methodCache.TryGetValue(key, out MethodInfo mi)) return mi;
            var list = new List<MethodInfo>();
            for (Type t = type; t != null && t != typeof(MonoBehaviour); t = t.BaseType)
                list.AddRange(t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly)
                    .Where(m => m.Name == name && !m.IsGenericMethodDefinition && m.GetParameters().Length <= 1));
            mi = list.FirstOrDefault(m => m.GetParameters().Length == args) ?? (exact ? null : list.FirstOrDefault());
            return methodCache[key] = mi;
        }
        static void Invoke(MonoBehaviour m, MethodInfo mi, object[] args)
        {
            object r;
            try { r = mi.Invoke(m, args); }
            catch (TargetInvocationException e) { Debug.LogException(e.InnerException); return; }
            if (r is IEnumerator routine) StartCoroutine(m, routine, null);
        }
        internal static void Call(MonoBehaviour m, string name)
        {
            MethodInfo mi = FindMethod(m.GetType(), name, 0, true);
            if (mi != null) Invoke(m, mi, null);
        }
        internal static bool CallMessage(MonoBehaviour m, string name, object value)
        {
            MethodInfo mi = FindMethod(m.GetType(), name, value == null ? 0 : 1);
            if (mi == null) return false;
            ParameterInfo[] ps = mi.GetParameters();
            object[] args = null;
            if (ps.Length == 1)
            {
                Type pt = ps[0].ParameterType;
                object v = value ?? (pt.IsValueType ? Activator.CreateInstance(pt) : null);
                if (v != null && !pt.IsInstanceOfType(v)) { Debug.LogError("Failed to call function " + name + " of class " + m.GetType().Name + ": wrong argument type"); return true; }
                args = new[] { v };
            }
            Invoke(m, mi, args);
            return true;
        }

        internal static Coroutine StartCoroutine(MonoBehaviour m, IEnumerator routine, string method)
        {
            if (routine == null) return null;
            if (m.destroyed || !m.go.activeInHierarchy)
            {
                Debug.LogError("Coroutine couldn't be started because the the game object '" + m.name + "' is inactive!");
                return null;
            }
            var c = new Coroutine { owner = m, routine = routine, method = method };
            coroutines.Add(c);
            Resume(c);
            return c;
        }
        static void Resume(Coroutine c)
        {
            while (!c.done)
            {
                bool more;
                try { more = c.routine.MoveNext(); }
                catch (Exception e) { Debug.LogException(e); more = false; }
                if (c.done) return;
                if (!more)
                {
                    c.done = true;
                    foreach (var w in coroutines.Where(w => w.wait == c && !w.done).ToArray()) Resume(w);
                    return;
                }
                object y = c.routine.Current;
                c.wait = y; c.frame = frameCount; c.tick = tick;
                if (y is WaitForSeconds s) c.until = time + s.seconds;
                if (!(y is Coroutine inner) || !inner.done) return;
            }
        }
        internal static void StopCoroutines(Predicate<Coroutine> which)
        {
            foreach (var c in coroutines) if (which(c)) c.done = true;
        }
        const int FixedPhase = 0, UpdatePhase = 1, EndPhase = 2;
        static bool Ready(Coroutine c, int phase)
        {
            object y = c.wait;
            if (y is WaitForFixedUpdate) return phase == FixedPhase && tick > c.tick;
            if (y is WaitForEndOfFrame) return phase == EndPhase && tick > c.tick;
            if (y is Coroutine || phase != UpdatePhase || frameCount <= c.frame) return false;
            if (y is WaitForSeconds) return time + 1e-5 >= c.until;
            if (y is AsyncOperation op) return op.isDone;
            if (y is WWW www) return www.isDone;
            return true;   // null or anything else: next frame
        }
        static void RunCoroutines(int phase)
        {
            tick++;
            foreach (var c in coroutines.ToArray()) if (!c.done && !c.owner.destroyed && Ready(c, phase)) Resume(c);
        }
        static void RunInvokes()
        {
            foreach (var i in invokes.ToArray())
            {
                if (!invokes.Contains(i) || time + 1e-5 < i.at) continue;
                if (i.rate > 0f) i.at += i.rate; else invokes.Remove(i);
                MethodInfo mi = FindMethod(i.owner.GetType(), i.method, 0, true);
                if (mi != null) Invoke(i.owner, mi, null);
                else Debug.LogError("Trying to Invoke method: " + i.owner.GetType().Name + "." + i.method + " couldn't be called.");
            }
        }

        // Destruction: OnDisable, then OnDestroy (for what was awake), then gone.
        internal static void DestroyNow(Object o)
        {
            if (o.destroyed || o.dying) return;
            if (o is Transform) { Debug.LogError("Can't destroy Transform component of '" + o.name + "'."); return; }
            var gos = new List<GameObject>();
            if (o is GameObject g) Walk(g, gos.Add);
            var monos = o is Component c0 ? new[] { c0 as MonoBehaviour } : gos.SelectMany(x => x.components.OfType<MonoBehaviour>()).ToArray();
            o.dying = true;
            foreach (var x in gos) x.dying = true;
            foreach (var m in monos) if (m != null && m.isOn) { m.isOn = false; Call(m, "OnDisable"); }
            foreach (var m in monos) if (m != null && m.awoken) Call(m, "OnDestroy");
            if (o is Component c) { c.go.components.Remove(c); Gone(c); }
            else if (o is GameObject root)
            {
                root.transform.Detach();
                foreach (var x in gos) { x.destroyed = true; foreach (var k in x.components) Gone(k); }
            }
            else o.destroyed = true;
        }
        static void Gone(Component c)
        {
            c.destroyed = true;
            if (c is MonoBehaviour m) { StopCoroutines(x => x.owner == m); invokes.RemoveAll(i => i.owner == m); }
        }
        static void RunDestroys()
        {
            for (int guard = 0; guard < 100; guard++)
            {
                var due = pendingDestroys.Where(p => p.Value <= time + 1e-5).ToList();
                if (due.Count == 0) return;
                pendingDestroys.RemoveAll(p => p.Value <= time + 1e-5);
                foreach (var p in due) DestroyNow(p.Key);
            }
        }

        // Scenes: LoadLevel destroys the roots not kept by DontDestroyOnLoad, then builds the scene.
        internal static bool LoadLevel(string name, bool additive)
        {
            if (name == null || !scenes.TryGetValue(name, out Action build))
            {
                Debug.LogError("Level '" + name + "' (-1) couldn't be loaded because it has not been added to the build settings.");
                return false;
            }
            if (!additive)
            {
                foreach (var g in Live<GameObject>().Where(g => g.transform.parent == null && !g.keepOnLoad).ToArray()) DestroyNow(g);
                loadedLevelName = name;
                levelLoadTime = time;
            }
            Deferred(build);
            return true;
        }
        internal static AsyncOperation LoadLevelAsync(string name, bool additive)
        {
            if (name == null || !scenes.ContainsKey(name)) { LoadLevel(name, additive); return null; }
            // Progress reads 0.9 at once, and the scene is built whole in the first Frame that
            // finds allowSceneActivation true, unlike Unity, which loads in the background while
            // progress rises.
            var op = new AsyncOperation(false) { progressField = 0.9f };
            op.activate = () => { LoadLevel(name, additive); op.done = true; };
            loads.Add(op);
            return op;
        }

        static void Send(string message)
        {
            foreach (var m in Live<MonoBehaviour>().Where(m => m.started).ToArray())
                if (m.isOn && !m.destroyed) Call(m, message);
        }

        // One frame of the player loop.
        internal static void Frame(float dt)
        {
            frameCount++;
            unscaledTime += dt;
            deltaTime = dt * timeScale;
            time += deltaTime;
            Input.NextFrame(dt);
            foreach (var op in loads.ToArray()) if (op.allowSceneActivation) { loads.Remove(op); op.activate(); }
            foreach (var m in Live<MonoBehaviour>().ToArray())
                if (m.isOn && !m.started && !m.destroyed) { m.started = true; Call(m, "Start"); }
            // Fixed steps are not capped: a 1 s frame with the default 0.02 s step runs 50
            // FixedUpdates, unlike Unity, which clamps the frame time with Time.maximumDeltaTime.
            while (fixedTime + fixedDeltaTime <= time + 1e-6)
            {
                fixedTime += fixedDeltaTime;
                inFixed = true;
                try { Send("FixedUpdate"); Physics.Simulate(fixedDeltaTime); RunCoroutines(FixedPhase); }
                finally { inFixed = false; }
            }
            Send("Update");
            RunInvokes();
            RunCoroutines(UpdatePhase);
            foreach (var a in Live<Animator>().ToArray()) if (!a.destroyed && a.enabled && a.gameObject.activeInHierarchy) a.Advance(deltaTime);
            Send("LateUpdate");
            // OnGUI is called once per frame here, unlike Unity, which calls it at least once for
            // each GUI event (layout and repaint) in a frame.
            Send("OnGUI");
            RunCoroutines(EndPhase);
            RunDestroys();
            all.RemoveAll(o => o.destroyed);
            coroutines.RemoveAll(c => c.done);
        }

        internal static void Reset()
        {
            foreach (var o in all) o.destroyed = true;
            all.Clear(); pending.Clear(); pendingSet.Clear(); pendingDestroys.Clear(); coroutines.Clear(); invokes.Clear();
            scenes.Clear(); resources.Clear(); loads.Clear();
            assetMode = building = frameCount = tick = 0;
            time = fixedTime = unscaledTime = levelLoadTime = 0;
            deltaTime = 0f; timeScale = 1f; fixedDeltaTime = 0.02f; inFixed = false;
            loadedLevelName = "";
        }
    }

    public static class Time
    {
        public static float deltaTime { get { return Engine.inFixed ? Engine.fixedDeltaTime : Engine.deltaTime; } }
        public static float time { get { return (float)(Engine.inFixed ? Engine.fixedTime : Engine.time); } }
        /// <summary>
        /// This is the sum of the frame times the host passed to Frame, not the wall clock that
        /// Unity reads, so it does not move between frames.
        /// </summary>
        public static float realtimeSinceStartup { get { return (float)Engine.unscaledTime; } }
        public static float timeSinceLevelLoad { get { return (float)(Engine.time - Engine.levelLoadTime); } }
        public static float timeScale { get { return Engine.timeScale; } set { Engine.timeScale = Math.Max(0f, value); } }
        public static float fixedDeltaTime { get { return Engine.fixedDeltaTime; } set { Engine.fixedDeltaTime = Math.Max(0.0001f, value); } }
        public static int frameCount { get { return Engine.frameCount; } }
    }

    public static class Application
    {
        internal static string persistent, streaming;
        internal static SystemLanguage language = SystemLanguage.English;
        public static bool isPlaying { get { return true; } }
        public static bool HasProLicense() { return false; }   // a licence check: scenes load synchronously
        /// <summary>
        /// Always LinuxPlayer in this stub, whereas Unity reports the platform the game is really
        /// running on.
        /// </summary>
        public static RuntimePlatform platform { get { return RuntimePlatform.LinuxPlayer; } }
        public static SystemLanguage systemLanguage { get { return language; } }
        public static bool runInBackground { get; set; }
        public static string persistentDataPath { get { return Folder(persistent, "persistent"); } }
        public static string streamingAssetsPath { get { return Folder(streaming, "streaming"); } }
        static string Folder(string set, string name)
        {
            // Without a host-set path this is a temporary folder, created on each read, unlike
            // Unity's fixed per-platform application data folder.
            string p = set ?? Path.Combine(Path.GetTempPath(), "unity-standin", name);
            Directory.CreateDirectory(p);
            return p;
        }
        public static string loadedLevelName { get { return Engine.loadedLevelName; } }
        public static void LoadLevel(string name) { Engine.LoadLevel(name, false); }
        public static void LoadLevelAdditive(string name) { Engine.LoadLevel(name, true); }
        public static AsyncOperation LoadLevelAsync(string levelName) { return Engine.LoadLevelAsync(levelName, false); }
        public static AsyncOperation LoadLevelAdditiveAsync(string levelName) { return Engine.LoadLevelAsync(levelName, true); }
    }

    public struct Touch
    {
        public int fingerId { get; set; }
        public Vector2 position { get; set; }
        public Vector2 deltaPosition { get; set; }
        public float deltaTime { get; set; }
        public int tapCount { get; set; }
        public TouchPhase phase { get; set; }
    }

    public sealed class Gyroscope
    {
        public bool enabled { get; set; }
        public Vector3 rotationRate { get; internal set; }
    }

    // Input seen by the scripts during a frame; the host sets the raw state between frames.
    public static class Input
    {
        static Touch[] now = new Touch[0];
        internal static Touch[] raw;
        internal static bool fingerDown, fingerBegan, mouseRaw;
        internal static Vector2 fingerPos;
        internal static Vector3 mouseRawPos, accel;
        internal static readonly HashSet<KeyCode> keysRaw = new HashSet<KeyCode>();
        static HashSet<KeyCode> keys = new HashSet<KeyCode>();
        static bool prevFinger, held, prevHeld;
        static Vector2 prevPos;
        static Vector3 mousePos;
        static Gyroscope gyroscope = new Gyroscope();

        internal static void Reset()
        {
            now = new Touch[0]; raw = null; fingerDown = fingerBegan = mouseRaw = prevFinger = held = prevHeld = false;
            fingerPos = prevPos = Vector2.zero; mouseRawPos = mousePos = accel = Vector3.zero;
            keysRaw.Clear(); keys.Clear();
            gyroscope = new Gyroscope();
        }
        internal static void NextFrame(float dt)
        {
            keys = new HashSet<KeyCode>(keysRaw);
            prevHeld = held;
            if (raw != null)
            {
                now = raw;   // later frames: the same fingers, stationary
                raw = raw.Where(t => t.phase != TouchPhase.Ended && t.phase != TouchPhase.Canceled)
                         .Select(t => { t.phase = TouchPhase.Stationary; t.deltaPosition = Vector2.zero; return t; }).ToArray();
                if (raw.Length == 0) raw = null;
            }
            else if (fingerDown)
            {
                var t = new Touch { fingerId = 0, position = fingerPos, deltaTime = dt, tapCount = 1, phase = TouchPhase.Began };
                if (prevFinger && !fingerBegan)
                {
                    t.deltaPosition = fingerPos - prevPos;
                    t.phase = t.deltaPosition == Vector2.zero ? TouchPhase.Stationary : TouchPhase.Moved;
                }
                now = new[] { t };
                prevFinger = true; fingerBegan = false; prevPos = fingerPos;
            }
            else if (prevFinger)
            {
                now = new[] { new Touch { fingerId = 0, position = fingerPos, deltaPosition = fingerPos - prevPos, deltaTime = dt, tapCount = 1, phase = TouchPhase.Ended } };
                prevFinger = false;
            }
            else now = new Touch[0];
            // The first finger also drives the mouse, as Unity does on touch screens.
            bool touching = now.Length > 0 && now[0].phase != TouchPhase.Ended && now[0].phase != TouchPhase.Canceled;
            if (now.Length > 0) mouseRawPos = now[0].position;
            mousePos = mouseRawPos;
            held = mouseRaw || touching;
        }

        public static int touchCount { get { return now.Length; } }
        public static Touch GetTouch(int index) { return now[index]; }
        public static Touch[] touches { get { return (Touch[])now.Clone(); } }
        public static Vector3 mousePosition { get { return mousePos; } }
        /// <summary>
        /// Only button 0 can be held in this stub, fed by the host's mouse state or the first
        /// finger; buttons 1 and 2 always give false, unlike Unity, which reads the real buttons.
        /// </summary>
        public static bool GetMouseButton(int button) { return button == 0 && held; }
        public static bool GetMouseButtonDown(int button) { return button == 0 && held && !prevHeld; }
        public static bool anyKey { get { return keys.Count > 0 || held; } }
        public static bool GetKey(KeyCode key) { return keys.Contains(key); }
        public static Gyroscope gyro { get { return gyroscope; } }
        public static Vector3 acceleration { get { return accel; } }
    }

    public static class Screen
    {
        /// <summary>
        /// Fixed at 1024 x 768 pixels and 132 dpi unless the host sets them, not the device's real
        /// screen as in Unity.
        /// </summary>
        public static int width { get; internal set; } = 1024;
        public static int height { get; internal set; } = 768;
        public static float dpi { get; internal set; } = 132f;
    }

    // A real store: key, type and value per line in persistentDataPath/playerprefs.txt.
    public static class PlayerPrefs
    {
        static Dictionary<string, object> store;
        static string FilePath { get { return Path.Combine(Application.persistentDataPath, "playerprefs.txt"); } }
        static string Esc(string s) { return s.Replace("\\", "\\\\").Replace("\t", "\\t").Replace("\n", "\\n").Replace("\r", "\\r"); }
        static string Unesc(string s)
        {
            var b = new System.Text.StringBuilder();
            for (int i = 0; i < s.Length; i++)
                if (s[i] == '\\' && i + 1 < s.Length) { char c = s[++i]; b.Append(c == 't' ? '\t' : c == 'n' ? '\n' : c == 'r' ? '\r' : c); }
                else b.Append(s[i]);
            return b.ToString();
        }
        internal static void Load()
        {
            store = new Dictionary<string, object>();
            if (!File.Exists(FilePath)) return;
            foreach (string line in File.ReadAllLines(FilePath))
            {
                string[] p = line.Split('\t');
                if (p.Length != 3) continue;
                string k = Unesc(p[1]), v = Unesc(p[2]);
                if (p[0] == "i") store[k] = int.Parse(v, CultureInfo.InvariantCulture);
                else if (p[0] == "f") store[k] = float.Parse(v, CultureInfo.InvariantCulture);
                else store[k] = v;
            }
        }
        static Dictionary<string, object> Store { get { if (store == null) Load(); return store; } }
        /// <summary>
        /// Each Set rewrites the whole file at once, whereas Unity keeps changes in memory until
        /// Save is called or the application quits.
        /// </summary>
        static void Set(string key, object value) { Store[key] = value; Save(); }
        static T Get<T>(string key, T defaultValue) { return Store.TryGetValue(key, out object v) && v is T t ? t : defaultValue; }

        public static int GetInt(string key, int defaultValue = 0) { return Get(key, defaultValue); }
        public static float GetFloat(string key, float defaultValue = 0f) { return Get(key, defaultValue); }
        public static string GetString(string key, string defaultValue = "") { return Get(key, defaultValue); }
        public static void SetInt(string key, int value) { Set(key, value); }
        public static void SetFloat(string key, float value) { Set(key, value); }
        public static void SetString(string key, string value) { Set(key, value ?? ""); }
        public static void DeleteAll() { Store.Clear(); Save(); }
        public static void Save()
        {
            File.WriteAllLines(FilePath, Store.Select(p => (p.Value is int ? "i" : p.Value is float ? "f" : "s") + "\t" + Esc(p.Key) + "\t"
                + Esc(Convert.ToString(p.Value, CultureInfo.InvariantCulture))));
        }
    }

    public static class Resources
    {
        /// <summary>
        /// Only objects the host registered under the path in Engine.resources are found, not
        /// assets from a Resources folder as in Unity; a registered object that was destroyed gives
        /// null.
        /// </summary>
        public static Object Load(string path) { return Engine.resources.TryGetValue(path, out Object o) && o ? o : null; }
        public static Object Load(string path, Type systemTypeInstance) { Object o = Load(path); return systemTypeInstance.IsInstanceOfType(o) ? o : null; }
        public static T Load<T>(string path) where T : Object { return Load(path) as T; }
        public static T[] FindObjectsOfTypeAll<T>() where T : Object { return Engine.all.Where(o => !o.destroyed).OfType<T>().ToArray(); }
        /// <summary>
        /// Unloads nothing and returns an operation that is already done, unlike Unity, which frees
        /// unreferenced assets over time.
        /// </summary>
        public static AsyncOperation UnloadUnusedAssets() { return new AsyncOperation(true); }
    }

    public static class Debug
    {
        static void Write(string kind, object message)
        {
            string line = kind + ": " + message;
            UnityHost.Log.Add(line);
            // Lines go to UnityHost.Log, and to standard error only when UNITY_LOG is "1", rather
            // than to Unity's player log.
            if (Environment.GetEnvironmentVariable("UNITY_LOG") == "1") Console.Error.WriteLine(line);
        }
        public static bool isDebugBuild { get { return false; } }   // a release player
        public static void Log(object message) { Write("Log", message); }
        public static void LogWarning(object message) { Write("Warning", message); }
        public static void LogError(object message) { Write("Error", message); }
        public static void LogException(Exception exception) { Write("Exception", exception); }
    }

    public static class Random
    {
        /// <summary>
        /// Starts from seed 0, so every run gives the same sequence, and uses System.Random; Unity
        /// seeds its generator randomly at startup and uses another algorithm, so the same seed
        /// gives other numbers there.
        /// </summary>
        static System.Random rng = new System.Random(0);
        static int seedValue;
        public static int seed { get { return seedValue; } set { seedValue = value; rng = new System.Random(value); } }
        /// <summary>
        /// NextDouble is below 1, so max is never returned, unlike Unity's float Range, which
        /// includes max.
        /// </summary>
        public static float Range(float min, float max) { return min + (float)rng.NextDouble() * (max - min); }
        public static int Range(int min, int max) { return max > min ? rng.Next(min, max) : max < min ? rng.Next(max + 1, min + 1) : min; }
        public static Vector3 onUnitSphere
        {
            get
            {
                Vector3 v;
                do v = new Vector3(Range(-1f, 1f), Range(-1f, 1f), Range(-1f, 1f)); while (v.sqrMagnitude > 1f || v.sqrMagnitude < 1e-4f);
                return v.normalized;
            }
        }
    }
}
