// Stand-in for Unity's player loop (not Unity's code): messages, frames, scenes, Instantiate, the
// serializer's defaults, time, input and the host's pointer, written from what the game relies on.
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Diagnostics;
using System.Linq;
using System.Reflection;
using System.Runtime.CompilerServices;
using System.Threading;
using UnityEngine.EventSystems;

namespace UnityEngine
{
    /// <summary>The frame loop the host drives: Step runs one frame.</summary>
    public static class Engine
    {
        static readonly List<Transform> roots = new List<Transform>();
        static readonly List<Behaviour> pendingStart = new List<Behaviour>();
        static readonly List<Object> toDestroy = new List<Object>();
        static readonly Dictionary<string, Action> scenes = new Dictionary<string, Action>();
        static MainThreadContext context = new MainThreadContext();
        static readonly Stopwatch clock = Stopwatch.StartNew();
        static readonly Dictionary<(Type, string), MethodInfo> messages = new Dictionary<(Type, string), MethodInfo>();
        static string sceneToLoad;
        static double lastFrame;
        internal static bool Holding;
        public static string ActiveScene { get; private set; } = "";

        public static void RegisterScene(string name, Action builder) => scenes[name] = builder;
        internal static void RequestScene(string name) => sceneToLoad = name;

        /// <summary>Destroys every object and forgets pending work (continuations of the old run never run), for a fresh start.</summary>
        public static void Reset()
        {
            foreach (var r in roots.ToList()) DestroyNow(r.gameObject);
            roots.Clear(); pendingStart.Clear(); toDestroy.Clear(); sceneToLoad = null;
            DG.Tweening.Tweens.Clear(); Physics2D.Clear();
            context = new MainThreadContext();
            Pointer.Reset(); Time.Reset();
        }

        public static void LoadScene(string name)
        {
            Use();
            foreach (var r in roots.ToList().Where(r => !r.gameObject.keep)) DestroyNow(r.gameObject);
            ActiveScene = name;
            Holding = true;
            try { scenes[name](); }
            finally { Holding = false; }
            foreach (var r in roots.ToList()) WakeTree(r.gameObject);
            DestroyPending();
        }

        /// <summary>Makes the calling thread the game's main thread.</summary>
        public static void Use() => SynchronizationContext.SetSynchronizationContext(context);

        public static void Step()
        {
            Use();
            // When targetFrameRate is left at its default of -1, this stub caps frames at 60 per
            // second, unlike Unity, where -1 means the platform's default rate. With 30, for
            // example, each Step sleeps until 1/30 s has passed since the last frame.
            double min = 1.0 / (Application.targetFrameRate > 0 ? Application.targetFrameRate : 60);
            double wait = min - (clock.Elapsed.TotalSeconds - lastFrame);
            if (wait > 0) Thread.Sleep(TimeSpan.FromSeconds(wait));
            double now = clock.Elapsed.TotalSeconds;
            Time.Advance((float)Math.Min(now - lastFrame, 1 / 3.0));
            lastFrame = now;

            foreach (var b in pendingStart.ToList())
            {
                if (b.destroyed) { pendingStart.Remove(b); continue; }
                if (!b.isActiveAndEnabled || !b.awoken) continue;
                pendingStart.Remove(b);
                b.started = true;
                Send(b, "Start");
            }
            Physics2D.Step();
            SendAll("Update");
            context.RunPending();
            DG.Tweening.Tweens.Step(Time.deltaTime);
            SendAll("LateUpdate");
            Pointer.EndFrame();
            DestroyPending();
            if (sceneToLoad != null) { var n = sceneToLoad; sceneToLoad = null; LoadScene(n); }
        }

        static void DestroyPending()
        {
            while (toDestroy.Count > 0)
            {
                var list = toDestroy.ToList();
                toDestroy.Clear();
                foreach (var o in list) DestroyNow(o);
            }
        }

