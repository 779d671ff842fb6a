// Stand-in for Unity's assets and their loading: Resources (tables from Config/*.json, prefabs from
// Prefab/*.prefab, blank placeholders for art), Object.Instantiate's copy, and PlayerPrefs kept in a
// file. Written from what the game scripts call.
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Text.Json;

namespace UnityEngine
{
    public class TextAsset : Object { public string text; }
    public class Sprite : Object { }
    public class AudioClip : Object { }
    /// <summary>
    /// Always gives a new Shader with the asked name, so a name with no such shader still yields an
    /// object, while Unity's Shader.Find returns null there.
    /// </summary>
    public class Shader : Object { public static Shader Find(string name) => new Shader { name = name }; }
    public class Font : Object { public Material material = new Material(); }
    public struct Bounds { public Vector3 size; }
    public class Mesh : Object
    {
        public Vector3[] vertices = new Vector3[0];
        public int[] triangles = new int[0];
        /// <summary>
        /// A new Mesh here has bounds of size one even with no vertices, whereas a new empty Mesh
        /// in Unity has zero-size bounds.
        /// </summary>
        public Bounds bounds = new Bounds { size = Vector3.one };
    }
    public class Material : Object
    {
        public Color color = Color.white;
        public Shader shader;
        public int renderQueue = -1;
        public Dictionary<string, object> values = new Dictionary<string, object>();
        public HashSet<string> keywords = new HashSet<string>();
        public Material() { }
        public Material(Material m) { name = m.name; color = m.color; shader = m.shader; renderQueue = m.renderQueue; values = new Dictionary<string, object>(m.values); keywords = new HashSet<string>(m.keywords); }
        public void SetInt(string n, int v) => values[n] = v;
        public void SetFloat(string n, float v) => values[n] = v;
        public void SetVector(string n, Vector4 v) => values[n] = v;
        public void EnableKeyword(string k) => keywords.Add(k);
        public void DisableKeyword(string k) => keywords.Remove(k);
    }

    public static class Resources
    {
        public static string root = Path.Combine(AppContext.BaseDirectory, "Resources");
        static readonly Dictionary<string, Object> cache = new Dictionary<string, Object>();

        public static T Load<T>(string path) where T : Object => Load(path, typeof(T)) as T;
        public static Object Load(string path) => Load(path, typeof(Object));

        internal static Object Load(string path, Type type)
        {
            string key = type.Name + ":" + path;
            if (cache.TryGetValue(key, out var o)) return o;
            string file = Path.Combine(root, path);
            if ((type == typeof(GameObject) || type == typeof(Object)) && File.Exists(file + ".prefab"))
                o = Prefab.Load(Path.GetFileName(path), File.ReadAllText(file + ".prefab"));
            else if ((type == typeof(TextAsset) || type == typeof(Object)) && File.Exists(file + ".json"))
                o = new TextAsset { text = File.ReadAllText(file + ".json") };
            else if (type == typeof(Sprite) || type == typeof(AudioClip) || type == typeof(Material) || type == typeof(Font))
                o = (Object)Activator.CreateInstance(type);
            // A Sprite, AudioClip, Material or Font request gets a new blank object whatever the
            // path, even when no file exists, while Unity returns null when nothing is at the
            // path; prefab and JSON lookups still give null when their file is missing, as in
            // Unity.
            if (o == null) return null;
            o.name = Path.GetFileName(path);
            return cache[key] = o;
        }
    }

    // A prefab file is one JSON object: the root GameObject (see stubs/README.md).
    public static class Prefab
    {
        // Sets a field as the editor would: an asset ("@Font/x", as in a prefab) or a reference by the
        // object's name, else a JSON value or a string.
        public static void SetField(Component c, string name, string text)
        {
            var f = c.GetType().GetField(name) ?? throw new Exception(c.GetType().Name + " has no " + name);
            if (typeof(Object).IsAssignableFrom(f.FieldType))
            {
                if (text.StartsWith("@")) { f.SetValue(c, Ref(text, f.FieldType, null)); return; }
                var g = GameObject.Find(text) ?? throw new Exception("no object " + text);
                f.SetValue(c, f.FieldType == typeof(GameObject) ? g : (object)g.GetComponent(f.FieldType));
                return;
            }
            bool json = text.StartsWith("[") || text == "true" || text == "false" || double.TryParse(text, System.Globalization.NumberStyles.Float, System.Globalization.CultureInfo.InvariantCulture, out _);
            using var doc = JsonDocument.Parse(json ? text : JsonSerializer.Serialize(text));
            f.SetValue(c, Value(doc.RootElement, f.FieldType, c.gameObject));
        }

