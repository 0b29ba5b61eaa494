// Stand-in for UnityEngine.Resources and UnityEngine.TextAsset (Unity engine): loads assets from
// <AppContext.BaseDirectory>/Resources/<path>.<ext>. Text files (.txt .csv .xml .json .bytes) give a
// TextAsset; <path>.prefab gives a prefab (below); any other asset type (Sprite, Texture2D, Material,
// AudioClip, Font, ...) is a blank placeholder of that type carrying the asset's name. A loaded asset
// is cached, so loading a path twice gives the same object.
//
// Prefab text format. A prefab is an asset: its objects are not in the live world (no Awake, not
// found by GameObject.Find or raycasts); Instantiate makes live copies. One item per line:
//   # comment                      blank lines and lines starting with '#' are skipped
//   Name                           an object (the first one is the root); an object indented deeper
//   Name | inactive tag=T layer=5  than the object above is its child. Optional after '|', in any
//                                  order: inactive, tag=<tag>, layer=<number>
//   + Full.Type.Name               adds that component to the object above (looked up in every loaded
//                                  assembly). UnityEngine.Transform / UnityEngine.RectTransform name the
//                                  object's own transform; the children of an object with a
//                                  RectTransform (listed before them) get one too
//   .member = value                sets a field or property (any access level) of the component
//   .member += value               above; '.a.b' reaches inside a member; '+=' appends to an array
//                                  or List
// Values: null; numbers, true/false and enum names as written; strings as written to the end of the
// line, or "quoted" with \n \t \" \\ escapes; structs (Vector2/3, Color, Rect ...) as comma-separated
// numbers for their float constructor; @a/b is the object at that path below the root (a lone @ is
// the root) given as the member's type: the GameObject, its Transform or its component of that type;
// res:Some/Path is another Resources asset of the member's type (for a component type: that
// component on the prefab's root); a [Serializable] class as "field = value; field = value".
// A persistent call (what a button does when clicked, as the inspector saves it) is such an item
// appended to an event's _persistentCalls, e.g. on a Button:
//   .onClick._persistentCalls += target = @Icon; type = Some.Component; method = OnClickIcon
// target is the object; type (optional) picks that component of it; method is a public method of it;
// argument (optional) is the method's one parameter. The event runs it after its runtime listeners;
// Instantiate keeps it, pointed at the copy's own objects.
// Example (Resources/UI/Panel_Demo.prefab):
//   Panel_Demo | tag=UI
//     + UnityEngine.RectTransform
//     + Assets.Script.UI.Panel_Demo
//       .titleText = @Header/Title
//       .rows += @List/Row1
//       .itemPrefab = res:UI/DemoItem
//       .speed = 1.5
//     Header
//       Title | layer=5
//         + UnityEngine.UI.Text
//           .text = "Hello, world"
//           .color = 1, 0.5, 0, 1
//     List | inactive
//       Row1
//         + UnityEngine.UI.Button
//           .onClick._persistentCalls += target = @; type = Assets.Script.UI.Panel_Demo; method = OnClickRow; argument = 1
using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Reflection;
using System.Text;
using System.Text.RegularExpressions;

namespace UnityEngine
{
    /// <summary>Loads text assets, prefabs and art placeholders from the Resources folder.</summary>
    public static class Resources
    {
        private static readonly string[] TextExtensions = { ".txt", ".csv", ".xml", ".json", ".bytes" };
        private static readonly Dictionary<string, Object> _cache = new Dictionary<string, Object>();

        public static Object Load(string path) { return Load(path, typeof(Object)); }

        public static T Load<T>(string path) where T : Object { return Load(path, typeof(T)) as T; }

        /// <summary>The asset at path as that type, or null when no such file exists (text, prefab).</summary>
        public static Object Load(string path, Type systemTypeInstance)
        {
            Type type = systemTypeInstance;
            bool component = typeof(Component).IsAssignableFrom(type);
            if (type == typeof(Object) || type == typeof(GameObject) || component)
            {
                Object prefab;
                string file = Path.Combine(AppContext.BaseDirectory, "Resources", path + ".prefab");
                if (!_cache.TryGetValue(file, out prefab) && File.Exists(file)) prefab = LoadPrefab(file);
                if (prefab != null) return component ? ((GameObject)prefab).GetComponent(type) : prefab;
                if (type != typeof(Object)) return null;
            }
            if (type == typeof(Object) || type == typeof(TextAsset))
            {
                foreach (string ext in TextExtensions)
                {
                    string file = Path.Combine(AppContext.BaseDirectory, "Resources", path + ext);
                    Object text;
                    if (_cache.TryGetValue(file, out text)) return text;
                    if (!File.Exists(file)) continue;
                    text = new TextAsset(File.ReadAllBytes(file)) { name = Path.GetFileName(path) };
                    return _cache[file] = text;
                }
                return null;
            }
            string key = path + "|" + type.FullName;
            Object art;
            if (_cache.TryGetValue(key, out art)) return art;
            if (type.IsAbstract || type.GetConstructor(Type.EmptyTypes) == null) return null;
            art = (Object)Activator.CreateInstance(type);
            art.name = Path.GetFileName(path);
            return _cache[key] = art;
        }

