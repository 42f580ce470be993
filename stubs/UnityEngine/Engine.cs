// Stand-in for the Unity engine: the frame loop that runs the game's scripts (life cycle, coroutines,
// 2D triggers, destroys and scene loads). The host registers the scenes and steps the frames.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Reflection;
using UnityEngine.EventSystems;
using UnityEngine.SceneManagement;

namespace UnityEngine
{
    public static class Engine
    {
        /// <summary>Where the stand-in prints what it plays, spawns, logs and loads.</summary>
        public static TextWriter Out = Console.Out;
        /// <summary>Set by Application.Quit: the host's run ends.</summary>
        public static bool Quit { get; internal set; }

        internal static readonly List<GameObject> roots = new List<GameObject>();
        internal static bool building;
        internal static int pendingScene = -1;
        internal static Scene active;

        static readonly List<KeyValuePair<string, Action>> scenes = new List<KeyValuePair<string, Action>>();
        static readonly List<Routine> routines = new List<Routine>();
        static readonly List<KeyValuePair<Object, float>> destroys = new List<KeyValuePair<Object, float>>();
        static HashSet<(Collider2D, Collider2D)> touching = new HashSet<(Collider2D, Collider2D)>();
        static readonly Dictionary<(Type, string, int), MethodInfo> messages = new Dictionary<(Type, string, int), MethodInfo>();
        static int frame;

        class Routine
        {
            public MonoBehaviour owner;
            public IEnumerator body;
            public int frame;
            public float time;
        }

        /// <summary>Starts a new run: no objects, scenes, time, input or saved prefs.</summary>
        public static void Reset()
        {
            foreach (GameObject g in roots.ToArray()) DestroyNow(g);
            roots.Clear();
            scenes.Clear();
            routines.Clear();
            destroys.Clear();
            touching.Clear();
            pendingScene = -1;
            active = new Scene();
            frame = 0;
            Time.time = Time.deltaTime = 0f;
            Time.timeScale = 1f;
            Input.Clear();
            PlayerPrefs.DeleteAll();
            EventSystem.current = null;
            Quit = false;
        }

        /// <summary>Adds the next scene of the build list, with the code that builds it.</summary>
        public static void AddScene(string name, Action build)
        {
            scenes.Add(new KeyValuePair<string, Action>(name, build));
        }

        /// <summary>Makes an object outside the scene, as a prefab asset is: never woken, found or unloaded.</summary>
        public static GameObject Prefab(string name)
        {
            GameObject go = new GameObject(name);
            roots.Remove(go);
            go.asset = true;
            return go;
        }

        public static void Print(string line) { Out.WriteLine(line); }

        internal static string Format(float f) { return f.ToString("0.##", CultureInfo.InvariantCulture); }
        internal static string Format(Vector3 v) { return "(" + Format(v.x) + ", " + Format(v.y) + ")"; }

        /// <summary>Runs one frame of the given length.</summary>
        public static void Step(float dt)
        {
            frame++;
            Time.deltaTime = dt * Time.timeScale;
            Time.time += Time.deltaTime;

            foreach (MonoBehaviour b in Live())
            {
                if (b.awoken && !b.started && b.enabled && b.gameObject.activeInHierarchy && !b.destroyed)
                {
                    b.started = true;
                    Send(b, "Start");
                }
            }
            // Trigger pairs are checked exactly once per stepped frame. Unity's physics runs on a
            // fixed timestep, which can happen zero or several times in one frame.
            Triggers();
            Run("Update");
            foreach (Routine r in routines.ToArray())
            {
                if (!routines.Contains(r)) continue;
                if (r.owner.destroyed) { routines.Remove(r); continue; }
                // A disabled behaviour's coroutines are paused here. In Unity they keep running
                // while enabled is false and stop only when the object is deactivated or the
                // script destroyed.
                if (!r.owner.enabled || !r.owner.gameObject.activeInHierarchy) continue;
                if (frame >= r.frame && Time.time + 1e-5f >= r.time) Advance(r);
            }
            Run("LateUpdate");
            foreach (KeyValuePair<Object, float> d in destroys.ToArray())
            {
                if (d.Value <= Time.time + 1e-5f)
                {
                    destroys.Remove(d);
                    DestroyNow(d.Key);
                }
            }
            if (pendingScene >= 0)
            {
                int index = pendingScene;
                pendingScene = -1;
                LoadNow(index);
            }
            Input.Clear();
        }

        internal static void RequestScene(string name)
        {
            int index = scenes.FindIndex(s => s.Key == name);
            if (index < 0) Debug.LogError("Scene '" + name + "' is not in the build list");
            else pendingScene = index;
        }

        internal static void RequestScene(int index)
        {
            if (index < 0 || index >= scenes.Count) Debug.LogError("Scene index " + index + " is not in the build list");
            else pendingScene = index;
        }

