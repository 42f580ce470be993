// Stand-in for the Unity engine: objects, components and the transform hierarchy, written from what
// the game's scripts call. It is not Unity's code; Engine.cs runs the frame loop.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    public class Object
    {
        static int lastId;
        internal readonly int id = ++lastId;
        internal bool destroyed;

        public virtual string name { get; set; }

        // A destroyed object compares equal to null, as the scripts' null checks expect.
        public static bool operator ==(Object a, Object b)
        {
            bool aNull = a is null || a.destroyed, bNull = b is null || b.destroyed;
            if (aNull || bNull) return aNull && bNull;
            return ReferenceEquals(a, b);
        }

        public static bool operator !=(Object a, Object b) { return !(a == b); }
        public static implicit operator bool(Object o) { return o != null; }
        /// <summary>
        /// Equals is plain reference identity, so a destroyed object's Equals(null) is false here,
        /// while Unity's Equals treats a destroyed object as null, as == does.
        /// </summary>
        public override bool Equals(object other) { return ReferenceEquals(this, other); }
        public override int GetHashCode() { return id; }

        public static void Destroy(Object obj, float t = 0f) { Engine.ScheduleDestroy(obj, t); }

        /// <summary>
        /// A child target marks its topmost ancestor to be kept, while Unity keeps only root
        /// objects and warns when given a child.
        /// </summary>
        public static void DontDestroyOnLoad(Object target)
        {
            GameObject go = target as GameObject ?? (target as Component)?.gameObject;
            while (go.transform.parent != null) go = go.transform.parent.gameObject;
            go.keep = true;
        }

        /// <summary>
        /// Every overload casts original to GameObject, so passing a component throws
        /// InvalidCastException here, while Unity clones its GameObject and returns the copied
        /// component.
        /// </summary>
        public static T Instantiate<T>(T original, Transform parent) where T : Object
        {
            GameObject source = (GameObject)(Object)original;
            return (T)(Object)Engine.Clone(source, parent, source.transform.localPosition, false);
        }

        public static T Instantiate<T>(T original, Vector3 position, Quaternion rotation) where T : Object
        {
            return Instantiate(original, position, rotation, null);
        }

        public static T Instantiate<T>(T original, Vector3 position, Quaternion rotation, Transform parent) where T : Object
        {
            GameObject clone = Engine.Clone((GameObject)(Object)original, parent, position, true);
            clone.transform.rotation = rotation;
            return (T)(Object)clone;
        }

        public static T[] FindObjectsOfType<T>() where T : Object
        {
            List<GameObject> all = Engine.All(true);
            if (typeof(T) == typeof(GameObject)) return all.OfType<T>().ToArray();
            return all.SelectMany(g => g.components).Where(c => !c.destroyed).OfType<T>().ToArray();
        }
    }

    public sealed class GameObject : Object
    {
        internal readonly List<Component> components = new List<Component>();
        internal bool keep, asset, self = true;

        public string tag = "Untagged";
        public Transform transform { get; }

        public GameObject(string name = "GameObject")
        {
            this.name = name;
            transform = new Transform();
            Attach(transform);
            Engine.roots.Add(this);
        }

        public bool activeSelf { get { return self; } }

        public bool activeInHierarchy
        {
            get { return !destroyed && !asset && self && (transform.parent == null || transform.parent.gameObject.activeInHierarchy); }
        }

        public void SetActive(bool value)
        {
            if (self == value) return;
            bool was = activeInHierarchy;
            self = value;
            if (Engine.building) return;
            if (!was && activeInHierarchy) Engine.Wake(this, true);
            else if (was && !activeInHierarchy) Engine.Sleep(this);
        }

        internal void Attach(Component c)
        {
            c.go = this;
            components.Add(c);
        }

        public T GetComponent<T>()
        {
            foreach (Component c in components)
            {
                if (!c.destroyed && c is T found) return found;
            }
            return default(T);
        }

        /// <summary>
        /// RequireComponent marks on T are not read here, while Unity's AddComponent also adds the
        /// components they name.
        /// </summary>
        public T AddComponent<T>() where T : Component
        {
            T c = (T)Activator.CreateInstance(typeof(T));
            Attach(c);
            if (!Engine.building && activeInHierarchy) Engine.WakeComponent(c, false);
            return c;
        }

        /// <summary>
        /// Only whole names match, while Unity reads a name containing '/' as a path down the
        /// hierarchy.
        /// </summary>
        public static GameObject Find(string name)
        {
            return Engine.All(true).FirstOrDefault(g => g.name == name);
        }
    }

    public class Component : Object
    {
        internal GameObject go;
        internal bool awoken, started;

        public GameObject gameObject { get { return go; } }
        public Transform transform { get { return go.transform; } }
        public override string name { get { return go.name; } set { go.name = value; } }

        public T GetComponent<T>() { return go.GetComponent<T>(); }

        internal virtual void DoAwake() { }
        internal virtual void DoEnable() { }
        internal virtual void DoDisable() { }
    }

    public class Behaviour : Component
    {
        bool on = true;

        public bool enabled
        {
            get { return on; }
            set
            {
                if (on == value) return;
                on = value;
                if (!awoken || !go.activeInHierarchy) return;
                if (value) DoEnable(); else DoDisable();
            }
        }
    }

    public class MonoBehaviour : Behaviour
    {
        internal override void DoAwake() { Engine.Send(this, "Awake"); }
        internal override void DoEnable() { Engine.Send(this, "OnEnable"); }
        internal override void DoDisable() { Engine.Send(this, "OnDisable"); }

        public Coroutine StartCoroutine(IEnumerator routine) { return Engine.StartRoutine(this, routine); }
    }

    public class ScriptableObject : Object
    {
        public static T CreateInstance<T>() where T : ScriptableObject, new() { return new T(); }
    }

    /// <summary>Position, rotation and scale; a child's world position follows its parent's.</summary>
    public class Transform : Component
    {
        internal Transform parentT;
        internal readonly List<Transform> children = new List<Transform>();

        public Vector3 localPosition;
        public Quaternion rotation = Quaternion.identity;
        public Vector3 localScale = Vector3.one;

        internal Vector3 lossyScale
        {
            get { return parentT == null ? localScale : Scale(parentT.lossyScale, localScale); }
        }

        public Vector3 position
        {
            // Only parent positions and scales are combined and parent rotation is ignored, while
            // in Unity a rotated parent turns its children's offsets.
            get { return parentT == null ? localPosition : parentT.position + Scale(parentT.lossyScale, localPosition); }
            set
            {
                if (parentT == null) { localPosition = value; return; }
                Vector3 s = parentT.lossyScale, d = value - parentT.position;
                localPosition = new Vector3(d.x / s.x, d.y / s.y, d.z / s.z);
            }
        }

        public Transform parent { get { return parentT; } set { SetParent(value); } }

        public void SetParent(Transform p, bool worldPositionStays = true)
        {
            Vector3 world = position;
            if (parentT != null) parentT.children.Remove(this); else Engine.roots.Remove(go);
            parentT = p;
            if (p != null) p.children.Add(this); else Engine.roots.Add(go);
            // Only position is kept and localScale stays as it was, so under a parent of scale 2
            // the child's world size doubles, while Unity also adjusts rotation and scale.
            if (worldPositionStays) position = world;
        }

        public Transform Find(string n) { return children.FirstOrDefault(c => c.name == n); }
        public Transform GetChild(int index) { return children[index]; }
        public int childCount { get { return children.Count; } }

        static Vector3 Scale(Vector3 a, Vector3 b) { return new Vector3(a.x * b.x, a.y * b.y, a.z * b.z); }
    }

    public sealed class Coroutine { }

    public class WaitForSeconds
    {
        internal readonly float seconds;
        public WaitForSeconds(float seconds) { this.seconds = seconds; }
    }

    // Inspector attributes: they only mark fields and classes, as in the editor.
    [AttributeUsage(AttributeTargets.Class, AllowMultiple = true)]
    public sealed class RequireComponent : Attribute { public RequireComponent(Type type) { } }
    public sealed class TooltipAttribute : Attribute { public TooltipAttribute(string tooltip) { } }
    public sealed class HeaderAttribute : Attribute { public HeaderAttribute(string header) { } }
    public sealed class RangeAttribute : Attribute { public RangeAttribute(float min, float max) { } }
    public sealed class HideInInspector : Attribute { }
    public sealed class SerializeField : Attribute { }
    public sealed class CreateAssetMenu : Attribute { }
    public sealed class ExecuteInEditMode : Attribute { }
}
