// Stand-in for the engine's player loop: scene loads, messages by name, Invoke timers, coroutines, Instantiate and Destroy, one frame per Host.Frame call.
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
    public static class Host
    {
        public static Dictionary<int, Action> Scenes = new Dictionary<int, Action>();
        public static TextWriter Out = Console.Out;
        public static bool QuitRequested;
        public static IEnumerable<GameObject> Objects => all.Where(g => !g.destroyed && !g.IsPrefab).ToList();
        public static GameObject Prefab(string name) => new GameObject(name) { prefabRoot = true };

        internal class Timer { public MonoBehaviour owner; public string method; public float at, rate; }
        internal static List<GameObject> all = new List<GameObject>();
        internal static List<Behaviour> behaviours = new List<Behaviour>();
        internal static List<Object> destroyQueue = new List<Object>();
        internal static List<Timer> timers = new List<Timer>();
        internal static List<Coroutine> routines = new List<Coroutine>();
        internal static int pendingScene = -1;
        internal static AsyncOperation pendingOp;
        static int frame;
        static bool building;
        static readonly object outLock = new object();

        internal static void Print(string line) { lock (outLock) Out.WriteLine(line); }
        internal static bool Live(GameObject g) => !building && !g.destroyed && !g.IsPrefab;
        static bool Runs(Behaviour b) => !b.destroyed && b.enabled && b.awoken && Live(b.gameObject) && b.gameObject.activeInHierarchy;

        public static void Frame(float deltaTime)
        {
            frame++;
            if (pendingScene >= 0) LoadNow();
            Time.deltaTime = deltaTime * Time.timeScale;
            Time.time += Time.deltaTime;
            for (int i = 0; i < behaviours.Count; i++)
                if (behaviours[i] is MonoBehaviour m && !m.started && Runs(m))
                {
                    m.started = true;
                    if (Send(m, "Start") is IEnumerator e) m.StartCoroutine(e);
                }
            // FixedUpdate runs exactly once per Frame call, whatever deltaTime or Time.timeScale
            // is. Unity runs it on a fixed timestep, so it may run zero or several times in one
            // frame and does not run at all while timeScale is 0.
            Phase("FixedUpdate");
            Phase("Update");
            for (int i = 0, n = behaviours.Count; i < n; i++)
                if (behaviours[i] is not MonoBehaviour && Runs(behaviours[i])) behaviours[i].Tick();
            RunTimers();
            RunRoutines(false);
            Phase("LateUpdate");
            RunRoutines(true);
            while (destroyQueue.Count > 0)
            {
                var q = destroyQueue.ToArray();
                destroyQueue.Clear();
                foreach (var o in q) DestroyNow(o);
            }
            Compact();
            Input.keys.Clear();
        }

        public static void Reset()
        {
            Clear();
            destroyQueue.Clear();
            pendingScene = -1;
            pendingOp = null;
            timers.Clear();
            routines.Clear();
            Input.keys.Clear();
            Input.mousePosition = Vector3.zero;
        }

        static void Clear()
        {
            foreach (var g in all.ToArray())
                if (!g.destroyed && !g.IsPrefab && g.transform.parent == null) DestroyNow(g);
            Compact();
        }

        static void Compact()
        {
            all.RemoveAll(g => g.destroyed);
            behaviours.RemoveAll(b => b.destroyed);
            timers.RemoveAll(t => t.owner.destroyed);
            routines.RemoveAll(c => c.done || c.owner.destroyed);
        }

        static void LoadNow()
        {
            int index = pendingScene;
            var op = pendingOp;
            pendingScene = -1;
            pendingOp = null;
            if (!Scenes.TryGetValue(index, out var build)) { Debug.LogError("Scene " + index + " couldn't be loaded: no builder"); return; }
            Clear();
            Print("Scene " + index);
            building = true;
            try { build(); } finally { building = false; }
            foreach (var g in all.ToArray())
                if (Live(g) && g.activeInHierarchy)
                    foreach (var c in g.components.ToArray()) Activate(c);
            if (op != null) { op.isDone = true; op.progress = 1; }
        }

        static void Phase(string message)
        {
            for (int i = 0, n = behaviours.Count; i < n; i++)
                if (behaviours[i] is MonoBehaviour m && m.started && Runs(m)) Send(m, message);
        }

        // Awake on first activation, then OnEnable if enabled.
        internal static void Activate(Component c)
        {
            var g = c.gameObject;
            if (c.destroyed || !g.activeInHierarchy) return;
            if (!c.awoken) { c.awoken = true; if (c is MonoBehaviour m) Send(m, "Awake"); }
            if (c is Behaviour b && b.enabled && !b.live && !b.destroyed && g.activeInHierarchy)
            {
                b.live = true;
                if (b is MonoBehaviour m2) Send(m2, "OnEnable");
            }
        }

        internal static void Deactivate(Behaviour b, bool stopRoutines)
        {
            if (stopRoutines) foreach (var r in routines) if (r.owner == b) r.done = true;
            if (!b.live) return;
            b.live = false;
            if (b is MonoBehaviour m) Send(m, "OnDisable");
        }

        internal static void Propagate(GameObject g, bool on)
        {
            foreach (var c in g.components.ToArray())
                if (on) Activate(c);
                else if (c is Behaviour b && !g.activeInHierarchy) Deactivate(b, true);
            foreach (var t in g.transform.children.ToArray())
                if (t.gameObject.activeSelf) Propagate(t.gameObject, on);
        }

        static void DestroyNow(Object o)
        {
            // Destroying a Transform is silently ignored in this stub, while Unity logs an error
            // saying the Transform component can't be destroyed.
            if (o.destroyed || o is Transform) return;
            if (o is GameObject g)
            {
                foreach (var b in g.components.OfType<Behaviour>().ToArray()) Deactivate(b, true);
                foreach (var m in g.components.OfType<MonoBehaviour>().ToArray()) if (m.awoken) Send(m, "OnDestroy");
                foreach (var t in g.transform.children.ToArray()) DestroyNow(t.gameObject);
                g.transform._parent?.children.Remove(g.transform);
                g.destroyed = true;
                foreach (var c in g.components) c.destroyed = true;
            }
            else if (o is Component c)
            {
                if (c is Behaviour b) Deactivate(b, true);
                if (c is MonoBehaviour m && m.awoken) Send(m, "OnDestroy");
                c.destroyed = true;
                c.gameObject.components.Remove(c);
            }
            else o.destroyed = true;
        }

        // Messages: found by name on the class or its bases, most derived first, private ones too.
        static readonly Dictionary<(Type, string), MethodInfo> cache = new Dictionary<(Type, string), MethodInfo>();
        internal static MethodInfo FindMethod(Type type, string name, object arg, bool oneArg)
        {
            if (!oneArg && cache.TryGetValue((type, name), out var hit)) return hit;
            MethodInfo found = null;
            for (var t = type; found == null && t != null && t != typeof(MonoBehaviour); t = t.BaseType)
                found = t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly)
                    .FirstOrDefault(mi => mi.Name == name && Fits(mi.GetParameters(), arg, oneArg));
            if (!oneArg) cache[(type, name)] = found;
            return found;
        }
        static bool Fits(ParameterInfo[] ps, object arg, bool oneArg) =>
            ps.Length == 0 || oneArg && ps.Length == 1 && (arg == null ? !ps[0].ParameterType.IsValueType : ps[0].ParameterType.IsInstanceOfType(arg));

        internal static object Call(object target, MethodInfo mi, object[] args)
        {
            try { return mi.Invoke(target, args); }
            catch (TargetInvocationException e) { Debug.LogError(e.InnerException); return null; }
        }
        static object Send(MonoBehaviour m, string message)
        {
            var mi = FindMethod(m.GetType(), message, null, false);
            return mi == null ? null : Call(m, mi, null);
        }

        static void RunTimers()
        {
            foreach (var t in timers.Where(t => t.at <= Time.time).OrderBy(t => t.at).ToList())
            {
                if (!timers.Contains(t)) continue;
                if (t.rate >= 0) t.at += t.rate; else timers.Remove(t);
                if (t.owner.destroyed) { timers.Remove(t); continue; }
                var mi = FindMethod(t.owner.GetType(), t.method, null, false);
                if (mi != null) { Call(t.owner, mi, null); continue; }
                Debug.LogError("Trying to Invoke method: " + t.owner.GetType().Name + "." + t.method + " couldn't be called.");
                timers.Remove(t);
            }
        }

        internal static Coroutine StartRoutine(MonoBehaviour m, IEnumerator routine, string name)
        {
            if (!m.gameObject.activeInHierarchy)
            {
                Debug.LogError("Coroutine couldn't be started because the the game object '" + m.name + "' is inactive!");
                return null;
            }
            var c = new Coroutine { owner = m, name = name };
            c.stack.Push(routine);
            routines.Add(c);
            Step(c);
            return c;
        }

        // Runs the coroutine to its next yield; a nested IEnumerator runs inside it.
        static void Step(Coroutine c)
        {
            while (!c.done)
            {
                var top = c.stack.Peek();
                bool more;
                try { more = top.MoveNext(); }
                catch (Exception e) { Debug.LogError(e); c.done = true; return; }
                if (c.done) return;
                if (!more) { c.stack.Pop(); c.done = c.stack.Count == 0; continue; }
                if (top.Current is IEnumerator sub) { c.stack.Push(sub); continue; }
                c.wait = top.Current;
                c.frame = frame;
                c.since = Time.time;
                return;
            }
        }

        static void RunRoutines(bool endOfFrame)
        {
            foreach (var c in routines.ToArray())
            {
                if (c.done) continue;
                if (c.owner.destroyed || !c.owner.gameObject.activeInHierarchy) { c.done = true; continue; }
                bool ready = c.wait is WaitForEndOfFrame ? endOfFrame : !endOfFrame && c.frame != frame && c.wait switch
                {
                    WaitForSeconds w => Time.time - c.since >= w.seconds,
                    AsyncOperation a => a.isDone,
                    Coroutine o => o.done,
                    _ => true
                };
                if (ready) Step(c);
            }
            routines.RemoveAll(c => c.done);
        }

        // Instantiate: clones the object's hierarchy; fields pointing into it are pointed into the clone.
        internal static T Clone<T>(T original, Transform parent, bool place, Vector3 position, Quaternion rotation) where T : Object
        {
            var src = original as GameObject ?? (original as Component)?.gameObject;
            if (src == null) return (T)original.Copy();
            var map = new Dictionary<Object, Object>();
            var copy = CloneTree(src, map);
            foreach (var kv in map)
                if (kv.Key is Component c) CopyFields(c, (Component)kv.Value, map);
            copy.name = src.name + "(Clone)";
            if (parent != null) copy.transform.SetParent(parent, false);
            if (place) { copy.transform.position = position; copy.transform.rotation = rotation; }
            if (Live(copy) && copy.activeInHierarchy) Propagate(copy, true);
            return (T)map[original];
        }

        static GameObject CloneTree(GameObject src, Dictionary<Object, Object> map)
        {
            var g = new GameObject(src.name, src.transform.GetType()) { tag = src.tag, activeSelf = src.activeSelf };
            map[src] = g;
            foreach (var c in src.components)
            {
                if (c is Transform) { map[c] = g.transform; continue; }
                var n = (Component)Activator.CreateInstance(c.GetType(), true);
                g.Add(n);
                map[c] = n;
            }
            foreach (var t in src.transform.children)
            {
                var k = CloneTree(t.gameObject, map).transform;
                k._parent = g.transform;
                g.transform.children.Add(k);
            }
            return g;
        }

        // Copies what the engine would serialize: the engine's own fields, and public or [SerializeField] fields of the game's.
        static void CopyFields(Component from, Component to, Dictionary<Object, Object> map)
        {
            for (var t = from.GetType(); t != typeof(Component); t = t.BaseType)
                foreach (var f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                    if (!f.IsDefined(typeof(NonSerializedAttribute)) && !f.IsInitOnly && (t.Assembly == typeof(Object).Assembly
                        || (f.IsPublic || f.IsDefined(typeof(SerializeField))) && Serialized(f.FieldType)))
                        f.SetValue(to, Remap(f.GetValue(from), map));
        }
        /// <summary>
        /// A field whose type is a plain C# class, or a List or array of one, is not copied here
        /// even when the class is marked [Serializable], so the clone keeps the constructor's
        /// default. Unity copies the serialized contents of such fields into the new instance.
        /// </summary>
        static bool Serialized(Type t) => Elem(t) || t.IsArray && Elem(t.GetElementType())
            || t.IsGenericType && t.GetGenericTypeDefinition() == typeof(List<>) && Elem(t.GetGenericArguments()[0]);
        static bool Elem(Type t) => t.IsValueType || t == typeof(string) || typeof(Object).IsAssignableFrom(t);
        static object Remap(object v, Dictionary<Object, Object> map)
        {
            switch (v)
            {
                case Object o: return map.TryGetValue(o, out var m) ? m : o;
                case Array a:
                    var arr = (Array)a.Clone();
                    for (int i = 0; i < arr.Length; i++) arr.SetValue(Remap(arr.GetValue(i), map), i);
                    return arr;
                case IList l when v.GetType().IsGenericType:
                    var list = (IList)Activator.CreateInstance(v.GetType());
                    foreach (var e in l) list.Add(Remap(e, map));
                    return list;
                default: return v;
            }
        }
    }
}