        static void LoadNow(int index)
        {
            foreach (GameObject g in roots.ToArray())
            {
                if (!g.keep) DestroyNow(g);
            }
            touching.RemoveWhere(p => p.Item1.destroyed || p.Item2.destroyed);
            active = new Scene(scenes[index].Key, index);
            Print("[scene] " + active.name + " (" + index + ")");
            building = true;
            try { scenes[index].Value(); }
            finally { building = false; }
            // The new objects wake once the builder has set their fields, as a loaded scene's do.
            foreach (GameObject g in roots.ToArray())
            {
                if (!g.keep && g.activeInHierarchy) Wake(g, false);
            }
        }

        internal static List<GameObject> All(bool activeOnly)
        {
            List<GameObject> list = new List<GameObject>();
            foreach (GameObject r in roots.ToArray()) Collect(r, activeOnly, list);
            return list;
        }

        static void Collect(GameObject g, bool activeOnly, List<GameObject> list)
        {
            if (g.destroyed || (activeOnly && !g.activeSelf)) return;
            list.Add(g);
            foreach (Transform c in g.transform.children.ToArray()) Collect(c.gameObject, activeOnly, list);
        }

        static List<MonoBehaviour> Live()
        {
            return All(true).SelectMany(g => g.components).OfType<MonoBehaviour>().ToList();
        }

        static void Run(string message)
        {
            foreach (MonoBehaviour b in Live())
            {
                if (b.started && b.enabled && !b.destroyed && b.gameObject.activeInHierarchy) Send(b, message);
            }
        }

        // Awake (once) then OnEnable for each component, then the children; on activation the
        // components already awake get OnEnable again.
        internal static void Wake(GameObject g, bool reactivate)
        {
            Transform[] kids = g.transform.children.ToArray();
            foreach (Component c in g.components.ToArray())
            {
                if (!g.activeInHierarchy) return;
                if (!c.destroyed) WakeComponent(c, reactivate);
            }
            foreach (Transform k in kids)
            {
                if (k.gameObject.activeInHierarchy) Wake(k.gameObject, reactivate);
            }
        }

        internal static void WakeComponent(Component c, bool reactivate)
        {
            bool on = !(c is Behaviour b) || b.enabled;
            if (!c.awoken)
            {
                c.awoken = true;
                c.DoAwake();
                if (on && c.gameObject.activeInHierarchy) c.DoEnable();
            }
            else if (reactivate && on) c.DoEnable();
        }

        // Deactivation disables the behaviours below and stops their coroutines.
        internal static void Sleep(GameObject g)
        {
            foreach (Component c in g.components.ToArray())
            {
                if (c.awoken && c is Behaviour b && b.enabled) c.DoDisable();
                routines.RemoveAll(r => r.owner == c);
            }
            foreach (Transform k in g.transform.children.ToArray())
            {
                if (k.gameObject.activeSelf) Sleep(k.gameObject);
            }
        }

        internal static GameObject Clone(GameObject source, Transform parent, Vector3 position, bool world)
        {
            GameObject copy = Copy(source, source.name + "(Clone)");
            if (parent != null) copy.transform.SetParent(parent, false);
            if (world) copy.transform.position = position; else copy.transform.localPosition = position;
            if (!building && copy.activeInHierarchy) Wake(copy, false);
            return copy;
        }

        static GameObject Copy(GameObject source, string name)
        {
            GameObject copy = new GameObject(name);
            copy.tag = source.tag;
            copy.self = source.self;
            copy.transform.localPosition = source.transform.localPosition;
            copy.transform.rotation = source.transform.rotation;
            copy.transform.localScale = source.transform.localScale;
            foreach (Component c in source.components)
            {
                if (c is Transform || c.destroyed) continue;
                Component n = (Component)Activator.CreateInstance(c.GetType());
                for (Type t = c.GetType(); t != typeof(Component); t = t.BaseType)
                {
                    foreach (FieldInfo f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                    {
                        f.SetValue(n, f.GetValue(c));
                    }
                }
                copy.Attach(n);
            }
            foreach (Transform k in source.transform.children)
            {
                Copy(k.gameObject, k.name).transform.SetParent(copy.transform, false);
            }
            return copy;
        }

        internal static void ScheduleDestroy(Object obj, float t)
        {
            if (obj != null) destroys.Add(new KeyValuePair<Object, float>(obj, Time.time + t));
        }

        /// <summary>
        /// Destroying here only marks and detaches objects and drops coroutines. Unlike Unity, this
        /// stub sends no OnDisable or OnDestroy.
        /// </summary>
        static void DestroyNow(Object obj)
        {
            if (obj is Component c)
            {
                c.destroyed = true;
                c.gameObject.components.Remove(c);
                routines.RemoveAll(r => r.owner == c);
                return;
            }
            GameObject g = (GameObject)obj;
            if (g.destroyed) return;
            if (g.transform.parent != null) g.transform.parent.children.Remove(g.transform);
            else roots.Remove(g);
            Unmake(g);
        }

        static void Unmake(GameObject g)
        {
            g.destroyed = true;
            foreach (Component c in g.components)
            {
                c.destroyed = true;
                routines.RemoveAll(r => r.owner == c);
            }
            foreach (Transform k in g.transform.children) Unmake(k.gameObject);
        }

        internal static Coroutine StartRoutine(MonoBehaviour owner, IEnumerator body)
        {
            Routine r = new Routine { owner = owner, body = body };
            routines.Add(r);
            Advance(r);
            return new Coroutine();
        }

        static void Advance(Routine r)
        {
            bool more = false;
            Guard(() => more = r.body.MoveNext());
            if (!more) { routines.Remove(r); return; }
            r.frame = frame + 1;
            r.time = r.body.Current is WaitForSeconds w ? Time.time + w.seconds : 0f;
        }

        /// <summary>Calls a script's message (private ones too) if its class has it.</summary>
        internal static void Send(MonoBehaviour b, string name, params object[] args)
        {
            Type type = b.GetType();
            (Type, string, int) key = (type, name, args.Length);
            if (!messages.TryGetValue(key, out MethodInfo method))
            {
                for (Type t = type; method == null && t != typeof(MonoBehaviour); t = t.BaseType)
                {
                    method = t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly)
                        .FirstOrDefault(m => m.Name == name && m.GetParameters().Length == args.Length);
                }
                messages[key] = method;
            }
            if (method != null) Guard(() => method.Invoke(b, args));
        }

