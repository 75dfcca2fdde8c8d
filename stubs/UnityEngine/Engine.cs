// Stand-in for the Unity engine: levels, the frame loop, coroutines, time, screen, input, PlayerPrefs and the log.
// The host registers its level builders in Engine.levels, loads the first level and steps frames.
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
    public static class Engine
    {
        public static readonly Dictionary<string, Action> levels = new Dictionary<string, Action>();
        public static string level;
        public static bool quit;
        public static readonly List<string> log = new List<string>();
        public static readonly List<GameObject> objects = new List<GameObject>();
        // the active objects of the loaded levels, prefabs left out
        public static IEnumerable<GameObject> Scene => objects.Where(g => g.active && !g.prefab);
        internal static readonly List<Object> doomed = new List<Object>();
        internal static readonly List<(string name, bool additive)> loads = new List<(string, bool)>();
        static List<Component> waking;
        static readonly List<(MonoBehaviour owner, IEnumerator routine, int frame, float time)> routines = new List<(MonoBehaviour, IEnumerator, int, float)>();
        static readonly Dictionary<(Type, string), MethodInfo> methods = new Dictionary<(Type, string), MethodInfo>();

        public static void Reset()
        {
            objects.Clear(); doomed.Clear(); loads.Clear(); routines.Clear(); log.Clear(); Physics.contacts.Clear();
            Time.frameCount = 0;
            quit = false;
            GUI.color = Color.white;
            Input.axes.Clear();
            Input.EndFrame();
        }

        internal static MethodInfo Method(Type type, string name)
        {
            if (!methods.TryGetValue((type, name), out var m))
            {
                for (var t = type; t != null && m == null; t = t.BaseType)
                    m = t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly).FirstOrDefault(x => x.Name == name);
                methods[(type, name)] = m;
            }
            return m;
        }

        static void Call(Component c, string name) => Method(c.GetType(), name)?.Invoke(c, BindingFlags.DoNotWrapExceptions, null, null, null);

        // Awake when a component is added; for a level, once its builder has set the fields
        internal static void Awaken(Component c)
        {
            if (waking != null) waking.Add(c);
            else if (!c.gameObject.prefab) Call(c, "Awake");
        }

        public static void Load(string name)
        {
            foreach (var g in objects.ToList().Where(g => !g.destroyed)) Kill(g);
            routines.Clear();
            level = name;
            Build(name);
        }

        static void Build(string name)
        {
            if (!levels.TryGetValue(name, out var builder))
            {
                Debug.LogError("Level " + name + " is not built");
                return;
            }
            waking = new List<Component>();
            builder();
            var awake = waking;
            waking = null;
            foreach (var c in awake) Awaken(c);
        }

        static void Kill(GameObject g)
        {
            g.destroyed = true;
            objects.Remove(g);
            g.transform.Attach(null);
            foreach (var c in g.comps) c.destroyed = true;
            foreach (Transform child in g.transform) Kill(child.gameObject);
        }

        static bool Runs(MonoBehaviour b) => b.enabled && b.gameObject.active && !b.destroyed;

        static List<MonoBehaviour> Behaviours() => objects.Where(g => !g.prefab).SelectMany(g => g.comps).OfType<MonoBehaviour>().ToList();

        static void Pass(string message)
        {
            foreach (var b in Behaviours())
                if (Runs(b) && b.started) Call(b, message);
        }

        public static void Step()
        {
            Time.frameCount++;
            Physics.Step();
            foreach (var b in Behaviours())
                if (Runs(b) && !b.started)
                {
                    b.started = true;
                    Call(b, "Start");
                }
            Pass("Update");
            foreach (var r in routines.ToList())
                if (r.frame < Time.frameCount && Time.time >= r.time - 0.001f)
                {
                    routines.Remove(r);
                    if (!r.owner.destroyed) Run(r.owner, r.routine);
                }
            Pass("LateUpdate");
            // OnGUI runs once a frame here, while Unity may call it several times a frame, once
            // for each GUI event.
            Pass("OnGUI");
            foreach (var o in doomed.ToList())
                if (o is GameObject g) Kill(g);
                else if (o is Component c) { c.destroyed = true; c.gameObject.comps.Remove(c); }
            doomed.Clear();
            foreach (var (name, additive) in loads.ToList())
                if (additive) Build(name);
                else Load(name);
            loads.Clear();
            Input.EndFrame();
        }

        internal static void Run(MonoBehaviour owner, IEnumerator routine)
        {
            if (routine.MoveNext())
                routines.Add((owner, routine, Time.frameCount, Time.time + (routine.Current is WaitForSeconds w ? w.seconds : 0)));
        }
    }

    public static class Time
    {
        /// <summary>
        /// A fixed frame of 1/30 second here, so Time.time steps by exactly that, while Unity's
        /// deltaTime varies from frame to frame.
        /// </summary>
        public static float deltaTime => 1 / 30f;
        public static int frameCount;
        public static float time => frameCount * deltaTime;
    }

    public static class Screen
    {
        /// <summary>
        /// Plain fields that the host sets, while Unity's Screen.width and height are read-only.
        /// </summary>
        public static int width = 1024, height = 768;
    }

    public static class Application
    {
        public static void LoadLevel(string name) => Engine.loads.Add((name, false));
        public static void LoadLevelAdditive(string name) => Engine.loads.Add((name, true));
        public static void OpenURL(string url) => Debug.Log("opens " + url);
        public static void Quit()
        {
            Debug.Log("quits");
            Engine.quit = true;
        }
    }

    // kept in a text file in the working directory, so progress lasts from run to run
    public static class PlayerPrefs
    {
        const string file = "PlayerPrefs.txt";
        static Dictionary<string, string> prefs;
        static Dictionary<string, string> All => prefs ??= File.Exists(file)
            ? File.ReadAllLines(file).Select(l => l.Split('=', 2)).ToDictionary(p => p[0], p => p[1])
            : new Dictionary<string, string>();

        public static bool HasKey(string key) => All.ContainsKey(key);
        public static int GetInt(string key, int value = 0) => All.TryGetValue(key, out var v) ? int.Parse(v) : value;
        public static string GetString(string key, string value = "") => All.TryGetValue(key, out var v) ? v : value;
        public static void SetInt(string key, int value) => SetString(key, value.ToString());
        public static void SetString(string key, string value)
        {
            All[key] = value;
            File.WriteAllLines(file, All.Select(p => p.Key + "=" + p.Value));
        }
        public static void DeleteAll()
        {
            prefs = new Dictionary<string, string>();
            File.Delete(file);
        }
    }

    public enum KeyCode { Escape }
    public enum TouchPhase { Began, Moved, Stationary, Ended, Canceled }

    public struct Touch
    {
        public Vector2 position;
        public TouchPhase phase;
    }

    // set by the host for the next frame; keys, buttons, the mouse button and touches last one frame, axes are held
    public static class Input
    {
        public static readonly HashSet<KeyCode> keys = new HashSet<KeyCode>();
        public static readonly HashSet<string> buttons = new HashSet<string>();
        public static readonly Dictionary<string, float> axes = new Dictionary<string, float>();
        public static bool mouseUp;
        public static Touch[] touches = new Touch[0];

        public static int touchCount => touches.Length;
        public static bool GetKeyDown(KeyCode key) => keys.Contains(key);
        public static bool GetButtonDown(string button) => buttons.Contains(button);
        public static bool GetMouseButtonUp(int button) => button == 0 && mouseUp;
        public static float GetAxis(string axis) => axes.TryGetValue(axis, out var v) ? v : 0;

        internal static void EndFrame()
        {
            keys.Clear();
            buttons.Clear();
            mouseUp = false;
            touches = new Touch[0];
        }
    }

    public static class Debug
    {
        public static void Log(object message)
        {
            Engine.log.Add(message.ToString());
            Console.WriteLine(message);
        }
        public static void LogError(object message) => Log("Error: " + message);
    }

    public static class iPhoneSettings
    {
        public static bool screenCanDarken = true;
    }

    // GUI and gizmos draw nothing
    public static class GUI
    {
        public static Color color = Color.white;
        public static int depth;
        public static void DrawTexture(Rect position, Texture image) { }
        public static void Label(Rect position, string text) { }
    }

    public static class Gizmos
    {
        public static Color color;
        public static void DrawLine(Vector3 from, Vector3 to) { }
    }
}
