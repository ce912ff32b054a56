// Stand-in for the Unity engine: objects, components, transforms and the frame loop.
// Plain behaviour: the host (tests and play/) builds scenes in code, registers them with
// Engine.RegisterScene and calls Engine.Frame(dt) once per frame. A frame runs, as Unity does:
// Start for new scripts, FixedUpdate and the physics step for each fixed step of scaled time,
// Update, due Invokes, coroutines, OnBecameVisible/Invisible, end-of-frame coroutines, then
// destroys and a requested scene load. An exception in a script is logged and the frame goes on.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
    /// <summary>
    /// Unlike Unity, this Object has no overloaded ==, so a destroyed object or component still
    /// compares unequal to null and only the internal destroyed flag marks it. ToString gives just
    /// the name, where Unity appends the type in brackets.
    /// </summary>
    public class Object
    {
        static int nextId;
        internal readonly int id = ++nextId;
        internal bool destroyed;
        public virtual string name { get; set; }

        public static T Instantiate<T>(T original) where T : Object
        {
            return Engine.Clone(original, null, null);
        }

        public static T Instantiate<T>(T original, Vector3 position, Quaternion rotation) where T : Object
        {
            return Engine.Clone(original, position, rotation);
        }

        public static void Destroy(Object obj) { Engine.destroyQueue.Add(obj); }

        public static void DontDestroyOnLoad(Object target)
        {
            GameObject go = target as GameObject ?? ((Component)target).gameObject;
            go.transform.root.gameObject.kept = true;
        }

        public override string ToString() { return name; }
    }

    public class GameObject : Object
    {
        internal static readonly List<GameObject> all = new List<GameObject>();
        internal readonly List<Component> components = new List<Component>();
        internal bool kept;
        public string tag = "Untagged";
        public int layer;
        public bool activeSelf { get; private set; } = true;
        public Transform transform { get; private set; }
        public GameObject gameObject { get { return this; } }
        public override string name { get; set; }

        public GameObject() : this("New Game Object") { }

        public GameObject(string name)
        {
            this.name = name;
            all.Add(this);
            transform = (Transform)AddComponent(typeof(Transform));
            if (Engine.suspend > 0) Engine.pending.Add(this);
        }

        public bool activeInHierarchy
        {
            get { return activeSelf && (transform.parent == null || transform.parent.gameObject.activeInHierarchy); }
        }

        public void SetActive(bool value)
        {
            if (activeSelf == value) return;
            activeSelf = value;
            if (Engine.suspend == 0) Engine.Refresh(this);
        }

        public T AddComponent<T>() where T : Component { return (T)AddComponent(typeof(T)); }

        public Component AddComponent(Type type)
        {
            var c = (Component)Activator.CreateInstance(type, true);
            c.gameObject = this;
            components.Add(c);
            Engine.Register(c);
            if (Engine.suspend == 0 && transform != null) Engine.Refresh(this, false);
            return c;
        }

        public T GetComponent<T>() { return components.OfType<T>().FirstOrDefault(); }

        public T[] GetComponents<T>() { return components.OfType<T>().ToArray(); }

        public T GetComponentInChildren<T>()
        {
            if (!activeInHierarchy) return default(T);
            T c = GetComponent<T>();
            if (c != null) return c;
            foreach (Transform child in transform.children)
            {
                c = child.gameObject.GetComponentInChildren<T>();
                if (c != null) return c;
            }
            return default(T);
        }

        public T GetComponentInParent<T>()
        {
            for (Transform t = transform; t != null; t = t.parent)
            {
                T c = t.gameObject.GetComponent<T>();
                if (c != null) return c;
            }
            return default(T);
        }

        public static GameObject FindGameObjectWithTag(string tag)
        {
            // Any tag string is accepted here, and an unmatched one gives null, unlike Unity,
            // which throws for a tag not defined in the Tag Manager.
            return all.FirstOrDefault(g => !g.destroyed && g.tag == tag && g.activeInHierarchy);
        }

        public static GameObject Find(string name)
        {
            // Only a whole-name match is tried here, unlike Unity's Find, which also accepts a
            // slash-separated path through the hierarchy.
            return all.FirstOrDefault(g => !g.destroyed && g.name == name && g.activeInHierarchy);
        }

        public void SendMessage(string methodName, object value = null)
        {
            if (!Engine.Send(this, methodName, value)) Debug.LogError("SendMessage " + methodName + " has no receiver on " + name);
        }
    }

    public class Component : Object
    {
        public GameObject gameObject { get; internal set; }
        internal bool awoken;
        public Transform transform { get { return gameObject.transform; } }
        public string tag { get { return gameObject.tag; } set { gameObject.tag = value; } }
        public override string name { get { return gameObject.name; } set { gameObject.name = value; } }
        public T GetComponent<T>() { return gameObject.GetComponent<T>(); }
        public T GetComponentInChildren<T>() { return gameObject.GetComponentInChildren<T>(); }
    }

    public class Behaviour : Component
    {
        internal bool live;
        bool on = true;

        public bool enabled
        {
            get { return on; }
            set
            {
                on = value;
                if (Engine.suspend == 0) Engine.Refresh(gameObject, false);
            }
        }
    }

    public class MonoBehaviour : Behaviour
    {
        internal bool started;

        public void Invoke(string methodName, float time) { Engine.AddInvoke(this, methodName, time, -1); }

        public void InvokeRepeating(string methodName, float time, float repeatRate)
        {
            Engine.AddInvoke(this, methodName, time, repeatRate);
        }

        public void CancelInvoke() { Engine.invokes.RemoveAll(i => i.target == this); }

        public void CancelInvoke(string methodName)
        {
            Engine.invokes.RemoveAll(i => i.target == this && i.method == methodName);
        }

        public bool IsInvoking(string methodName)
        {
            return Engine.invokes.Any(i => i.target == this && i.method == methodName);
        }

        /// <summary>
        /// The routine starts even when the object is inactive, unlike Unity, which logs an error
        /// and does not start it.
        /// </summary>
        public Coroutine StartCoroutine(IEnumerator routine)
        {
            var co = new Coroutine { owner = this, routine = routine };
            Engine.Step(co);
            return co;
        }

        public static void print(object message) { Debug.Log(message); }
    }

    public class Coroutine
    {
        internal MonoBehaviour owner;
        internal IEnumerator routine;
        internal object wait;
    }

    public class YieldInstruction { }

    public sealed class WaitForEndOfFrame : YieldInstruction { }

    public enum Space { World, Self }

    public class Transform : Component, IEnumerable
    {
        internal readonly List<Transform> children = new List<Transform>();
        Transform parentT;
        public Vector3 localPosition;
        public Quaternion localRotation = Quaternion.identity;
        public Vector3 localScale = Vector3.one;

        public Transform parent
        {
            get { return parentT; }
            set { SetParent(value, true); }
        }

        public void SetParent(Transform p, bool worldPositionStays = true)
        {
            Vector3 pos = position, scale = lossyScale;
            Quaternion rot = rotation;
            bool wasActive = gameObject.activeInHierarchy;
            if (parentT != null) parentT.children.Remove(this);
            parentT = p;
            if (p != null) p.children.Add(this);
            if (worldPositionStays)
            {
                position = pos;
                rotation = rot;
                Vector3 ps = p == null ? Vector3.one : p.lossyScale;
                localScale = new Vector3(scale.x / ps.x, scale.y / ps.y, scale.z / ps.z);
            }
            if (wasActive != gameObject.activeInHierarchy && Engine.suspend == 0) Engine.Refresh(gameObject);
        }

        public Transform root { get { return parentT == null ? this : parentT.root; } }
        public int childCount { get { return children.Count; } }
        public Transform GetChild(int index) { return children[index]; }
        public IEnumerator GetEnumerator() { return children.ToList().GetEnumerator(); }

        public Vector3 lossyScale
        {
            get { return parentT == null ? localScale : Vector3.Scale(parentT.lossyScale, localScale); }
        }

        public Vector3 position
        {
            get { return parentT == null ? localPosition : parentT.TransformPoint(localPosition); }
            set { localPosition = parentT == null ? value : parentT.InverseTransformPoint(value); }
        }

        public Quaternion rotation
        {
            get { return parentT == null ? localRotation : parentT.rotation * localRotation; }
            set { localRotation = parentT == null ? value : Quaternion.Inverse(parentT.rotation) * value; }
        }

        public Vector3 eulerAngles { get { return rotation.eulerAngles; } set { rotation = Quaternion.Euler(value); } }
        public Vector3 localEulerAngles { get { return localRotation.eulerAngles; } set { localRotation = Quaternion.Euler(value); } }
        public Vector3 forward { get { return rotation * Vector3.forward; } }
        public Vector3 up { get { return rotation * Vector3.up; } }

        public Vector3 TransformPoint(Vector3 p) { return position + rotation * Vector3.Scale(lossyScale, p); }

        public Vector3 InverseTransformPoint(Vector3 p)
        {
            Vector3 v = Quaternion.Inverse(rotation) * (p - position), s = lossyScale;
            return new Vector3(v.x / s.x, v.y / s.y, v.z / s.z);
        }

        public void Translate(Vector3 translation, Space relativeTo = Space.Self)
        {
            position += relativeTo == Space.World ? translation : rotation * translation;
        }

        public void Rotate(Vector3 eulers, Space relativeTo = Space.Self)
        {
            if (relativeTo == Space.Self) localRotation = localRotation * Quaternion.Euler(eulers);
            else rotation = Quaternion.Euler(eulers) * rotation;
        }
    }

    /// <summary>
    /// The host's side of the stand-in: scenes, the frame call, and what was recorded (Animator
    /// triggers, sounds, opened URLs, Android calls) for the host to read.
    /// </summary>
    public static class Engine
    {
        internal class InvokeEntry
        {
            public MonoBehaviour target;
            public string method;
            public float due, repeat;
        }

        internal static int suspend;
        internal static readonly List<GameObject> pending = new List<GameObject>();
        internal static readonly List<MonoBehaviour> behaviours = new List<MonoBehaviour>();
        internal static readonly List<Collider> colliders = new List<Collider>();
        internal static readonly List<Rigidbody> bodies = new List<Rigidbody>();
        internal static readonly List<InvokeEntry> invokes = new List<InvokeEntry>();
        internal static readonly List<Coroutine> coroutines = new List<Coroutine>();
        internal static readonly List<Object> destroyQueue = new List<Object>();
        static readonly Dictionary<int, Action> scenes = new Dictionary<int, Action>();
        static readonly Dictionary<(Type, string), MethodInfo> methods = new Dictionary<(Type, string), MethodInfo>();
        static readonly HashSet<GameObject> visible = new HashSet<GameObject>();
        static float fixedTime;
        static int sceneToLoad = -1;

        /// <summary>Build index of the scene loaded last.</summary>
        public static int sceneIndex { get; private set; } = -1;

        /// <summary>Animator triggers, sounds, opened URLs and Android calls, in order.</summary>
        public static readonly List<string> events = new List<string>();

        /// <summary>Exceptions that scripts threw (logged, as Unity does, and the frame went on).</summary>
        public static readonly List<Exception> errors = new List<Exception>();

        public static void RegisterScene(int buildIndex, Action build) { scenes[buildIndex] = build; }

        public static IEnumerable<GameObject> Objects { get { return GameObject.all.Where(g => !g.destroyed); } }

        /// <summary>Forgets every object, timer, input and record; prefs start empty in a new folder.</summary>
        public static void Reset()
        {
            foreach (GameObject g in GameObject.all) g.destroyed = true;
            GameObject.all.Clear();
            behaviours.Clear(); colliders.Clear(); bodies.Clear(); invokes.Clear(); coroutines.Clear();
            destroyQueue.Clear(); pending.Clear(); visible.Clear(); events.Clear(); errors.Clear();
            AndroidJavaObject.calls.Clear();
            Application.openedURLs.Clear();
            Application.isQuitting = false;
            suspend = 0; sceneToLoad = -1; sceneIndex = -1; fixedTime = 0;
            Time.Reset();
            Input.Reset();
            AudioListener.pause = false;
            Application.persistentDataPath = System.IO.Path.Combine(System.IO.Path.GetTempPath(), "unity-standin-" + Environment.ProcessId);
            PlayerPrefs.DeleteAll();
        }

        /// <summary>Unloads every object that DontDestroyOnLoad doesn't keep and builds the scene.</summary>
        public static void LoadScene(int buildIndex)
        {
            foreach (GameObject g in Objects.Where(g => g.transform.parent == null && !g.kept).ToList()) Remove(g);
            sceneIndex = buildIndex;
            suspend++;
            try { scenes[buildIndex](); }
            finally { Resume(); }
        }

        internal static void RequestScene(int buildIndex) { sceneToLoad = buildIndex; }

        /// <summary>Runs one frame of dt seconds of real time.</summary>
        public static void Frame(float dt)
        {
            Input.BeginFrame();
            float scaled = dt * Time.timeScale;
            StartScripts();
            fixedTime += scaled;
            while (fixedTime >= Time.fixedDeltaTime - 1e-5f)
            {
                fixedTime -= Time.fixedDeltaTime;
                Time.deltaTime = Time.fixedDeltaTime;
                // Time.time here still holds the previous frame's value, unlike Unity, where it
                // reads as the fixed-step time inside FixedUpdate. This loop also has no cap on
                // steps per frame, where Unity limits a frame's time by Time.maximumDeltaTime.
                foreach (MonoBehaviour b in behaviours.ToList()) if (b.live && b.started) Call(b, "FixedUpdate");
                Physics.Step(Time.fixedDeltaTime);
            }
            Time.deltaTime = scaled;
            Time.time += scaled;
            StartScripts();
            foreach (MonoBehaviour b in behaviours.ToList()) if (b.live && b.started) Call(b, "Update");
            foreach (MonoBehaviour b in behaviours.ToList()) if (b.live && b.started) Call(b, "LateUpdate");
            RunInvokes();
            // Coroutines that yielded null resume here after LateUpdate and the Invokes, unlike
            // Unity, which resumes them after Update and before LateUpdate.
            RunCoroutines(false);
            CheckVisibility();
            RunCoroutines(true);
            foreach (Object o in destroyQueue.ToList()) Remove(o);
            destroyQueue.Clear();
            if (sceneToLoad >= 0)
            {
                int i = sceneToLoad;
                sceneToLoad = -1;
                LoadScene(i);
            }
            Input.EndFrame();
        }

        static void StartScripts()
        {
            foreach (MonoBehaviour b in behaviours.ToList())
            {
                if (b.live && !b.started)
                {
                    b.started = true;
                    Call(b, "Start");
                }
            }
        }

        internal static void Register(Component c)
        {
            if (c is MonoBehaviour m) behaviours.Add(m);
            if (c is Collider col) colliders.Add(col);
            if (c is Rigidbody r) bodies.Add(r);
        }

        internal static void Resume()
        {
            if (--suspend > 0) return;
            List<GameObject> list = pending.ToList();
            pending.Clear();
            foreach (GameObject g in list) if (!g.destroyed) Refresh(g);
        }

        /// <summary>Awake on first activation, then OnEnable/OnDisable as the object and its scripts turn on and off.</summary>
        internal static void Refresh(GameObject go, bool children = true)
        {
            if (go.destroyed) return;
            foreach (Component c in go.components.ToList())
            {
                if (go.activeInHierarchy && !c.awoken)
                {
                    c.awoken = true;
                    Call(c, "Awake");
                }
                if (c is Behaviour b)
                {
                    bool want = go.activeInHierarchy && b.enabled && b.awoken && !go.destroyed;
                    if (want == b.live) continue;
                    b.live = want;
                    // Coroutines stop whenever the script stops being live, and that includes
                    // setting enabled to false. In Unity, disabling a script leaves its coroutines
                    // running, and only deactivating or destroying the object stops them.
                    if (!want) coroutines.RemoveAll(co => co.owner == b);
                    Call(b, want ? "OnEnable" : "OnDisable");
                }
            }
            if (children) foreach (Transform t in go.transform.children.ToList()) Refresh(t.gameObject);
        }

        static void Remove(Object o)
        {
            if (o.destroyed) return;
            if (o is Component c)
            {
                // A component destroyed on its own gets OnDisable but no OnDestroy here, unlike
                // Unity, which calls OnDestroy on it.
                if (c is Behaviour b && b.live) { b.live = false; Call(b, "OnDisable"); }
                c.destroyed = true;
                c.gameObject.components.Remove(c);
                Unregister(c);
                return;
            }
            if (!(o is GameObject go)) { o.destroyed = true; return; }
            foreach (Transform t in go.transform.children.ToList()) Remove(t.gameObject);
            foreach (Component comp in go.components.ToList())
            {
                if (comp is Behaviour b && b.live) { b.live = false; Call(b, "OnDisable"); }
                // OnDestroy runs even for scripts that never got Awake, unlike Unity, which calls
                // it only on objects that were once active.
                if (comp is MonoBehaviour) Call(comp, "OnDestroy");
                comp.destroyed = true;
                Unregister(comp);
            }
            go.destroyed = true;
            if (go.transform.parent != null) go.transform.parent.children.Remove(go.transform);
            GameObject.all.Remove(go);
            visible.Remove(go);
        }

        static void Unregister(Component c)
        {
            if (c is MonoBehaviour m)
            {
                behaviours.Remove(m);
                invokes.RemoveAll(i => i.target == m);
                coroutines.RemoveAll(co => co.owner == m);
            }
            if (c is Collider col) colliders.Remove(col);
            if (c is Rigidbody r) bodies.Remove(r);
        }

        static MethodInfo Find(Type t, string name)
        {
            if (!methods.TryGetValue((t, name), out MethodInfo m))
            {
                for (Type k = t; m == null && k != null && k != typeof(MonoBehaviour); k = k.BaseType)
                    m = k.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly)
                        .Where(x => x.Name == name && x.GetParameters().Length <= 1)
                        .OrderByDescending(x => x.GetParameters().Length).FirstOrDefault();
                methods[(t, name)] = m;
            }
            return m;
        }

        internal static bool Call(Component c, string name, object arg = null)
        {
            if (!(c is MonoBehaviour)) return false;
            MethodInfo m = Find(c.GetType(), name);
            if (m == null) return false;
            try
            {
                object r = m.Invoke(c, m.GetParameters().Length == 1 ? new[] { arg } : null);
                if (r is IEnumerator e && m.ReturnType == typeof(IEnumerator)) ((MonoBehaviour)c).StartCoroutine(e);
            }
            catch (TargetInvocationException ex)
            {
                errors.Add(ex.InnerException);
                Debug.LogException(ex.InnerException);
            }
            return true;
        }

        /// <summary>Calls the method on every script of the object; true when one had it.</summary>
        internal static bool Send(GameObject go, string name, object arg)
        {
            bool any = false;
            foreach (Component c in go.components.ToList()) any |= Call(c, name, arg);
            return any;
        }

        internal static void AddInvoke(MonoBehaviour target, string method, float time, float repeat)
        {
            invokes.Add(new InvokeEntry { target = target, method = method, due = Time.time + time, repeat = repeat });
        }

        static void RunInvokes()
        {
            foreach (InvokeEntry i in invokes.Where(i => i.due <= Time.time + 1e-5f).OrderBy(i => i.due).ToList())
            {
                if (!invokes.Contains(i)) continue;
                if (i.repeat > 0) i.due += i.repeat;
                else invokes.Remove(i);
                Call(i.target, i.method);
            }
        }

        internal static void Step(Coroutine co)
        {
            coroutines.Remove(co);
            bool more;
            try { more = co.routine.MoveNext(); }
            catch (Exception ex)
            {
                errors.Add(ex);
                Debug.LogException(ex);
                return;
            }
            if (!more) return;
            co.wait = co.routine.Current;
            coroutines.Add(co);
        }

        static void RunCoroutines(bool endOfFrame)
        {
            foreach (Coroutine co in coroutines.ToList())
            {
                // A WWW blocks until its request ends; any other yield except WaitForEndOfFrame
                // resumes on the next frame. So yielding a Coroutine or an IEnumerator does not
                // wait for it to finish, unlike Unity.
                if (!coroutines.Contains(co) || (co.wait is WaitForEndOfFrame) != endOfFrame) continue;
                if (co.wait is WWW w) System.Threading.Tasks.Task.WaitAny(w.request);
                Step(co);
            }
        }

        static void CheckVisibility()
        {
            Camera cam = Camera.main;
            foreach (GameObject go in behaviours.Where(b => Find(b.GetType(), "OnBecameVisible") != null).Select(b => b.gameObject).Distinct().ToList())
            {
                // Visibility here means the main camera sees the transform's position, unlike
                // Unity, which needs a Renderer and counts any camera, the Scene view included.
                bool now = go.activeInHierarchy && cam != null && cam.Sees(go.transform.position);
                if (!go.activeInHierarchy) visible.Remove(go);
                else if (now && visible.Add(go)) Send(go, "OnBecameVisible", null);
                else if (!now && visible.Remove(go)) Send(go, "OnBecameInvisible", null);
            }
        }

        /// <summary>Instantiate: copies the hierarchy; references inside it point into the copy.</summary>
        internal static T Clone<T>(T original, Vector3? position, Quaternion? rotation) where T : Object
        {
            GameObject source = original as GameObject ?? ((Component)(Object)original).gameObject;
            var map = new Dictionary<Object, Object>();
            suspend++;
            GameObject copy;
            try
            {
                copy = CopyTree(source, null, map);
                copy.name = source.name + "(Clone)";
                foreach (KeyValuePair<Object, Object> pair in map.ToList())
                    if (pair.Key is Component from && !(from is Transform)) CopyFields(from, pair.Value, map);
                if (position.HasValue) copy.transform.position = position.Value;
                if (rotation.HasValue) copy.transform.rotation = rotation.Value;
            }
            finally { Resume(); }
            return (T)map[original];
        }

        static GameObject CopyTree(GameObject source, Transform parent, Dictionary<Object, Object> map)
        {
            var go = new GameObject(source.name) { tag = source.tag, layer = source.layer };
            map[source] = go;
            map[source.transform] = go.transform;
            if (!source.activeSelf) go.SetActive(false);
            Transform st = source.transform;
            go.transform.SetParent(parent, false);
            go.transform.localPosition = parent == null ? st.position : st.localPosition;
            go.transform.localRotation = parent == null ? st.rotation : st.localRotation;
            go.transform.localScale = parent == null ? st.lossyScale : st.localScale;
            foreach (Component c in source.components)
                if (!(c is Transform)) map[c] = go.AddComponent(c.GetType());
            foreach (Transform child in st.children) CopyTree(child.gameObject, go.transform, map);
            return go;
        }

        static void CopyFields(object from, object to, Dictionary<Object, Object> map)
        {
            bool engine = from.GetType().Assembly == typeof(Engine).Assembly;
            if (from is Behaviour fb) ((Behaviour)to).enabled = fb.enabled;
            for (Type t = from.GetType(); t != null && t != typeof(MonoBehaviour) && t != typeof(Behaviour) && t != typeof(Component) && t != typeof(object); t = t.BaseType)
            {
                foreach (FieldInfo f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                {
                    // For scripts outside this assembly only public fields are copied, so private
                    // fields marked SerializeField keep their defaults, unlike Unity. Public
                    // fields of any type are copied, where Unity copies only serializable ones.
                    if ((engine || f.IsPublic) && !f.IsInitOnly) f.SetValue(to, CopyValue(f.GetValue(from), map));
                }
            }
        }

        static object CopyValue(object v, Dictionary<Object, Object> map)
        {
            if (v is Object o) return map.TryGetValue(o, out Object m) ? m : o;
            if (v is Array a)
            {
                var r = Array.CreateInstance(a.GetType().GetElementType(), a.Length);
                for (int i = 0; i < a.Length; i++) r.SetValue(CopyValue(a.GetValue(i), map), i);
                return r;
            }
            if (v is IList list && v.GetType().IsGenericType)
            {
                var r = (IList)Activator.CreateInstance(v.GetType());
                foreach (object e in list) r.Add(CopyValue(e, map));
                return r;
            }
            if (v != null && v.GetType().IsClass && v.GetType().IsDefined(typeof(SerializableAttribute), false) && !(v is string))
            {
                object r = Activator.CreateInstance(v.GetType(), true);
                CopyFields(v, r, map);
                return r;
            }
            return v;
        }
    }
}
