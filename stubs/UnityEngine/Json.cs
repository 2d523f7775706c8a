// Stand-in for Unity's field serialization (the rule Instantiate copies by) and JsonUtility.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using System.Reflection;
using System.Runtime.CompilerServices;
using System.Text;

namespace UnityEngine
{
    // Unity's rule: public fields (not [NonSerialized]) and [SerializeField] fields of serializable types.
    internal static class Serialization
    {
        static readonly Assembly coreLib = typeof(object).Assembly;
        static readonly Dictionary<Type, List<FieldInfo>> cache = new Dictionary<Type, List<FieldInfo>>();
        const BindingFlags Declared = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly;

        static bool IsEngineObject(Type t)
        {
            return typeof(Object).IsAssignableFrom(t) && t.Namespace != null && t.Namespace.StartsWith("UnityEngine");
        }

        public static bool IsSerType(Type t)
        {
            if (t.IsPrimitive || t.IsEnum || t == typeof(string) || t == typeof(decimal)) return true;
            if (typeof(Object).IsAssignableFrom(t)) return true;
            if (t.IsArray) return t.GetArrayRank() == 1 && IsElement(t.GetElementType());
            if (IsList(t)) return IsElement(t.GetGenericArguments()[0]);
            if (typeof(Delegate).IsAssignableFrom(t) || t.Assembly == coreLib || t.IsAbstract || t.IsInterface) return false;
            return (t.IsValueType && t.Namespace == "UnityEngine") || t.IsDefined(typeof(SerializableAttribute), false);
        }

        static bool IsElement(Type t) { return !t.IsArray && !IsList(t) && IsSerType(t); }
        internal static bool IsList(Type t) { return t.IsGenericType && t.GetGenericTypeDefinition() == typeof(List<>); }

        public static List<FieldInfo> Fields(Type t)
        {
            List<FieldInfo> list;
            if (cache.TryGetValue(t, out list)) return list;
            List<Type> chain = new List<Type>();
            for (Type c = t; c != null && c != typeof(object) && c != typeof(ValueType) && !IsEngineObject(c); c = c.BaseType) chain.Insert(0, c);
            list = new List<FieldInfo>();
            foreach (Type c in chain)
            {
                foreach (FieldInfo f in c.GetFields(Declared))
                {
                    if (f.IsStatic || f.IsInitOnly || f.IsLiteral || f.IsDefined(typeof(NonSerializedAttribute), false)) continue;
                    if ((f.IsPublic || f.IsDefined(typeof(SerializeField), false)) && IsSerType(f.FieldType)) list.Add(f);
                }
            }
            cache[t] = list;
            return list;
        }

        public static object New(Type t)
        {
            if (t.IsValueType || t.GetConstructor(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic, null, Type.EmptyTypes, null) != null)
            {
                return Activator.CreateInstance(t, true);
            }
            return RuntimeHelpers.GetUninitializedObject(t);
        }

        public static void CopyFields(object src, object dst, Func<object, object> map)
        {
            foreach (FieldInfo f in Fields(src.GetType())) f.SetValue(dst, Clone(f.GetValue(src), map));
        }

        // Arrays, lists and serializable classes are copied element-wise; engine objects go through map.
        static object Clone(object v, Func<object, object> map)
        {
            // A null field stays null in this stub. Unity's serializer, which Instantiate copies
            // by, does not keep null for a field of a plain serializable class and gives it a new,
            // empty instance instead.
            if (v == null) return null;
            if (v is Object) return map(v);
            Type t = v.GetType();
            if (t.IsArray)
            {
                Array a = (Array)v;
                Array r = Array.CreateInstance(t.GetElementType(), a.Length);
                for (int i = 0; i < a.Length; i++) r.SetValue(Clone(a.GetValue(i), map), i);
                return r;
            }
            if (IsList(t))
            {
                IList r = (IList)Activator.CreateInstance(t);
                foreach (object e in (IList)v) r.Add(Clone(e, map));
                return r;
            }
            if (t.IsClass && t != typeof(string))
            {
                // Nested serializable classes are followed here with no depth limit, so a class
                // that refers back to itself recurses without end. Unity stops serializing such
                // nesting at a depth of 10.
                object r = New(t);
                CopyFields(v, r, map);
                return r;
            }
            return v;
        }
    }

    public static class JsonUtility
    {
        public static string ToJson(object obj) { return ToJson(obj, false); }

        public static string ToJson(object obj, bool prettyPrint)
        {
            if (obj == null) return "";
            StringBuilder sb = new StringBuilder();
            WriteObject(sb, obj, prettyPrint, 0);
            return sb.ToString();
        }

