// Stand-in for Unity's scenes and prefabs: builds objects from the blank text placeholders in
// stubs/Placeholders (format in the README). A prefab is built once as an inert template and copied
// into the scene by Object.Instantiate, as Unity does with prefab assets.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Reflection;
using UnityEngine;

namespace Stubs
{
    /// <summary>
    /// Reads the placeholder text files, maps each key to its file, and builds GameObjects from
    /// indented lines carrying components and field values; templates stay assets, while LoadScene
    /// clears the asset flag and hands every object to World.Enter.
    /// </summary>
    public static class Placeholders
    {
        public static string Dir = Path.Combine(AppContext.BaseDirectory, "Placeholders");
        static Dictionary<string, string> files;
        static readonly Dictionary<string, GameObject> templates = new Dictionary<string, GameObject>();
        static readonly Dictionary<string, Type> types = new Dictionary<string, Type>();

        static Dictionary<string, string> Files()
        {
            if (files != null) return files;
            files = new Dictionary<string, string>();
            foreach (var f in Directory.GetFiles(Dir, "*.txt"))
            {
                var keys = File.ReadLines(f).FirstOrDefault(l => l.StartsWith("@keys "));
                foreach (var k in keys == null ? new[] { Path.GetFileNameWithoutExtension(f) } : keys.Substring(6).Split(' ', StringSplitOptions.RemoveEmptyEntries))
                    files[k] = f;
            }
            return files;
        }

        /// <summary>The inert prefab template for a key, or null when no placeholder answers it.</summary>
        public static GameObject Template(string key)
        {
            if (templates.TryGetValue(key, out var t)) return t;
            if (!Files().TryGetValue(key, out var f)) return null;
            var built = Build(f, true);
            built[0].name = key;
            return templates[key] = built[0];
        }

        public static void LoadScene(string name)
        {
            // Unlike Unity's single-mode scene load, nothing already in the world is unloaded, and
            // the objects enter at once rather than on a later frame.
            if (!Files().TryGetValue(name, out var f)) throw new FileNotFoundException("No placeholder for scene " + name);
            var roots = Build(f, true);
            var all = new List<GameObject>();
            foreach (var r in roots)
            {
                foreach (var g in r.Tree(true)) g.isAsset = false;
                World.roots.Add(r);
                all.AddRange(r.Tree(true));
            }
            World.Enter(all);
        }

        static List<GameObject> Build(string file, bool asset)
        {
            var roots = new List<GameObject>();
            var stack = new List<GameObject>();
            var fieldLines = new List<(Component, string)>();
            foreach (var raw in File.ReadAllLines(file))
            {
                if (raw.Trim().Length == 0 || IsComment(raw) || raw.StartsWith("@")) continue;
                int depth = (raw.Length - raw.TrimStart(' ').Length) / 2;
                string line = raw.Trim();
                string comps = null;
                int colon = line.IndexOf(" : ");
                if (colon >= 0) { comps = line.Substring(colon + 3); line = line.Substring(0, colon); }
                Vector3? pos = null;
                int at = line.IndexOf(" @ ");
                if (at >= 0) { pos = ParseVector(line.Substring(at + 3)); line = line.Substring(0, at); }
                string tag = null;
                if (line.EndsWith("]") && line.LastIndexOf(" [") > 0)
                {
                    int b = line.LastIndexOf(" [");
                    tag = line.Substring(b + 2, line.Length - b - 3); line = line.Substring(0, b);
                }
                bool inactive = line.StartsWith("!");
                if (inactive) line = line.Substring(1);
                var specs = SplitTop(comps ?? "", ',');
                var go = new GameObject(line, asset, specs.Any(s => s.Trim() == "RectTransform"));
                if (tag != null) go.tag = tag;
                if (pos.HasValue) go.transform.localPosition = pos.Value;
                go.activeSelfFlag = !inactive;
                if (depth == 0) roots.Add(go);
                else
                {
                    var p = stack[depth - 1]._transform;
                    go._transform.parentT = p; p.children.Add(go._transform);
                }
                if (stack.Count > depth) stack.RemoveRange(depth, stack.Count - depth);
                stack.Add(go);
                foreach (var spec in specs)
                {
                    var s = spec.Trim();
                    if (s.Length == 0 || s == "RectTransform" || s == "Transform") continue;
                    string fields = null;
                    int brace = s.IndexOf('{');
                    if (brace >= 0) { fields = s.Substring(brace + 1, s.LastIndexOf('}') - brace - 1); s = s.Substring(0, brace).Trim(); }
                    var c = (Component)Activator.CreateInstance(FindType(s), true);
                    c.gameObject = go; go.components.Add(c);
                    if (fields != null) fieldLines.Add((c, fields));
                }
            }
            foreach (var (c, fields) in fieldLines)
                foreach (var assign in SplitTop(fields, ';'))
                {
                    int eq = assign.IndexOf('=');
                    if (eq < 0) continue;
                    Set(c, assign.Substring(0, eq).Trim(), assign.Substring(eq + 1).Trim(), roots);
                }
            return roots;
        }

