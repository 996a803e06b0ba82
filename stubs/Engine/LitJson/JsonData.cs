// Stand-in for LitJson's JsonData, JsonType, JsonMapper, JsonReader and JsonException, over System.Text.Json.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Text;
using System.Text.Json;

namespace LitJson
{
    public enum JsonType { None, Object, Array, String, Int, Long, Double, Boolean }

    public class JsonException : Exception
    {
        public JsonException(string message, Exception inner = null) : base(message, inner) { }
    }

    public class JsonReader
    {
        internal readonly string Text;
        public JsonReader(string json) { Text = json; }
    }

    public static class JsonMapper
    {
        public static JsonData ToObject(string json)
        {
            try
            {
                // Comments and single-quoted strings throw a JsonException here, while LitJson's
                // own reader accepts both by default.
                using (JsonDocument doc = JsonDocument.Parse(json ?? string.Empty, new JsonDocumentOptions { AllowTrailingCommas = true }))
                {
                    return JsonData.From(doc.RootElement);
                }
            }
            catch (System.Text.Json.JsonException e)
            {
                throw new JsonException("Invalid JSON: " + e.Message, e);
            }
        }

        public static JsonData ToObject(JsonReader reader) { return ToObject(reader.Text); }

        public static string ToJson(JsonData data) { return data == null ? "null" : data.ToJson(); }
    }

    /// A JSON value: object (ordered keys), array, string, int, long, double or boolean.
    /// As in LitJson, reading a missing key throws KeyNotFoundException and a JSON null reads as a null reference.
    public class JsonData
    {
        /// <summary>
        /// LitJson's JsonData implements IList, IDictionary and IEquatable. This class implements
        /// none and keeps reference equality, so neither foreach over a value nor comparing two
        /// values by content works here.
        /// </summary>
        private JsonType type;
        private object value;
        private Dictionary<string, JsonData> members;
        private List<string> order;
        private List<JsonData> items;

        public JsonData() { }
        public JsonData(bool v) { type = JsonType.Boolean; value = v; }
        public JsonData(int v) { type = JsonType.Int; value = v; }
        public JsonData(long v) { type = JsonType.Long; value = v; }
        public JsonData(double v) { type = JsonType.Double; value = v; }
        public JsonData(string v) { type = JsonType.String; value = v; }
        public JsonData(object v)
        {
            if (v is JsonData d) { type = d.type; value = d.value; members = d.members; order = d.order; items = d.items; }
            else if (v is bool b) { type = JsonType.Boolean; value = b; }
            else if (v is int i) { type = JsonType.Int; value = i; }
            else if (v is long l) { type = JsonType.Long; value = l; }
            else if (v is ulong u) { type = JsonType.Long; value = (long)u; }
            else if (v is float f) { type = JsonType.Double; value = (double)f; }
            else if (v is double db) { type = JsonType.Double; value = db; }
            else if (v is string s) { type = JsonType.String; value = s; }
            else if (v != null) throw new ArgumentException("Unable to wrap " + v.GetType().Name + " with JsonData");
        }

        public static implicit operator JsonData(bool v) { return new JsonData(v); }
        public static implicit operator JsonData(int v) { return new JsonData(v); }
        public static implicit operator JsonData(long v) { return new JsonData(v); }
        public static implicit operator JsonData(double v) { return new JsonData(v); }
        public static implicit operator JsonData(string v) { return new JsonData(v); }

        public static explicit operator bool(JsonData d) { return (bool)d.Scalar(JsonType.Boolean); }
        public static explicit operator int(JsonData d) { return (int)d.Scalar(JsonType.Int); }
        public static explicit operator long(JsonData d) { return d.type == JsonType.Int ? (int)d.value : (long)d.Scalar(JsonType.Long); }
        public static explicit operator double(JsonData d) { return (double)d.Scalar(JsonType.Double); }
        public static explicit operator string(JsonData d) { return d == null ? null : (string)d.Scalar(JsonType.String); }

        private object Scalar(JsonType wanted)
        {
            if (type != wanted) throw new InvalidCastException("Instance of JsonData doesn't hold a " + wanted);
            return value;
        }

        public JsonType GetJsonType() { return type; }
        public void SetJsonType(JsonType t)
        {
            if (type == t) return;
            type = t; value = null; members = null; order = null; items = null;
            if (t == JsonType.Object) { members = new Dictionary<string, JsonData>(); order = new List<string>(); }
            if (t == JsonType.Array) items = new List<JsonData>();
        }