        public static T FromJson<T>(string json) { return (T)FromJson(json, typeof(T)); }

        public static object FromJson(string json, Type type)
        {
            if (string.IsNullOrEmpty(json)) return null;
            if (typeof(Object).IsAssignableFrom(type)) throw new ArgumentException("Cannot deserialize JSON to new instances of type '" + type.Name + ".'");
            object obj = Serialization.New(type);
            Fill(obj, new Parser(json).ParseTop());
            return obj;
        }

        public static void FromJsonOverwrite(string json, object objectToOverwrite)
        {
            if (string.IsNullOrEmpty(json)) return;
            Fill(objectToOverwrite, new Parser(json).ParseTop());
        }

        static void Indent(StringBuilder sb, bool pretty, int level)
        {
            if (!pretty) return;
            sb.Append('\n').Append(' ', level * 4);
        }

        static void WriteObject(StringBuilder sb, object obj, bool pretty, int level)
        {
            sb.Append('{');
            bool first = true;
            foreach (FieldInfo f in Serialization.Fields(obj.GetType()))
            {
                if (!first) sb.Append(',');
                first = false;
                Indent(sb, pretty, level + 1);
                WriteString(sb, f.Name);
                sb.Append(pretty ? ": " : ":");
                WriteValue(sb, f.GetValue(obj), f.FieldType, pretty, level + 1);
            }
            if (!first) Indent(sb, pretty, level);
            sb.Append('}');
        }

        static void WriteValue(StringBuilder sb, object v, Type t, bool pretty, int level)
        {
            CultureInfo inv = CultureInfo.InvariantCulture;
            if (t == typeof(string)) WriteString(sb, (string)v ?? "");
            else if (t == typeof(bool)) sb.Append((bool)v ? "true" : "false");
            else if (t.IsEnum) sb.Append(Convert.ToInt64(v, inv).ToString(inv));
            else if (t == typeof(float)) sb.Append(((float)v).ToString("R", inv));
            else if (t == typeof(double)) sb.Append(((double)v).ToString("R", inv));
            else if (t.IsPrimitive || t == typeof(decimal)) sb.Append(Convert.ToString(v, inv));
            else if (typeof(Object).IsAssignableFrom(t)) sb.Append("{\"instanceID\":").Append(v == null ? 0 : ((Object)v).GetInstanceID()).Append('}');
            else if (t.IsArray || Serialization.IsList(t))
            {
                Type et = t.IsArray ? t.GetElementType() : t.GetGenericArguments()[0];
                sb.Append('[');
                bool first = true;
                if (v != null)
                {
                    foreach (object e in (IList)v)
                    {
                        if (!first) sb.Append(',');
                        first = false;
                        Indent(sb, pretty, level + 1);
                        WriteValue(sb, e, et, pretty, level + 1);
                    }
                }
                if (!first) Indent(sb, pretty, level);
                sb.Append(']');
            }
            else WriteObject(sb, v ?? Serialization.New(t), pretty, level);
        }

        static void WriteString(StringBuilder sb, string s)
        {
            sb.Append('"');
            foreach (char c in s)
            {
                switch (c)
                {
                    case '"': sb.Append("\\\""); break;
                    case '\\': sb.Append("\\\\"); break;
                    case '\n': sb.Append("\\n"); break;
                    case '\r': sb.Append("\\r"); break;
                    case '\t': sb.Append("\\t"); break;
                    default:
                        if (c < 0x20) sb.Append("\\u").Append(((int)c).ToString("x4"));
                        else sb.Append(c);
                        break;
                }
            }
            sb.Append('"');
        }

        static void Fill(object target, Dictionary<string, object> d)
        {
            if (d == null) return;
            foreach (FieldInfo f in Serialization.Fields(target.GetType()))
            {
                object raw;
                if (d.TryGetValue(f.Name, out raw)) f.SetValue(target, Read(raw, f.FieldType, f.GetValue(target)));
            }
        }

        sealed class Num { public string raw; }