        static bool IsComment(string raw) => raw.TrimStart().StartsWith("# ") || raw.TrimStart() == "#";

        static List<string> SplitTop(string s, char sep)
        {
            var parts = new List<string>();
            int depth = 0, start = 0;
            for (int i = 0; i < s.Length; i++)
            {
                if (s[i] == '{' || s[i] == '[') depth++;
                else if (s[i] == '}' || s[i] == ']') depth--;
                else if (s[i] == sep && depth == 0) { parts.Add(s.Substring(start, i - start)); start = i + 1; }
            }
            parts.Add(s.Substring(start));
            return parts;
        }

        internal static Type FindType(string name)
        {
            if (types.TryGetValue(name, out var t)) return t;
            var alc = System.Runtime.Loader.AssemblyLoadContext.GetLoadContext(typeof(Placeholders).Assembly);
            try { alc.LoadFromAssemblyName(new AssemblyName("Game")); } catch (IOException) { }
            t = AppDomain.CurrentDomain.GetAssemblies()
                .Where(a => System.Runtime.Loader.AssemblyLoadContext.GetLoadContext(a) == alc)
                .SelectMany(a => { try { return a.GetTypes(); } catch { return new Type[0]; } })
                .FirstOrDefault(x => x.Name == name && typeof(Component).IsAssignableFrom(x));
            return types[name] = t ?? throw new TypeLoadException("Placeholder names an unknown component: " + name);
        }

        static void Set(Component c, string name, string value, List<GameObject> roots)
        {
            var f = World.Fields(c.GetType()).FirstOrDefault(x => x.Name == name);
            if (f != null) { f.SetValue(c, Parse(f.FieldType, value, roots)); return; }
            var p = c.GetType().GetProperty(name) ?? throw new MissingFieldException(c.GetType().Name, name);
            p.SetValue(c, Parse(p.PropertyType, value, roots));
        }

        static Vector3 ParseVector(string s)
        {
            var n = s.Split(',').Select(x => float.Parse(x.Trim(), CultureInfo.InvariantCulture)).ToArray();
            return new Vector3(n[0], n.Length > 1 ? n[1] : 0, n.Length > 2 ? n[2] : 0);
        }

        static object Parse(Type t, string v, List<GameObject> roots)
        {
            if (t == typeof(string)) return v;
            if (t == typeof(int)) return int.Parse(v, CultureInfo.InvariantCulture);
            if (t == typeof(float)) return float.Parse(v, CultureInfo.InvariantCulture);
            if (t == typeof(double)) return double.Parse(v, CultureInfo.InvariantCulture);
            if (t == typeof(bool)) return bool.Parse(v);
            if (t.IsEnum) return Enum.Parse(t, v);
            if (t == typeof(Vector3)) return ParseVector(v);
            if (t == typeof(Vector2)) return (Vector2)ParseVector(v);
            if (t == typeof(Color))
            {
                var n = v.Split(',').Select(x => float.Parse(x.Trim(), CultureInfo.InvariantCulture)).ToArray();
                return new Color(n[0], n[1], n[2], n.Length > 3 ? n[3] : 1f);
            }
            if (t.IsArray || t.IsGenericType && t.GetGenericTypeDefinition() == typeof(List<>))
            {
                var et = t.IsArray ? t.GetElementType() : t.GetGenericArguments()[0];
                var items = v.Trim('[', ']').Split('|', StringSplitOptions.RemoveEmptyEntries).Select(x => Parse(et, x.Trim(), roots)).ToList();
                if (t.IsArray) { var a = Array.CreateInstance(et, items.Count); for (int i = 0; i < items.Count; i++) a.SetValue(items[i], i); return a; }
                var l = (IList)Activator.CreateInstance(t);
                foreach (var x in items) l.Add(x);
                return l;
            }
            if (typeof(GameObject) == t || typeof(Component).IsAssignableFrom(t))
            {
                // References resolve by name to the first object of that name in this file, so two
                // references to same-named objects both get the first one, while Unity keeps each
                // reference to its own object.
                var go = roots.SelectMany(r => r.Tree(true)).FirstOrDefault(g => g.name == v)
                         ?? throw new ArgumentException("Placeholder names no object " + v);
                return t == typeof(GameObject) ? go : go.GetComponent(t);
            }
            if (typeof(UnityEngine.Object).IsAssignableFrom(t))
            {
                // Other assets come out as blank objects named by the value, with none of the data
                // a Unity asset would hold.
                var o = (UnityEngine.Object)Activator.CreateInstance(t, true);
                o.name = v;
                return o;
            }
            throw new NotSupportedException("Placeholder field type " + t);
        }

        static Placeholders() => Player.resets.Add(() => templates.Clear());
    }
}
