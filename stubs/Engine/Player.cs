// Stand-in for Unity's player loop: the world of scene objects, MonoBehaviour messages, coroutines,
// deferred destroy, the frame loop on simulated time (Stubs.Player) that the host and the tests drive,
// and the static services that go with it (Time, Debug, Application, Screen, Input, PlayerPrefs).
using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Threading;
using UnityEngine;
using Object = UnityEngine.Object;

namespace Stubs
{
    /// <summary>Runs awaited continuations on the frame loop, as Unity's own context does.</summary>
    public class FrameContext : SynchronizationContext
    {
        internal readonly Queue<(SendOrPostCallback, object)> queue = new Queue<(SendOrPostCallback, object)>();
        public override void Post(SendOrPostCallback d, object state) { lock (queue) queue.Enqueue((d, state)); }
        public override void Send(SendOrPostCallback d, object state) => d(state);
        internal void Drain()
        {
            for (int guard = 0; guard < 100000; guard++)
            {
                (SendOrPostCallback d, object s) item;
                lock (queue) { if (queue.Count == 0) return; item = queue.Dequeue(); }
                try { item.d(item.s); } catch (Exception e) { Debug.LogException(e); }
            }
        }
    }

    internal static class World
    {
        internal static readonly List<GameObject> roots = new List<GameObject>();
        internal static readonly List<MonoBehaviour> behaviours = new List<MonoBehaviour>();
        internal static readonly List<Coroutine> coroutines = new List<Coroutine>();
        internal static readonly List<Object> toDestroy = new List<Object>();
        internal static readonly List<Func<bool>> pending = new List<Func<bool>>();
        static readonly Dictionary<(Type, string), MethodInfo> methods = new Dictionary<(Type, string), MethodInfo>();

        internal static void Reset()
        {
            roots.Clear(); behaviours.Clear(); coroutines.Clear(); toDestroy.Clear(); pending.Clear();
        }

        internal static IEnumerable<GameObject> AllObjects() => roots.ToList().SelectMany(r => r.Tree(true));

        internal static MethodInfo FindMethod(Type t, string name)
        {
            if (methods.TryGetValue((t, name), out var m)) return m;
            for (var bt = t; bt != null && bt != typeof(MonoBehaviour) && m == null; bt = bt.BaseType)
                m = bt.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly)
                      .FirstOrDefault(x => x.Name == name);
            return methods[(t, name)] = m;
        }

        internal static object Call(MonoBehaviour mb, MethodInfo m, object[] args)
        {
            try
            {
                var r = m.Invoke(mb, args);
                if (r is IEnumerator e) StartCoroutine(mb, e);
                return r;
            }
            catch (TargetInvocationException e) { Debug.LogException(e.InnerException); }
            return null;
        }

        internal static void Message(MonoBehaviour mb, string name, params object[] args)
        {
            var m = FindMethod(mb.GetType(), name);
            if (m != null) Call(mb, m, m.GetParameters().Length == 0 ? null : args);
        }

        /// <summary>A new live component: Awake and OnEnable at once when its object is active.</summary>
        internal static void Added(Component c)
        {
            if (c is not MonoBehaviour mb) return;
            behaviours.Add(mb);
            if (mb.gameObject.activeInHierarchy) Wake(mb);
        }

        static void Wake(MonoBehaviour mb)
        {
            if (!mb.awoken) { mb.awoken = true; Message(mb, "Awake"); }
            if (mb.enabled && mb) Message(mb, "OnEnable");
        }

        internal static void ActivationChanged(GameObject go, bool nowActive)
        {
            foreach (var g in go.Tree(false).ToList())
                foreach (var mb in g.components.OfType<MonoBehaviour>().ToList())
                {
                    if (nowActive) Wake(mb);
                    else if (mb.enabled && mb.awoken) Message(mb, "OnDisable");
                }
            if (!nowActive) foreach (var c in coroutines) if (!c.owner.gameObject.activeInHierarchy) c.done = true;
        }

        /// <summary>Copies a tree (a prefab template or a live object) into the scene, then wakes it.</summary>
        internal static GameObject Clone(GameObject src, Transform parent, bool worldStays)
        {
            var map = new Dictionary<Object, Object>();
            var copy = CopyTree(src, map);
            foreach (var pair in map)
                if (pair.Key is Component sc && !(sc is Transform)) CopyFields(sc, (Component)pair.Value, map);
            copy.name = src.name + "(Clone)";
            if (parent != null) copy._transform.SetParent(parent, worldStays); else roots.Add(copy);
            Enter(copy.Tree(true).ToList());
            return copy;
        }

