// Stand-in for the Unity engine: the player loop, messages, coroutines, scenes, Instantiate and Destroy.
// The public members of Engine are the engine's own part, for the example and the tests.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using UnityEngine.InputSystem;
using UnityEngine.SceneManagement;

namespace UnityEngine
{
    public static class Engine
    {
        internal static readonly List<GameObject> objects = new List<GameObject>();
        // Awoken behaviours in the order they woke: Start runs in this order, the updates newest first.
        static readonly List<MonoBehaviour> behaviours = new List<MonoBehaviour>();
        static readonly List<Coroutine> routines = new List<Coroutine>();
        static readonly List<(MonoBehaviour owner, string method, float at)> invokes = new List<(MonoBehaviour, string, float)>();
        static readonly List<Object> toDestroy = new List<Object>();
        static readonly Dictionary<string, Action> scenes = new Dictionary<string, Action>();
        static readonly Dictionary<(Type, string, int), MethodInfo> methods = new Dictionary<(Type, string, int), MethodInfo>();
        static readonly HashSet<(Collider2D body, Collider2D trigger)> touching = new HashSet<(Collider2D, Collider2D)>();
        internal static readonly List<InputAction> enabledActions = new List<InputAction>();
        internal static int prefabDepth, deferDepth;
        internal static string activeScene;
        static string sceneToLoad;

        public static readonly List<string> Logs = new List<string>();
        public static Action<string> Output = Console.WriteLine;
        public static bool QuitRequested;

        public static void RegisterScene(string name, Action build) => scenes[name] = build;

        // Objects made inside build are prefabs: kept outside the scene until Instantiate copies them.
        public static GameObject Prefab(Func<GameObject> build)
        {
            prefabDepth++;
            try { return build(); }
            finally { prefabDepth--; }
        }

        public static void Reset()
        {
            foreach (var go in objects)
            {
                go.destroyed = true;
                go.components.ForEach(c => c.destroyed = true);
            }
            objects.Clear(); behaviours.Clear(); routines.Clear(); invokes.Clear(); toDestroy.Clear();
            touching.Clear(); enabledActions.Clear(); scenes.Clear(); Logs.Clear(); PlayerPrefs.values.Clear();
            SceneManager.ClearHandlers();
            Keyboard.current.Reset();
            Time.frameCount = 0;
            activeScene = sceneToLoad = null;
            QuitRequested = false;
        }

        // Loads the first scene at once, as the player does on launch.
        public static void Start(string scene) => LoadNow(scene);

        public static void Frame(params Key[] down)
        {
            Time.frameCount++;
            Keyboard.current.Set(down);
            foreach (var action in enabledActions.ToList()) action.Poll();
            foreach (var input in Object.FindObjectsOfType<PlayerInput>()) input.Poll();
            RunStarts();
            // Exactly one FixedUpdate and one physics step run in every frame, unlike Unity, where
            // the number per frame depends on elapsed time and can be zero or several.
            Call("FixedUpdate");
            Physics();
            Call("Update");
            RunInvokes();
            RunCoroutines();
            Call("LateUpdate");
            DestroyPending();
            if (sceneToLoad != null)
            {
                var scene = sceneToLoad;
                sceneToLoad = null;
                LoadNow(scene);
            }
        }

        public static void Run(float seconds, params Key[] held)
        {
            for (int i = Mathf.RoundToInt(seconds / Time.deltaTime); i > 0 && !QuitRequested; i--) Frame(held);
        }

        public static void Tap(params Key[] keys) { Frame(keys); Frame(); }
        public static void Hold(float seconds, params Key[] keys) { Run(seconds, keys); Frame(); }

        internal static void Print(string text)
        {
            Logs.Add(text);
            Output?.Invoke(text);
        }

        // ---- loop phases ----

        static void RunStarts()
        {
            bool any = true;
            while (any)
            {
                any = false;
                foreach (var b in behaviours.ToList().Where(b => !b.started && b.live && b.Alive))
                {
                    b.started = any = true;
                    Send(b, "Start");
                }
            }
        }

        static void Call(string message)
        {
            for (int i = behaviours.Count - 1; i >= 0; i--)
            {
                if (i >= behaviours.Count) continue;
                var b = behaviours[i];
                if (b.started && b.live && b.Alive) Send(b, message);
            }
        }

        static void RunInvokes()
        {
            foreach (var due in invokes.Where(x => x.at <= Time.time).ToList())
            {
                invokes.Remove(due);
                if (!due.owner.Alive) continue;
                var method = Method(due.owner.GetType(), due.method, 0);
                if (method == null)
                    Debug.LogError($"Trying to Invoke method: {due.owner.GetType().Name}.{due.method} couldn't be called.");
                else
                    Call(due.owner, method);
            }
        }