        static void SendAll(string message)
        {
            var list = SceneObjects().Where(g => g.activeInHierarchy).SelectMany(g => g.components.OfType<Behaviour>()).ToList();
            foreach (var b in list)
                if (!b.destroyed && b.started && b.enableCalled && b.isActiveAndEnabled) Send(b, message);
        }

        internal static void Send(Behaviour b, string message, object arg = null)
        {
            var type = b.GetType();
            if (!messages.TryGetValue((type, message), out var method))
            {
                for (var t = type; method == null && t != typeof(Behaviour) && t != null; t = t.BaseType)
                    method = t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly)
                        .FirstOrDefault(m => m.Name == message && m.GetParameters().Length == (arg == null ? 0 : 1));
                messages[(type, message)] = method;
            }
            if (method == null) return;
            try { method.Invoke(b, arg == null ? null : new[] { arg }); }
            catch (TargetInvocationException e) { Debug.LogException(e.InnerException); }
        }


        // Hierarchy
        internal static void AddRoot(GameObject g) { if (!roots.Contains(g.transform)) roots.Add(g.transform); }
        internal static void RemoveRoot(GameObject g) => roots.Remove(g.transform);
        internal static List<Transform> RootTransforms() => roots;
        internal static IEnumerable<GameObject> Subtree(GameObject g)
        {
            yield return g;
            foreach (var c in g.transform.children.ToList())
                foreach (var x in Subtree(c.gameObject)) yield return x;
        }
        public static List<GameObject> SceneObjects() => roots.ToList().SelectMany(r => Subtree(r.gameObject)).ToList();

        /// <summary>Takes a built object out of the scene, as a prefab asset: no messages, not found.</summary>
        public static GameObject MakePrefab(GameObject g)
        {
            g.transform.Detach();
            g.asset = true;
            return g;
        }

        // Lifecycle
        internal static void ActiveChanged(GameObject g, bool before)
        {
            bool now = g.activeInHierarchy;
            if (before == now || Holding) return;
            if (now) WakeTree(g); else SleepTree(g);
        }
        static void WakeTree(GameObject g)
        {
            if (!g.activeInHierarchy || g.destroyed) return;
            foreach (var b in g.components.OfType<Behaviour>().ToList()) Wake(b);
            foreach (var c in g.transform.children.ToList()) WakeTree(c.gameObject);
        }
        static void SleepTree(GameObject g)
        {
            foreach (var b in g.components.OfType<Behaviour>().ToList()) Disable(b);
            foreach (var c in g.transform.children.ToList()) SleepTree(c.gameObject);
        }
        internal static void Wake(Behaviour b)
        {
            if (Holding || b.destroyed || !b.go.activeInHierarchy) return;
            if (!b.awoken) { b.awoken = true; Send(b, "Awake"); }
            if (b.isEnabled && !b.enableCalled && b.go.activeInHierarchy && !b.destroyed) { b.enableCalled = true; Send(b, "OnEnable"); }
            if (!b.started && !pendingStart.Contains(b)) pendingStart.Add(b);
        }
        internal static void Disable(Behaviour b)
        {
            if (!b.enableCalled) return;
            b.enableCalled = false;
            Send(b, "OnDisable");
        }

        internal static void ScheduleDestroy(Object o) { if (!toDestroy.Contains(o)) toDestroy.Add(o); }
        static void DestroyNow(Object o)
        {
            if (o.destroyed) return;
            if (o is GameObject g)
            {
                if (g.activeInHierarchy) SleepTree(g);
                foreach (var x in Subtree(g).ToList())
                {
                    x.destroyed = true;
                    foreach (var c in x.components) c.destroyed = true;
                }
                g.transform.Detach();
            }
            else if (o is Component c)
            {
                if (c is Transform) { DestroyNow(c.gameObject); return; }
                if (c is Behaviour b) Disable(b);
                c.destroyed = true;
                c.go.components.Remove(c);
            }
            else o.destroyed = true;
        }

