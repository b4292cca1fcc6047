// Stand-in for the Unity engine's player loop, clock and input, which are not rebuilt here.
// The start and the tests run the game through Engine.Frame.
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
    public static class Engine
    {
        internal static readonly List<GameObject> objects = new List<GameObject>();
        static readonly List<GameObject> doomed = new List<GameObject>();
        static readonly List<Routine> routines = new List<Routine>();

        class Routine
        {
            public MonoBehaviour owner;
            public IEnumerator steps;
            public float resume;
        }

        /// <summary>
        /// Runs one frame of the given length: Start before a behaviour's first Update, then
        /// Update, coroutines, LateUpdate, and the removal of destroyed objects. A tap (a screen
        /// position) and the Escape key hold for this frame only.
        /// </summary>
        public static void Frame(float seconds, Vector3? tap = null, bool escape = false)
        {
            Time.deltaTime = seconds * Time.timeScale;
            Time.time += Time.deltaTime;
            Input.Deliver(tap, escape);
            foreach (MonoBehaviour behaviour in Behaviours())
                if (!behaviour.started && Live(behaviour))
                {
                    behaviour.started = true;
                    Send(behaviour, "Start");
                }
            Broadcast("Update");
            // A routine started during this frame's Start or Update whose step yielded anything
            // but a positive WaitForSeconds gets resume equal to Time.time. It is therefore
            // advanced again in this same pass, unlike Unity, which waits for the next frame.
            foreach (Routine routine in routines.ToArray())
                if (Time.time >= routine.resume)
                {
                    routines.Remove(routine);
                    StartCoroutine(routine.owner, routine.steps);
                }
            Broadcast("LateUpdate");
            RemoveDoomed();
            Input.Deliver(null, false);
        }

        /// <summary>
        /// Destroys every object and resets the clock, so each test starts clean.
        /// </summary>
        public static void DestroyAll()
        {
            doomed.AddRange(objects);
            RemoveDoomed();
            Time.time = 0;
            Time.timeScale = 1;
        }

        internal static void Destroy(GameObject obj)
        {
            doomed.Add(obj);
            foreach (GameObject child in objects)
                if (child.transform.parent == obj.transform)
                    Destroy(child);
        }

        internal static void StartCoroutine(MonoBehaviour owner, IEnumerator steps)
        {
            if (steps.MoveNext())
                routines.Add(new Routine { owner = owner, steps = steps, resume = Time.time + ((steps.Current as WaitForSeconds)?.seconds ?? 0) });
        }

        static List<MonoBehaviour> Behaviours()
        {
            return objects.SelectMany(o => o.components).OfType<MonoBehaviour>().ToList();
        }

        static bool Live(MonoBehaviour behaviour)
        {
            return behaviour.enabled && behaviour.gameObject.activeInHierarchy;
        }

        static void Broadcast(string message)
        {
            foreach (MonoBehaviour behaviour in Behaviours())
                if (behaviour.started && Live(behaviour))
                    Send(behaviour, message);
        }

        static void RemoveDoomed()
        {
            foreach (GameObject obj in doomed.ToArray())
                if (objects.Remove(obj))
                {
                    foreach (MonoBehaviour behaviour in obj.components.OfType<MonoBehaviour>())
                        if (behaviour.started)
                            Send(behaviour, "OnDestroy");
                    obj.destroyed = true;
                }
            doomed.Clear();
            routines.RemoveAll(routine => routine.owner.gameObject.destroyed);
        }

        static void Send(MonoBehaviour behaviour, string message)
        {
            MethodInfo method = behaviour.GetType().GetMethod(message, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic);
            if (method != null)
                method.Invoke(behaviour, null);
        }
    }

    public class WaitForSeconds
    {
        internal float seconds;

        public WaitForSeconds(float seconds)
        {
            this.seconds = seconds;
        }
    }

    public static class Time
    {
        public static float deltaTime { get; internal set; }
        public static float time { get; internal set; }
        public static float timeScale = 1f;
    }

    public enum KeyCode
    {
        Escape
    }

    public enum TouchPhase
    {
        Began
    }

    public struct Touch
    {
        public TouchPhase phase;
    }

    public static class Input
    {
        static bool mouseDown;
        static bool escapeDown;

        public static Vector3 mousePosition { get; private set; }

        // There is no touch screen here; taps come as the mouse button.
        public static int touchCount { get { return 0; } }

        public static Touch GetTouch(int index)
        {
            throw new System.IndexOutOfRangeException("no touch screen here");
        }

        public static bool GetMouseButtonDown(int button)
        {
            return button == 0 && mouseDown;
        }

        public static bool GetKeyDown(KeyCode key)
        {
            // The key argument is ignored and the Escape state is returned for any key, unlike
            // Unity, which checks the given key.
            return escapeDown;
        }

        internal static void Deliver(Vector3? tap, bool escape)
        {
            mouseDown = tap.HasValue;
            if (tap.HasValue)
                mousePosition = tap.Value;
            escapeDown = escape;
        }
    }
}