        /// <summary>Nothing to free in the stand-in; the returned operation is already done.</summary>
        public static AsyncOperation UnloadUnusedAssets() { return new AsyncOperation { isDone = true, progress = 1f }; }

        internal static void Reset() { _cache.Clear(); }

        /// <summary>Builds a prefab asset from its text file (format at the top of this file).</summary>
        private static GameObject LoadPrefab(string file)
        {
            string[] lines = File.ReadAllLines(file);
            List<KeyValuePair<int, GameObject>> stack = new List<KeyValuePair<int, GameObject>>();
            List<object[]> members = new List<object[]>();
            GameObject root = null;
            Component current = null;
            GameObject._creatingTemplate = true;
            try
            {
                for (int i = 0; i < lines.Length; i++)
                {
                    string t = lines[i].Trim();
                    if (t.Length == 0 || t[0] == '#') continue;
                    string where = file + ":" + (i + 1) + ": ";
                    if (t[0] == '+' || t[0] == '.')
                    {
                        if (stack.Count == 0) throw new InvalidDataException(where + "no object above");
                        if (t[0] == '+')
                        {
                            Type type = FindType(t.Substring(1).Trim());
                            if (type == null) throw new InvalidDataException(where + "unknown type " + t.Substring(1).Trim());
                            current = stack[stack.Count - 1].Value.AddComponent(type);
                            continue;
                        }
                        int eq = t.IndexOf('=');
                        if (current == null || eq < 0) throw new InvalidDataException(where + "expected '.member = value' after a component");
                        bool append = t[eq - 1] == '+';
                        members.Add(new object[] { current, t.Substring(1, eq - (append ? 2 : 1)).Trim().Split('.'), append, t.Substring(eq + 1).Trim(), where });
                        continue;
                    }
                    int indent = lines[i].Length - lines[i].TrimStart().Length;
                    while (stack.Count > 0 && stack[stack.Count - 1].Key >= indent) stack.RemoveAt(stack.Count - 1);
                    if (stack.Count == 0 && root != null) throw new InvalidDataException(where + "a prefab has one root object");
                    string[] parts = t.Split('|');
                    GameObject go = new GameObject(parts[0].Trim());
                    if (stack.Count > 0)
                    {
                        Transform parent = stack[stack.Count - 1].Value._transform;
                        go._transform._parent = parent;
                        parent._children.Add(go._transform);
                        if (parent is RectTransform) go.UseRectTransform();
                    }
                    foreach (string flag in parts.Length > 1 ? parts[1].Split(new[] { ' ' }, StringSplitOptions.RemoveEmptyEntries) : new string[0])
                    {
                        if (flag == "inactive") go._activeSelf = false;
                        else if (flag.StartsWith("tag=")) go.tag = flag.Substring(4);
                        else if (flag.StartsWith("layer=")) go.layer = int.Parse(flag.Substring(6), CultureInfo.InvariantCulture);
                        else throw new InvalidDataException(where + "unknown flag " + flag);
                    }
                    root = root ?? go;
                    stack.Add(new KeyValuePair<int, GameObject>(indent, go));
                    current = null;
                }
            }
            finally { GameObject._creatingTemplate = false; }
            if (root == null) return null;
            _cache[file] = root;
            foreach (object[] m in members)
            {
                try { Set(m[0], (string[])m[1], 0, (bool)m[2], (string)m[3], root); }
                catch (Exception e) { throw new InvalidDataException((string)m[4] + e.Message, e); }
            }
            return root;
        }