        internal static T Instantiate<T>(T original, Transform parent, bool worldPositionStays, Vector3? position) where T : Object
        {
            var source = original as GameObject ?? ((Component)(object)original).gameObject;
            var map = new Dictionary<object, object>(ReferenceEqualityComparer.Instance);
            bool hold = Holding;
            Holding = true;
            GameObject copy;
            try
            {
                copy = Serialization.CloneTree(source, map);
                copy.name = source.name + "(Clone)";
                if (parent != null) copy.transform.SetParent(parent, worldPositionStays);
                if (position.HasValue) copy.transform.position = position.Value;
            }
            finally { Holding = hold; }
            if (!hold) WakeTree(copy);
            return original is GameObject ? (T)(object)copy : (T)map[original];
        }
    }

    /// <summary>Runs posted continuations on the loop thread, once a frame.</summary>
    sealed class MainThreadContext : SynchronizationContext
    {
        readonly ConcurrentQueue<(SendOrPostCallback, object)> queue = new ConcurrentQueue<(SendOrPostCallback, object)>();
        public override void Post(SendOrPostCallback d, object state) => queue.Enqueue((d, state));
        public override void Send(SendOrPostCallback d, object state) => d(state);
        public override SynchronizationContext CreateCopy() => this;
        public void RunPending()
        {
            int count = queue.Count;
            for (int i = 0; i < count && queue.TryDequeue(out var item); i++)
            {
                try { item.Item1(item.Item2); }
                catch (Exception e) { Debug.LogException(e); }
            }
        }
    }

    /// <summary>What Unity's serializer does to fields: defaults on creation, deep copies on Instantiate.</summary>
    static class Serialization
    {
        const BindingFlags Fields = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly;
        static readonly Assembly Stubs = typeof(Object).Assembly;
        static readonly HashSet<string> EngineState = new HashSet<string> { "objectName", "destroyed", "id", "go", "awoken", "enableCalled", "started", "parentT", "children" };

        static IEnumerable<FieldInfo> AllFields(Type t)
        {
            for (; t != null && t != typeof(object); t = t.BaseType)
                foreach (var f in t.GetFields(Fields)) yield return f;
        }

        static bool IsSerializableClass(Type t) => t.IsClass && !t.IsAbstract && t.IsSerializable && !typeof(Object).IsAssignableFrom(t)
            && !typeof(Delegate).IsAssignableFrom(t) && t.Assembly != typeof(object).Assembly && t.Assembly != Stubs;

        static object New(Type t) => t.GetConstructor(Fields & ~BindingFlags.DeclaredOnly, Type.EmptyTypes) != null
            ? Activator.CreateInstance(t, true) : RuntimeHelpers.GetUninitializedObject(t);

        public static void FillDefaults(object obj, int depth = 0)
        {
            if (depth > 7) return;
            foreach (var f in AllFields(obj.GetType()))
            {
                if (f.DeclaringType.Assembly == Stubs || f.IsInitOnly || f.IsNotSerialized) continue;
                if (!f.IsPublic && !f.IsDefined(typeof(SerializeField))) continue;
                var t = f.FieldType;
                var v = f.GetValue(obj);
                if (v == null)
                {
                    if (t == typeof(string)) v = "";
                    else if (t.IsArray) v = Array.CreateInstance(t.GetElementType(), 0);
                    else if (t.IsGenericType && t.GetGenericTypeDefinition() == typeof(List<>)) v = Activator.CreateInstance(t);
                    else if (IsSerializableClass(t)) v = New(t);
                    else continue;
                    f.SetValue(obj, v);
                }
                if (IsSerializableClass(t)) FillDefaults(v, depth + 1);
            }
        }

        public static GameObject CloneTree(GameObject source, Dictionary<object, object> map)
        {
            var pairs = new List<(object, object)>();
            var copy = CloneObject(source, map, pairs);
            foreach (var (from, to) in pairs) CopyFields(from, to, map);
            return copy;
        }

        static GameObject CloneObject(GameObject s, Dictionary<object, object> map, List<(object, object)> pairs)
        {
            var d = new GameObject(s.name, s.transform is RectTransform ? new[] { typeof(RectTransform) } : Type.EmptyTypes) { tag = s.tag };
            d.active = s.active;
            map[s] = d; map[s.transform] = d.transform;
            pairs.Add((s.transform, d.transform));
            foreach (var c in s.components.Where(c => c != s.transform && !c.destroyed))
            {
                var n = (Component)Activator.CreateInstance(c.GetType(), true);
                d.Attach(n);
                map[c] = n;
                pairs.Add((c, n));
            }
            foreach (var child in s.transform.children)
            {
                var cd = CloneObject(child.gameObject, map, pairs);
                cd.transform.Detach();
                cd.transform.parentT = d.transform;
                d.transform.children.Add(cd.transform);
            }
            return d;
        }

        static void CopyFields(object from, object to, Dictionary<object, object> map)
        {
            // Every declared field is copied, private and NonSerialized ones included, apart from
            // the engine bookkeeping named in EngineState. Unity's Instantiate carries over only
            // serialized fields and leaves the rest at the values the new object's own
            // initializers give.
            foreach (var f in AllFields(from.GetType()))
                if (!(f.DeclaringType.Assembly == Stubs && EngineState.Contains(f.Name)))
                    f.SetValue(to, Copy(f.GetValue(from), map));
        }

        static object Copy(object v, Dictionary<object, object> map)
        {
            if (v == null) return null;
            if (v is Object o) return map.TryGetValue(o, out var m) ? m : o;
            var t = v.GetType();
            if (t.IsValueType || v is string) return v;
            if (map.TryGetValue(v, out var done)) return done;
            if (v is Array a)
            {
                var na = Array.CreateInstance(t.GetElementType(), a.Length);
                map[v] = na;
                for (int i = 0; i < a.Length; i++) na.SetValue(Copy(a.GetValue(i), map), i);
                return na;
            }
            if (t.IsGenericType && t.GetGenericTypeDefinition() == typeof(List<>))
            {
                var nl = (System.Collections.IList)Activator.CreateInstance(t);
                map[v] = nl;
                foreach (var x in (System.Collections.IList)v) nl.Add(Copy(x, map));
                return nl;
            }
            // A class that is not serializable here keeps the same reference, so the original and
            // the clone share that object. Unity would not carry such a field into the clone at
            // all.
            if (!IsSerializableClass(t)) return v;
            var n = RuntimeHelpers.GetUninitializedObject(t);
            map[v] = n;
            CopyFields(v, n, map);
            return n;
        }
    }

    public static class Time
    {
        public static float deltaTime { get; private set; }
        public static float time { get; private set; }
        public static float fixedDeltaTime = 0.02f;
        public static float timeScale = 1;
        internal static void Advance(float real)
        {
            deltaTime = real * timeScale;
            time += deltaTime;
        }
        internal static void Reset() { timeScale = 1; }
    }

    public static class Application
    {
        /// <summary>
        /// This stub uses a fixed relative path, so saved files land in the process's working
        /// directory. Unity gives a per-platform user data folder instead.
        /// </summary>
        public static string persistentDataPath = ".";
        public static int targetFrameRate = -1;
    }

    public static class Screen
    {
        /// <summary>
        /// This stub's size is fixed and never follows a window or display. Unity's Screen.width
        /// and Screen.height report the current window in pixels.
        /// </summary>
        public static int width = 640;
        public static int height = 360;
    }

    public static class Debug
    {
        public static void Log(object message) => Console.Error.WriteLine(message);
        public static void LogWarning(object message) => Console.Error.WriteLine("Warning: " + message);
        public static void LogError(object message) => Console.Error.WriteLine("Error: " + message);
        public static void LogException(Exception e) { Errors++; Console.Error.WriteLine("Exception: " + e); }
        /// <summary>Exceptions logged so far (messages and continuations), for the host's checks.</summary>
        public static int Errors;
    }

    public enum TouchPhase { Began, Moved, Stationary, Ended, Canceled }
    public struct Touch { public Vector2 position; public TouchPhase phase; }

    public static class Input
    {
        public static bool multiTouchEnabled;
        public static Vector3 mousePosition => Pointer.position;
        /// <summary>
        /// Only button 0 is ever reported here, so buttons 1 and 2 always read false, though Unity
        /// reports the right and middle buttons too.
        /// </summary>
        public static bool GetMouseButton(int button) => button == 0 && Pointer.down;
        public static bool GetMouseButtonDown(int button) => button == 0 && Pointer.pressedThisFrame;
        /// <summary>
        /// This stub never reports a touch, unlike Unity on touch devices, so code that reads
        /// touches never sees one here. GetTouch hands back a default Touch for any index.
        /// </summary>
        public static int touchCount => 0;
        public static Touch GetTouch(int index) => new Touch();
    }

    /// <summary>The host's pointer: press, drag and release on objects by their screen position.</summary>
    public static class Pointer
    {
        internal static Vector3 position;
        internal static bool down, pressedThisFrame, dragged;
        static GameObject pressed;

        internal static void Reset() { down = pressedThisFrame = dragged = false; pressed = null; }
        internal static void EndFrame() => pressedThisFrame = false;

        public static Vector3 ScreenPosition(GameObject target)
        {
            var col = target.GetComponent<Collider2D>();
            var world = col != null && col.enabled ? col.bounds.center : target.transform.position;
            var p = Camera.main.WorldToScreenPoint(world);
            return new Vector3(p.x, p.y, 0);
        }

        public static void Press(GameObject target)
        {
            Engine.Use();
            position = ScreenPosition(target);
            down = pressedThisFrame = true;
            dragged = false;
            pressed = target;
            target.transform.GetComponentInParent<IPointerDownHandler>()?.OnPointerDown(new PointerEventData { position = position });
        }

        public static void DragTo(GameObject target)
        {
            Engine.Use();
            var to = ScreenPosition(target);
            var delta = new Vector2(to.x - position.x, to.y - position.y);
            position = to;
            dragged = true;
            if (down && pressed != null) pressed.transform.GetComponentInParent<IDragHandler>()?.OnDrag(new PointerEventData { position = to, delta = delta });
        }

        public static void Release()
        {
            Engine.Use();
            down = false;
            if (pressed == null) return;
            var from = pressed;
            pressed = null;
            from.transform.GetComponentInParent<IPointerUpHandler>()?.OnPointerUp(new PointerEventData { position = position });
            if (!dragged) return;
            var world = Camera.main.ScreenToWorldPoint(position);
            var target = Engine.SceneObjects().LastOrDefault(g => g.activeInHierarchy && g.GetComponent<IDropHandler>() != null
                && !Engine.Subtree(from).Contains(g) && BlocksRaycasts(g) && Contains(g.transform as RectTransform, world));
            target?.GetComponent<IDropHandler>().OnDrop(new PointerEventData { position = position });
        }

        static bool BlocksRaycasts(GameObject g)
        {
            for (var t = g.transform; t != null; t = t.parent)
                if (t.GetComponent<CanvasGroup>() is CanvasGroup cg && !cg.blocksRaycasts) return false;
            return true;
        }

        static bool Contains(RectTransform rt, Vector3 world)
        {
            if (rt == null) return false;
            var s = rt.lossyScale; var p = rt.position; var r = rt.rect;
            return world.x >= p.x + r.x * s.x && world.x <= p.x + (r.x + r.width) * s.x
                && world.y >= p.y + r.y * s.y && world.y <= p.y + (r.y + r.height) * s.y;
        }
    }
}

namespace UnityEngine.SceneManagement
{
    public enum LoadSceneMode { Single, Additive }
    public struct Scene { public string name; }
    public static class SceneManager
    {
        /// <summary>
        /// This stub ignores the mode, so Additive also destroys every object not kept, as Single
        /// does. In Unity, Additive keeps the current scene's objects.
        /// </summary>
        public static void LoadScene(string sceneName, LoadSceneMode mode = LoadSceneMode.Single) => Engine.RequestScene(sceneName);
        public static Scene GetActiveScene() => new Scene { name = Engine.ActiveScene };
    }
}
