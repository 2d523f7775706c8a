// Stand-in for the Unity engine's object model: Object, GameObject, Component, Behaviour, MonoBehaviour,
// the yield instructions and the script attributes.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine
{
    public class Object
    {
        static int nextId;
        internal int id = ++nextId;
        internal bool destroyed;
        string objName = "";

        public virtual string name { get { return objName; } set { objName = value; } }
        public int GetInstanceID() { return id; }

        // A destroyed object equals null, as in Unity.
        public static bool operator ==(Object a, Object b)
        {
            bool an = (object)a == null || a.destroyed, bn = (object)b == null || b.destroyed;
            if (an || bn) return an && bn;
            return ReferenceEquals(a, b);
        }
        public static bool operator !=(Object a, Object b) { return !(a == b); }
        public static implicit operator bool(Object o) { return (object)o != null && !o.destroyed; }
        public override string ToString() { return name + " (" + GetType().Name + ")"; }

        internal Object ShallowClone() { Object o = (Object)MemberwiseClone(); o.id = ++nextId; return o; }

        public static void Destroy(Object obj) { Engine.QueueDestroy(obj, 0f); }
        public static void Destroy(Object obj, float t) { Engine.QueueDestroy(obj, t); }
        public static void DontDestroyOnLoad(Object target) { Engine.MarkDontDestroy(target); }

        public static T Instantiate<T>(T original) where T : Object { return Engine.Instantiate(original, null, true, false, Vector3.zero, Quaternion.identity); }
        public static T Instantiate<T>(T original, Transform parent) where T : Object { return Engine.Instantiate(original, parent, false, false, Vector3.zero, Quaternion.identity); }
        public static T Instantiate<T>(T original, Transform parent, bool worldPositionStays) where T : Object { return Engine.Instantiate(original, parent, worldPositionStays, false, Vector3.zero, Quaternion.identity); }
        public static T Instantiate<T>(T original, Vector3 position, Quaternion rotation) where T : Object { return Engine.Instantiate(original, null, false, true, position, rotation); }
        public static T Instantiate<T>(T original, Vector3 position, Quaternion rotation, Transform parent) where T : Object { return Engine.Instantiate(original, parent, false, true, position, rotation); }

        public static T[] FindObjectsOfType<T>() where T : Object
        {
            List<T> list = new List<T>();
            foreach (GameObject g in Engine.objects)
            {
                if (g.destroyed || !g.activeInHierarchy) continue;
                if (g is T) list.Add((T)(object)g);
                foreach (Component c in g.components) if (c is T && !c.destroyed) list.Add((T)(object)c);
            }
            return list.ToArray();
        }
    }


    public sealed class GameObject : Object
    {
        internal readonly List<Component> components = new List<Component>();
        internal Transform tr;
        internal bool active = true;
        internal bool dontDestroy;

        /// <summary>
        /// A plain field that takes any string; Unity throws when a tag that is not defined in the
        /// project is assigned.
        /// </summary>
        public string tag = "Untagged";
        public int layer;

        public GameObject() : this("New Game Object") { }

        // A RectTransform in types replaces the Transform, as on a UI object.
        public GameObject(string name, params Type[] components)
        {
            this.name = name;
            tr = Array.IndexOf(components, typeof(RectTransform)) >= 0 ? new RectTransform() : new Transform();
            tr.go = this;
            this.components.Add(tr);
            Engine.Register(this);
            foreach (Type t in components)
            {
                if (t != typeof(Transform) && t != typeof(RectTransform)) AddComponent(t);
            }
        }

        public Transform transform { get { return tr; } }
        public GameObject gameObject { get { return this; } }
        public bool activeSelf { get { return active; } }
        public bool activeInHierarchy
        {
            get
            {
                for (Transform t = tr; t != null; t = t.parentTr) if (!t.go.active) return false;
                return true;
            }
        }
        public void SetActive(bool value) { Engine.SetActive(this, value); }
        /// <summary>
        /// Compares strings only; Unity also logs an error when the tag given is not defined.
        /// </summary>
        public bool CompareTag(string t) { return tag == t; }

        public T AddComponent<T>() where T : Component { return (T)Engine.AddComponent(this, typeof(T), true); }
        public Component AddComponent(Type type) { return Engine.AddComponent(this, type, true); }

        public T GetComponent<T>()
        {
            foreach (Component c in components) if (c is T && !c.destroyed) return (T)(object)c;
            return default(T);
        }
        public Component GetComponent(Type type)
        {
            foreach (Component c in components) if (type.IsInstanceOfType(c) && !c.destroyed) return c;
            return null;
        }
        public T[] GetComponents<T>()
        {
            List<T> list = new List<T>();
            foreach (Component c in components) if (c is T && !c.destroyed) list.Add((T)(object)c);
            return list.ToArray();
        }
        public T GetComponentInChildren<T>() { return GetComponentInChildren<T>(false); }
        public T GetComponentInChildren<T>(bool includeInactive)
        {
            if (!includeInactive && !activeInHierarchy) return default(T);
            T found = GetComponent<T>();
            if (found != null) return found;
            foreach (Transform c in tr.children.ToArray())
            {
                if (!includeInactive && !c.go.active) continue;
                found = c.go.GetComponentInChildren<T>(includeInactive);
                if (found != null) return found;
            }
            return default(T);
        }
        public T[] GetComponentsInChildren<T>() { return GetComponentsInChildren<T>(false); }
        public T[] GetComponentsInChildren<T>(bool includeInactive)
        {
            List<T> list = new List<T>();
            if (includeInactive || activeInHierarchy) Collect(this, includeInactive, list);
            return list.ToArray();
        }
        static void Collect<T>(GameObject g, bool includeInactive, List<T> list)
        {
            list.AddRange(g.GetComponents<T>());
            foreach (Transform c in g.tr.children.ToArray())
            {
                if (includeInactive || c.go.active) Collect(c.go, includeInactive, list);
            }
        }
        public T GetComponentInParent<T>()
        {
            for (Transform t = tr; t != null; t = t.parentTr)
            {
                if (!t.go.activeInHierarchy) continue;
                T found = t.go.GetComponent<T>();
                if (found != null) return found;
            }
            return default(T);
        }

        public void SendMessage(string methodName) { Engine.SendMessage(this, methodName, null, true); }
        public void SendMessage(string methodName, object value) { Engine.SendMessage(this, methodName, value, true); }

        /// <summary>
        /// Matches the whole name only, so a path such as "Parent/Child", which Unity resolves
        /// through the hierarchy, finds nothing here unless an object is named with the slash in
        /// it.
        /// </summary>
        public static GameObject Find(string name)
        {
            foreach (GameObject g in Engine.objects) if (!g.destroyed && g.name == name && g.activeInHierarchy) return g;
            return null;
        }
    }

    public class Component : Object
    {
        internal GameObject go;

        public GameObject gameObject { get { return go; } }
        public Transform transform { get { return go.tr; } }
        public override string name { get { return go.name; } set { go.name = value; } }
        public string tag { get { return go.tag; } set { go.tag = value; } }
        public bool CompareTag(string t) { return go.tag == t; }

        public T GetComponent<T>() { return go.GetComponent<T>(); }
        public Component GetComponent(Type type) { return go.GetComponent(type); }
        public T[] GetComponents<T>() { return go.GetComponents<T>(); }
        public T GetComponentInChildren<T>() { return go.GetComponentInChildren<T>(false); }
        public T GetComponentInChildren<T>(bool includeInactive) { return go.GetComponentInChildren<T>(includeInactive); }
        public T[] GetComponentsInChildren<T>() { return go.GetComponentsInChildren<T>(false); }
        public T[] GetComponentsInChildren<T>(bool includeInactive) { return go.GetComponentsInChildren<T>(includeInactive); }
        public T GetComponentInParent<T>() { return go.GetComponentInParent<T>(); }
        public void SendMessage(string methodName) { go.SendMessage(methodName); }
        public void SendMessage(string methodName, object value) { go.SendMessage(methodName, value); }

        // Engine-side state copied by Instantiate; map re-points references inside the cloned hierarchy.
        internal virtual void CopyFrom(Component src, Func<object, object> map) { }
    }

    public class Behaviour : Component
    {
        internal bool enabledFlag = true, awoken, enabledState;

        public bool enabled { get { return enabledFlag; } set { Engine.SetEnabled(this, value); } }
        public bool isActiveAndEnabled { get { return enabledFlag && go.activeInHierarchy; } }

        internal virtual void EngineAwake() { }
        internal virtual void EngineEnable() { }
        internal virtual void EngineDisable() { }
        internal virtual void EngineDestroy() { }
        internal override void CopyFrom(Component src, Func<object, object> map) { enabledFlag = ((Behaviour)src).enabledFlag; }
    }

    public class MonoBehaviour : Behaviour
    {
        internal bool started;
        internal Messages msgs;

        internal override void EngineAwake() { Engine.Call(this, Msgs.awake, null); }
        internal override void EngineEnable() { Engine.Call(this, Msgs.onEnable, null); }
        internal override void EngineDisable() { Engine.Call(this, Msgs.onDisable, null); }
        internal override void EngineDestroy() { Engine.Call(this, Msgs.onDestroy, null); }
        internal Messages Msgs { get { return msgs ?? (msgs = Messages.For(GetType())); } }

        internal override void CopyFrom(Component src, Func<object, object> map)
        {
            base.CopyFrom(src, map);
            Serialization.CopyFields(src, this, map);
        }

        public Coroutine StartCoroutine(IEnumerator routine) { return Engine.StartCoroutine(this, routine, null); }
        public Coroutine StartCoroutine(string methodName) { return StartCoroutine(methodName, null); }
        public Coroutine StartCoroutine(string methodName, object value)
        {
            MethodInfo m = Messages.Find(GetType(), methodName, value == null ? 0 : 1) ?? Messages.Find(GetType(), methodName, 1);
            if (m == null || !typeof(IEnumerator).IsAssignableFrom(m.ReturnType))
            {
                Debug.LogError("Coroutine '" + methodName + "' couldn't be started!");
                return null;
            }
            if (!go.activeInHierarchy)
            {
                return Engine.StartCoroutine(this, null, methodName);
            }
            IEnumerator routine;
            try
            {
                routine = (IEnumerator)m.Invoke(this, m.GetParameters().Length == 0 ? null : new object[] { value });
            }
            catch (TargetInvocationException e)
            {
                Debug.LogException(e.InnerException);
                return null;
            }
            return Engine.StartCoroutine(this, routine, methodName);
        }
        public void StopCoroutine(string methodName) { Engine.StopCoroutines(this, c => c.method == methodName); }
        public void StopCoroutine(IEnumerator routine) { Engine.StopCoroutines(this, c => c.routine == routine); }
        public void StopCoroutine(Coroutine routine) { Engine.StopCoroutines(this, c => c == routine); }
        public void StopAllCoroutines() { Engine.StopCoroutines(this, null); }

        public void Invoke(string methodName, float time) { Engine.AddInvoke(this, methodName, time); }
        public bool IsInvoking(string methodName) { return Engine.invokes.Exists(i => !i.cancelled && i.owner == this && i.method == methodName); }
        public bool IsInvoking() { return Engine.invokes.Exists(i => !i.cancelled && i.owner == this); }
        public void CancelInvoke(string methodName) { foreach (InvokeEntry i in Engine.invokes) if (i.owner == this && i.method == methodName) i.cancelled = true; }
        public void CancelInvoke() { foreach (InvokeEntry i in Engine.invokes) if (i.owner == this) i.cancelled = true; }

        public static void print(object message) { Debug.Log(message); }
    }

    // The messages of a script type, found by reflection once per type.
    internal sealed class Messages
    {
        static readonly Dictionary<Type, Messages> cache = new Dictionary<Type, Messages>();
        static readonly Dictionary<string, MethodInfo> methods = new Dictionary<string, MethodInfo>();
        public MethodInfo awake, onEnable, start, update, fixedUpdate, lateUpdate, onDisable, onDestroy, triggerEnter, triggerStay, triggerExit;

        public static Messages For(Type t)
        {
            Messages m;
            if (cache.TryGetValue(t, out m)) return m;
            m = new Messages();
            m.awake = Find(t, "Awake", 0); m.onEnable = Find(t, "OnEnable", 0); m.start = Find(t, "Start", 0);
            m.update = Find(t, "Update", 0); m.fixedUpdate = Find(t, "FixedUpdate", 0); m.lateUpdate = Find(t, "LateUpdate", 0);
            m.onDisable = Find(t, "OnDisable", 0); m.onDestroy = Find(t, "OnDestroy", 0);
            m.triggerEnter = Find(t, "OnTriggerEnter2D", 1); m.triggerStay = Find(t, "OnTriggerStay2D", 1); m.triggerExit = Find(t, "OnTriggerExit2D", 1);
            cache[t] = m;
            return m;
        }

        // An instance method of any visibility with that many parameters, most derived first.
        public static MethodInfo Find(Type t, string name, int paramCount)
        {
            string key = t.AssemblyQualifiedName + ":" + name + ":" + paramCount;
            MethodInfo found;
            if (methods.TryGetValue(key, out found)) return found;
            for (Type c = t; c != null && c != typeof(MonoBehaviour) && c != typeof(object); c = c.BaseType)
            {
                foreach (MethodInfo mi in c.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                {
                    if (mi.Name == name && mi.GetParameters().Length == paramCount && !mi.ContainsGenericParameters) { found = mi; break; }
                }
                if (found != null) break;
            }
            methods[key] = found;
            return found;
        }
    }

    public class YieldInstruction { }

    public sealed class Coroutine : YieldInstruction
    {
        internal MonoBehaviour owner;
        internal IEnumerator routine;
        internal string method;
        internal bool done;
        internal int kind, yieldFrame, yieldStep;
        internal double until;
        internal List<Coroutine> waiters;
    }

    public sealed class WaitForSeconds : YieldInstruction
    {
        internal float seconds;
        public WaitForSeconds(float seconds) { this.seconds = seconds; }
    }

    public sealed class WaitForFixedUpdate : YieldInstruction { }

    // Runs as a nested coroutine: waits while keepWaiting is true, checked once a frame.
    public abstract class CustomYieldInstruction : IEnumerator
    {
        public abstract bool keepWaiting { get; }
        public object Current { get { return null; } }
        public bool MoveNext() { return keepWaiting; }
        public virtual void Reset() { }
    }

    public sealed class WaitUntil : CustomYieldInstruction
    {
        readonly Func<bool> predicate;
        public WaitUntil(Func<bool> predicate) { this.predicate = predicate; }
        public override bool keepWaiting { get { return !predicate(); } }
    }

    public class WaitForSecondsRealtime : CustomYieldInstruction
    {
        public float waitTime;
        double until = -1;
        public WaitForSecondsRealtime(float time) { waitTime = time; }
        public override bool keepWaiting
        {
            get
            {
                if (until < 0) until = Engine.unscaledTime + waitTime;
                if (Engine.unscaledTime < until) return true;
                until = -1;
                return false;
            }
        }
    }

    [AttributeUsage(AttributeTargets.Field)] public sealed class SerializeField : Attribute { }
    [AttributeUsage(AttributeTargets.Field)] public sealed class HideInInspector : Attribute { }
    [AttributeUsage(AttributeTargets.Field, AllowMultiple = true)]
    public class HeaderAttribute : Attribute { public readonly string header; public HeaderAttribute(string header) { this.header = header; } }
    [AttributeUsage(AttributeTargets.Class, AllowMultiple = true)]
    public sealed class RequireComponent : Attribute
    {
        /// <summary>
        /// Unity's attribute also has m_Type2 and a constructor that takes three types; this stub
        /// holds at most two.
        /// </summary>
        public Type m_Type0, m_Type1;
        public RequireComponent(Type requiredComponent) { m_Type0 = requiredComponent; }
        public RequireComponent(Type requiredComponent, Type requiredComponent2) { m_Type0 = requiredComponent; m_Type1 = requiredComponent2; }
    }
}
