// Stand-in for the Unity engine's serialization: Instantiate's deep copy, and scene objects built from JSON data.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Text.Json.Nodes;

namespace UnityEngine.Networking
{
    // The game imports this namespace but uses nothing from it; C# needs one type for it to exist.
    static class Unused { }
}

namespace UnityEngine
{
    static class Serial
    {
        const BindingFlags Declared = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly;
        static readonly Dictionary<Type, FieldInfo[]> s_Fields = new Dictionary<Type, FieldInfo[]>();

        internal static Type ListOf(Type t) => t.IsGenericType && t.GetGenericTypeDefinition() == typeof(List<>) ? t.GetGenericArguments()[0] : null;
        internal static bool IsClass(Type t) => t.IsClass && t.IsDefined(typeof(SerializableAttribute), false) && t.Assembly == typeof(Object).Assembly
            && !typeof(Delegate).IsAssignableFrom(t) && !typeof(Object).IsAssignableFrom(t);
        static bool Serializable(Type t) => t.IsArray ? Serializable(t.GetElementType()) : ListOf(t) is Type e ? Serializable(e) :
            t.IsValueType || t == typeof(string) || typeof(Object).IsAssignableFrom(t) || IsClass(t);

        // Fields the engine serializes: public or [SerializeField], not static/readonly/[NonSerialized], of a serializable type.
        internal static FieldInfo[] Fields(Type type)
        {
            if (s_Fields.TryGetValue(type, out var r)) return r;
            var list = new List<FieldInfo>();
            for (var t = type; t != null && t != typeof(Object); t = t.BaseType)
                list.AddRange(t.GetFields(Declared).Where(f => ((f.IsPublic && !f.IsDefined(typeof(NonSerializedAttribute))) || f.IsDefined(typeof(SerializeField)))
                    && !f.IsInitOnly && Serializable(f.FieldType)));
            return s_Fields[type] = list.ToArray();
        }

        internal static FieldInfo Field(Type type, string name)
        {
            for (var t = type; t != null; t = t.BaseType)
                if (t.GetField(name, Declared) is FieldInfo f) return f;
            return null;
        }
    }

    static class Cloner
    {
        internal static GameObject Clone(GameObject src)
        {
            var map = new Dictionary<object, object>(ReferenceEqualityComparer.Instance);
            var root = CopyTree(src, map);
            foreach (var kv in map.ToArray())
                if (kv.Key is Component) CopyFields(kv.Key, kv.Value, map);
            root.name = src.name + "(Clone)";
            EngineHost.MakeLive(root);
            return root;
        }

        static GameObject CopyTree(GameObject src, Dictionary<object, object> map)
        {
            var go = new GameObject(src.name, false) { m_Active = src.m_Active };
            map[src] = go;
            map[src.transform] = go.transform;
            foreach (var c in src.m_Components.Skip(1).Where(c => !c.m_Destroyed))
            {
                var n = (Component)Activator.CreateInstance(c.GetType(), true);
                n.m_GameObject = go;
                go.m_Components.Add(n);
                map[c] = n;
            }
            foreach (var ch in src.transform.m_Children)
            {
                var t = CopyTree(ch.gameObject, map).transform;
                t.m_Parent = go.transform;
                go.transform.m_Children.Add(t);
            }
            return go;
        }

        static void CopyFields(object from, object to, Dictionary<object, object> map)
        {
            foreach (var f in Serial.Fields(from.GetType())) f.SetValue(to, CopyValue(f.GetValue(from), map));
        }