        /// <summary>A script's exception is printed and the frame goes on, as in the engine.</summary>
        internal static void Guard(Action action)
        {
            try { action(); }
            catch (Exception e)
            {
                while (e is TargetInvocationException && e.InnerException != null) e = e.InnerException;
                string where = (e.StackTrace ?? "").Split('\n')[0].Trim();
                Print("[exception] " + e.GetType().Name + ": " + e.Message + " " + where);
            }
        }

        // Trigger pairs: boxes of enabled colliders on active objects that overlap (touching edges
        // do not), where at least one is a trigger and the two are on different objects.
        static void Triggers()
        {
            // No Rigidbody2D is needed for a pair. Unity sends 2D trigger messages only when at
            // least one of the two colliders has a Rigidbody2D attached.
            List<Collider2D> cols = All(true).SelectMany(g => g.components).OfType<Collider2D>()
                .Where(c => c.enabled && !c.destroyed).ToList();
            HashSet<(Collider2D, Collider2D)> now = new HashSet<(Collider2D, Collider2D)>();
            for (int i = 0; i < cols.Count; i++)
            {
                for (int j = i + 1; j < cols.Count; j++)
                {
                    Collider2D a = cols[i], b = cols[j];
                    if (a.gameObject == b.gameObject || !(a.isTrigger || b.isTrigger) || !Overlap(a, b)) continue;
                    now.Add(a.id < b.id ? (a, b) : (b, a));
                }
            }
            foreach ((Collider2D, Collider2D) p in touching.Where(p => !now.Contains(p)).ToList())
            {
                Tell(p.Item1, p.Item2, "OnTriggerExit2D");
                Tell(p.Item2, p.Item1, "OnTriggerExit2D");
            }
            HashSet<(Collider2D, Collider2D)> before = touching;
            touching = now;
            foreach ((Collider2D, Collider2D) p in now.Where(p => !before.Contains(p)).ToList())
            {
                Tell(p.Item1, p.Item2, "OnTriggerEnter2D");
                Tell(p.Item2, p.Item1, "OnTriggerEnter2D");
            }
        }

        static void Tell(Collider2D to, Collider2D other, string message)
        {
            if (to.gameObject.destroyed) return;
            foreach (MonoBehaviour b in to.gameObject.components.OfType<MonoBehaviour>().ToArray())
            {
                if (b.awoken && !b.destroyed) Send(b, message, other);
            }
        }

        /// <summary>
        /// Rotation is ignored, so boxes stay axis-aligned; Unity's box colliders turn with their
        /// object.
        /// </summary>
        static bool Overlap(Collider2D a, Collider2D b)
        {
            Vector3 sa = a.transform.lossyScale, sb = b.transform.lossyScale;
            Vector3 pa = a.transform.position, pb = b.transform.position;
            float ax = pa.x + a.offset.x * sa.x, ay = pa.y + a.offset.y * sa.y;
            float bx = pb.x + b.offset.x * sb.x, by = pb.y + b.offset.y * sb.y;
            float hx = (a.Size.x * Math.Abs(sa.x) + b.Size.x * Math.Abs(sb.x)) / 2;
            float hy = (a.Size.y * Math.Abs(sa.y) + b.Size.y * Math.Abs(sb.y)) / 2;
            return Math.Abs(ax - bx) < hx && Math.Abs(ay - by) < hy;
        }
    }
}