        static void RunCoroutines()
        {
            foreach (var co in routines.ToList())
            {
                if (co.done || co.stepped == Time.frameCount) continue;
                if (!co.owner.Alive || !co.owner.gameObject.activeInHierarchy) { co.done = true; continue; }
                bool ready;
                try
                {
                    ready = co.wait switch
                    {
                        WaitForSeconds _ => Time.time >= co.resumeAt,
                        WaitUntil until => until.predicate(),
                        Coroutine child => child.done,
                        _ => true
                    };
                }
                catch (Exception e) { Debug.LogException(e); co.done = true; continue; }
                if (ready) Step(co);
            }
            routines.RemoveAll(co => co.done);
        }

        /// <summary>
        /// Only trigger overlaps are tracked: bodies pass through solid colliders, a body counts
        /// just the colliders on its own object and not its children, and no OnTriggerStay2D or
        /// OnCollisionEnter2D message is sent, unlike Unity.
        /// </summary>
        static void Physics()
        {
            var colliders = Object.FindObjectsOfType<Collider2D>().Where(c => c.enabled).ToList();
            var bodies = Object.FindObjectsOfType<Rigidbody2D>();
            foreach (var body in bodies) body.Step();
            var now = new HashSet<(Collider2D, Collider2D)>();
            foreach (var body in bodies)
                foreach (var own in colliders.Where(c => c.gameObject == body.gameObject && !c.isTrigger))
                    foreach (var trigger in colliders.Where(c => c.isTrigger && c.gameObject != body.gameObject && c.Bounds.Overlaps(own.Bounds)))
                        now.Add((own, trigger));
            foreach (var pair in now.Where(p => !touching.Contains(p)).ToList()) Trigger(pair, "OnTriggerEnter2D");
            foreach (var pair in touching.Where(p => !now.Contains(p)).ToList()) Trigger(pair, "OnTriggerExit2D");
            touching.Clear();
            touching.UnionWith(now);
        }

        static void Trigger((Collider2D body, Collider2D trigger) pair, string message)
        {
            SendMessage(pair.trigger.gameObject, message, pair.body);
            SendMessage(pair.body.gameObject, message, pair.trigger);
        }

        internal static void SendMessage(GameObject go, string message, object arg)
        {
            if (go.Alive)
                foreach (var b in go.components.OfType<MonoBehaviour>().ToList()) Send(b, message, arg);
        }

        // ---- messages ----

        static MethodInfo Method(Type type, string name, int argc)
        {
            if (methods.TryGetValue((type, name, argc), out var found)) return found;
            for (var t = type; found == null && t != null && t != typeof(MonoBehaviour); t = t.BaseType)
                found = t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly)
                    .FirstOrDefault(m => m.Name == name && m.GetParameters().Length == argc);
            return methods[(type, name, argc)] = found;
        }

        static void Send(MonoBehaviour b, string message, params object[] args)
        {
            var method = Method(b.GetType(), message, args.Length);
            if (method != null) Call(b, method, args);
        }

        // An exception inside a message is logged as the console shows it, and the loop goes on.
        static void Call(MonoBehaviour b, MethodInfo method, params object[] args)
        {
            try { method.Invoke(b, args); }
            catch (TargetInvocationException e) { Debug.LogException(e.InnerException); }
        }

        // ---- lifecycle ----

        // Awake the first time an object is active, then OnEnable for enabled components and playOnAwake
        // for its sound; children after.
        internal static void Wake(GameObject go)
        {
            if (!go.activeInHierarchy || go.isPrefab) return;
            foreach (var b in go.components.OfType<MonoBehaviour>().ToList())
            {
                if (!b.awoken)
                {
                    b.awoken = true;
                    behaviours.Add(b);
                    Send(b, "Awake");
                }
                if (b.enabled && !b.live && b.Alive && go.activeInHierarchy)
                {
                    b.live = true;
                    Send(b, "OnEnable");
                }
            }
            foreach (var source in go.components.OfType<AudioSource>().Where(s => !s.live))
            {
                source.live = true;
                if (source.enabled && source.playOnAwake && source.clip != null) source.Play();
            }
            foreach (var child in go.transform.children.ToList()) Wake(child.gameObject);
        }

        // OnDisable, and the object's coroutines stop; children after.
        static void Sleep(GameObject go)
        {
            routines.Where(co => co.owner.gameObject == go).ToList().ForEach(co => co.done = true);
            foreach (var source in go.components.OfType<AudioSource>()) source.live = false;
            foreach (var b in go.components.OfType<MonoBehaviour>().Where(b => b.live).ToList())
            {
                b.live = false;
                Send(b, "OnDisable");
            }
            foreach (var child in go.transform.children.Where(c => c.gameObject.active).ToList()) Sleep(child.gameObject);
        }

