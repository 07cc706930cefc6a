// Stand-in for Unity's object model: Object (with Unity's == null for destroyed objects), GameObject,
// Component, Behaviour, MonoBehaviour (messages found by name, coroutines), Transform and RectTransform.
// The frame loop that drives them is Stubs.Player.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using Stubs;

namespace UnityEngine
{
    /// <summary>
    /// Scene objects register in World.roots and report added components and activation changes to
    /// World, while objects built with the asset flag stay out of the frame loop; Object's == and
    /// bool conversion treat destroyed objects as null, as in Unity.
    /// </summary>
    [AttributeUsage(AttributeTargets.Field)] public class HideInInspector : Attribute { }

    public class Object
    {
        string _name = "";
        internal bool destroyed;
        public virtual string name { get => _name; set => _name = value; }

        static bool IsNull(Object o) => ReferenceEquals(o, null) || o.destroyed;
        public static bool operator ==(Object a, Object b)
        {
            bool an = IsNull(a), bn = IsNull(b);
            return an || bn ? an && bn : ReferenceEquals(a, b);
        }
        public static bool operator !=(Object a, Object b) => !(a == b);
        public static implicit operator bool(Object o) => !IsNull(o);
        public override bool Equals(object o) => o is Object other ? this == other : o == null && IsNull(this);
        public override int GetHashCode() => base.GetHashCode();
        public override string ToString() => name + " (" + GetType().Name + ")";

        public static T Instantiate<T>(T original) where T : Object => (T)Instantiate((Object)original);
        public static T Instantiate<T>(T original, Transform parent, bool worldPositionStays) where T : Object
        {
            var go = original is Component c ? c.gameObject : (GameObject)(Object)original;
            var copy = World.Clone(go, parent, worldPositionStays);
            return original is Component oc ? (T)(Object)copy.GetComponent(oc.GetType()) : (T)(Object)copy;
        }
        public static Object Instantiate(Object original)
        {
            if (original is Component c) return World.Clone(c.gameObject, null, true).GetComponent(c.GetType());
            if (original is GameObject go) return World.Clone(go, null, true);
            // Unity can copy any Object, ScriptableObjects included, but this stub throws for
            // anything that is not a GameObject or Component.
            throw new ArgumentException("Cannot instantiate " + original);
        }
        /// <summary>Like Unity, the object goes at the end of the frame.</summary>
        public static void Destroy(Object o) { if (!IsNull(o)) World.Destroy(o); }
        /// <summary>
        /// Empty body: Unity moves the object to a scene kept across scene loads, while this stub
        /// does nothing.
        /// </summary>
        public static void DontDestroyOnLoad(Object o) { }
    }

    public class GameObject : Object
    {
        internal Transform _transform;
        internal readonly List<Component> components = new List<Component>();
        internal bool activeSelfFlag = true;
        internal bool isAsset;
        public int layer;
        /// <summary>
        /// Any string is accepted here, unlike Unity, which throws when a tag that is not defined
        /// is set.
        /// </summary>
        public string tag = "Untagged";

        public GameObject() : this("New Game Object") { }
        public GameObject(string name) : this(name, false) { }
        internal GameObject(string name, bool asset, bool rect = false)
        {
            this.name = name;
            isAsset = asset;
            _transform = rect ? new RectTransform() : new Transform();
            _transform.gameObject = this;
            components.Add(_transform);
            if (!asset) World.roots.Add(this);
        }

        public Transform transform => _transform;
        public GameObject gameObject => this;
        public bool activeSelf => activeSelfFlag;
        public bool active { get => activeInHierarchy; set => SetActive(value); }
        public bool activeInHierarchy
        {
            get
            {
                for (var t = _transform; t != null; t = t.parentT) if (!t.gameObject.activeSelfFlag) return false;
                return true;
            }
        }

        public void SetActive(bool value)
        {
            if (activeSelfFlag == value) return;
            bool before = activeInHierarchy;
            activeSelfFlag = value;
            if (!isAsset && before != activeInHierarchy) World.ActivationChanged(this, value);
        }