        /// <summary>New objects in the scene: their behaviours join the loop, and the active ones wake.</summary>
        internal static void Enter(List<GameObject> all)
        {
            foreach (var g in all) behaviours.AddRange(g.components.OfType<MonoBehaviour>());
            foreach (var g in all)
                if (g.activeInHierarchy && !g.destroyed)
                    foreach (var mb in g.components.OfType<MonoBehaviour>().ToList()) Wake(mb);
        }

        static GameObject CopyTree(GameObject src, Dictionary<Object, Object> map)
        {
            var g = new GameObject(src.name, true, src._transform is RectTransform)
            { layer = src.layer, tag = src.tag, activeSelfFlag = src.activeSelfFlag };
            map[src] = g; map[src._transform] = g._transform;
            var t = g._transform; var st = src._transform;
            t.localPosition = st.localPosition; t.localRotation = st.localRotation; t.localScale = st.localScale;
            if (st is RectTransform sr && t is RectTransform r)
            { r.sizeDelta = sr.sizeDelta; r.offsetMin = sr.offsetMin; r.offsetMax = sr.offsetMax; }
            foreach (var c in src.components)
            {
                if (c is Transform || c.destroyed) continue;
                var nc = (Component)Activator.CreateInstance(c.GetType(), true);
                nc.gameObject = g; g.components.Add(nc); map[c] = nc;
            }
            foreach (var ch in st.children)
            {
                var cg = CopyTree(ch.gameObject, map);
                cg._transform.parentT = t; t.children.Add(cg._transform);
            }
            g.isAsset = false;
            return g;
        }

        internal static IEnumerable<FieldInfo> Fields(Type t)
        {
            for (var bt = t; bt != null && bt != typeof(Component) && bt != typeof(Object); bt = bt.BaseType)
                foreach (var f in bt.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                    yield return f;
        }

        /// <summary>Unity copies serialized fields: the public ones here.</summary>
        static void CopyFields(Component from, Component to, Dictionary<Object, Object> map)
        {
            foreach (var f in Fields(from.GetType()))
            {
                // Only public fields are copied here. Arrays, and reference values that are
                // neither objects in the cloned tree nor generic lists, end up shared with the
                // source. Unity's Instantiate also copies private fields marked SerializeField,
                // and it gives the copy its own serialized data.
                if (f.IsInitOnly || !f.IsPublic || f.IsDefined(typeof(NonSerializedAttribute))) continue;
                var v = f.GetValue(from);
                if (v is Object o && map.TryGetValue(o, out var mapped)) v = mapped;
                else if (v is IList list && !(v is Array) && f.FieldType.IsGenericType)
                {
                    var nl = (IList)Activator.CreateInstance(f.FieldType);
                    foreach (var x in list) nl.Add(x is Object xo && map.TryGetValue(xo, out var xm) ? xm : x);
                    v = nl;
                }
                f.SetValue(to, v);
            }
        }

        internal static void Destroy(Object o)
        {
            if (!toDestroy.Contains(o)) toDestroy.Add(o);
        }

        /// <summary>
        /// No OnDisable is sent before OnDestroy here, whereas Unity first sends OnDisable to each
        /// enabled behaviour on an active object it destroys.
        /// </summary>
        internal static void DestroyNow(Object o)
        {
            if (o.destroyed) return;
            if (o is GameObject go)
            {
                foreach (var g in go.Tree(true).Reverse().ToList())
                {
                    foreach (var c in g.components.ToList())
                    {
                        if (c is MonoBehaviour mb && mb.awoken) Message(mb, "OnDestroy");
                        c.destroyed = true;
                        if (c is MonoBehaviour b) behaviours.Remove(b);
                    }
                    g.destroyed = true;
                }
                var t = go._transform;
                if (t.parentT != null) t.parentT.children.Remove(t); else roots.Remove(go);
            }
            else if (o is Component c && !(c is Transform))
            {
                if (c is MonoBehaviour mb && mb.awoken) Message(mb, "OnDestroy");
                c.destroyed = true;
                c.gameObject.components.Remove(c);
                if (c is MonoBehaviour b) behaviours.Remove(b);
            }
            else o.destroyed = true;
        }

        internal static Coroutine StartCoroutine(MonoBehaviour mb, IEnumerator e)
        {
            var c = new Coroutine { owner = mb };
            c.stack.Push(e);
            coroutines.Add(c);
            Step(c);
            return c;
        }

        static void Step(Coroutine c)
        {
            while (!c.done)
            {
                if (!c.owner || !c.owner.gameObject.activeInHierarchy) { c.done = true; return; }
                var top = c.stack.Peek();
                bool more;
                try { more = top.MoveNext(); }
                catch (Exception e) { Debug.LogException(e); c.done = true; return; }
                if (!more) { c.stack.Pop(); if (c.stack.Count == 0) c.done = true; continue; }
                switch (top.Current)
                {
                    case WaitForSeconds w: c.waitUntil = Time.time + w.seconds; return;
                    case IEnumerator inner: c.stack.Push(inner); continue;
                    case Coroutine other: c.stack.Push(WaitFor(other)); continue;
                    default: return;
                }
            }
        }

        static IEnumerator WaitFor(Coroutine other) { while (!other.done) yield return null; }

        internal static void RunCoroutines()
        {
            foreach (var c in coroutines.ToList())
            {
                if (c.done || Time.time < c.waitUntil) continue;
                Step(c);
            }
            coroutines.RemoveAll(c => c.done);
        }

        internal static void RunPending()
        {
            foreach (var p in pending.ToList())
            {
                bool done;
                try { done = p(); } catch (Exception e) { Debug.LogException(e); done = true; }
                if (done) pending.Remove(p);
            }
        }

        internal static void FlushDestroy()
        {
            var list = toDestroy.ToList(); toDestroy.Clear();
            foreach (var o in list) DestroyNow(o);
        }
    }