        public static GameObject Load(string name, string json)
        {
            using var doc = JsonDocument.Parse(json);
            var fills = new List<Action<GameObject>>();
            var root = Engine.Build(() => Make(doc.RootElement, null, fills));
            root.name = name;
            foreach (var f in fills) f(root);
            return root;
        }

        static GameObject Make(JsonElement e, Transform parent, List<Action<GameObject>> fills)
        {
            var c = e.TryGetProperty("c", out var cs) ? cs : default;
            bool ui = c.ValueKind == JsonValueKind.Object && c.TryGetProperty("RectTransform", out _);
            var g = new GameObject(Str(e, "name") ?? "", ui);
            if (parent != null) g.transform.SetParent(parent, false);
            if (e.TryGetProperty("active", out var a)) g.SetActive(a.GetBoolean());
            g.tag = Str(e, "tag") ?? g.tag;
            if (Str(e, "layer") is string l) g.layer = LayerMask.NameToLayer(l);
            if (e.TryGetProperty("pos", out var p)) g.transform.localPosition = (Vector3)Value(p, typeof(Vector3), null);
            if (e.TryGetProperty("rot", out var r)) g.transform.localEulerAngles = (Vector3)Value(r, typeof(Vector3), null);
            if (e.TryGetProperty("scale", out var s)) g.transform.localScale = (Vector3)Value(s, typeof(Vector3), null);
            if (c.ValueKind == JsonValueKind.Object)
                foreach (var prop in c.EnumerateObject())
                {
                    var comp = prop.Name == "RectTransform" ? g.transform : g.AddComponent(TypeByName(prop.Name));
                    var fields = prop.Value.Clone();
                    fills.Add(root => { foreach (var f in fields.EnumerateObject()) Set(comp, f.Name, f.Value, root); });
                }
            if (e.TryGetProperty("children", out var ch))
                foreach (var child in ch.EnumerateArray()) Make(child, g.transform, fills);
            return g;
        }

        static string Str(JsonElement e, string n) => e.TryGetProperty(n, out var v) ? v.GetString() : null;

        public static Type TypeByName(string n) => AppDomain.CurrentDomain.GetAssemblies()
            .SelectMany(a => { try { return a.GetTypes(); } catch { return new Type[0]; } })
            .FirstOrDefault(t => t.Name == n && typeof(Component).IsAssignableFrom(t)) ?? throw new Exception("no component " + n);

        // Sets a field or property by name, as the scene or prefab file gives it.
        public static void Set(object target, string name, JsonElement v, GameObject root)
        {
            var t = target.GetType();
            var f = t.GetField(name, BindingFlags.Public | BindingFlags.Instance);
            if (f != null) { f.SetValue(target, Value(v, f.FieldType, root)); return; }
            var p = t.GetProperty(name, BindingFlags.Public | BindingFlags.Instance) ?? throw new Exception(t.Name + " has no " + name);
            p.SetValue(target, Value(v, p.PropertyType, root));
        }

