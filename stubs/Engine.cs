// Stand-in for the host's part of the Unity engine: the active scene and its frame loop, with the
// messages, coroutines, 2D trigger and collision checks and the end-of-frame destroys.
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
    public static class Engine
    {
        internal class Routine
        {
            public MonoBehaviour owner;
            public Stack<IEnumerator> stack = new Stack<IEnumerator>();
            public float wakeAt;
            public int frame;
        }

        /// <summary>The GameObjects in the active scene.</summary>
        public static readonly List<GameObject> Objects = new List<GameObject>();
        internal static readonly List<Object> pending = new List<Object>();
        internal static readonly List<Routine> routines = new List<Routine>();
        private static HashSet<(CircleCollider2D, CircleCollider2D)> touching = new HashSet<(CircleCollider2D, CircleCollider2D)>();
        private static int frameCount;

        /// <summary>Empties the scene and sets the clocks back, as a fresh start of the game.</summary>
        public static void Reset()
        {
            foreach (var g in Objects)
                foreach (var c in g.components.Prepend<Object>(g)) c.destroyed = true;
            Objects.Clear();
            pending.Clear();
            routines.Clear();
            touching.Clear();
            Time.time = Time.unscaledTime = Time.deltaTime = 0;
            Time.timeScale = 1f;
        }

        /// <summary>A GameObject kept out of the scene, to be copied with Instantiate.</summary>
        public static GameObject Prefab(string name)
        {
            var prefab = new GameObject(name);
            Objects.Remove(prefab);
            return prefab;
        }

        /// <summary>Runs one frame of the given length in unscaled seconds.</summary>
        public static void Frame(float seconds)
        {
            frameCount++;
            Time.deltaTime = seconds * Time.timeScale;
            Time.time += Time.deltaTime;
            Time.unscaledTime += seconds;

            var behaviours = Behaviours();
            foreach (var b in behaviours.Where(b => !b.awoken))
            {
                b.awoken = true;
                Send(b, "Awake");
            }
            foreach (var b in behaviours.Where(b => !b.started && b.enabled))
            {
                b.started = true;
                if (Send(b, "Start") is IEnumerator start) ((MonoBehaviour)b).StartCoroutine(start);
            }
            foreach (var b in Behaviours().Where(b => b.started && b.enabled))
                Send(b, "Update");

            foreach (var r in routines.ToList())
                if (routines.Contains(r) && r.frame < frameCount && Time.time >= r.wakeAt) Step(r);

            Physics2D();

            while (pending.Count > 0)
            {
                var obj = pending[0];
                pending.RemoveAt(0);
                if (obj is not GameObject g || g.destroyed) continue;
                g.destroyed = true;
                Objects.Remove(g);
                routines.RemoveAll(r => r.owner.gameObject == g);
                foreach (var c in g.components.ToList())
                {
                    c.destroyed = true;
                    Send(c, "OnDestroy");
                }
            }
        }

        internal static void StartRoutine(MonoBehaviour owner, IEnumerator routine)
        {
            var r = new Routine { owner = owner };
            r.stack.Push(routine);
            routines.Add(r);
            Step(r);
        }

        // Runs a routine to its next yield: null waits a frame, WaitForSeconds scaled time, and a
        // yielded IEnumerator runs to its end before the outer routine goes on.
        private static void Step(Routine r)
        {
            while (r.stack.Count > 0)
            {
                var top = r.stack.Peek();
                if (!top.MoveNext())
                {
                    r.stack.Pop();
                    continue;
                }
                if (top.Current is IEnumerator inner)
                {
                    r.stack.Push(inner);
                    continue;
                }
                r.wakeAt = Time.time + (top.Current is WaitForSeconds wait ? wait.seconds : 0);
                r.frame = frameCount;
                return;
            }
            routines.Remove(r);
        }

        private static List<Behaviour> Behaviours() =>
            Objects.Where(g => g.activeSelf).SelectMany(g => g.components.OfType<Behaviour>()).ToList();

        private static object Send(Component target, string message, params object[] args) =>
            target.GetType().GetMethod(message, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic)
                ?.Invoke(target, BindingFlags.DoNotWrapExceptions, null, args, null);

        private static void SendToObject(GameObject g, string message, object arg)
        {
            if (!g.activeSelf) return;
            foreach (var b in g.components.OfType<MonoBehaviour>().ToList()) Send(b, message, arg);
        }

        // Compares the active circle colliders pairwise. A pair that begins to overlap gets
        // OnTriggerEnter2D when either is a trigger, else OnCollisionEnter2D; a trigger pair that
        // stops overlapping while both are still in the scene gets OnTriggerExit2D.
        private static void Physics2D()
        {
            var colliders = Objects.Where(g => g.activeSelf)
                .SelectMany(g => g.components.OfType<CircleCollider2D>()).ToList();
            var now = new HashSet<(CircleCollider2D, CircleCollider2D)>();
            for (int i = 0; i < colliders.Count; i++)
                for (int j = i + 1; j < colliders.Count; j++)
                {
                    var (a, b) = (colliders[i], colliders[j]);
                    if (Vector2.Distance(a.transform.position, b.transform.position) >= a.radius + b.radius) continue;
                    now.Add((a, b));
                    if (touching.Contains((a, b))) continue;
                    if (a.isTrigger || b.isTrigger)
                    {
                        SendToObject(a.gameObject, "OnTriggerEnter2D", b);
                        SendToObject(b.gameObject, "OnTriggerEnter2D", a);
                    }
                    else
                    {
                        SendToObject(a.gameObject, "OnCollisionEnter2D", new Collision2D { collider = b, gameObject = b.gameObject });
                        SendToObject(b.gameObject, "OnCollisionEnter2D", new Collision2D { collider = a, gameObject = a.gameObject });
                    }
                }
            foreach (var (a, b) in touching)
                if (!now.Contains((a, b)) && (a.isTrigger || b.isTrigger) && a != null && b != null)
                {
                    SendToObject(a.gameObject, "OnTriggerExit2D", b);
                    SendToObject(b.gameObject, "OnTriggerExit2D", a);
                }
            touching = now;
        }
    }
}
