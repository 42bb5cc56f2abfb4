// Stand-in for Unity's player loop: simulated time, messages found by name, coroutines, delayed
// calls, scene loading from the host's scene table (stubs/Player.cs) and the end-of-frame destroy.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
    public static class Engine
    {
        const BindingFlags Members = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly;
        static readonly List<GameObject> objects = new List<GameObject>();
        static readonly List<Coroutine> coroutines = new List<Coroutine>();
        static readonly List<KeyValuePair<float, Action>> later = new List<KeyValuePair<float, Action>>();
        static readonly List<Object> toDestroy = new List<Object>();
        static readonly Dictionary<string, MethodInfo> messages = new Dictionary<string, MethodInfo>();
        static readonly Stack<Type> building = new Stack<Type>();
        static readonly Stack<Component> builtObjects = new Stack<Component>();
        static AsyncOperation pendingLoad;
        static string pendingScene;
        static float fixedTime;

        /// <summary>Scene name -> root scripts of that scene; filled by the host (Player).</summary>
        public static Func<string, Type[]> SceneTable = name => null;
        /// <summary>What the scene file holds beyond the wired references, set by the host before Awake.</summary>
        public static Action<string, List<Component>> SceneContent = (name, roots) => { };
        /// <summary>What a prefab holds beyond the wired references, for a view the game makes at run time
        /// (new GameObject + AddComponent), set by the host before Awake.</summary>
        public static Action<Component> PrefabContent = c => { };
        /// <summary>Per-frame work of the plug-in stand-ins (tweens).</summary>
        public static event Action OnFrame;
        /// <summary>Clears the plug-in stand-ins' state with the engine's.</summary>
        public static event Action OnReset;
        /// <summary>Exceptions thrown by game code inside messages, logged as Unity does.</summary>
        public static readonly List<Exception> Errors = new List<Exception>();
        public static string ActiveScene = "";
        public static bool Quitting;
        public static int FrameCount;

        internal static void Register(GameObject go) { lock (objects) objects.Add(go); }

        internal static List<GameObject> AllObjects()
        {
            lock (objects) return objects.Where(o => !o.destroyed).ToList();
        }

        static List<Component> sceneRoots = new List<Component>();

        internal static Component Create(GameObject go, Type type, bool wire = true)
        {
            if (typeof(Transform).IsAssignableFrom(type)) return go.transform;
            foreach (RequireComponent req in type.GetCustomAttributes(typeof(RequireComponent), true))
                foreach (var t in req.types)
                    if (t != null && go.GetComponent(t) == null) go.AddComponent(t);
            var c = (Component)Activator.CreateInstance(type, true);
            c.gameObject = go;
            go.components.Add(c);
            if (wire) Wire(c);
            return c;
        }

        /// <summary>Gives each unset serialized reference what a scene file would have held.</summary>
        static void Wire(Component c)
        {
            building.Push(c.GetType());
            builtObjects.Push(c);
            try
            {
                // Unity never fills a serialized reference by itself, but here each public or
                // [SerializeField] field that is still null gets a value. A GameObject or
                // Transform field gets a new child named after the field. A component field gets a
                // component of that type that is being built further up or is a scene root, or
                // else a new child holding a new one. An array or List field gets an empty one.
                // Any other Object type with a public parameterless constructor gets a new
                // instance named after the field.
                for (var type = c.GetType(); type != typeof(MonoBehaviour) && type != null && type != typeof(Component); type = type.BaseType)
                {
                    foreach (var f in type.GetFields(Members))
                    {
                        if (f.IsStatic || f.IsInitOnly || f.IsNotSerialized) continue;
                        if (!f.IsPublic && f.GetCustomAttribute<SerializeField>() == null) continue;
                        if (f.GetValue(c) is Object current && current != null) continue;
                        var ft = f.FieldType;
                        if (ft == typeof(GameObject))
                            f.SetValue(c, Child(c, f.Name).gameObject);
                        else if (typeof(Transform).IsAssignableFrom(ft))
                            f.SetValue(c, Child(c, f.Name));
                        else if (typeof(Component).IsAssignableFrom(ft) && !ft.IsAbstract && !ft.ContainsGenericParameters)
                        {
                            var up = builtObjects.FirstOrDefault(b => ft.IsInstanceOfType(b))
                                     ?? sceneRoots.FirstOrDefault(b => ft.IsInstanceOfType(b));
                            if (up != null) { f.SetValue(c, up); continue; }
                            var child = Child(c, f.Name).gameObject;
                            f.SetValue(c, Create(child, ft));
                        }
                        else if (ft.IsArray && f.GetValue(c) == null)
                            f.SetValue(c, Array.CreateInstance(ft.GetElementType(), 0));
                        else if (ft.IsGenericType && ft.GetGenericTypeDefinition() == typeof(List<>) && f.GetValue(c) == null)
                            f.SetValue(c, Activator.CreateInstance(ft));
                        else if (typeof(Object).IsAssignableFrom(ft) && !typeof(Component).IsAssignableFrom(ft) && !ft.IsAbstract
                                 && ft.GetConstructor(Type.EmptyTypes) != null)
                        {
                            var asset = (Object)Activator.CreateInstance(ft);
                            asset.name = f.Name;
                            f.SetValue(c, asset);
                        }
                    }
                }
            }
            finally { building.Pop(); builtObjects.Pop(); }
        }

        static Transform Child(Component c, string name)
        {
            var go = new GameObject(name);
            go.transform.SetParent(c.transform, false);
            return go.transform;
        }

        /// <summary>Awake and OnEnable, as Unity calls them when a component appears on an active object.</summary>
        internal static void Wake(Component c)
        {
            foreach (Transform child in c.transform)
                foreach (var cc in child.gameObject.components.ToList())
                    if (!cc.awoken) Wake(cc);
            if (c.awoken || !c.gameObject.activeInHierarchy || c.destroyed) return;
            c.awoken = true;
            if (!(c is MonoBehaviour)) return;
            Call(c, "Awake");
            if (((Behaviour)c).enabled && !c.destroyed) Call(c, "OnEnable");
        }

        internal static void ActiveChanged(GameObject go, bool nowActive)
        {
            foreach (var c in go.components.ToList())
            {
                if (c.destroyed || !(c is MonoBehaviour mb)) continue;
                if (nowActive)
                {
                    if (!c.awoken) { Wake(c); continue; }
                    if (mb.enabled) Call(c, "OnEnable");
                }
                else if (c.awoken && mb.enabled) Call(c, "OnDisable");
            }
            foreach (Transform child in go.transform)
                if (child.gameObject.active) ActiveChanged(child.gameObject, nowActive);
        }

        static MethodInfo Message(Type type, string name, int args = 0)
        {
            string key = type.FullName + ":" + name + ":" + args;
            lock (messages)
            {
                if (messages.TryGetValue(key, out var m)) return m;
                for (var t = type; m == null && t != null && t != typeof(MonoBehaviour); t = t.BaseType)
                    m = t.GetMethods(Members).FirstOrDefault(x => x.Name == name && x.GetParameters().Length == args);
                messages[key] = m;
                return m;
            }
        }

        /// <summary>Calls a message by name; an exception is logged and the game goes on, as in Unity.</summary>
        public static void Call(Component c, string name, params object[] args)
        {
            var m = Message(c.GetType(), name, args.Length);
            if (m == null) return;
            try
            {
                var result = m.Invoke(c, args.Length == 0 ? null : args);
                // Any message that returns IEnumerator is run as a coroutine here, whereas Unity
                // does this only for some messages, Start among them, and not for Update.
                if (result is IEnumerator routine && c is MonoBehaviour mb) mb.StartCoroutine(routine);
            }
            catch (TargetInvocationException e) { Fail(e.InnerException); }
        }

        internal static void Fail(Exception e)
        {
            lock (Errors) Errors.Add(e);
            Debug.LogError(e.GetType().Name + ": " + e.Message + "\n" + e.StackTrace);
        }

        /// <summary>
        /// Instantiate: copies the hierarchy, then the serialized fields (all of an engine component's
        /// own state); references into the original hierarchy point at the copy, as in Unity.
        /// Delegates and events' listeners are not copied.
        /// </summary>
        internal static GameObject Clone(GameObject original, Transform parent)
        {
            var map = new Dictionary<Object, Object>();
            var copy = CloneTree(original, parent, map);
            copy.name = original.name + "(Clone)";
            foreach (var pair in map)
            {
                if (!(pair.Key is Component c) || c is Transform) continue;
                for (var t = c.GetType(); t != typeof(Component); t = t.BaseType)
                    foreach (var f in t.GetFields(Members))
                    {
                        bool engine = t.Namespace != null && t.Namespace.StartsWith("UnityEngine");
                        if (f.IsStatic || typeof(Delegate).IsAssignableFrom(f.FieldType) || f.FieldType.Name.StartsWith("UnityEvent")
                            || (!engine && !f.IsPublic && f.GetCustomAttribute<SerializeField>() == null)) continue;
                        f.SetValue(pair.Value, Remap(f.GetValue(c), map));
                    }
            }
            if (parent == null || parent.gameObject.activeInHierarchy)
                foreach (var c in copy.GetComponentsInChildren<Component>(true)) Wake(c);
            return copy;
        }

        static GameObject CloneTree(GameObject original, Transform parent, Dictionary<Object, Object> map)
        {
            var copy = new GameObject(original.name);
            copy.active = original.active;
            copy.transform.SetParent(parent, false);
            copy.transform.localPosition = original.transform.localPosition;
            copy.transform.localScale = original.transform.localScale;
            copy.transform.localRotation = original.transform.localRotation;
            map[original] = copy;
            map[original.transform] = copy.transform;
            foreach (var c in original.components.Where(x => !(x is Transform)))
            {
                var cc = (Component)Activator.CreateInstance(c.GetType(), true);
                cc.gameObject = copy;
                copy.components.Add(cc);
                map[c] = cc;
            }
            foreach (Transform child in original.transform) CloneTree(child.gameObject, copy.transform, map);
            return copy;
        }

        static object Remap(object value, Dictionary<Object, Object> map)
        {
            if (value is Object o) return o != null && map.TryGetValue(o, out var mapped) ? mapped : value;
            if (value is Array array)
            {
                var a = (Array)array.Clone();
                for (int i = 0; i < a.Length; i++) a.SetValue(Remap(a.GetValue(i), map), i);
                return a;
            }
            if (value is System.Collections.IList list && value.GetType().IsGenericType)
            {
                var l = (System.Collections.IList)Activator.CreateInstance(value.GetType());
                foreach (var item in list) l.Add(Remap(item, map));
                return l;
            }
            // Any other value is kept as it is, so an instance of a plain serializable class ends
            // up shared by the original and the copy, whereas Unity's Instantiate gives the copy
            // its own instance.
            return value;
        }

        public static void Destroy(Object obj) { lock (toDestroy) toDestroy.Add(obj); }

        internal static void DestroyNow(Object obj)
        {
            if (obj.destroyed) return;
            if (obj is GameObject go)
            {
                foreach (Transform child in go.transform) DestroyNow(child.gameObject);
                foreach (var c in go.components.ToList()) DestroyNow(c);
                go.destroyed = true;
                if (go.transform.parent != null) go.transform.parent.children.Remove(go.transform);
                lock (objects) objects.Remove(go);
            }
            else if (obj is Component c)
            {
                if (c is MonoBehaviour mb && c.awoken)
                {
                    if (mb.enabled && c.gameObject.activeInHierarchy) Call(c, "OnDisable");
                    Call(c, "OnDestroy");
                }
                c.destroyed = true;
                if (!(c is Transform)) c.gameObject.components.Remove(c);
                StopCoroutines(c as MonoBehaviour);
            }
            else obj.destroyed = true;
        }

        public static void Later(float delay, Action action)
        {
            lock (later) later.Add(new KeyValuePair<float, Action>(Time.time + delay, action));
        }

        internal static Coroutine StartCoroutine(MonoBehaviour owner, IEnumerator routine)
        {
            var co = new Coroutine { owner = owner };
            co.stack.Push(routine);
            Step(co);
            if (!co.done) coroutines.Add(co);
            return co;
        }

        internal static void StopCoroutine(Coroutine co) { if (co != null) co.done = true; }

        internal static void StopCoroutines(MonoBehaviour owner)
        {
            foreach (var co in coroutines) if (co.owner == (object)owner) co.done = true;
        }

        static bool Waiting(Coroutine co)
        {
            switch (co.waitFor)
            {
                case float until: return Time.time < until;
                case AsyncOperation op: return !op.isDone;
                case Coroutine other: return !other.done;
                default: return false;
            }
        }

        static void Step(Coroutine co)
        {
            co.waitFor = null;
            while (co.stack.Count > 0)
            {
                bool more;
                try { more = co.stack.Peek().MoveNext(); }
                catch (Exception e) { Fail(e); co.done = true; return; }
                if (!more) { co.stack.Pop(); continue; }
                var y = co.stack.Peek().Current;
                if (y is IEnumerator nested) { co.stack.Push(nested); continue; }
                if (y is WaitForSeconds w) co.waitFor = Time.time + w.seconds;
                else co.waitFor = y;
                return;
            }
            co.done = true;
        }

        public static AsyncOperation LoadScene(string name)
        {
            var op = new AsyncOperation();
            pendingLoad = op;
            pendingScene = name;
            return op;
        }

        static void LoadPending()
        {
            if (pendingLoad == null || !pendingLoad.allowSceneActivation) return;
            var op = pendingLoad;
            string name = pendingScene;
            pendingLoad = null;
            foreach (var go in AllObjects())
                if (go.transform.parent == null && !go.keepOnLoad) DestroyNow(go);
            ActiveScene = name;
            var roots = new List<Component>();
            foreach (var type in SceneTable(name) ?? new Type[0])
                roots.Add(Create(new GameObject(type.Name), type, false));
            sceneRoots = roots;
            foreach (var c in roots) Wire(c);
            sceneRoots = new List<Component>();
            SceneContent(name, roots);
            Debug.Log("[Engine] scene loaded: " + name);
            foreach (var c in roots) Wake(c);
            op.isDone = true;
        }

        static void Each(string message, Func<MonoBehaviour, bool> when = null, params object[] args)
        {
            foreach (var go in AllObjects())
            {
                if (!go.activeInHierarchy) continue;
                foreach (var c in go.components.ToList())
                    if (c is MonoBehaviour mb && !c.destroyed && c.awoken && mb.enabled && go.activeInHierarchy && (when == null || when(mb)))
                        Call(mb, message, args);
            }
        }

        /// <summary>One frame of the player loop.</summary>
        public static void Frame()
        {
            FrameCount++;
            Time.time += Time.deltaTime;
            LoadPending();
            Each("Start", mb => { if (mb.started) return false; mb.started = true; return true; });
            fixedTime += Time.deltaTime;
            while (fixedTime >= Time.fixedDeltaTime) { fixedTime -= Time.fixedDeltaTime; Each("FixedUpdate"); }
            Each("Update", mb => mb.started);
            foreach (var co in coroutines.ToList())
            {
                if (co.done) continue;
                if (co.owner == null || !co.owner.gameObject.activeInHierarchy) { co.done = true; continue; }
                if (!Waiting(co)) Step(co);
            }
            coroutines.RemoveAll(co => co.done);
            try { OnFrame?.Invoke(); } catch (Exception e) { Fail(e); }
            List<KeyValuePair<float, Action>> due;
            lock (later)
            {
                due = later.Where(l => l.Key <= Time.time).ToList();
                later.RemoveAll(l => l.Key <= Time.time);
            }
            foreach (var d in due) { try { d.Value(); } catch (Exception e) { Fail(e); } }
            Each("LateUpdate", mb => mb.started);
            List<Object> dead;
            lock (toDestroy) { dead = toDestroy.ToList(); toDestroy.Clear(); }
            foreach (var o in dead) DestroyNow(o);
            Input.KeysDown.Clear();
        }

        /// <summary>Runs frames until that much game time has passed or the game quits.</summary>
        public static void Run(float seconds)
        {
            float end = Time.time + seconds;
            while (Time.time < end && !Quitting) Frame();
        }

        /// <summary>Runs frames until the condition holds (or the time runs out); true if it held.</summary>
        public static bool RunUntil(Func<bool> condition, float seconds = 60f)
        {
            float end = Time.time + seconds;
            while (!condition())
            {
                if (Time.time >= end || Quitting) return false;
                Frame();
            }
            return true;
        }

        /// <summary>The host sends the game to the background (true) or brings it back (false): OnApplicationPause to every script.</summary>
        public static void Pause(bool paused)
        {
            Each("OnApplicationPause", null, paused);
        }

        /// <summary>The end of the program: OnApplicationQuit to every script, once.</summary>
        public static void Quit()
        {
            if (Quitting) return;
            Each("OnApplicationQuit");
            Quitting = true;
        }

        /// <summary>Destroys every object and starts over at time 0 (a new process, for tests).</summary>
        public static void Reset()
        {
            foreach (var go in AllObjects()) if (go.transform.parent == null) DestroyNow(go);
            lock (objects) objects.Clear();
            coroutines.Clear();
            lock (later) later.Clear();
            lock (toDestroy) toDestroy.Clear();
            lock (Errors) Errors.Clear();
            pendingLoad = null;
            OnReset?.Invoke();
            Quitting = false;
            ActiveScene = "";
            Time.time = 0f;
            fixedTime = 0f;
        }
    }
}