        public static object Value(JsonElement v, Type t, GameObject root)
        {
            if (t == typeof(string)) return v.GetString();
            if (t == typeof(bool)) return v.GetBoolean();
            if (t.IsEnum) return v.ValueKind == JsonValueKind.String ? Enum.Parse(t, v.GetString()) : Enum.ToObject(t, v.GetInt32());
            if (t.IsPrimitive) return Convert.ChangeType(v.GetDouble(), t);
            if (t == typeof(Vector2) || t == typeof(Vector3) || t == typeof(Vector4) || t == typeof(Color))
            {
                var n = v.EnumerateArray().Select(x => (float)x.GetDouble()).Concat(new float[] { 0, 0, 1, 1 }).ToArray();
                if (t == typeof(Vector2)) return new Vector2(n[0], n[1]);
                if (t == typeof(Vector3)) return new Vector3(n[0], n[1], n[2]);
                if (t == typeof(Vector4)) return new Vector4(n[0], n[1], n[2], n[3]);
                return v.GetArrayLength() == 3 ? new Color(n[0], n[1], n[2]) : new Color(n[0], n[1], n[2], n[3]);
            }
            if (typeof(Events.UnityEventBase).IsAssignableFrom(t))
            {
                var ev = (Events.UnityEventBase)Activator.CreateInstance(t);
                var a = v.EnumerateArray().ToArray();
                string[] m = a[1].GetString().Split('.');
                object arg = a.Length > 2 ? (a[2].ValueKind == JsonValueKind.Number ? a[2].GetInt32() : (object)a[2].GetString()) : null;
                ev.calls.Add(new Events.PersistentCall { target = Ref(a[0].GetString(), TypeByName(m[0]), root), method = m[1], arg = arg });
                return ev;
            }
            if (typeof(Object).IsAssignableFrom(t)) return Ref(v.GetString(), t, root);
            if (t.IsArray)
            {
                var items = v.EnumerateArray().Select(x => Value(x, t.GetElementType(), root)).ToArray();
                var arr = Array.CreateInstance(t.GetElementType(), items.Length);
                for (int i = 0; i < items.Length; i++) arr.SetValue(items[i], i);
                return arr;
            }
            if (t.IsGenericType && t.GetGenericTypeDefinition() == typeof(List<>))
            {
                var list = (IList)Activator.CreateInstance(t);
                foreach (var x in v.EnumerateArray()) list.Add(Value(x, t.GetGenericArguments()[0], root));
                return list;
            }
            var obj = Activator.CreateInstance(t);
            foreach (var f in v.EnumerateObject()) Set(obj, f.Name, f.Value, root);
            return obj;
        }

        // "" is the root, "a/b" a path from it; "@Prefab/x", "@UI/x", "@Mat/x" and "@Audio/x" are assets.
        public static Object Ref(string path, Type t, GameObject root)
        {
            if (path.StartsWith("@"))
            {
                string p = path.Substring(1);
                if (p.StartsWith("Mat/")) return Resources.Load<Material>(p);
                if (typeof(Component).IsAssignableFrom(t)) return Resources.Load<GameObject>(p).GetComponent(t);
                return t == typeof(GameObject) ? Resources.Load<GameObject>(p) : Resources.Load(p, t);
            }
            var tr = root.transform;
            if (path != "")
                foreach (var part in path.Split('/'))
                    tr = tr.Find(part) ?? throw new Exception("no object " + path + " in " + root.name);
            if (t == typeof(GameObject)) return tr.gameObject;
            return t == typeof(Transform) ? tr : tr.GetComponent(t) ?? throw new Exception("no " + t.Name + " at " + path + " in " + root.name);
        }
    }

    // Object.Instantiate: copies the tree with the fields Unity would serialize, and points the
    // references inside the copied tree at the copies.
    static class Cloner
    {
        public static GameObject Instantiate(GameObject original, Transform parent, bool worldStays, (Vector3, Quaternion)? at)
        {
            var map = new Dictionary<Object, Object>();
            var copy = Engine.Build(() => Copy(original.transform, map));
            copy.name = original.name + "(Clone)";
            foreach (var pair in map.ToList())
                if (pair.Key is Component c && !(c is Transform)) CopyFields(c, pair.Value, map);
            if (parent != null) copy.transform.SetParent(parent, worldStays);
            if (at != null) { copy.transform.position = at.Value.Item1; copy.transform.rotation = at.Value.Item2; }
            Engine.Adopt(copy);
            return copy;
        }