        internal static void SetActive(GameObject go, bool value)
        {
            if (go.active == value) return;
            bool was = go.activeInHierarchy;
            go.active = value;
            if (go.isPrefab || deferDepth > 0) return;
            if (value) Wake(go);
            else if (was) Sleep(go);
        }

        internal static void EnabledChanged(Behaviour behaviour)
        {
            if (!(behaviour is MonoBehaviour b) || !b.awoken || !b.gameObject.activeInHierarchy) return;
            if (b.enabled != b.live)
            {
                b.live = b.enabled;
                Send(b, b.live ? "OnEnable" : "OnDisable");
            }
        }

        // ---- coroutines and Invoke ----

        internal static Coroutine StartCoroutine(MonoBehaviour owner, IEnumerator routine)
        {
            if (!owner.gameObject.activeInHierarchy)
            {
                Debug.LogError($"Coroutine couldn't be started because the the game object '{owner.name}' is inactive!");
                return null;
            }
            var co = new Coroutine { owner = owner, routine = routine };
            routines.Add(co);
            Step(co);
            return co;
        }

        // Runs a coroutine to its next yield; a parent waiting on it resumes as soon as it ends.
        static void Step(Coroutine co)
        {
            co.stepped = Time.frameCount;
            bool more;
            try { more = co.routine.MoveNext(); }
            catch (Exception e) { Debug.LogException(e); more = false; }
            if (!more)
            {
                co.done = true;
                if (co.parent != null && !co.parent.done && co.parent.wait == co && co.parent.owner.Alive) Step(co.parent);
                return;
            }
            co.wait = co.routine.Current;
            if (co.wait is WaitForSeconds w) co.resumeAt = Time.time + w.seconds;
            if (co.wait is IEnumerator nested) co.wait = StartCoroutine(co.owner, nested);
            if (co.wait is Coroutine child && !child.done) child.parent = co;
        }

        internal static void Invoke(MonoBehaviour owner, string method, float time) => invokes.Add((owner, method, Time.time + time));

        // ---- destruction and scenes ----

        internal static void Destroy(Object obj)
        {
            if (obj is Transform) Debug.LogError("Destroying the transform component is not allowed.");
            else if (obj != null && !toDestroy.Contains(obj)) toDestroy.Add(obj);
        }

        static void DestroyPending()
        {
            while (toDestroy.Count > 0)
            {
                var obj = toDestroy[0];
                toDestroy.RemoveAt(0);
                if (obj is GameObject go) DestroyNow(go);
                else if (obj is Component c && c.Alive) DestroyComponent(c);
            }
        }

        static void DestroyNow(GameObject go)
        {
            if (go.destroyed) return;
            foreach (var child in go.transform.children.ToList()) DestroyNow(child.gameObject);
            foreach (var c in go.components.ToList()) DestroyComponent(c);
            go.destroyed = true;
            objects.Remove(go);
            go.transform.parentTransform?.children.Remove(go.transform);
        }

        static void DestroyComponent(Component c)
        {
            if (c is MonoBehaviour b)
            {
                if (b.live) { b.live = false; Send(b, "OnDisable"); }
                if (b.awoken) Send(b, "OnDestroy");
                behaviours.Remove(b);
            }
            c.destroyed = true;
            if (!(c is Transform)) c.gameObject.components.Remove(c);
        }

        internal static void KeepOnLoad(Object target)
        {
            var t = ((target as GameObject)?.transform ?? ((Component)target).transform);
            while (t.parent != null) t = t.parent;
            t.gameObject.keep = true;
        }

        internal static void RequestLoad(string name)
        {
            if (!scenes.ContainsKey(name))
                Debug.LogError($"Scene '{name}' couldn't be loaded because it has not been added to the build settings or the AssetBundle has not been loaded.\nTo add a scene to the build settings use the menu File->Build Settings...");
            else
                sceneToLoad = name;
        }

        // Every object not kept is destroyed, the scene is built, its objects wake, then sceneLoaded fires.
        static void LoadNow(string name)
        {
            foreach (var go in objects.Where(g => g.transform.parent is null && !g.keep).ToList()) DestroyNow(go);
            activeScene = name;
            deferDepth++;
            try { scenes[name](); }
            finally { deferDepth--; }
            foreach (var go in objects.Where(g => g.transform.parent is null).ToList()) Wake(go);
            SceneManager.Loaded(new Scene { name = name });
            DestroyPending();
        }

        // ---- Instantiate ----