        static object Read(object raw, Type t, object existing)
        {
            CultureInfo inv = CultureInfo.InvariantCulture;
            if (typeof(Object).IsAssignableFrom(t)) return existing;
            if (raw == null) return t.IsValueType ? existing : null;
            if (t == typeof(string)) return raw as string ?? existing;
            if (t == typeof(bool)) return raw is bool ? raw : existing;
            Num n = raw as Num;
            if (t.IsEnum) return n != null ? Enum.ToObject(t, long.Parse(n.raw, inv)) : raw is string ? Enum.Parse(t, (string)raw) : existing;
            if (t.IsPrimitive || t == typeof(decimal))
            {
                if (n == null) return existing;
                if (t == typeof(float)) return float.Parse(n.raw, NumberStyles.Float, inv);
                if (t == typeof(double)) return double.Parse(n.raw, NumberStyles.Float, inv);
                if (t == typeof(decimal)) return decimal.Parse(n.raw, NumberStyles.Float, inv);
                return Convert.ChangeType(decimal.Parse(n.raw, NumberStyles.Float, inv), t, inv);
            }
            if (t.IsArray || Serialization.IsList(t))
            {
                List<object> items = raw as List<object>;
                if (items == null) return existing;
                Type et = t.IsArray ? t.GetElementType() : t.GetGenericArguments()[0];
                IList list = t.IsArray ? (IList)Array.CreateInstance(et, items.Count) : (IList)Activator.CreateInstance(t);
                for (int i = 0; i < items.Count; i++)
                {
                    object e = Read(items[i], et, et.IsValueType ? Activator.CreateInstance(et) : null);
                    if (t.IsArray) list[i] = e;
                    else list.Add(e);
                }
                return list;
            }
            Dictionary<string, object> d = raw as Dictionary<string, object>;
            if (d == null) return existing;
            object obj = existing ?? Serialization.New(t);
            Fill(obj, d);
            return obj;
        }

        sealed class Parser
        {
            readonly string s;
            int p;
            public Parser(string s) { this.s = s; }

            public Dictionary<string, object> ParseTop()
            {
                object v = Value();
                Dictionary<string, object> d = v as Dictionary<string, object>;
                if (d == null) throw new ArgumentException("JSON parse error: an object was expected.");
                return d;
            }

            void Ws() { while (p < s.Length && char.IsWhiteSpace(s[p])) p++; }

            Exception Error() { return new ArgumentException("JSON parse error: invalid value at " + p + "."); }

            object Value()
            {
                Ws();
                if (p >= s.Length) throw Error();
                char c = s[p];
                if (c == '{')
                {
                    p++;
                    Dictionary<string, object> d = new Dictionary<string, object>();
                    Ws();
                    if (p < s.Length && s[p] == '}') { p++; return d; }
                    while (true)
                    {
                        Ws();
                        if (p >= s.Length || s[p] != '"') throw Error();
                        string key = Str();
                        Ws();
                        if (p >= s.Length || s[p++] != ':') throw Error();
                        d[key] = Value();
                        Ws();
                        if (p >= s.Length) throw Error();
                        if (s[p] == ',') { p++; continue; }
                        if (s[p] == '}') { p++; return d; }
                        throw Error();
                    }
                }
                if (c == '[')
                {
                    p++;
                    List<object> l = new List<object>();
                    Ws();
                    if (p < s.Length && s[p] == ']') { p++; return l; }
                    while (true)
                    {
                        l.Add(Value());
                        Ws();
                        if (p >= s.Length) throw Error();
                        if (s[p] == ',') { p++; continue; }
                        if (s[p] == ']') { p++; return l; }
                        throw Error();
                    }
                }
                if (c == '"') return Str();
                if (Word("true")) return true;
                if (Word("false")) return false;
                if (Word("null")) return null;
                int start = p;
                while (p < s.Length && "+-0123456789.eE".IndexOf(s[p]) >= 0) p++;
                if (p == start) throw Error();
                return new Num { raw = s.Substring(start, p - start) };
            }

            bool Word(string w)
            {
                if (string.CompareOrdinal(s, p, w, 0, w.Length) != 0) return false;
                p += w.Length;
                return true;
            }

            string Str()
            {
                StringBuilder sb = new StringBuilder();
                p++;
                while (p < s.Length && s[p] != '"')
                {
                    char c = s[p++];
                    if (c != '\\') { sb.Append(c); continue; }
                    if (p >= s.Length) throw Error();
                    char e = s[p++];
                    switch (e)
                    {
                        case 'n': sb.Append('\n'); break;
                        case 'r': sb.Append('\r'); break;
                        case 't': sb.Append('\t'); break;
                        case 'b': sb.Append('\b'); break;
                        case 'f': sb.Append('\f'); break;
                        case 'u': sb.Append((char)Convert.ToInt32(s.Substring(p, 4), 16)); p += 4; break;
                        default: sb.Append(e); break;
                    }
                }
                if (p >= s.Length) throw Error();
                p++;
                return sb.ToString();
            }
        }
    }
}
