// Stand-in for UnityEngine.JsonUtility, with Unity's field rules and ISerializationCallbackReceiver.
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Runtime.CompilerServices;
using System.Text;
using System.Text.Json;
#pragma warning disable SYSLIB0050

namespace UnityEngine
{
    public static class JsonUtility
    {
        const int MaxDepth = 10;

        public static string ToJson(object obj) => ToJson(obj, false);
        public static string ToJson(object obj, bool prettyPrint)
        {
            if (obj == null) return "";
            using var stream = new MemoryStream();
            using (var w = new Utf8JsonWriter(stream, new JsonWriterOptions { Indented = prettyPrint, Encoder = System.Text.Encodings.Web.JavaScriptEncoder.UnsafeRelaxedJsonEscaping }))
                WriteObject(w, obj, 0);
            return Encoding.UTF8.GetString(stream.ToArray());
        }

        public static T FromJson<T>(string json) => (T)FromJson(json, typeof(T));
        /// <summary>
        /// FromJson(string, Type) and FromJsonOverwrite below are private in this stub, while Unity
        /// exposes both publicly; here they only back FromJson&lt;T&gt;, so callers cannot pass a
        /// runtime type or overwrite an existing object.
        /// </summary>
        static object FromJson(string json, Type type)
        {
            if (string.IsNullOrEmpty(json)) return null;
            object obj = New(type);
            FromJsonOverwrite(json, obj);
            return obj;
        }
        static void FromJsonOverwrite(string json, object objectToOverwrite)
        {
            if (string.IsNullOrEmpty(json)) return;
            try
            {
                using JsonDocument doc = JsonDocument.Parse(json);
                if (doc.RootElement.ValueKind != JsonValueKind.Object) throw new ArgumentException("JSON must represent an object type.");
                ReadObject(doc.RootElement, objectToOverwrite, 0);
            }
            catch (JsonException e) { throw new ArgumentException("JSON parse error: " + e.Message, e); }
        }

        static object New(Type t) => t.IsValueType || t.GetConstructor(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic, null, Type.EmptyTypes, null) != null
            ? Activator.CreateInstance(t, true) : RuntimeHelpers.GetUninitializedObject(t);

        // Public or [SerializeField] instance fields, base class first, that are neither [NonSerialized] nor readonly.
        static IEnumerable<FieldInfo> Fields(Type type)
        {
            var chain = new List<Type>();
            for (Type t = type; t != null && t != typeof(object) && t != typeof(MonoBehaviour); t = t.BaseType) chain.Insert(0, t);
            return chain.SelectMany(t => t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                .Where(f => (f.IsPublic || f.IsDefined(typeof(SerializeField))) && !f.IsNotSerialized && !f.IsInitOnly && Serializable(f.FieldType));
        }

        static bool Serializable(Type t, bool inList = false)
        {
            if (t.IsPrimitive || t.IsEnum || t == typeof(string) || typeof(Object).IsAssignableFrom(t)) return true;
            if (t.IsArray) return !inList && t.GetArrayRank() == 1 && Serializable(t.GetElementType(), true);
            if (t.IsGenericType && t.GetGenericTypeDefinition() == typeof(List<>)) return !inList && Serializable(t.GetGenericArguments()[0], true);
            // Nested generic types (other than List<T>) are skipped, as the game's Unity version does.
            return !t.IsGenericType && SerializableClass(t);
        }
        internal static bool SerializableClass(Type t) => (t.Attributes & TypeAttributes.Serializable) != 0 && !t.IsAbstract
            && t.Assembly != typeof(object).Assembly && !typeof(Delegate).IsAssignableFrom(t);

        static void WriteObject(Utf8JsonWriter w, object obj, int depth)
        {
            (obj as ISerializationCallbackReceiver)?.OnBeforeSerialize();
            w.WriteStartObject();
            if (depth <= MaxDepth)
                foreach (FieldInfo f in Fields(obj.GetType()))
                {
                    w.WritePropertyName(f.Name);
                    WriteValue(w, f.GetValue(obj), f.FieldType, depth);
                }
            w.WriteEndObject();
        }

        static void WriteValue(Utf8JsonWriter w, object v, Type t, int depth)
        {
            if (t == typeof(string)) w.WriteStringValue((string)v ?? "");
            else if (t == typeof(bool)) w.WriteBooleanValue((bool)v);
            else if (t.IsEnum) w.WriteNumberValue(Convert.ToInt64(v));
            else if (t == typeof(float)) w.WriteNumberValue((float)v);
            else if (t == typeof(double)) w.WriteNumberValue((double)v);
            else if (t == typeof(ulong)) w.WriteNumberValue((ulong)v);
            else if (t == typeof(char)) w.WriteNumberValue((char)v);
            else if (t.IsPrimitive) w.WriteNumberValue(Convert.ToInt64(v));
            else if (typeof(Object).IsAssignableFrom(t))
            {
                w.WriteStartObject();
                w.WriteNumber("instanceID", v is Object o && o ? o.GetInstanceID() : 0);
                w.WriteEndObject();
            }
            else if (t.IsArray || t.IsGenericType && t.GetGenericTypeDefinition() == typeof(List<>))
            {
                Type e = t.IsArray ? t.GetElementType() : t.GetGenericArguments()[0];
                w.WriteStartArray();
                if (v != null) foreach (object item in (IEnumerable)v) WriteValue(w, item, e, depth);
                w.WriteEndArray();
            }
            else WriteObject(w, v ?? New(t), depth + 1);
        }

        static void ReadObject(JsonElement json, object obj, int depth)
        {
            if (depth <= MaxDepth)
                foreach (FieldInfo f in Fields(obj.GetType()))
                    if (json.TryGetProperty(f.Name, out JsonElement e))
                        f.SetValue(obj, ReadValue(e, f.FieldType, f.GetValue(obj), depth));
            (obj as ISerializationCallbackReceiver)?.OnAfterDeserialize();
        }

        static object ReadValue(JsonElement e, Type t, object old, int depth)
        {
            switch (e.ValueKind)
            {
                case JsonValueKind.String when t == typeof(string): return e.GetString();
                case JsonValueKind.True:
                case JsonValueKind.False: return t == typeof(bool) ? e.GetBoolean() : old;
                case JsonValueKind.Number when t.IsEnum: return Enum.ToObject(t, e.GetInt64());
                case JsonValueKind.Number when t.IsPrimitive && t != typeof(bool):
                    return t == typeof(float) || t == typeof(double) ? Convert.ChangeType(e.GetDouble(), t)
                        : Convert.ChangeType(e.TryGetInt64(out long l) ? l : (long)e.GetDouble(), t);
                case JsonValueKind.Array when t.IsArray || t.IsGenericType && t.GetGenericTypeDefinition() == typeof(List<>):
                    Type et = t.IsArray ? t.GetElementType() : t.GetGenericArguments()[0];
                    var items = e.EnumerateArray().Select(x => ReadValue(x, et, null, depth)).ToList();
                    if (t.IsArray)
                    {
                        Array a = Array.CreateInstance(et, items.Count);
                        for (int i = 0; i < items.Count; i++) a.SetValue(items[i], i);
                        return a;
                    }
                    var list = (IList)Activator.CreateInstance(t);
                    foreach (object item in items) list.Add(item);
                    return list;
                case JsonValueKind.Object when !typeof(Object).IsAssignableFrom(t) && !t.IsPrimitive && t != typeof(string):
                    object target = old ?? New(t);
                    ReadObject(e, target, depth + 1);
                    return target;
            }
            return old ?? (t.IsValueType ? Activator.CreateInstance(t) : null);
        }
    }
}