        internal static T Instantiate<T>(T original, Transform parent, Vector3? position, Quaternion rotation) where T : Object
        {
            var source = original as GameObject ?? ((Component)(object)original).gameObject;
            var map = new Dictionary<Object, Object>(ReferenceEqualityComparer.Instance);
            deferDepth++;
            GameObject copy;
            try
            {
                copy = Clone(source, map);
                foreach (var pair in map.Where(p => p.Key is Component && !(p.Key is Transform)).ToList())
                    CopyFields((Component)pair.Key, (Component)pair.Value, map);
            }
            finally { deferDepth--; }
            copy.name = source.name + "(Clone)";
            copy.transform.SetParent(parent, false);
            if (position.HasValue)
            {
                copy.transform.position = position.Value;
                copy.transform.rotation = rotation;
            }
            else if (parent is null) copy.transform.localPosition = source.transform.position;
            if (deferDepth == 0) Wake(copy);
            return (T)map[original];
        }

        static GameObject Clone(GameObject source, Dictionary<Object, Object> map)
        {
            var copy = source.transform is RectTransform ? new GameObject(source.name, typeof(RectTransform)) : new GameObject(source.name);
            copy.tag = source.tag;
            copy.active = source.active;
            map[source] = copy;
            map[source.transform] = copy.transform;
            copy.transform.localPosition = source.transform.localPosition;
            copy.transform.rotation = source.transform.rotation;
            copy.transform.localScale = source.transform.localScale;
            if (source.transform is RectTransform rect) ((RectTransform)copy.transform).anchoredPosition = rect.anchoredPosition;
            foreach (var c in source.components.Where(c => !(c is Transform)))
            {
                var added = (Component)Activator.CreateInstance(c.GetType(), true);
                added.gameObject = copy;
                copy.components.Add(added);
                map[c] = added;
            }
            foreach (var child in source.transform.children)
                Clone(child.gameObject, map).transform.SetParent(copy.transform, false);
            return copy;
        }

        // Serialized fields (public or [SerializeField]; every field of the engine's own components) are
        // copied, arrays and lists into new ones, references into the copied hierarchy to the copies.
        static void CopyFields(Component from, Component to, Dictionary<Object, Object> map)
        {
            if (from is Behaviour b) ((Behaviour)to).isEnabled = b.isEnabled;
            bool engineType = from.GetType().Assembly == typeof(Object).Assembly;
            for (var t = from.GetType(); t != typeof(MonoBehaviour) && t != typeof(Behaviour) && t != typeof(Component); t = t.BaseType)
                foreach (var f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                {
                    var ft = f.FieldType;
                    bool serialized = engineType || f.IsPublic || f.IsDefined(typeof(SerializeField));
                    bool copyable = ft.IsValueType || ft == typeof(string) || typeof(Object).IsAssignableFrom(ft) || ft.IsArray || IsList(ft)
                        || ft.IsDefined(typeof(SerializableAttribute), false) && !typeof(Delegate).IsAssignableFrom(ft);
                    // A value of a [Serializable] class is handed over as the same instance, so
                    // original and copy share it, unlike Unity, which gives the copy its own.
                    if (serialized && copyable && !f.IsNotSerialized && !f.IsInitOnly) f.SetValue(to, Map(f.GetValue(from), map));
                }
        }

        static bool IsList(Type t) => t.IsGenericType && t.GetGenericTypeDefinition() == typeof(List<>);

        static object Map(object value, Dictionary<Object, Object> map)
        {
            if (value is Object o) return map.TryGetValue(o, out var copy) ? copy : o;
            if (value is Array array)
            {
                var copy = Array.CreateInstance(array.GetType().GetElementType(), array.Length);
                for (int i = 0; i < array.Length; i++) copy.SetValue(Map(array.GetValue(i), map), i);
                return copy;
            }
            if (value is IList list && IsList(value.GetType()))
            {
                var copy = (IList)Activator.CreateInstance(value.GetType());
                foreach (var item in list) copy.Add(Map(item, map));
                return copy;
            }
            return value;
        }
    }

    public class YieldInstruction { }

    public sealed class Coroutine : YieldInstruction
    {
        internal MonoBehaviour owner;
        internal IEnumerator routine;
        internal object wait;
        internal Coroutine parent;
        internal float resumeAt;
        internal int stepped;
        internal bool done;
    }

    public sealed class WaitForSeconds : YieldInstruction
    {
        internal readonly float seconds;
        public WaitForSeconds(float seconds) { this.seconds = seconds; }
    }

    public sealed class WaitUntil
    {
        internal readonly Func<bool> predicate;
        public WaitUntil(Func<bool> predicate) { this.predicate = predicate; }
    }
}
