// Stand-in for the Unity engine's player loop (headless): object lifetime, messages, coroutines, invokes,
// the frame, scene loads, and the host-facing API the start program and the tests drive.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine
{
    internal sealed class InvokeEntry
    {
        public MonoBehaviour owner;
        public string method;
        public double due;
        public bool cancelled;
    }

    public static class Engine
    {
        internal static readonly List<GameObject> objects = new List<GameObject>();
        internal static readonly List<MonoBehaviour> behaviours = new List<MonoBehaviour>();
        internal static readonly List<Collider2D> colliders = new List<Collider2D>();
        internal static readonly List<Camera> cameras = new List<Camera>();
        internal static readonly List<Coroutine> coroutines = new List<Coroutine>();
        internal static readonly List<InvokeEntry> invokes = new List<InvokeEntry>();
        static readonly List<KeyValuePair<Object, double>> pendingDestroy = new List<KeyValuePair<Object, double>>();
        static readonly Dictionary<int, Action> scenes = new Dictionary<int, Action>();
        static readonly List<GameObject> buildTouched = new List<GameObject>();
        static readonly HashSet<GameObject> buildTouchedSet = new HashSet<GameObject>();
        internal static readonly HashSet<KeyCode> keysDown = new HashSet<KeyCode>();
        static readonly HashSet<KeyCode> keysPending = new HashSet<KeyCode>();
        static int building, suppress;
        internal static int pendingLoad = -1;

        internal static double time, unscaledTime, fixedAccumulator;
        internal static float timeScale = 1f, deltaTime, unscaledDeltaTime, fixedDeltaTime = 0.02f;
        internal static int frameCount, fixedStep;
        internal static bool inFixed;

        public static bool QuitRequested;
        public static List<Exception> Exceptions = new List<Exception>();
        public static List<string> OpenedUrls = new List<string>();
        public static NetworkReachability Reachability = NetworkReachability.ReachableViaLocalAreaNetwork;
        public static event Action<float, float> Tick;
        public static event Action Resetting;

        public static IEnumerable<GameObject> AllObjects { get { return objects.FindAll(g => !g.destroyed); } }

        static bool Deferred { get { return building > 0 || suppress > 0; } }

        // ---------- host API ----------

        public static void RegisterScene(int index, Action build) { scenes[index] = build; }

        public static void LoadScene(int index)
        {
            foreach (GameObject g in objects.ToArray())
            {
                if (!g.destroyed && g.tr.parentTr == null && !g.dontDestroy) DestroyNow(g);
            }
            Purge();
            Action build;
            if (!scenes.TryGetValue(index, out build))
            {
                Debug.LogError("Scene with build index " + index + " couldn't be loaded: no builder registered.");
                return;
            }
            BeginBuild();
            try { build(); }
            catch (Exception e) { Debug.LogException(e); }
            finally { EndBuild(); }
        }

        public static void BeginBuild() { building++; }

        // Awake then OnEnable for everything made since BeginBuild that is active, in creation order.
        public static void EndBuild()
        {
            if (building == 0 || --building > 0) return;
            GameObject[] list = buildTouched.ToArray();
            buildTouched.Clear();
            buildTouchedSet.Clear();
            foreach (GameObject g in list)
            {
                if (g.destroyed || !g.activeInHierarchy) continue;
                foreach (Component c in g.components.ToArray())
                {
                    if (c is Behaviour && !c.destroyed && g.activeInHierarchy) Wake((Behaviour)c);
                }
            }
            foreach (GameObject g in list) if (!g.destroyed && g.activeInHierarchy) Activate(g);
        }

        public static void PressKey(KeyCode key) { keysPending.Add(key); }

        public static void Run(float seconds)
        {
            double elapsed = 0;
            while (elapsed < seconds - 1e-6)
            {
                float dt = Application.targetFrameRate > 0 ? 1f / Application.targetFrameRate : 1f / 60f;
                Frame(dt);
                elapsed += dt;
            }
        }

        public static void Frame(float unscaledDt)
        {
            frameCount++;
            unscaledDeltaTime = unscaledDt;
            deltaTime = unscaledDt * timeScale;
            time += deltaTime;
            unscaledTime += unscaledDt;
            keysDown.Clear();
            keysDown.UnionWith(keysPending);
            keysPending.Clear();

            // 1. Start
            foreach (MonoBehaviour b in behaviours.ToArray())
            {
                if (b.started || b.destroyed || !b.enabledState) continue;
                b.started = true;
                object r = Call(b, b.Msgs.start, null);
                if (r is IEnumerator && b.go.activeInHierarchy) StartCoroutine(b, (IEnumerator)r, "Start");
            }
            // 2. fixed steps
            fixedAccumulator += deltaTime;
            while (fixedAccumulator >= fixedDeltaTime - 1e-7)
            {
                fixedAccumulator -= fixedDeltaTime;
                FixedStep();
            }
            // 3. Update
            foreach (MonoBehaviour b in behaviours.ToArray())
            {
                if (b.started && b.enabledState && !b.destroyed && b.Msgs.update != null) Call(b, b.Msgs.update, null);
            }
            // 4. coroutines
            foreach (Coroutine c in coroutines.ToArray())
            {
                if (c.done || c.yieldFrame >= frameCount) continue;
                if (c.kind == 0 || (c.kind == 1 && time >= c.until - 1e-9)) Step(c);
            }
            // 5. invokes
            foreach (InvokeEntry i in invokes.ToArray())
            {
                if (i.cancelled) continue;
                if (i.owner.destroyed) { i.cancelled = true; continue; }
                if (time < i.due - 1e-9) continue;
                i.cancelled = true;
                MethodInfo m = Messages.Find(i.owner.GetType(), i.method, 0);
                if (m == null) Debug.LogError("Trying to Invoke method: " + i.owner.GetType().Name + "." + i.method + " couldn't be called.");
                else Call(i.owner, m, null);
            }
            invokes.RemoveAll(i => i.cancelled);
            // 6. tweens
            if (Tick != null)
            {
                foreach (Action<float, float> t in Tick.GetInvocationList())
                {
                    try { t(deltaTime, unscaledDeltaTime); }
                    catch (Exception e) { Debug.LogException(e); }
                }
            }
            // 7. LateUpdate
            foreach (MonoBehaviour b in behaviours.ToArray())
            {
                if (b.started && b.enabledState && !b.destroyed && b.Msgs.lateUpdate != null) Call(b, b.Msgs.lateUpdate, null);
            }
            // 8. keys, destroys, scene load
            keysDown.Clear();
            for (int n = 0; n < pendingDestroy.Count; n++)
            {
                if (pendingDestroy[n].Value <= time + 1e-9)
                {
                    Object o = pendingDestroy[n].Key;
                    pendingDestroy.RemoveAt(n--);
                    DestroyNow(o);
                }
            }
            Purge();
            if (pendingLoad >= 0)
            {
                int index = pendingLoad;
                pendingLoad = -1;
                LoadScene(index);
            }
        }

        public static void ResetAll()
        {
            if (Resetting != null) Resetting();
            foreach (GameObject g in objects)
            {
                g.destroyed = true;
                foreach (Component c in g.components) c.destroyed = true;
            }
            objects.Clear(); behaviours.Clear(); colliders.Clear(); cameras.Clear();
            coroutines.Clear(); invokes.Clear(); pendingDestroy.Clear(); scenes.Clear();
            buildTouched.Clear(); buildTouchedSet.Clear(); keysDown.Clear(); keysPending.Clear();
            Physics2D.contacts.Clear();
            building = 0; suppress = 0; pendingLoad = -1;
            time = 0; unscaledTime = 0; fixedAccumulator = 0;
            timeScale = 1f; deltaTime = 0f; unscaledDeltaTime = 0f; fixedDeltaTime = 0.02f;
            frameCount = 0; fixedStep = 0; inFixed = false;
            Application.targetFrameRate = -1;
            QuitRequested = false;
            Exceptions.Clear();
            OpenedUrls.Clear();
            Reachability = NetworkReachability.ReachableViaLocalAreaNetwork;
            Social.ResetScores();
            UnityEngine.EventSystems.EventSystem.current = null;
        }

        // ---------- lifetime ----------

        internal static void Register(GameObject g)
        {
            objects.Add(g);
            if (building > 0) Touch(g);
        }

        static void Touch(GameObject g)
        {
            if (buildTouchedSet.Add(g)) buildTouched.Add(g);
        }

        internal static Component AddComponent(GameObject g, Type type, bool withRequired)
        {
            if (type == typeof(Transform)) return g.tr;
            if (type == typeof(RectTransform)) return MakeRect(g);
            if (withRequired)
            {
                foreach (RequireComponent rc in type.GetCustomAttributes(typeof(RequireComponent), true))
                {
                    foreach (Type req in new[] { rc.m_Type0, rc.m_Type1 })
                    {
                        if (req != null && g.GetComponent(req) == null) AddComponent(g, req, true);
                    }
                }
            }
            Component c = (Component)Activator.CreateInstance(type, true);
            c.go = g;
            g.components.Add(c);
            if (c is MonoBehaviour) behaviours.Add((MonoBehaviour)c);
            if (c is Collider2D) colliders.Add((Collider2D)c);
            if (c is Camera) cameras.Add((Camera)c);
            if (Deferred)
            {
                if (building > 0) Touch(g);
            }
            else if (c is Behaviour && g.activeInHierarchy)
            {
                Wake((Behaviour)c);
            }
            return c;
        }

        // Adding a RectTransform replaces the plain Transform, keeping place and hierarchy.
        static RectTransform MakeRect(GameObject g)
        {
            if (g.tr is RectTransform) return (RectTransform)g.tr;
            Transform old = g.tr;
            RectTransform r = new RectTransform();
            r.go = g;
            r.localPos = old.localPos; r.localRot = old.localRot; r.localScl = old.localScl;
            r.parentTr = old.parentTr;
            if (old.parentTr != null) old.parentTr.children[old.parentTr.children.IndexOf(old)] = r;
            foreach (Transform c in old.children) { c.parentTr = r; r.children.Add(c); }
            g.components[g.components.IndexOf(old)] = r;
            g.tr = r;
            old.destroyed = true;
            return r;
        }

        static void Wake(Behaviour b)
        {
            if (!b.awoken)
            {
                b.awoken = true;
                b.EngineAwake();
            }
            if (!b.destroyed && b.enabledFlag && !b.enabledState && b.go.activeInHierarchy)
            {
                b.enabledState = true;
                b.EngineEnable();
            }
        }

        internal static void SetActive(GameObject g, bool value)
        {
            if (g.active == value) return;
            bool was = g.activeInHierarchy;
            g.active = value;
            bool now = g.activeInHierarchy;
            if (was != now) ActiveChanged(g, now);
        }

        internal static void ActiveChanged(GameObject g, bool now)
        {
            if (now) Activate(g);
            else Deactivate(g);
        }

        static void Activate(GameObject g)
        {
            if (Deferred)
            {
                if (building > 0) Touch(g);
                return;
            }
            foreach (Component c in g.components.ToArray())
            {
                if (!g.activeInHierarchy) return;
                if (c is Behaviour && !c.destroyed) Wake((Behaviour)c);
            }
            foreach (Transform t in g.tr.children.ToArray())
            {
                if (t.go.active && g.activeInHierarchy) Activate(t.go);
            }
        }

        static void Deactivate(GameObject g)
        {
            foreach (Component c in g.components.ToArray())
            {
                Behaviour b = c as Behaviour;
                if (b == null || b.destroyed) continue;
                if (b.enabledState)
                {
                    b.enabledState = false;
                    b.EngineDisable();
                }
                if (b is MonoBehaviour) StopCoroutines((MonoBehaviour)b, null);
            }
            foreach (Transform t in g.tr.children.ToArray())
            {
                if (t.go.active) Deactivate(t.go);
            }
        }

        internal static void SetEnabled(Behaviour b, bool value)
        {
            if (b.enabledFlag == value) return;
            b.enabledFlag = value;
            if (value)
            {
                if (Deferred) { if (building > 0) Touch(b.go); }
                else if (b.go.activeInHierarchy) Wake(b);
            }
            else if (b.enabledState)
            {
                b.enabledState = false;
                b.EngineDisable();
            }
        }

        internal static void QueueDestroy(Object obj, float t)
        {
            if ((object)obj == null) return;
            pendingDestroy.Add(new KeyValuePair<Object, double>(obj, time + t));
        }

        internal static void MarkDontDestroy(Object target)
        {
            GameObject g = target is GameObject ? (GameObject)target : target is Component ? ((Component)target).go : null;
            // Marks the root of whatever hierarchy holds the target, whereas Unity keeps only root
            // objects across loads and warns when given a child.
            if (g != null) g.tr.root.go.dontDestroy = true;
        }

        internal static void DestroyNow(Object o)
        {
            if (o == null) return;
            if (o is GameObject)
            {
                GameObject g = (GameObject)o;
                if (g.activeInHierarchy) Deactivate(g);
                if (g.tr.parentTr != null) g.tr.parentTr.children.Remove(g.tr);
                g.tr.parentTr = null;
                Kill(g);
            }
            else if (o is Transform)
            {
                Debug.LogError("Destroying the transform component is not permitted. Destroy the GameObject instead.");
            }
            else if (o is Component)
            {
                Component c = (Component)o;
                Behaviour b = c as Behaviour;
                if (b != null)
                {
                    if (b.enabledState) { b.enabledState = false; b.EngineDisable(); }
                    if (b is MonoBehaviour) StopCoroutines((MonoBehaviour)b, null);
                    if (b.awoken) b.EngineDestroy();
                }
                c.destroyed = true;
                c.go.components.Remove(c);
            }
            else
            {
                o.destroyed = true;
            }
        }

        static void Kill(GameObject g)
        {
            foreach (Transform t in g.tr.children.ToArray()) Kill(t.go);
            foreach (Component c in g.components.ToArray())
            {
                Behaviour b = c as Behaviour;
                if (b != null && b.awoken && !b.destroyed) b.EngineDestroy();
                c.destroyed = true;
            }
            g.destroyed = true;
        }

        static void Purge()
        {
            objects.RemoveAll(g => g.destroyed);
            behaviours.RemoveAll(b => b.destroyed);
            colliders.RemoveAll(c => c.destroyed);
            cameras.RemoveAll(c => c.destroyed);
            coroutines.RemoveAll(c => c.done);
        }

        // ---------- Instantiate ----------

        internal static T Instantiate<T>(T original, Transform parent, bool worldStays, bool placed, Vector3 pos, Quaternion rot) where T : Object
        {
            if (original == null) throw new ArgumentException("The Object you want to instantiate is null.");
            GameObject src = original is GameObject ? (GameObject)(object)original : original is Component ? ((Component)(object)original).go : null;
            if (src == null)
            {
                Object copy = original.ShallowClone();
                copy.name = original.name + "(Clone)";
                return (T)copy;
            }
            Dictionary<object, object> map = new Dictionary<object, object>(ReferenceEqualityComparer.Instance);
            GameObject clone;
            suppress++;
            try
            {
                clone = CloneTree(src, map);
                clone.name = src.name + "(Clone)";
                Func<object, object> remap = v => { object m; return v != null && map.TryGetValue(v, out m) ? m : v; };
                foreach (KeyValuePair<object, object> kv in new List<KeyValuePair<object, object>>(map))
                {
                    if (kv.Key is Component) ((Component)kv.Value).CopyFrom((Component)kv.Key, remap);
                }
                if (parent != null) clone.tr.SetParent(parent, false);
                if (placed)
                {
                    clone.tr.position = pos;
                    clone.tr.rotation = rot;
                }
                else if (parent == null || worldStays)
                {
                    clone.tr.position = src.tr.position;
                    clone.tr.rotation = src.tr.rotation;
                }
            }
            finally { suppress--; }
            if (!Deferred && clone.activeInHierarchy) Activate(clone);
            return original is GameObject ? (T)(object)clone : (T)map[original];
        }

        static GameObject CloneTree(GameObject src, Dictionary<object, object> map)
        {
            GameObject g = new GameObject(src.name, src.tr is RectTransform ? new[] { typeof(RectTransform) } : Type.EmptyTypes);
            g.active = src.active;
            g.tag = src.tag;
            g.layer = src.layer;
            map[src] = g;
            map[src.tr] = g.tr;
            foreach (Component c in src.components)
            {
                if (c is Transform || c.destroyed) continue;
                map[c] = AddComponent(g, c.GetType(), false);
            }
            foreach (Transform t in src.tr.children)
            {
                GameObject child = CloneTree(t.go, map);
                child.tr.parentTr = g.tr;
                g.tr.children.Add(child.tr);
            }
            return g;
        }

        // ---------- messages ----------

        // Messages of one parameter are the trigger messages and SendMessage's, which pass withArg.
        internal static object Call(Component target, MethodInfo m, object arg, bool withArg = false)
        {
            if (m == null) return null;
            try
            {
                return m.Invoke(target, withArg ? new object[] { arg } : null);
            }
            catch (TargetInvocationException e)
            {
                Debug.LogException(e.InnerException ?? e);
            }
            catch (Exception e)
            {
                Debug.LogException(e);
            }
            return null;
        }

        internal static void SendMessage(GameObject g, string methodName, object value, bool requireReceiver)
        {
            bool received = false;
            if (g.activeInHierarchy)
            {
                foreach (Component c in g.components.ToArray())
                {
                    MonoBehaviour b = c as MonoBehaviour;
                    if (b == null || b.destroyed) continue;
                    MethodInfo m = null;
                    if (value != null)
                    {
                        m = Messages.Find(b.GetType(), methodName, 1);
                        if (m != null && !m.GetParameters()[0].ParameterType.IsInstanceOfType(value)) m = null;
                    }
                    if (m == null) m = Messages.Find(b.GetType(), methodName, 0);
                    if (m == null && value == null)
                    {
                        m = Messages.Find(b.GetType(), methodName, 1);
                        if (m != null && m.GetParameters()[0].ParameterType.IsValueType) m = null;
                    }
                    if (m == null) continue;
                    received = true;
                    Call(b, m, value, m.GetParameters().Length == 1);
                }
            }
            if (!received && requireReceiver)
            {
                Debug.LogError("SendMessage " + methodName + " has no receiver!");
            }
        }

        // ---------- coroutines ----------

        internal static Coroutine StartCoroutine(MonoBehaviour owner, IEnumerator routine, string method)
        {
            if (!owner.go.activeInHierarchy)
            {
                Debug.LogError("Coroutine couldn't be started because the game object '" + owner.go.name + "' is inactive!");
                return null;
            }
            if (routine == null) return null;
            Coroutine c = new Coroutine();
            c.owner = owner;
            c.routine = routine;
            c.method = method;
            coroutines.Add(c);
            Step(c);
            return c;
        }

        // Runs one step; kinds: 0 next frame, 1 scaled seconds, 2 fixed step, 4 a nested coroutine.
        static void Step(Coroutine c)
        {
            while (true)
            {
                bool more;
                try { more = c.routine.MoveNext(); }
                catch (Exception e)
                {
                    Debug.LogException(e);
                    Finish(c);
                    return;
                }
                if (c.done) return;
                if (!more) { Finish(c); return; }
                object y = c.routine.Current;
                c.yieldFrame = frameCount;
                c.yieldStep = fixedStep;
                if (y is WaitForSeconds) { c.kind = 1; c.until = time + ((WaitForSeconds)y).seconds; }
                else if (y is WaitForFixedUpdate) c.kind = 2;
                else if (y is Coroutine || y is IEnumerator)
                {
                    Coroutine child = y as Coroutine ?? StartCoroutine(c.owner, (IEnumerator)y, null);
                    if (child == null || child.done) continue;
                    c.kind = 4;
                    if (child.waiters == null) child.waiters = new List<Coroutine>();
                    child.waiters.Add(c);
                }
                else c.kind = 0;
                return;
            }
        }

        static void Finish(Coroutine c)
        {
            c.done = true;
            if (c.waiters == null) return;
            foreach (Coroutine w in c.waiters.ToArray()) if (!w.done && w.kind == 4) Step(w);
        }

        internal static void StopCoroutines(MonoBehaviour owner, Predicate<Coroutine> which)
        {
            foreach (Coroutine c in coroutines)
            {
                if (c.owner == owner && !c.done && (which == null || which(c))) c.done = true;
            }
        }

        internal static void AddInvoke(MonoBehaviour owner, string method, float delay)
        {
            InvokeEntry i = new InvokeEntry();
            i.owner = owner;
            i.method = method;
            i.due = time + delay;
            invokes.Add(i);
        }

        // ---------- fixed step ----------

        static void FixedStep()
        {
            fixedStep++;
            inFixed = true;
            foreach (MonoBehaviour b in behaviours.ToArray())
            {
                if (b.started && b.enabledState && !b.destroyed && b.Msgs.fixedUpdate != null) Call(b, b.Msgs.fixedUpdate, null);
            }
            Physics2D.Step();
            foreach (Coroutine c in coroutines.ToArray())
            {
                if (!c.done && c.kind == 2 && c.yieldStep < fixedStep) Step(c);
            }
            inFixed = false;
        }
    }

    public static class Time
    {
        public static float deltaTime { get { return Engine.inFixed ? Engine.fixedDeltaTime : Engine.deltaTime; } }
        public static float unscaledDeltaTime { get { return Engine.unscaledDeltaTime; } }
        public static float time { get { return (float)Engine.time; } }
        public static float unscaledTime { get { return (float)Engine.unscaledTime; } }
        /// <summary>
        /// Equal to the simulated unscaled time in this stub, so it advances only once per frame,
        /// while in Unity it is wall-clock time and also moves within a frame.
        /// </summary>
        public static float realtimeSinceStartup { get { return (float)Engine.unscaledTime; } }
        public static float fixedDeltaTime { get { return Engine.fixedDeltaTime; } set { Engine.fixedDeltaTime = value; } }
        public static float timeScale { get { return Engine.timeScale; } set { Engine.timeScale = value; } }
        public static int frameCount { get { return Engine.frameCount; } }
    }

    public enum NetworkReachability { NotReachable, ReachableViaCarrierDataNetwork, ReachableViaLocalAreaNetwork }

    public static class Application
    {
        public static int targetFrameRate = -1;
        /// <summary>
        /// Always false in this stub, while Unity returns true when running inside the Editor.
        /// </summary>
        public static bool isEditor { get { return false; } }
        public static NetworkReachability internetReachability { get { return Engine.Reachability; } }
        /// <summary>
        /// Only sets a flag the host can read and prints a line, and the program keeps running,
        /// unlike Unity, where Quit closes the player.
        /// </summary>
        public static void Quit()
        {
            Engine.QuitRequested = true;
            Console.WriteLine("Application.Quit");
        }
        /// <summary>
        /// Records and prints the address without opening anything, unlike Unity, which hands it to
        /// the system's browser or handler.
        /// </summary>
        public static void OpenURL(string url)
        {
            Engine.OpenedUrls.Add(url);
            Console.WriteLine("OpenURL: " + url);
        }
    }

    public static class Debug
    {
        public static void Log(object message) { Console.WriteLine(message); }
        public static void LogWarning(object message) { Console.WriteLine("LogWarning: " + message); }
        public static void LogError(object message) { Console.WriteLine("LogError: " + message); }
        // Printed like the console shows it, and kept for the host and the tests.
        public static void LogException(Exception e)
        {
            Console.Error.WriteLine(e.GetType().Name + ": " + e.Message + Environment.NewLine + e.StackTrace);
            Engine.Exceptions.Add(e);
        }
    }

    // Nothing to draw on headless.
    public static class Gizmos
    {
        public static Color color;
        public static void DrawWireSphere(Vector3 center, float radius) { }
    }

    public enum KeyCode
    {
        /// <summary>
        /// Only a subset of Unity's key codes, with the same numeric values Unity gives those keys.
        /// </summary>
        None = 0, Backspace = 8, Tab = 9, Return = 13, Escape = 27, Space = 32,
        Alpha0 = 48, Alpha1, Alpha2, Alpha3, Alpha4, Alpha5, Alpha6, Alpha7, Alpha8, Alpha9,
        A = 97, B, C, D, E, F, G, H, I, J, K, L, M, N, O, P, Q, R, S, T, U, V, W, X, Y, Z
    }

    public static class Input
    {
        public static bool GetKeyDown(KeyCode key) { return Engine.keysDown.Contains(key); }
        /// <summary>
        /// Same as GetKeyDown here: a key from PressKey counts as held only for the one frame it
        /// was pressed, unlike Unity, where GetKey stays true for as long as the key is held.
        /// </summary>
        public static bool GetKey(KeyCode key) { return Engine.keysDown.Contains(key); }
        /// <summary>
        /// Always false in this stub, so no release is ever reported, unlike Unity, which reports
        /// the frame the key goes up.
        /// </summary>
        public static bool GetKeyUp(KeyCode key) { return false; }
    }
}

namespace UnityEngine.SceneManagement
{
    // Only scene 0 exists; the load happens at the end of the frame through the host's registered builder.
    public static class SceneManager
    {
        public static void LoadScene(int sceneBuildIndex) { Engine.pendingLoad = sceneBuildIndex; }
        /// <summary>
        /// The name is ignored and build index 0 is queued, unlike Unity, which loads the scene of
        /// that name.
        /// </summary>
        public static void LoadScene(string sceneName) { Engine.pendingLoad = 0; }
    }
}