        public bool IsArray { get { return type == JsonType.Array; } }
        public bool IsObject { get { return type == JsonType.Object; } }
        public bool IsString { get { return type == JsonType.String; } }
        public bool IsInt { get { return type == JsonType.Int; } }
        public bool IsLong { get { return type == JsonType.Long; } }
        public bool IsDouble { get { return type == JsonType.Double; } }
        public bool IsBoolean { get { return type == JsonType.Boolean; } }

        public int Count
        {
            get
            {
                if (type == JsonType.Array) return items.Count;
                if (type == JsonType.Object) return members.Count;
                throw new InvalidOperationException("Instance of JsonData is not a list or a dictionary");
            }
        }

        public ICollection<string> Keys { get { AsObject(); return order; } }

        public JsonData this[string key]
        {
            get { AsObject(); return members[key]; }
            set
            {
                AsObject();
                if (!members.ContainsKey(key)) order.Add(key);
                members[key] = value;
            }
        }

        public JsonData this[int index]
        {
            get
            {
                if (type == JsonType.Object) return members[order[index]];
                AsArray(); return items[index];
            }
            set
            {
                if (type == JsonType.Object) { members[order[index]] = value; return; }
                AsArray(); items[index] = value;
            }
        }

        public int Add(object v)
        {
            AsArray();
            items.Add(v == null || v is JsonData ? (JsonData)v : new JsonData(v));
            return items.Count - 1;
        }

        private void AsObject()
        {
            if (type == JsonType.None) SetJsonType(JsonType.Object);
            if (type != JsonType.Object) throw new InvalidOperationException("Instance of JsonData is not a dictionary");
        }

        private void AsArray()
        {
            if (type == JsonType.None) SetJsonType(JsonType.Array);
            if (type != JsonType.Array) throw new InvalidOperationException("Instance of JsonData is not a list");
        }

        internal static JsonData From(JsonElement e)
        {
            switch (e.ValueKind)
            {
                case JsonValueKind.Object:
                    JsonData o = new JsonData();
                    o.SetJsonType(JsonType.Object);
                    foreach (JsonProperty p in e.EnumerateObject()) o[p.Name] = From(p.Value);
                    return o;
                case JsonValueKind.Array:
                    JsonData a = new JsonData();
                    a.SetJsonType(JsonType.Array);
                    foreach (JsonElement item in e.EnumerateArray()) a.items.Add(From(item));
                    return a;
                case JsonValueKind.String: return new JsonData(e.GetString());
                case JsonValueKind.True: return new JsonData(true);
                case JsonValueKind.False: return new JsonData(false);
                case JsonValueKind.Number:
                    if (e.TryGetInt32(out int i)) return new JsonData(i);
                    if (e.TryGetInt64(out long l)) return new JsonData(l);
                    return new JsonData(e.GetDouble());
                default: return null;
            }
        }

        public string ToJson()
        {
            StringBuilder sb = new StringBuilder();
            Write(sb, this);
            return sb.ToString();
        }

        private static void Write(StringBuilder sb, JsonData d)
        {
            if (d == null) { sb.Append("null"); return; }
            switch (d.type)
            {
                case JsonType.Object:
                    sb.Append('{');
                    for (int i = 0; i < d.order.Count; i++)
                    {
                        if (i > 0) sb.Append(',');
                        sb.Append(JsonSerializer.Serialize(d.order[i])).Append(':');
                        Write(sb, d.members[d.order[i]]);
                    }
                    sb.Append('}');
                    break;
                case JsonType.Array:
                    sb.Append('[');
                    for (int i = 0; i < d.items.Count; i++)
                    {
                        if (i > 0) sb.Append(',');
                        Write(sb, d.items[i]);
                    }
                    sb.Append(']');
                    break;
                case JsonType.String: sb.Append(JsonSerializer.Serialize((string)d.value, Options)); break;
                case JsonType.Boolean: sb.Append((bool)d.value ? "true" : "false"); break;
                // A whole double such as 2.0 is written as 2, while LitJson's writer adds .0 so it
                // reads back as a double.
                case JsonType.Double: sb.Append(((double)d.value).ToString("R", CultureInfo.InvariantCulture)); break;
                case JsonType.None: sb.Append("null"); break;
                default: sb.Append(Convert.ToString(d.value, CultureInfo.InvariantCulture)); break;
            }
        }

        private static readonly JsonSerializerOptions Options = new JsonSerializerOptions { Encoder = System.Text.Encodings.Web.JavaScriptEncoder.UnsafeRelaxedJsonEscaping };

        public override string ToString()
        {
            switch (type)
            {
                case JsonType.String: return (string)value;
                case JsonType.Object: return "JsonData object";
                case JsonType.Array: return "JsonData array";
                case JsonType.None: return "Uninitialized JsonData";
                default: return Convert.ToString(value, CultureInfo.InvariantCulture);
            }
        }
    }
}