        // References into the copied hierarchy point into the copy; assets and outside objects stay shared.
        static object CopyValue(object v, Dictionary<object, object> map)
        {
            switch (v)
            {
                case null: return null;
                case Object o: return map.TryGetValue(o, out var m) ? m : o;
                case string _: case ValueType _: return v;
                case Array a:
                    var r = (Array)a.Clone();
                    for (int i = 0; i < a.Length; i++) r.SetValue(CopyValue(a.GetValue(i), map), i);
                    return r;
                case IList l:
                    var nl = (IList)Activator.CreateInstance(v.GetType());
                    foreach (var e in l) nl.Add(CopyValue(e, map));
                    return nl;
                default:
                    var n = Activator.CreateInstance(v.GetType(), true);
                    CopyFields(v, n, map);
                    return n;
            }
        }
    }

    public static class SceneLoader
    {
        static Dictionary<string, Type> s_Types;
        static readonly List<Type> s_Filling = new List<Type>();

        public static GameObject Build(string name, JsonNode spec, Transform parent = null)
        {
            var go = Make(name, spec as JsonObject, parent, null);
            EngineHost.MakeLive(go);
            return go;
        }

        static Type FindType(string name)
        {
            if (s_Types == null)
            {
                s_Types = new Dictionary<string, Type>();
                foreach (var t in typeof(Object).Assembly.GetTypes().Where(t => typeof(Component).IsAssignableFrom(t)))
                    s_Types.TryAdd(t.Name, t);
            }
            if (name != null && s_Types.TryGetValue(name, out var r)) return r;
            Debug.LogError("[scene] unknown component type " + name);
            return null;
        }

        // Builds an inert object (no lifecycle yet); cls is the component a field of that type needs.
        static GameObject Make(string name, JsonObject spec, Transform parent, Type cls)
        {
            var go = new GameObject((string)spec?["name"] ?? name, false);
            go.m_Prefab = (bool?)spec?["prefab"] == true;
            go.m_Active = (bool?)spec?["active"] != false;
            if (!go.m_Prefab && parent != null) go.transform.SetParent(parent, false);
            var rt = (RectTransform)go.transform;
            if (spec?["rect"] != null) rt.sizeDelta = (Vector2)Convert(spec["rect"], typeof(Vector2), null, go);
            if (spec?["pos"] != null) rt.anchoredPosition = (Vector2)Convert(spec["pos"], typeof(Vector2), null, go);
            var cn = (string)spec?["class"];
            var main = Add(go, cn != null ? FindType(cn) : cls);
            if (spec?["components"] is JsonArray comps)
                foreach (var e in comps)
                {
                    var o = e as JsonObject;
                    var c = Add(go, FindType(o != null ? (string)o["type"] : (string)e));
                    if (c != null && o?["fields"] is JsonObject f) SetFields(c, f, go);
                }
            if (main != null && spec?["fields"] is JsonObject mf) SetFields(main, mf, go);
            if (spec?["children"] is JsonArray children)
                foreach (var ch in children) Make("GameObject", ch as JsonObject, go.transform, null);
            FillAll(go);
            return go;
        }

        static Component Add(GameObject go, Type t) => t == null ? null : go.GetComponent(t) ?? go.AddComponent(t);

        static void SetFields(object target, JsonObject fields, GameObject owner)
        {
            var type = target.GetType();
            foreach (var kv in fields)
            {
                if (Serial.Field(type, kv.Key) is FieldInfo f) f.SetValue(target, Convert(kv.Value, f.FieldType, kv.Key, owner));
                else Debug.LogWarning($"[scene] {type.Name} has no field {kv.Key}");
            }
        }

