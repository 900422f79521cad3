// Stand-in for LitJSON (namespace LitJson), which no registry here serves. JsonData is a parsed
// JSON value (object, array, string, number, boolean; a JSON null reads as a C# null), read with
// indexers, Keys, the Is* tests and explicit casts; JsonMapper.ToObject parses a text into it and
// JsonWriter writes a JSON text into a StringBuilder. Parsing and writing are handed to Newtonsoft.Json.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Text;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

namespace LitJson
{
    public class JsonData : IEnumerable
    {
        private readonly JToken token;

        internal JsonData(JToken token)
        {
            this.token = token;
        }

        internal static JsonData Wrap(JToken token)
        {
            return token == null || token.Type == JTokenType.Null ? null : new JsonData(token);
        }

        public bool IsArray { get { return token.Type == JTokenType.Array; } }
        public bool IsString { get { return token.Type == JTokenType.String; } }
        public bool IsInt { get { return token.Type == JTokenType.Integer && IsInRange(int.MinValue, int.MaxValue); } }
        public bool IsLong { get { return token.Type == JTokenType.Integer && !IsInt && IsInRange(long.MinValue, long.MaxValue); } }
        public bool IsDouble { get { return token.Type == JTokenType.Float; } }

        public ICollection<string> Keys
        {
            get { return AsObject().Properties().Select(p => p.Name).ToList(); }
        }

        /// <summary>
        /// This indexer is read-only here, while LitJSON's indexers can also set values.
        /// </summary>
        public JsonData this[string name]
        {
            get
            {
                JToken value;
                if (!AsObject().TryGetValue(name, out value))
                    throw new KeyNotFoundException("The key '" + name + "' is not in the JSON object.");
                return Wrap(value);
            }
        }

        /// <summary>
        /// Indexing an object by position throws here, unlike LitJSON, which gives the value of the
        /// property at that index.
        /// </summary>
        public JsonData this[int index]
        {
            get
            {
                if (!IsArray) throw new InvalidOperationException("Instance of JsonData is not a list");
                return Wrap(((JArray)token)[index]);
            }
        }

        /// <summary>
        /// On an object this yields the property values, unlike LitJSON, which yields key-value
        /// pairs.
        /// </summary>
        public IEnumerator GetEnumerator()
        {
            if (IsArray) return ((JArray)token).Select(Wrap).GetEnumerator();
            return AsObject().Properties().Select(p => Wrap(p.Value)).GetEnumerator();
        }

        public static explicit operator string(JsonData data)
        {
            if (data.IsString) return (string)data.token;
            throw InvalidCast("a string");
        }

        public static explicit operator int(JsonData data)
        {
            if (data.IsInt) return (int)data.token;
            throw InvalidCast("an int");
        }

        public static explicit operator long(JsonData data)
        {
            if (data.token.Type == JTokenType.Integer && data.IsInRange(long.MinValue, long.MaxValue)) return (long)data.token;
            throw InvalidCast("a long");
        }

        /// <summary>
        /// This accepts an integer too, unlike LitJSON, whose cast throws unless the value was read
        /// as a double.
        /// </summary>
        public static explicit operator double(JsonData data)
        {
            if (data.token.Type == JTokenType.Float || data.token.Type == JTokenType.Integer) return (double)data.token;
            throw InvalidCast("a double");
        }

        public static explicit operator bool(JsonData data)
        {
            if (data.token.Type == JTokenType.Boolean) return (bool)data.token;
            throw InvalidCast("a boolean");
        }

        private JObject AsObject()
        {
            var obj = token as JObject;
            if (obj == null) throw new InvalidOperationException("Instance of JsonData is not a dictionary");
            return obj;
        }

        private bool IsInRange(decimal min, decimal max)
        {
            var value = ((JValue)token).Value;
            decimal d;
            try
            {
                d = Convert.ToDecimal(value, CultureInfo.InvariantCulture);
            }
            catch (OverflowException)
            {
                return false;
            }
            return d >= min && d <= max;
        }

        private static InvalidCastException InvalidCast(string what)
        {
            return new InvalidCastException("Instance of JsonData doesn't hold " + what);
        }
    }

    public static class JsonMapper
    {
        public static JsonData ToObject(string json)
        {
            using (var reader = new JsonTextReader(new StringReader(json)) { DateParseHandling = DateParseHandling.None })
            {
                return JsonData.Wrap(JToken.ReadFrom(reader));
            }
        }
    }

    public class JsonWriter
    {
        private readonly JsonTextWriter writer;

        public JsonWriter(StringBuilder sb)
        {
            writer = new JsonTextWriter(new StringWriter(sb, CultureInfo.InvariantCulture));
        }

        public void WriteObjectStart() { writer.WriteStartObject(); writer.Flush(); }
        public void WriteObjectEnd() { writer.WriteEndObject(); writer.Flush(); }
        public void WriteArrayStart() { writer.WriteStartArray(); writer.Flush(); }
        public void WriteArrayEnd() { writer.WriteEndArray(); writer.Flush(); }
        public void WritePropertyName(string name) { writer.WritePropertyName(name); writer.Flush(); }
        public void Write(string value) { writer.WriteValue(value); writer.Flush(); }
        public void Write(int value) { writer.WriteValue(value); writer.Flush(); }
        public void Write(long value) { writer.WriteValue(value); writer.Flush(); }
        public void Write(bool value) { writer.WriteValue(value); writer.Flush(); }
        public void Write(double value) { writer.WriteValue(value); writer.Flush(); }
        public void Write(decimal value) { writer.WriteValue(value); writer.Flush(); }
    }
}