    /// <summary>
    /// Drives the game as Unity's player does: Boot loads a scene placeholder, Frame runs one frame of
    /// 1/60 s of simulated time. The host program and the tests both use it.
    /// </summary>
    public static class Player
    {
        public const float FrameTime = 1f / 60f;
        public static TextWriter Log = Console.Out;
        /// <summary>Every exception the game threw and Unity would have logged; tests read it.</summary>
        public static readonly List<Exception> Errors = new List<Exception>();
        static readonly FrameContext context = new FrameContext();

        public static void Boot(string scene = "Start")
        {
            SynchronizationContext.SetSynchronizationContext(context);
            World.Reset();
            lock (context.queue) context.queue.Clear();
            foreach (var reset in resets) reset();
            Errors.Clear();
            Placeholders.LoadScene(scene);
        }
        internal static readonly List<Action> resets = new List<Action>();

        public static void Frame()
        {
            SynchronizationContext.SetSynchronizationContext(context);
            Time.Advance(FrameTime);
            World.RunPending();
            context.Drain();
            foreach (var mb in World.behaviours.ToList())
            {
                if (!mb || mb.started || !mb.enabled || !mb.gameObject.activeInHierarchy) continue;
                mb.started = true;
                World.Message(mb, "Start");
            }
            // Only Start and Update are sent in this stub, so behaviours never get FixedUpdate or
            // LateUpdate, which Unity also sends.
            foreach (var mb in World.behaviours.ToList())
            {
                if (!mb || !mb.started || !mb.enabled || !mb.gameObject.activeInHierarchy) continue;
                var m = World.FindMethod(mb.GetType(), "Update");
                if (m != null) World.Call(mb, m, null);
            }
            context.Drain();
            World.RunCoroutines();
            DG.Tweening.DOTween.Step(Time.deltaTime);
            Collider.CheckTriggers();
            context.Drain();
            World.FlushDestroy();
            Input.EndFrame();
        }

        public static void Run(float seconds)
        {
            for (float t = 0; t < seconds; t += FrameTime) Frame();
        }

        public static bool RunUntil(Func<bool> cond, float maxSeconds)
        {
            for (float t = 0; t < maxSeconds; t += FrameTime)
            {
                if (cond()) return true;
                Frame();
            }
            return cond();
        }

        public static GameObject Find(string name) => World.AllObjects().FirstOrDefault(g => g.name == name);

        /// <summary>Taps the active button of that name, as a finger would; "parent/name" takes the one under that parent.</summary>
        public static bool Click(string name)
        {
            int slash = name.LastIndexOf('/');
            string parent = slash < 0 ? null : name.Substring(0, slash);
            name = name.Substring(slash + 1);
            var go = World.AllObjects().FirstOrDefault(g => g.name == name && (parent == null || g.transform.parent?.name == parent)
                && g.activeInHierarchy && g.GetComponent<UnityEngine.UI.Button>() != null);
            var b = go?.GetComponent<UnityEngine.UI.Button>();
            if (b == null || !b.interactable || !b.enabled) return false;
            var data = new UnityEngine.EventSystems.PointerEventData(UnityEngine.EventSystems.EventSystem.current);
            foreach (var h in go.GetComponents<UnityEngine.EventSystems.IPointerDownHandler>()) h.OnPointerDown(data);
            foreach (var h in go.GetComponents<UnityEngine.EventSystems.IPointerUpHandler>()) h.OnPointerUp(data);
            b.onClick.Invoke();
            return true;
        }

        public static void Press(float x, float y) => Input.Set(new Vector3(x, y, 0), true);
        public static void Move(float x, float y) => Input.Set(new Vector3(x, y, 0), true);
        public static void Release() => Input.Set(Input.mousePosition, false);

        internal static void Error(Exception e)
        {
            Errors.Add(e);
            Log.WriteLine("[Exception] " + e);
        }
    }
}

