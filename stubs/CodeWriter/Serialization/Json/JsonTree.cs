// Stand-in helper for the framework's JSON handling (plain replacement over System.Text.Json):
// parses JSON text into plain values and writes them back. Objects become
// Dictionary<string, object> (or JSONObject), arrays List<object>, numbers long or double.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using System.Text;
using System.Text.Encodings.Web;
using System.Text.Json;

namespace CodeWriter.Serialization.Json
{
    internal static class JsonTree
    {
        private static readonly JsonDocumentOptions m_options = new JsonDocumentOptions
        {
            AllowTrailingCommas = true,
            CommentHandling = JsonCommentHandling.Skip
        };

        // Objects as JSONObject when jsonObjects is set, else as Dictionary<string, object> (keys
        // in file order).
        public static object Parse(string json, bool jsonObjects)
        {
            using (var doc = JsonDocument.Parse(json, m_options))
            {
                return Convert(doc.RootElement, jsonObjects);
            }
        }

        private static object Convert(JsonElement element, bool jsonObjects)
        {
            switch (element.ValueKind)
            {
                case JsonValueKind.Object:
                    if (jsonObjects)
                    {
                        var obj = JSONObject.CreateObject();
                        foreach (var p in element.EnumerateObject())
                        {
                            obj.AddField(p.Name, Convert(p.Value, true));
                        }
                        return obj;
                    }
                    var dict = new Dictionary<string, object>();
                    foreach (var p in element.EnumerateObject())
                    {
                        dict[p.Name] = Convert(p.Value, false);
                    }
                    return dict;
                case JsonValueKind.Array:
                    var list = new List<object>();
                    foreach (var item in element.EnumerateArray())
                    {
                        list.Add(Convert(item, jsonObjects));
                    }
                    return list;
                case JsonValueKind.String:
                    return element.GetString();
                case JsonValueKind.Number:
                    long l;
                    if (element.TryGetInt64(out l))
                    {
                        return l;
                    }
                    return element.GetDouble();
                case JsonValueKind.True:
                    return true;
                case JsonValueKind.False:
                    return false;
                default:
                    return null;
            }
        }

        public static string Write(object value)
        {
            var sb = new StringBuilder();
            Write(sb, value);
            return sb.ToString();
        }

        private static void Write(StringBuilder sb, object value)
        {
            if (value == null)
            {
                sb.Append("null");
            }
            else if (value is string s)
            {
                sb.Append(JsonSerializer.Serialize(s, StringOptions));
            }
            else if (value is bool b)
            {
                sb.Append(b ? "true" : "false");
            }
            else if (value is float f)
            {
                sb.Append(float.IsNaN(f) || float.IsInfinity(f) ? "0" : f.ToString("R", CultureInfo.InvariantCulture));
            }
            else if (value is double d)
            {
                sb.Append(double.IsNaN(d) || double.IsInfinity(d) ? "0" : d.ToString("R", CultureInfo.InvariantCulture));
            }
            else if (value is int || value is long || value is short || value is byte || value is uint
                || value is ulong || value is ushort || value is sbyte || value is decimal)
            {
                sb.Append(((IFormattable) value).ToString(null, CultureInfo.InvariantCulture));
            }
            else if (value is IEnumerable<KeyValuePair<string, object>> pairs)
            {
                WriteObject(sb, pairs);
            }
            else if (value is IEnumerable items)
            {
                sb.Append('[');
                var first = true;
                foreach (var item in items)
                {
                    if (!first)
                    {
                        sb.Append(',');
                    }
                    first = false;
                    Write(sb, item);
                }
                sb.Append(']');
            }
            else if (value is Enum)
            {
                sb.Append(JsonSerializer.Serialize(value.ToString(), StringOptions));
            }
            else
            {
                sb.Append(JsonSerializer.Serialize(System.Convert.ToString(value, CultureInfo.InvariantCulture), StringOptions));
            }
        }

        private static void WriteObject(StringBuilder sb, IEnumerable<KeyValuePair<string, object>> pairs)
        {
            sb.Append('{');
            var first = true;
            foreach (var pair in pairs)
            {
                if (!first)
                {
                    sb.Append(',');
                }
                first = false;
                sb.Append(JsonSerializer.Serialize(pair.Key, StringOptions));
                sb.Append(':');
                Write(sb, pair.Value);
            }
            sb.Append('}');
        }

        private static readonly JsonSerializerOptions StringOptions = new JsonSerializerOptions
        {
            Encoder = JavaScriptEncoder.UnsafeRelaxedJsonEscaping
        };
    }
}