        public T AddComponent<T>() where T : Component => (T)AddComponent(typeof(T));
        public Component AddComponent(Type t)
        {
            if (t == typeof(Transform)) return _transform;
            if (t == typeof(RectTransform) && _transform is RectTransform) return _transform;
            if (t == typeof(RectTransform))
            {
                var rt = new RectTransform();
                rt.CopyFrom(_transform);
                components[0] = rt; _transform = rt; rt.gameObject = this;
                return rt;
            }
            var c = (Component)Activator.CreateInstance(t, true);
            c.gameObject = this;
            components.Add(c);
            if (!isAsset) World.Added(c);
            return c;
        }

        public T GetComponent<T>() => (T)(object)components.FirstOrDefault(c => c is T && !c.destroyed);
        public Component GetComponent(Type t) => components.FirstOrDefault(c => t.IsInstanceOfType(c) && !c.destroyed);
        public T[] GetComponents<T>() => components.Where(c => c is T && !c.destroyed).Cast<T>().ToArray();

        internal IEnumerable<GameObject> Tree(bool includeInactive)
        {
            if (!includeInactive && !activeSelfFlag) yield break;
            yield return this;
            foreach (var ch in _transform.children.ToList())
                foreach (var g in ch.gameObject.Tree(includeInactive)) yield return g;
        }
        public T GetComponentInChildren<T>(bool includeInactive = false) =>
            GetComponentsInChildren<T>(includeInactive).FirstOrDefault();
        public T[] GetComponentsInChildren<T>(bool includeInactive = false)
        {
            if (!includeInactive && !activeInHierarchy) return new T[0];
            return Tree(includeInactive).SelectMany(g => g.GetComponents<T>()).ToArray();
        }

        /// <summary>Unity's SendMessage: calls the named method on every MonoBehaviour of this object.</summary>
        public void SendMessage(string method, object arg = null)
        {
            // A message with no receiver passes silently here, while Unity's default logs an
            // error.
            foreach (var mb in components.OfType<MonoBehaviour>().ToList())
            {
                var m = World.FindMethod(mb.GetType(), method);
                if (m != null) World.Call(mb, m, m.GetParameters().Length == 0 ? null : new[] { arg });
            }
        }

        public static GameObject Find(string name) =>
            World.roots.ToList().SelectMany(r => r.Tree(false)).FirstOrDefault(g => g.name == name && !g.destroyed);
    }

    public class Component : Object
    {
        public GameObject gameObject { get; internal set; }
        public Transform transform => gameObject._transform;
        public override string name { get => gameObject.name; set => gameObject.name = value; }
        public T GetComponent<T>() => gameObject.GetComponent<T>();
        public T[] GetComponents<T>() => gameObject.GetComponents<T>();
        public T GetComponentInChildren<T>(bool includeInactive = false) => gameObject.GetComponentInChildren<T>(includeInactive);
        public T[] GetComponentsInChildren<T>(bool includeInactive = false) => gameObject.GetComponentsInChildren<T>(includeInactive);
    }

    public class Behaviour : Component
    {
        bool _enabled = true;
        public bool enabled
        {
            get => _enabled;
            set
            {
                if (_enabled == value) return;
                _enabled = value;
                if (this is MonoBehaviour mb && !gameObject.isAsset && gameObject.activeInHierarchy)
                    World.Message(mb, value ? "OnEnable" : "OnDisable");
            }
        }
        public bool isActiveAndEnabled => _enabled && gameObject.activeInHierarchy;
    }

    public class YieldInstruction { }
    public class WaitForSeconds : YieldInstruction
    {
        internal float seconds;
        public WaitForSeconds(float seconds) { this.seconds = seconds; }
    }
    public sealed class Coroutine : YieldInstruction
    {
        internal MonoBehaviour owner;
        internal Stack<IEnumerator> stack = new Stack<IEnumerator>();

        internal float waitUntil;
        internal bool done;
    }

    public class MonoBehaviour : Behaviour
    {
        internal bool awoken, started;
        public Coroutine StartCoroutine(IEnumerator routine) => World.StartCoroutine(this, routine);
        public static void print(object message) => Debug.Log(message);
    }

    public class Transform : Component, IEnumerable
    {
        internal Transform parentT;
        internal readonly List<Transform> children = new List<Transform>();
        Vector3 lp = Vector3.zero, ls = Vector3.one;
        Quaternion lr = Quaternion.identity;

