// Stand-in for Unity's assets and scene components: blank Material/Sprite/Texture2D/AudioClip/Mesh,
// TextAsset and Resources (files under Application.dataPath/Resources and prefab placeholders), Camera
// (a plain perspective projection), renderers, AudioSource and Animation (they record, nothing plays),
// ParticleSystem, BoxCollider with a plain trigger check, RenderSettings, Graphics, Tilemap, and the
// Android bridge whose "showRewardVideoAd" stands in for the ad SDK.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using Stubs;

namespace UnityEngine.Rendering
{
    public enum AmbientMode { Skybox = 0, Trilight = 1, Flat = 3, Custom = 4 }
    public enum StencilOp { Keep, Zero, Replace, IncrementSaturate, DecrementSaturate, Invert, IncrementWrap, DecrementWrap }
    public enum CompareFunction { Disabled, Never, Less, Equal, LessEqual, Greater, NotEqual, GreaterEqual, Always }
    [Flags] public enum ColorWriteMask { Alpha = 1, Blue = 2, Green = 4, Red = 8, All = 15 }
}

namespace UnityEngine.SceneManagement
{
    internal static class Namespace { }
}

namespace UnityEngine
{
    /// <summary>Blank material: keeps the properties set on it, draws nothing.</summary>
    public class Material : Object
    {
        readonly Dictionary<string, float> props = new Dictionary<string, float>();
        public Color color = Color.white;
        public Material() { }
        public Material(Material m) { name = m.name; color = m.color; foreach (var kv in m.props) props[kv.Key] = kv.Value; }
        public void SetInt(string n, int v) => props[n] = v;
        public int GetInt(string n) => props.TryGetValue(n, out var v) ? (int)v : 0;
    }

    public class Texture : Object { public int width = 2, height = 2; }
    public class Texture2D : Texture
    {
        public Texture2D(int w, int h) { width = w; height = h; }
    }

    public class Sprite : Object
    {
        public Rect rect = new Rect(0, 0, 100, 100);
        public Texture2D texture;
        public static Sprite Create(Texture2D t, Rect r, Vector2 pivot) => new Sprite { texture = t, rect = r, name = t?.name ?? "" };
    }

    public class AudioClip : Object { public float length; }

    public class TextAsset : Object
    {
        public string text { get; }
        public TextAsset() { text = ""; }
        public TextAsset(string text) { this.text = text; }
    }

    public class Mesh : Object
    {
        Vector3[] verts = new Vector3[0], norms = new Vector3[0];
        public Vector3[] vertices { get => (Vector3[])verts.Clone(); set => verts = (Vector3[])value.Clone(); }
        public Vector3[] normals { get => (Vector3[])norms.Clone(); set => norms = (Vector3[])value.Clone(); }
        public int vertexCount => verts.Length;
    }

    public static class Resources
    {
        /// <summary>TextAsset from a file under dataPath/Resources; GameObject from a prefab placeholder; other
        /// assets asked for by name are blank objects of that name.</summary>
        public static T Load<T>(string path) where T : Object
        {
            if (typeof(T) == typeof(GameObject)) return Placeholders.Template(path) as T;
            if (typeof(T) == typeof(TextAsset)) return LoadText(path) as T;
            var o = (T)Activator.CreateInstance(typeof(T), true);
            o.name = Path.GetFileName(path);
            return o;
        }
        public static Object Load(string path) => (Object)Placeholders.Template(path) ?? LoadText(path);
        static TextAsset LoadText(string path)
        {
            foreach (var ext in new[] { ".json", ".txt", ".bytes", "" })
            {
                var f = Path.Combine(Application.dataPath, "Resources", path + ext);
                if (File.Exists(f)) return new TextAsset(File.ReadAllText(f)) { name = Path.GetFileName(path) };
            }
            return null;
        }
    }

    public class Renderer : Component
    {
        public bool enabled = true;
        public Material sharedMaterial;
    }
    public class MeshRenderer : Renderer { }
    /// <summary>Perspective camera looking along its forward axis, 60 degrees vertical, at the 1080x1920 screen.</summary>
    public class Camera : Behaviour
    {
        public float fieldOfView = 60f;
        public static Camera main =>
            World.AllObjects().Where(g => g.tag == "MainCamera" && g.activeInHierarchy).Select(g => g.GetComponent<Camera>()).FirstOrDefault(c => c != null && c.enabled);
        float Focal => Screen.height * 0.5f / Mathf.Tan(fieldOfView * 0.5f * Mathf.Deg2Rad);
        public Vector3 WorldToScreenPoint(Vector3 p)
        {
            var l = Quaternion.Inverse(transform.rotation) * (p - transform.position);
            float z = Mathf.Abs(l.z) < 1e-6f ? 1e-6f : l.z;
            return new Vector3(Screen.width / 2f + l.x / z * Focal, Screen.height / 2f + l.y / z * Focal, l.z);
        }
    }

    /// <summary>Records what it is told; no sound is played. A clip of length 0 ends at once unless looping.</summary>
    public class AudioSource : Behaviour
    {
        float vol = 1f, startedAt;
        bool playing;
        public AudioClip clip;
        public bool loop, mute;
        public float volume { get => vol; set => vol = Mathf.Clamp01(value); }
        public bool isPlaying => playing && (loop || clip == null || Time.time - startedAt < clip.length);
        public void Play() { playing = true; startedAt = Time.time; }
        public void Stop() => playing = false;
    }

    public class AnimationState { public float speed = 1f; public string name; }