        /// <summary>Sets names[i..] inside target (returned, so a boxed struct can be written back).</summary>
        private static object Set(object target, string[] names, int i, bool append, string raw, GameObject root)
        {
            MemberInfo member = null;
            for (Type t = target.GetType(); member == null && t != null; t = t.BaseType)
            {
                const BindingFlags flags = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly;
                member = (MemberInfo)t.GetField(names[i], flags) ?? t.GetProperty(names[i], flags);
            }
            if (member == null) throw new MissingMemberException(target.GetType().FullName, names[i]);
            FieldInfo field = member as FieldInfo;
            PropertyInfo property = member as PropertyInfo;
            Type type = field != null ? field.FieldType : property.PropertyType;
            object value = field != null ? field.GetValue(target) : property.GetValue(target);
            if (i < names.Length - 1) value = Set(value ?? Activator.CreateInstance(type, true), names, i + 1, append, raw, root);
            else if (!append) value = Parse(raw, type, root);
            else if (type.IsArray)
            {
                Array old = (Array)value ?? Array.CreateInstance(type.GetElementType(), 0);
                Array longer = Array.CreateInstance(type.GetElementType(), old.Length + 1);
                old.CopyTo(longer, 0);
                longer.SetValue(Parse(raw, type.GetElementType(), root), old.Length);
                value = longer;
            }
            else
            {
                value = value ?? Activator.CreateInstance(type);
                ((IList)value).Add(Parse(raw, type.GetGenericArguments()[0], root));
            }
            if (field != null) field.SetValue(target, value);
            else property.SetValue(target, value);
            return target;
        }

        private static object Parse(string raw, Type type, GameObject root)
        {
            if (raw == "null") return null;
            if (raw.StartsWith("@"))
            {
                string path = raw.Substring(1).Trim();
                Transform t = path.Length == 0 ? root._transform : root._transform.Find(path);
                if ((object)t == null) throw new InvalidDataException("no object at " + raw);
                return Pick(t._gameObject, type, raw);
            }
            if (raw.StartsWith("res:"))
            {
                string path = raw.Substring(4).Trim();
                bool prefab = type == typeof(GameObject) || typeof(Component).IsAssignableFrom(type);
                Object asset = Load(path, prefab ? typeof(GameObject) : type);
                if (asset == null) throw new InvalidDataException("no asset " + raw);
                return prefab ? Pick((GameObject)asset, type, raw) : asset;
            }
            if (!type.IsValueType && type.IsDefined(typeof(SerializableAttribute), false) && !(type.Namespace ?? "").StartsWith("System"))
            {
                object item = Activator.CreateInstance(type, true);
                foreach (string pair in raw.Split(';'))
                {
                    int eq = pair.IndexOf('=');
                    Set(item, new[] { pair.Substring(0, eq).Trim() }, 0, false, pair.Substring(eq + 1).Trim(), root);
                }
                return item;
            }
            if (type == typeof(string)) return raw.Length > 1 && raw[0] == '"' && raw[raw.Length - 1] == '"' ? Regex.Unescape(raw.Substring(1, raw.Length - 2)) : raw;
            if (type.IsEnum) return Enum.Parse(type, raw, true);
            if (type.IsPrimitive) return Convert.ChangeType(raw, type, CultureInfo.InvariantCulture);
            string[] parts = raw.Split(',');
            Type[] signature = new Type[parts.Length];
            object[] args = new object[parts.Length];
            for (int i = 0; i < parts.Length; i++)
            {
                signature[i] = typeof(float);
                args[i] = float.Parse(parts[i].Trim(), CultureInfo.InvariantCulture);
            }
            ConstructorInfo ctor = type.IsValueType ? type.GetConstructor(signature) : null;
            if (ctor == null) throw new InvalidDataException("cannot read '" + raw + "' as " + type.Name);
            return ctor.Invoke(args);
        }

        private static object Pick(GameObject go, Type type, string raw)
        {
            if (type.IsAssignableFrom(typeof(GameObject))) return go;
            Component c = go.GetComponent(type);
            if (c == null) throw new InvalidDataException("no " + type.Name + " on " + raw);
            return c;
        }

        /// <summary>The type with this full name in a loaded assembly or one they reference.</summary>
        internal static Type FindType(string fullName)
        {
            foreach (Assembly assembly in AppDomain.CurrentDomain.GetAssemblies())
            {
                Type t = assembly.GetType(fullName);
                if (t != null) return t;
            }
            foreach (Assembly assembly in AppDomain.CurrentDomain.GetAssemblies())
                foreach (AssemblyName reference in assembly.GetReferencedAssemblies())
                {
                    Type t = Assembly.Load(reference).GetType(fullName);
                    if (t != null) return t;
                }
            return null;
        }
    }

    /// <summary>A text or binary file from the Resources folder.</summary>
    public class TextAsset : Object
    {
        private readonly byte[] _bytes;

        internal TextAsset(byte[] bytes) { _bytes = bytes; }

        public string text { get { return Encoding.UTF8.GetString(_bytes).TrimStart('\uFEFF'); } }
    }
}
