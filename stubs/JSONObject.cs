// Stand-in for the JSONObject plug-in (global class JSONObject): a JSON value tree that reads JSON
// text (parsing handed to System.Text.Json) and writes it back as JSON.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Text;
using System.Text.Encodings.Web;
using System.Text.Json;
using UnityEngine;

public class JSONObject
{
    /// <summary>
    /// The value kind is private here, so of the plugin's kind tests only IsNull is offered, where
    /// the plugin also exposes a public type field and tests such as IsNumber and IsString.
    /// </summary>
    enum Kind { Null, String, Number, Bool, Object, Array }

    static readonly JsonSerializerOptions Writing = new JsonSerializerOptions { Encoder = JavaScriptEncoder.UnsafeRelaxedJsonEscaping };
    Kind kind;
    public List<JSONObject> list;
    public List<string> keys;
    public string str;
    public double n;
    public bool b;

    public float f { get { return (float)n; } }
    public bool IsNull { get { return kind == Kind.Null; } }

    JSONObject() { }

    public JSONObject(string json)
    {
        JSONObject parsed = Parse(json);
        kind = parsed.kind; list = parsed.list; keys = parsed.keys; str = parsed.str; n = parsed.n; b = parsed.b;
    }

    public static JSONObject Create() { return new JSONObject(); }

    public static JSONObject Create(string json) { return new JSONObject(json); }

    /// <summary>Depth and strictness options are accepted; parsing is always complete and lenient.</summary>
    public static JSONObject Create(string json, int maxDepth, bool storeExcessLevels, bool strict) { return new JSONObject(json); }

    /// <summary>Text that is not JSON gives a null value (with a warning), as an empty text does.</summary>
    static JSONObject Parse(string json)
    {
        if (string.IsNullOrWhiteSpace(json)) return new JSONObject();
        try
        {
            var options = new JsonDocumentOptions { AllowTrailingCommas = true, CommentHandling = JsonCommentHandling.Skip };
            using (var doc = JsonDocument.Parse(json, options)) return From(doc.RootElement);
        }
        catch (JsonException e)
        {
            Debug.LogWarning("[JSONObject] not valid JSON: " + e.Message);
            return new JSONObject();
        }
    }

    static JSONObject From(JsonElement e)
    {
        var j = new JSONObject();
        switch (e.ValueKind)
        {
            case JsonValueKind.String: j.kind = Kind.String; j.str = e.GetString(); break;
            case JsonValueKind.Number: j.kind = Kind.Number; j.n = e.GetDouble(); break;
            case JsonValueKind.True: case JsonValueKind.False: j.kind = Kind.Bool; j.b = e.GetBoolean(); break;
            case JsonValueKind.Array:
                j.kind = Kind.Array; j.list = new List<JSONObject>();
                foreach (var item in e.EnumerateArray()) j.list.Add(From(item));
                break;
            case JsonValueKind.Object:
                j.kind = Kind.Object; j.list = new List<JSONObject>(); j.keys = new List<string>();
                foreach (var p in e.EnumerateObject()) { j.keys.Add(p.Name); j.list.Add(From(p.Value)); }
                break;
        }
        return j;
    }

    /// <summary>The field of that name, or null when this object has none.</summary>
    public JSONObject this[string key]
    {
        get
        {
            int i = keys == null ? -1 : keys.IndexOf(key);
            return i < 0 ? null : list[i];
        }
    }

    public bool HasField(string key) { return keys != null && keys.Contains(key); }

    public void AddField(string key, string value) { AddField(key, value == null ? new JSONObject() : new JSONObject { kind = Kind.String, str = value }); }
    public void AddField(string key, int value) { AddField(key, new JSONObject { kind = Kind.Number, n = value }); }
    public void AddField(string key, bool value) { AddField(key, new JSONObject { kind = Kind.Bool, b = value }); }

    public void AddField(string key, JSONObject value)
    {
        if (kind != Kind.Object) { kind = Kind.Object; list = new List<JSONObject>(); keys = new List<string>(); }
        keys.Add(key);
        list.Add(value ?? new JSONObject());
    }

    public void Add(int value)
    {
        if (kind != Kind.Array) { kind = Kind.Array; list = new List<JSONObject>(); keys = null; }
        list.Add(new JSONObject { kind = Kind.Number, n = value });
    }

    /// <summary>The fields of an object with their plain values (string, double, bool, null; nested values stay JSONObject).</summary>
    public Dictionary<string, object> ToDictionary()
    {
        var result = new Dictionary<string, object>();
        if (kind != Kind.Object) return result;
        for (int i = 0; i < keys.Count; i++)
        {
            var v = list[i];
            switch (v.kind)
            {
                case Kind.String: result[keys[i]] = v.str; break;
                case Kind.Number: result[keys[i]] = v.n; break;
                case Kind.Bool: result[keys[i]] = v.b; break;
                case Kind.Null: result[keys[i]] = null; break;
                default: result[keys[i]] = v; break;
            }
        }
        return result;
    }

    public override string ToString()
    {
        var sb = new StringBuilder();
        Write(sb);
        return sb.ToString();
    }

    void Write(StringBuilder sb)
    {
        switch (kind)
        {
            case Kind.Null: sb.Append("null"); break;
            case Kind.String: sb.Append(JsonSerializer.Serialize(str, Writing)); break;
            case Kind.Bool: sb.Append(b ? "true" : "false"); break;
            case Kind.Number:
                if (double.IsNaN(n) || double.IsInfinity(n)) sb.Append("null");
                else sb.Append(n.ToString("R", CultureInfo.InvariantCulture));
                break;
            case Kind.Array:
            case Kind.Object:
                sb.Append(kind == Kind.Array ? '[' : '{');
                for (int i = 0; i < list.Count; i++)
                {
                    if (i > 0) sb.Append(',');
                    if (kind == Kind.Object) sb.Append(JsonSerializer.Serialize(keys[i], Writing)).Append(':');
                    list[i].Write(sb);
                }
                sb.Append(kind == Kind.Array ? ']' : '}');
                break;
        }
    }
}