    /// <summary>Records the clip it plays; clips have no length here, so the last one stays current.</summary>
    public class Animation : Behaviour
    {
        readonly Dictionary<string, AnimationState> states = new Dictionary<string, AnimationState>();
        public string current;
        public AnimationState this[string clip] => states.TryGetValue(clip, out var s) ? s : states[clip] = new AnimationState { name = clip };
        public bool Play() { current ??= states.Keys.FirstOrDefault() ?? "default"; return true; }
        public bool Play(string clip) { current = clip; _ = this[clip]; return true; }
    }

    /// <summary>Records Play/Stop; nothing is drawn.</summary>
    public class ParticleSystem : Component
    {
        public bool isPlaying { get; private set; }
        public int playCount;
        public void Play() { isPlaying = true; playCount++; }
        public void Stop() => isPlaying = false;
    }

    public struct Bounds
    {
        public Vector3 center, size;
        public Bounds(Vector3 c, Vector3 s) { center = c; size = s; }
        public Vector3 min => center - size * 0.5f;
        public Vector3 max => center + size * 0.5f;
        public bool Intersects(Bounds b) =>
            min.x <= b.max.x && max.x >= b.min.x && min.y <= b.max.y && max.y >= b.min.y && min.z <= b.max.z && max.z >= b.min.z;
    }

    /// <summary>
    /// Plain trigger check in place of a physics engine: once a frame, a trigger collider whose bounds start
    /// to overlap another collider's sends OnTriggerEnter to the scripts on both objects.
    /// </summary>
    public class Collider : Component
    {
        public bool enabled = true, isTrigger;
        public virtual Bounds bounds => new Bounds(transform.position, Vector3.zero);
        static readonly HashSet<(Collider, Collider)> touching = new HashSet<(Collider, Collider)>();

        internal static void CheckTriggers()
        {
            var all = World.AllObjects().Where(g => g.activeInHierarchy).SelectMany(g => g.GetComponents<Collider>()).Where(c => c.enabled).ToList();
            var now = new HashSet<(Collider, Collider)>();
            foreach (var t in all.Where(c => c.isTrigger))
                foreach (var o in all)
                    if (o != t && o.gameObject != t.gameObject && t.bounds.Intersects(o.bounds)) now.Add((t, o));
            foreach (var pair in now.Where(p => !touching.Contains(p)).ToList())
            {
                foreach (var mb in pair.Item1.GetComponents<MonoBehaviour>()) if (mb) World.Message(mb, "OnTriggerEnter", pair.Item2);
                foreach (var mb in pair.Item2.GetComponents<MonoBehaviour>()) if (mb) World.Message(mb, "OnTriggerEnter", pair.Item1);
            }
            touching.Clear();
            touching.UnionWith(now);
        }
    }
    public class BoxCollider : Collider
    {
        public Vector3 center = Vector3.zero, size = Vector3.one;
        public override Bounds bounds =>
            new Bounds(transform.TransformPoint(center), Vector3.Scale(size, new Vector3(Mathf.Abs(transform.lossyScale.x), Mathf.Abs(transform.lossyScale.y), Mathf.Abs(transform.lossyScale.z))));
    }
    public struct LayerMask
    {
        static readonly string[] names = { "Default", "TransparentFX", "Ignore Raycast", "", "Water", "UI", "", "", "MagicLayer" };
        public static int NameToLayer(string n) => Array.IndexOf(names, n);
    }

    public static class RenderSettings
    {
        public static Rendering.AmbientMode ambientMode;
        public static Color ambientSkyColor, ambientEquatorColor, ambientGroundColor, fogColor;
        public static bool fog;
    }

    /// <summary>Nothing is drawn.</summary>
    public static class Graphics
    {
        public static void DrawMeshInstanced(Mesh mesh, int submesh, Material material, Matrix4x4[] matrices, int count) { }
    }

    /// <summary>The Android side in place of the device: only the ad call is answered (see Stubs.AdBridge).</summary>
    public class AndroidJavaObject
    {
        public AndroidJavaObject(string className, params object[] args) { }
        public T GetStatic<T>(string field) => (T)(object)new AndroidJavaObject(field);
        public void Call(string method, params object[] args)
        {
            if (method == "showRewardVideoAd") AdBridge.Show();
        }
    }
    public class AndroidJavaClass : AndroidJavaObject { public AndroidJavaClass(string className) : base(className) { } }

    public class AsyncOperation : YieldInstruction
    {
        public event Action<AsyncOperation> completed;
        internal void Complete() => completed?.Invoke(this);
    }
}

namespace UnityEngine.Tilemaps
{
    /// <summary>A plain grid of 1x1 cells from the object's position.</summary>
    public class Tilemap : Component
    {
        public Vector3 cellSize = new Vector3(1, 1, 0);
        public Vector3 CellToWorld(Vector3Int c) => transform.TransformPoint(new Vector3(c.x * cellSize.x, c.y * cellSize.y, c.z * cellSize.z));
    }
}

namespace Stubs
{
    /// <summary>
    /// Stands in for the rewarded-video SDK behind the Android activity: a shown ad answers a few frames
    /// later by sending its result to the object named smSdk. Next is OnVideoSuccess unless a test sets it.
    /// </summary>
    public static class AdBridge
    {
        public static string Next = "OnVideoSuccess";
        public static int Shown;
        internal static void Show()
        {
            Shown++;
            string answer = Next;
            Next = "OnVideoSuccess";
            int frames = 3;
            World.pending.Add(() =>
            {
                if (--frames > 0) return false;
                UnityEngine.GameObject.Find("smSdk")?.SendMessage(answer);
                return true;
            });
        }
        static AdBridge() => Player.resets.Add(() => { Next = "OnVideoSuccess"; Shown = 0; });
    }
}
