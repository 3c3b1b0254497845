// Stand-in for the engine's object model: Object, GameObject, Component, Behaviour, MonoBehaviour, Transform, RectTransform.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    [AttributeUsage(AttributeTargets.Field)]
    public sealed class SerializeField : Attribute { }

    public class Object
    {
        internal bool destroyed;
        string _name;
        public virtual string name { get => _name; set => _name = value; }

        static bool Gone(Object o) => o is null || o.destroyed;
        public static bool operator ==(Object a, Object b) => Gone(a) || Gone(b) ? Gone(a) && Gone(b) : ReferenceEquals(a, b);
        public static bool operator !=(Object a, Object b) => !(a == b);
        public static implicit operator bool(Object o) => !Gone(o);
        /// <summary>
        /// Equals compares references only, so a destroyed object's Equals(null) is false here,
        /// while Unity's Equals treats a destroyed object as null, the same way == does.
        /// </summary>
        public override bool Equals(object o) => ReferenceEquals(this, o);
        public override int GetHashCode() => base.GetHashCode();

        // Takes effect at the end of the frame.
        public static void Destroy(Object obj) { if (!Gone(obj)) Host.destroyQueue.Add(obj); }

        public static T Instantiate<T>(T original) where T : Object => Host.Clone(original, null, false, default, default);
        public static T Instantiate<T>(T original, Vector3 position, Quaternion rotation, Transform parent) where T : Object => Host.Clone(original, parent, true, position, rotation);
        internal Object Copy() => (Object)MemberwiseClone();
    }

    public sealed class GameObject : Object
    {
        internal List<Component> components = new List<Component>();
        internal bool prefabRoot;
        /// <summary>
        /// Any string can be assigned here, while Unity throws when the tag is not defined in its
        /// tag list.
        /// </summary>
        public string tag = "Untagged";
        public bool activeSelf { get; internal set; } = true;
        public Transform transform { get; internal set; }

        public GameObject(string name) : this(name, typeof(Transform)) { }
        internal GameObject(string name, Type transformType)
        {
            this.name = name;
            Host.all.Add(this);
            Add((Component)Activator.CreateInstance(transformType, true));
        }

        internal bool IsPrefab { get { var t = transform; while (t.parent != null) t = t.parent; return t.gameObject.prefabRoot; } }
        public bool activeInHierarchy => activeSelf && (transform.parent == null || transform.parent.gameObject.activeInHierarchy);

        public void SetActive(bool value)
        {
            if (activeSelf == value) return;
            bool was = activeInHierarchy;
            activeSelf = value;
            if (was != activeInHierarchy && Host.Live(this)) Host.Propagate(this, value);
        }

        internal void Add(Component c)
        {
            c.gameObject = this;
            components.Add(c);
            if (c is Transform t) transform = t;
            if (c is Behaviour b) Host.behaviours.Add(b);
        }

        public T AddComponent<T>() where T : Component
        {
            if (typeof(T) == typeof(RectTransform) && transform is not RectTransform) return (T)(Component)transform.BecomeRect();
            var c = (T)Activator.CreateInstance(typeof(T), true);
            Add(c);
            if (Host.Live(this) && activeInHierarchy) Host.Activate(c);
            return c;
        }

        public T GetComponent<T>() => components.OfType<T>().FirstOrDefault();
        public T[] GetComponents<T>() => components.OfType<T>().ToArray();
        public T GetComponentInChildren<T>()
        {
            if (!activeInHierarchy) return default;
            var c = GetComponent<T>();
            if (c != null) return c;
            foreach (var child in transform.children)
                if ((c = child.gameObject.GetComponentInChildren<T>()) != null) return c;
            return default;
        }
        public T GetComponentInParent<T>()
        {
            for (var t = transform; t != null; t = t.parent)
            {
                var c = t.gameObject.activeInHierarchy ? t.GetComponent<T>() : default;
                if (c != null) return c;
            }
            return default;
        }

        // Calls the named method on every MonoBehaviour of the object.
        public void SendMessage(string methodName, object value = null)
        {
            bool found = false;
            foreach (var m in components.OfType<MonoBehaviour>().ToArray())
            {
                var mi = Host.FindMethod(m.GetType(), methodName, value, true);
                if (mi == null) continue;
                found = true;
                Host.Call(m, mi, mi.GetParameters().Length == 0 ? null : new[] { value });
            }
            if (!found) Debug.LogError("SendMessage " + methodName + " has no receiver!");
        }

        /// <summary>
        /// A tag that is not defined gives an empty array here, while Unity throws.
        /// </summary>
        public static GameObject[] FindGameObjectsWithTag(string tag) =>
            Host.Objects.Where(g => g.tag == tag && g.activeInHierarchy).ToArray();
    }

    public class Component : Object
    {
        internal bool awoken;
        public GameObject gameObject { get; internal set; }
        public Transform transform => gameObject.transform;
        public override string name { get => gameObject.name; set => gameObject.name = value; }
        public string tag { get => gameObject.tag; set => gameObject.tag = value; }
        public T GetComponent<T>() => gameObject.GetComponent<T>();
        public T GetComponentInChildren<T>() => gameObject.GetComponentInChildren<T>();
        public T GetComponentInParent<T>() => gameObject.GetComponentInParent<T>();
        public void SendMessage(string methodName, object value = null) => gameObject.SendMessage(methodName, value);
    }

    public class Behaviour : Component
    {
        bool _enabled = true;
        [NonSerialized] internal bool live; // OnEnable called, OnDisable not yet
        public bool enabled
        {
            get => _enabled;
            set
            {
                if (_enabled == value) return;
                _enabled = value;
                if (awoken && Host.Live(gameObject) && gameObject.activeInHierarchy)
                {
                    if (value) Host.Activate(this); else Host.Deactivate(this, false);
                }
            }
        }
        internal virtual void Tick() { }
    }

    public class MonoBehaviour : Behaviour
    {
        [NonSerialized] internal bool started;

        public void Invoke(string methodName, float time) => InvokeRepeating(methodName, time, -1);
        public void InvokeRepeating(string methodName, float time, float repeatRate) =>
            Host.timers.Add(new Host.Timer { owner = this, method = methodName, at = Time.time + time, rate = repeatRate });
        public void CancelInvoke() => Host.timers.RemoveAll(t => t.owner == this);
        public void CancelInvoke(string methodName) => Host.timers.RemoveAll(t => t.owner == this && t.method == methodName);

        public Coroutine StartCoroutine(string methodName)
        {
            var mi = Host.FindMethod(GetType(), methodName, null, false);
            if (mi == null) { Debug.LogError("Coroutine '" + methodName + "' couldn't be started!"); return null; }
            return Host.StartRoutine(this, (IEnumerator)mi.Invoke(this, null), methodName);
        }
        public Coroutine StartCoroutine(IEnumerator routine) => Host.StartRoutine(this, routine, null);
        public void StopCoroutine(string methodName)
        {
            foreach (var c in Host.routines) if (c.owner == this && c.name == methodName) c.done = true;
        }
    }

    public sealed class Coroutine
    {
        internal MonoBehaviour owner;
        internal string name;
        internal Stack<IEnumerator> stack = new Stack<IEnumerator>();
        internal object wait;
        internal int frame;
        internal float since;
        internal bool done;
    }

    public sealed class WaitForSeconds
    {
        internal float seconds;
        public WaitForSeconds(float seconds) { this.seconds = seconds; }
    }

    public sealed class WaitForEndOfFrame { }

    public class Transform : Component
    {
        internal Vector3 lp, ls = Vector3.one;
        internal Quaternion lr = Quaternion.identity;
        [NonSerialized] internal Transform _parent;
        [NonSerialized] internal List<Transform> children = new List<Transform>();

        public Transform parent => _parent;
        public int childCount => children.Count;
        public Transform GetChild(int index) => children[index];

        Vector3 lossyScale => _parent == null ? ls : Mul(_parent.lossyScale, ls);
        static Vector3 Mul(Vector3 a, Vector3 b) => new Vector3(a.x * b.x, a.y * b.y, a.z * b.z);
        static float Div(float a, float b) => b == 0 ? 0 : a / b;

        public Vector3 localPosition { get => lp; set => lp = value; }
        public Quaternion localRotation { get => lr; set => lr = value; }
        public Vector3 localScale { get => ls; set => ls = value; }
        public Vector3 position
        {
            get => _parent == null ? lp : _parent.position + _parent.rotation * Mul(_parent.lossyScale, lp);
            set
            {
                if (_parent == null) { lp = value; return; }
                Vector3 v = Quaternion.Inverse(_parent.rotation) * (value - _parent.position), s = _parent.lossyScale;
                lp = new Vector3(Div(v.x, s.x), Div(v.y, s.y), Div(v.z, s.z));
            }
        }
        public Quaternion rotation
        {
            get => _parent == null ? lr : _parent.rotation * lr;
            set => lr = _parent == null ? value : Quaternion.Inverse(_parent.rotation) * value;
        }
        public Vector3 eulerAngles { get => rotation.eulerAngles; set => rotation = Quaternion.Euler(value); }
        public Vector3 forward => rotation * Vector3.forward;
        public Vector3 right => rotation * Vector3.right;

        public void LookAt(Transform target) => LookAt(target.position);
        public void LookAt(Vector3 worldPosition)
        {
            Vector3 d = worldPosition - position;
            if (d != Vector3.zero) rotation = Quaternion.LookRotation(d);
        }
        // Moves along the object's own axes.
        public void Translate(Vector3 translation) => position += rotation * translation;

        public void SetParent(Transform p) => SetParent(p, true);
        public void SetParent(Transform p, bool worldPositionStays)
        {
            if (ReferenceEquals(p, _parent)) return;
            Vector3 pos = position, s = lossyScale;
            Quaternion rot = rotation;
            bool was = gameObject.activeInHierarchy;
            _parent?.children.Remove(this);
            _parent = p;
            p?.children.Add(this);
            if (worldPositionStays)
            {
                position = pos;
                rotation = rot;
                Vector3 ps = p == null ? Vector3.one : p.lossyScale;
                ls = new Vector3(Div(s.x, ps.x), Div(s.y, ps.y), Div(s.z, ps.z));
            }
            if (was != gameObject.activeInHierarchy && Host.Live(gameObject)) Host.Propagate(gameObject, !was);
        }

        // AddComponent<RectTransform>() replaces the object's Transform, keeping its place in the hierarchy.
        internal RectTransform BecomeRect()
        {
            var r = new RectTransform { lp = lp, lr = lr, ls = ls, _parent = _parent, children = children };
            if (_parent != null) _parent.children[_parent.children.IndexOf(this)] = r;
            foreach (var c in children) c._parent = r;
            var go = gameObject;
            go.components[go.components.IndexOf(this)] = r;
            r.gameObject = go;
            go.transform = r;
            destroyed = true;
            return r;
        }
    }

    public sealed class RectTransform : Transform { }
}