        internal void CopyFrom(Transform t)
        {
            lp = t.lp; ls = t.ls; lr = t.lr; parentT = t.parentT;
            children.AddRange(t.children);
            foreach (var c in children) c.parentT = this;
            if (parentT != null) parentT.children[parentT.children.IndexOf(t)] = this;
        }

        public Vector3 localPosition { get => lp; set => lp = value; }
        public Quaternion localRotation { get => lr; set => lr = value; }
        public Vector3 localScale { get => ls; set => ls = value; }
        public Quaternion rotation
        {
            get => parentT == null ? lr : parentT.rotation * lr;
            set => lr = parentT == null ? value : Quaternion.Inverse(parentT.rotation) * value;
        }
        public Vector3 eulerAngles { get => rotation.eulerAngles; set => rotation = Quaternion.Euler(value); }
        public Vector3 lossyScale => parentT == null ? ls : Vector3.Scale(parentT.lossyScale, ls);
        public Vector3 position
        {
            get => parentT == null ? lp : parentT.TransformPoint(lp);
            set => lp = parentT == null ? value : parentT.InverseTransformPoint(value);
        }
        public Vector3 forward => rotation * Vector3.forward;
        public Matrix4x4 localToWorldMatrix => Matrix4x4.TRS(position, rotation, lossyScale);

        public Vector3 TransformPoint(Vector3 p) => position + rotation * Vector3.Scale(lossyScale, p);
        public Vector3 InverseTransformPoint(Vector3 p)
        {
            Vector3 v = Quaternion.Inverse(rotation) * (p - position), s = lossyScale;
            return new Vector3(s.x == 0 ? 0 : v.x / s.x, s.y == 0 ? 0 : v.y / s.y, s.z == 0 ? 0 : v.z / s.z);
        }

        public Transform parent { get => parentT; set => SetParent(value, true); }
        public int childCount => children.Count;
        public Transform GetChild(int i) => children[i];
        public void SetAsLastSibling()
        {
            // Root objects keep no order here, so the call does nothing for them, while Unity
            // reorders roots within their scene.
            if (parentT == null) return;
            parentT.children.Remove(this); parentT.children.Add(this);
        }
        public Transform Find(string n)
        {
            Transform cur = this;
            foreach (var part in n.Split('/'))
            {
                cur = cur.children.FirstOrDefault(c => c.gameObject.name == part);
                if (cur == null) return null;
            }
            return cur;
        }

        public void SetParent(Transform p) => SetParent(p, true);
        public void SetParent(Transform p, bool worldPositionStays)
        {
            if (ReferenceEquals(p, parentT)) return;
            Vector3 wp = position, wsc = lossyScale; Quaternion wr = rotation;
            bool before = gameObject.activeInHierarchy;
            if (parentT != null) parentT.children.Remove(this); else World.roots.Remove(gameObject);
            parentT = p;
            if (p != null) p.children.Add(this); else if (!gameObject.isAsset) World.roots.Add(gameObject);
            if (worldPositionStays)
            {
                rotation = wr; position = wp;
                Vector3 ps = p == null ? Vector3.one : p.lossyScale;
                ls = new Vector3(ps.x == 0 ? 0 : wsc.x / ps.x, ps.y == 0 ? 0 : wsc.y / ps.y, ps.z == 0 ? 0 : wsc.z / ps.z);
            }
            if (!gameObject.isAsset && before != gameObject.activeInHierarchy) World.ActivationChanged(gameObject, !before);
        }

        public IEnumerator GetEnumerator() => children.ToList().GetEnumerator();
    }

    /// <summary>UI transform; rect is centred on the pivot (0.5, 0.5) with sizeDelta as its size.</summary>
    public class RectTransform : Transform
    {

        /// <summary>
        /// Plain fields here: in Unity, offsetMin and offsetMax derive from anchors, pivot and
        /// size, and setting them resizes the rect, while here they change nothing.
        /// </summary>
        public Vector2 offsetMin, offsetMax, pivot = new Vector2(0.5f, 0.5f);
        public Vector2 sizeDelta = new Vector2(100, 100);
        /// <summary>
        /// Always sizeDelta around the pivot; anchors play no part here, unlike Unity, where
        /// stretched anchors add the parent's size.
        /// </summary>
        public Rect rect => new Rect(-sizeDelta.x * pivot.x, -sizeDelta.y * pivot.y, sizeDelta.x, sizeDelta.y);
    }
}
