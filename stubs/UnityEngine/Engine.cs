// Stand-in for the Unity engine: the frame, scenes, coroutines, time, input and application calls.
// Engine holds the few calls the runner (example/) needs to drive it.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
    public static class Engine
    {
        public const double Step = 0.02; // one frame, and one fixed step, in seconds

        public static readonly List<GameObject> objects = new List<GameObject>();
        public static readonly Dictionary<string, Action> scenes = new Dictionary<string, Action>();
        public static string scene;
        public static bool quit;

        internal static readonly List<Object> pendingDestroy = new List<Object>();
        internal static string pendingLoad;
        internal static double real, scaled, levelStart, fixedClock;
        static readonly List<Routine> routines = new List<Routine>();

        class Routine
        {
            public MonoBehaviour owner;
            public IEnumerator body;
            public double wakeAt; // scaled time
        }

        /// <summary>
        /// One frame: Start, the fixed steps due, Update, coroutines, then pending Destroys and a
        /// pending load. The runner sets the input before it.
        /// </summary>
        public static void Frame()
        {
            real += Step;
            scaled += Step * Time.timeScale;
            foreach (MonoBehaviour b in Behaviours(false))
            {
                b.started = true;
                Invoke(b, "Start", null);
            }
            while (fixedClock + Step <= scaled + 1e-9)
            {
                fixedClock += Step;
                foreach (MonoBehaviour b in Behaviours(true))
                {
                    Invoke(b, "FixedUpdate", null);
                }
                Physics2D.Simulate();
            }
            foreach (MonoBehaviour b in Behaviours(true))
            {
                Invoke(b, "Update", null);
            }
            foreach (Routine r in routines.ToList())
            {
                if (r.owner.destroyed || scaled >= r.wakeAt && !Advance(r))
                {
                    routines.Remove(r);
                }
            }
            pendingDestroy.ForEach(Kill);
            pendingDestroy.Clear();
            if (pendingLoad != null)
            {
                string name = pendingLoad;
                pendingLoad = null;
                Load(name);
            }
        }

        // Destroys what was not kept, builds the scene, and only then wakes its components.
        public static void Load(string name)
        {
            objects.Where(o => !o.kept).ToList().ForEach(Kill);
            int first = objects.Count;
            scenes[name]();
            scene = name;
            levelStart = scaled;
            foreach (GameObject go in objects.Skip(first).ToList())
            {
                Send(go, "Awake", null);
            }
        }

        // Empties the scene and the clocks, as a fresh start of the program.
        public static void Reset()
        {
            objects.ToList().ForEach(Kill);
            pendingDestroy.Clear();
            routines.Clear();
            pendingLoad = null;
            quit = false;
            real = scaled = levelStart = fixedClock = 0;
            Time.timeScale = 1f;
            Physics2D.Clear();
            // Twice, so no key is held now or the frame before.
            Input.SetHeld(new string[0]);
            Input.SetHeld(new string[0]);
            Input.mousePosition = new Vector3();
        }

        internal static void StartCoroutine(MonoBehaviour owner, IEnumerator body)
        {
            var r = new Routine { owner = owner, body = body };
            if (Advance(r))
            {
                routines.Add(r);
            }
        }

        static bool Advance(Routine r)
        {
            if (!r.body.MoveNext())
            {
                return false;
            }
            r.wakeAt = r.body.Current is WaitForSeconds wait ? scaled + wait.seconds : 0;
            return true;
        }

        static void Kill(Object o)
        {
            o.destroyed = true;
            if (o is GameObject go)
            {
                objects.Remove(go);
                go.components.ForEach(c => c.destroyed = true);
            }
        }

        static List<MonoBehaviour> Behaviours(bool started) =>
            objects.Where(o => o.activeInHierarchy).SelectMany(o => o.components).OfType<MonoBehaviour>()
                .Where(b => b.enabled && b.started == started).ToList();

        // Calls a message by name on the object's scripts, private methods too; active objects only.
        internal static void Send(GameObject go, string message, object arg)
        {
            if (go.activeInHierarchy)
            {
                foreach (MonoBehaviour b in go.components.OfType<MonoBehaviour>().ToList())
                {
                    Invoke(b, message, arg);
                }
            }
        }

        // As in Unity, an exception in a script is logged and the frame goes on.
        static void Invoke(MonoBehaviour b, string message, object arg)
        {
            MethodInfo method = b.GetType().GetMethod(message, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic);
            try
            {
                method?.Invoke(b, arg == null ? null : new[] { arg });
            }
            catch (TargetInvocationException e)
            {
                Debug.Log(e.InnerException);
            }
        }
    }

    public static class Time
    {
        public static float timeScale = 1f;
        public static float deltaTime => (float)Engine.Step * timeScale;
        public static float timeSinceLevelLoad => (float)(Engine.scaled - Engine.levelStart);
        public static float realtimeSinceStartup => (float)Engine.real;
    }

    public class WaitForSeconds
    {
        internal float seconds;

        public WaitForSeconds(float seconds)
        {
            this.seconds = seconds;
        }
    }

    public enum KeyCode
    {
        Space, Q, E, LeftShift, Escape, A, D, LeftArrow, RightArrow
    }

    // Keys and buttons by name: held now, and held the frame before.
    public static class Input
    {
        public static Vector3 mousePosition;
        static HashSet<string> held = new HashSet<string>(), last = new HashSet<string>();

        public static void SetHeld(IEnumerable<string> names)
        {
            last = held;
            held = new HashSet<string>(names);
        }

        public static bool GetKey(KeyCode key) => GetButton(key.ToString());
        public static bool GetKeyDown(KeyCode key) => GetButtonDown(key.ToString());
        public static bool GetButton(string name) => held.Contains(name);
        public static bool GetButtonDown(string name) => held.Contains(name) && !last.Contains(name);
        public static bool GetButtonUp(string name) => !held.Contains(name) && last.Contains(name);

        // "Horizontal" only.
        public static float GetAxisRaw(string axis) =>
            (GetButton("D") || GetButton("RightArrow") ? 1f : 0f) - (GetButton("A") || GetButton("LeftArrow") ? 1f : 0f);
    }

    public static class Screen
    {
        public static int width => 800;
        public static int height => 600;
    }

    public static class Application
    {
        // At the end of the frame.
        public static void LoadLevel(string name) => Engine.pendingLoad = name;
        public static void Quit() => Engine.quit = true;
    }

    public static class Debug
    {
        public static void Log(object message) => Console.WriteLine(message);
    }
}
