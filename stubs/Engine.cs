// Stand-in for the Unity engine: the frame loop (Awake, Start, Update) and coroutines, run by the host one frame at a time.
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
    public class MonoBehaviour : Behaviour
    {
        internal bool awoken, started;

        public Coroutine StartCoroutine(IEnumerator routine)
        {
            var c = new Coroutine { owner = this, routine = routine };
            Engine.coroutines.Add(c);
            Engine.Step(c);
            return c;
        }

        public void StopAllCoroutines()
        {
            foreach (Coroutine c in Engine.coroutines.Where(c => c.owner == this).ToList())
            {
                c.stopped = true;
                Engine.coroutines.Remove(c);
            }
        }
    }

    public class YieldInstruction
    {
    }

    // A stopped coroutine never finishes, so one that waits on it waits on.
    public class Coroutine : YieldInstruction
    {
        internal MonoBehaviour owner;
        internal IEnumerator routine;
        internal bool done, stopped;
        internal float resumeAt;
    }

    public class WaitForSeconds : YieldInstruction
    {
        internal float seconds;

        public WaitForSeconds(float seconds)
        {
            this.seconds = seconds;
        }
    }

    public class WaitForEndOfFrame : YieldInstruction
    {
    }

    public static class Time
    {
        /// <summary>
        /// A fixed step of 0.02 seconds per frame, where Unity measures each frame's real length.
        /// </summary>
        public static float deltaTime = 0.02f;
        public static float time;
    }

    // The host's side of the engine: what Unity does between the scripts.
    public static class Engine
    {
        internal static List<GameObject> objects = new List<GameObject>();
        internal static List<MonoBehaviour> behaviours = new List<MonoBehaviour>();
        internal static List<Coroutine> coroutines = new List<Coroutine>();
        static Dictionary<(System.Type, string), MethodInfo> methods = new Dictionary<(System.Type, string), MethodInfo>();

        static object Call(MonoBehaviour b, string name)
        {
            var key = (b.GetType(), name);
            if (!methods.TryGetValue(key, out MethodInfo m))
                methods[key] = m = b.GetType().GetMethod(name, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic, null, System.Type.EmptyTypes, null);
            return m?.Invoke(b, null);
        }

        internal static void Awaken(Component c)
        {
            if (c is MonoBehaviour b && !b.awoken)
            {
                b.awoken = true;
                behaviours.Add(b);
                Call(b, "Awake");
            }
        }

        internal static void Step(Coroutine c)
        {
            if (!c.routine.MoveNext())
            {
                c.done = true;
                coroutines.Remove(c);
            }
            else if (c.routine.Current is WaitForSeconds w)
            {
                c.resumeAt = Time.time + w.seconds;
            }
        }

        // One frame: Start where it is due, Update, then the coroutines whose wait is over.
        public static void Frame()
        {
            // Only Start, Update and coroutines run in a frame here; Unity also calls FixedUpdate,
            // LateUpdate and other messages.
            Time.time += Time.deltaTime;
            behaviours.RemoveAll(b => b.destroyed);
            List<MonoBehaviour> running = behaviours.Where(b => b.enabled && b.gameObject.activeInHierarchy).ToList();
            foreach (MonoBehaviour b in running.Where(b => !b.started))
            {
                b.started = true;
                if (Call(b, "Start") is IEnumerator routine)
                    b.StartCoroutine(routine);
            }
            foreach (MonoBehaviour b in running.Where(b => !b.destroyed && b.enabled && b.gameObject.activeInHierarchy))
                Call(b, "Update");
            foreach (Coroutine c in coroutines.ToList())
            {
                object wait = c.routine.Current;
                // Anything other than a coroutine or WaitForSeconds, WaitForEndOfFrame included,
                // resumes on the next frame's pass. Unity instead resumes WaitForEndOfFrame at the
                // end of the same frame.
                bool ready = wait is Coroutine nested ? nested.done : !(wait is WaitForSeconds) || Time.time >= c.resumeAt - 0.0001f;
                if (!c.stopped && ready)
                    Step(c);
            }
        }

        public static void Run(float seconds)
        {
            for (float t = 0; t < seconds - 0.0001f; t += Time.deltaTime)
                Frame();
        }

        // Drops every object, coroutine and asset, as a new run of the player would start.
        public static void Reset()
        {
            foreach (GameObject go in objects.ToList())
                Object.Destroy(go);
            objects.Clear();
            behaviours.Clear();
            coroutines.Clear();
            Resources.assets.Clear();
            Input.touches = new Touch[0];
            Time.time = 0;
        }
    }
}