namespace UnityEngine
{
    public static class Time
    {
        public static float timeScale = 1f;
        public static float deltaTime { get; private set; }
        public static float time { get; private set; }
        public static float realtimeSinceStartup { get; private set; }
        public static float timeSinceLevelLoad { get; private set; }
        internal static void Advance(float dt)
        {
            deltaTime = dt * timeScale;
            time += deltaTime;
            timeSinceLevelLoad += deltaTime;
            realtimeSinceStartup += dt;
        }
        static Time() => Stubs.Player.resets.Add(() =>
        {
            timeScale = 1f; deltaTime = 0; time = 0; timeSinceLevelLoad = 0;
        });
    }

    public static class Debug
    {
        public static void Log(object message) => Stubs.Player.Log.WriteLine(message);
        public static void LogWarning(object message) => Stubs.Player.Log.WriteLine("[Warning] " + message);
        public static void LogError(object message) => Stubs.Player.Log.WriteLine("[Error] " + message);
        public static void LogException(Exception e) => Stubs.Player.Error(e);
    }

    public enum RuntimePlatform { OSXEditor, OSXPlayer, WindowsPlayer, WindowsEditor, IPhonePlayer, Android, LinuxPlayer, LinuxEditor, WebGLPlayer }

    public static class Application
    {
        /// <summary>
        /// Always Android in this stub, unlike Unity, which reports the platform it runs on.
        /// </summary>
        public static RuntimePlatform platform => RuntimePlatform.Android;
        /// <summary>
        /// Setting this changes nothing here, since the frame loop always steps FrameTime, whereas
        /// Unity uses it to pace frames where the platform allows.
        /// </summary>
        public static int targetFrameRate = -1;
        public static string dataPath = Path.Combine(AppContext.BaseDirectory, "Assets");
    }

    public static class Screen
    {
        /// <summary>
        /// Fixed at 1080 by 1920 in this stub, unlike Unity, which reports the real screen or
        /// window size.
        /// </summary>
        public static int width => 1080;
        public static int height => 1920;
    }

    /// <summary>Pointer state that the host or a test sets through Stubs.Player.Press/Move/Release.</summary>
    public static class Input
    {
        static bool down, pressedThisFrame, releasedThisFrame;
        static Vector3 pos;
        public static Vector3 mousePosition => pos;
        /// <summary>
        /// Only button 0 is tracked, so any other button number always gives false here, unlike
        /// Unity, where 1 and 2 are the right and middle buttons.
        /// </summary>
        public static bool GetMouseButtonDown(int b) => b == 0 && pressedThisFrame;
        public static bool GetMouseButtonUp(int b) => b == 0 && releasedThisFrame;
        internal static void Set(Vector3 p, bool isDown)
        {
            pos = p;
            if (isDown && !down) pressedThisFrame = true;
            if (!isDown && down) releasedThisFrame = true;
            down = isDown;
        }
        internal static void EndFrame() => pressedThisFrame = releasedThisFrame = false;
        static Input() => Stubs.Player.resets.Add(() => { down = pressedThisFrame = releasedThisFrame = false; pos = Vector3.zero; });
    }

    /// <summary>Kept in memory; the host loads and saves them in a file between starts.</summary>
    public static class PlayerPrefs
    {
        static readonly Dictionary<string, string> values = new Dictionary<string, string>();
        public static int GetInt(string key, int def = 0) => values.TryGetValue(key, out var v) && int.TryParse(v, out var i) ? i : def;
        public static void SetInt(string key, int v) => values[key] = v.ToString(CultureInfo.InvariantCulture);
        public static string GetString(string key, string def = "") => values.TryGetValue(key, out var v) ? v : def;
        public static void SetString(string key, string v) => values[key] = v;
        public static bool HasKey(string key) => values.ContainsKey(key);

        /// <summary>One key per line: the key, a tab, the value with \ and newlines escaped.</summary>
        public static void LoadFile(string path)
        {
            values.Clear();
            if (!File.Exists(path)) return;
            foreach (var line in File.ReadAllLines(path))
            {
                int tab = line.IndexOf('\t');
                if (tab > 0) values[line.Substring(0, tab)] = Unescape(line.Substring(tab + 1));
            }
        }
        static string Unescape(string v)
        {
            var sb = new System.Text.StringBuilder();
            for (int i = 0; i < v.Length; i++)
                sb.Append(v[i] == '\\' && i + 1 < v.Length ? (v[++i] == 'n' ? '\n' : v[i]) : v[i]);
            return sb.ToString();
        }
        public static void SaveFile(string path)
        {
            File.WriteAllLines(path, values.Select(kv => kv.Key + "\t" + kv.Value.Replace("\\", "\\\\").Replace("\n", "\\n")));
        }
    }
}