        static GameObject Copy(Transform src, Dictionary<Object, Object> map)
        {
            var g = new GameObject(src.name, src is RectTransform) { tag = src.gameObject.tag, layer = src.gameObject.layer };
            map[src.gameObject] = g;
            map[src] = g.transform;
            g.transform.localPosition = src.localPosition;
            g.transform.localRotation = src.localRotation;
            g.transform.localScale = src.localScale;
            if (src is RectTransform rt) ((RectTransform)g.transform).sizeDelta = rt.sizeDelta;
            if (!src.gameObject.activeSelf) g.SetActive(false);
            foreach (var c in src.gameObject.components)
                if (!(c is Transform) && !c.destroyed)
                {
                    var n = (Component)Activator.CreateInstance(c.GetType(), true);
                    g.Attach(n);
                    map[c] = n;
                }
            foreach (var ch in src.children) Copy(ch, map).transform.SetParent(g.transform, false);
            return g;
        }

        static void CopyFields(object src, object dst, Dictionary<Object, Object> map)
        {
            for (var t = src.GetType(); t != null && t != typeof(Component); t = t.BaseType)
                foreach (var f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                    if ((f.IsPublic || f.IsDefined(typeof(SerializeField))) && !f.IsInitOnly && Serialized(f.FieldType))
                        f.SetValue(dst, Remap(f.GetValue(src), map));
        }

        static bool Serialized(Type t) => !typeof(Delegate).IsAssignableFrom(t) && (t == typeof(object) || t.IsValueType || t == typeof(string) || typeof(Object).IsAssignableFrom(t) || t.IsArray
            || (t.IsGenericType && t.GetGenericTypeDefinition() == typeof(List<>)) || (!t.IsGenericType && t.IsDefined(typeof(SerializableAttribute), false) && t.GetConstructor(Type.EmptyTypes) != null));

        static object Remap(object v, Dictionary<Object, Object> map)
        {
            if (v == null || v is string || v.GetType().IsValueType) return v;
            if (v is Object o) return map.TryGetValue(o, out var m) ? m : o;
            if (v is Array a)
            {
                var arr = Array.CreateInstance(a.GetType().GetElementType(), a.Length);
                for (int i = 0; i < a.Length; i++) arr.SetValue(Remap(a.GetValue(i), map), i);
                return arr;
            }
            if (v is IList list)
            {
                var l = (IList)Activator.CreateInstance(v.GetType());
                foreach (var x in list) l.Add(Remap(x, map));
                return l;
            }
            var copy = Activator.CreateInstance(v.GetType());
            CopyFields(v, copy, map);
            return copy;
        }
    }

    // Saved to a file (PLAYER_PREFS, by default playerprefs.json in the working folder), so progress
    // survives a restart.
    public static class PlayerPrefs
    {
        static Dictionary<string, string> values;
        public static string path = Environment.GetEnvironmentVariable("PLAYER_PREFS") ?? "playerprefs.json";

        static Dictionary<string, string> Values
        {
            get
            {
                if (values == null)
                    values = File.Exists(path) ? JsonSerializer.Deserialize<Dictionary<string, string>>(File.ReadAllText(path)) : new Dictionary<string, string>();
                return values;
            }
        }
        public static void Reload() { values = null; }
        /// <summary>
        /// Each Set call writes the whole file at once, so Save has no work left; Unity keeps
        /// changes in memory until Save is called or the application quits.
        /// </summary>
        static void Put(string key, string v) { Values[key] = v; File.WriteAllText(path, JsonSerializer.Serialize(values)); }

        public static bool HasKey(string key) => Values.ContainsKey(key);
        public static int GetInt(string key, int def = 0) => Values.TryGetValue(key, out var v) && int.TryParse(v, out var i) ? i : def;
        public static float GetFloat(string key, float def = 0) => Values.TryGetValue(key, out var v) && float.TryParse(v, System.Globalization.NumberStyles.Float, System.Globalization.CultureInfo.InvariantCulture, out var f) ? f : def;
        public static string GetString(string key, string def = "") => Values.TryGetValue(key, out var v) ? v : def;
        public static void SetInt(string key, int v) => Put(key, v.ToString());
        public static void SetFloat(string key, float v) => Put(key, v.ToString(System.Globalization.CultureInfo.InvariantCulture));
        public static void SetString(string key, string v) => Put(key, v);
        public static void Save() { }
    }
}