        static object Convert(JsonNode n, Type t, string name, GameObject owner)
        {
            if (n == null) return t.IsValueType ? Activator.CreateInstance(t) : null;
            if (t == typeof(GameObject) || typeof(Component).IsAssignableFrom(t))
            {
                // A string is the path from the owner to an object built before.
                var g = n is JsonValue ? owner.transform.Find((string)n).gameObject
                    : Make(name, n as JsonObject, owner.transform, t.IsAbstract || t == typeof(GameObject) ? null : t);
                return t == typeof(GameObject) ? g : g.GetComponent(t);
            }
            if (typeof(Object).IsAssignableFrom(t)) return Placeholder(t, n.ToString());
            if (t == typeof(string)) return n.ToString();
            if (t.IsEnum) return Enum.Parse(t, (string)n);
            if (t == typeof(bool)) return (bool)n;
            if (t.IsPrimitive) return System.Convert.ChangeType((double)n, t);
            var a = n as JsonArray;
            float F(int i) => i < a.Count ? (float)a[i] : 0;
            if (t == typeof(Vector2)) return new Vector2(F(0), F(1));
            if (t == typeof(Color)) return new Color(F(0), F(1), F(2), a.Count > 3 ? F(3) : 1);
            if (t == typeof(RectOffset)) return new RectOffset((int)F(0), (int)F(1), (int)F(2), (int)F(3));
            var el = t.IsArray ? t.GetElementType() : Serial.ListOf(t);
            if (el != null)
            {
                var list = t.IsArray ? Array.CreateInstance(el, a.Count) : (IList)Activator.CreateInstance(t);
                for (int i = 0; i < a.Count; i++)
                {
                    var v = Convert(a[i], el, name + i, owner);
                    if (t.IsArray) list[i] = v; else list.Add(v);
                }
                return list;
            }
            var obj = Activator.CreateInstance(t, true);
            SetFields(obj, (JsonObject)n, owner);
            return obj;
        }

        /// <summary>
        /// An asset reference becomes a bare new instance of the field's type, named by the JSON
        /// text, where Unity would load the actual asset.
        /// </summary>
        static Object Placeholder(Type t, string name)
        {
            var a = (Object)Activator.CreateInstance(t, true);
            a.name = name;
            return a;
        }

        static void FillAll(GameObject go)
        {
            foreach (var c in go.m_Components.Skip(1).ToArray()) Fill(c, go);
        }

        // What the missing scene held: unset serialized fields of the game's types get blank objects.
        // A field of a type being filled further up stays null (a blank one would recurse without end).
        static void Fill(object target, GameObject owner)
        {
            s_Filling.Add(target.GetType());
            foreach (var f in Serial.Fields(target.GetType()))
                if (f.DeclaringType.Namespace?.StartsWith("UnityEngine") != true)
                    f.SetValue(target, Complete(f.GetValue(target), f.FieldType, f.Name, owner));
            s_Filling.RemoveAt(s_Filling.Count - 1);
        }

        static object Complete(object v, Type t, string name, GameObject owner)
        {
            var el = t.IsArray ? t.GetElementType() : Serial.ListOf(t);
            if (el != null)
            {
                if (!typeof(Object).IsAssignableFrom(el) && !Serial.IsClass(el) && el != typeof(string)) return v;
                var list = (IList)(v ?? (t.IsArray ? Array.CreateInstance(el, 0) : Activator.CreateInstance(t)));
                for (int i = 0; i < list.Count; i++) list[i] = Complete(list[i], el, name + i, owner);
                return list;
            }
            if (v is Object) return v;
            if (v != null)
            {
                if (Serial.IsClass(t)) Fill(v, owner);
                return v;
            }
            if (t == typeof(string)) return "";
            if (t.IsAbstract || s_Filling.Any(t.IsAssignableFrom)) return null;
            // Unlike Unity, where an unassigned object reference stays null, a null GameObject or
            // component field gets a new inert child object named after the field, with that
            // component added.
            if (t == typeof(GameObject) || typeof(Component).IsAssignableFrom(t))
            {
                var g = new GameObject(name, false);
                g.transform.SetParent(owner.transform, false);
                if (t == typeof(GameObject)) return g;
                var c = g.AddComponent(t);
                FillAll(g);
                return c;
            }
            // Asset fields left null get a named placeholder here, while Unity leaves them null.
            if (typeof(Object).IsAssignableFrom(t)) return Placeholder(t, name);
            if (!Serial.IsClass(t)) return null;
            v = Activator.CreateInstance(t, true);
            Fill(v, owner);
            return v;
        }
    }
}
