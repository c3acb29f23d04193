// Stand-in for the JSONObject library: a tree of JSON values. Text is parsed with System.Text.Json's
// JsonDocument (comments and trailing commas are allowed); text that is not JSON gives a
// NULL object, as the library does, instead of throwing. ToString prints compact JSON through Utf8JsonWriter;
// whole numbers print as integers (exactly, also past float precision), others as the float `n`.
using System;
using System.Collections.Generic;
using System.IO;
using System.Text;
using System.Text.Encodings.Web;
using System.Text.Json;

/// <summary>
/// Holds one JSON value: a type tag with a float n, string str or bool b, and, for objects and
/// arrays, parallel lists of keys and child values. The string constructor parses through
/// JsonDocument and hands the root to Load, which recurses into each child; a parse error leaves a
/// NULL value with no children. A number also keeps an exact long when it is whole and below 9e18
/// in size, and Write prints that long instead of the float. AddField and Add turn a NULL value
/// into an OBJECT or ARRAY on first use and throw for any other type, and AddField with an existing
/// name replaces that field's value.
/// </summary>
public class JSONObject
{
    public enum Type { NULL, STRING, NUMBER, OBJECT, ARRAY, BOOL }

    public float n;
    public string str;
    public bool b;

    Type _type = Type.NULL;
    long? _whole;
    readonly List<string> _keys = new List<string>();
    readonly List<JSONObject> _values = new List<JSONObject>();

    public JSONObject()
    {
    }

    public JSONObject(Type t)
    {
        _type = t;
    }

    public JSONObject(string str)
    {
        JsonDocumentOptions options = new JsonDocumentOptions
        {
            AllowTrailingCommas = true,
            CommentHandling = JsonCommentHandling.Skip,
        };
        try
        {
            using (JsonDocument doc = JsonDocument.Parse(str ?? string.Empty, options))
                Load(doc.RootElement);
        }
        catch (JsonException)
        {
            _type = Type.NULL;
            _keys.Clear();
            _values.Clear();
        }
    }

    public float f
    {
        get { return n; }
    }

    public int Count
    {
        get { return _values.Count; }
    }

    public JSONObject this[int index]
    {
        get { return index >= 0 && index < _values.Count ? _values[index] : null; }
    }

    public JSONObject this[string index]
    {
        get { return GetField(index); }
    }

    public bool HasField(string name)
    {
        return _type == Type.OBJECT && _keys.Contains(name);
    }

    public JSONObject GetField(string name)
    {
        int i = _type == Type.OBJECT ? _keys.IndexOf(name) : -1;
        return i >= 0 ? _values[i] : null;
    }

    // Sets the field, replacing a field of the same name. A NULL object becomes an OBJECT.
    public void AddField(string name, JSONObject obj)
    {
        if (_type == Type.NULL)
            _type = Type.OBJECT;
        if (_type != Type.OBJECT)
            throw new InvalidOperationException("AddField on a JSONObject of type " + _type);
        if (obj == null)
            obj = new JSONObject();
        int i = _keys.IndexOf(name);
        if (i >= 0)
        {
            _values[i] = obj;
            return;
        }
        _keys.Add(name);
        _values.Add(obj);
    }

    public void AddField(string name, int val) { AddField(name, Number(val)); }
    public void AddField(string name, float val) { AddField(name, Number(val)); }
    public void AddField(string name, bool val) { AddField(name, Bool(val)); }
    public void AddField(string name, string val) { AddField(name, Text(val)); }

    // Appends to the array. A NULL object becomes an ARRAY.
    public void Add(JSONObject obj)
    {
        if (_type == Type.NULL)
            _type = Type.ARRAY;
        if (_type != Type.ARRAY)
            throw new InvalidOperationException("Add on a JSONObject of type " + _type);
        _values.Add(obj ?? new JSONObject());
    }

    public void Add(int val) { Add(Number(val)); }

    public override string ToString()
    {
        JsonWriterOptions options = new JsonWriterOptions { Encoder = JavaScriptEncoder.UnsafeRelaxedJsonEscaping };
        using (MemoryStream stream = new MemoryStream())
        {
            using (Utf8JsonWriter writer = new Utf8JsonWriter(stream, options))
                Write(writer);
            return Encoding.UTF8.GetString(stream.ToArray());
        }
    }

    void Write(Utf8JsonWriter writer)
    {
        switch (_type)
        {
            case Type.STRING:
                writer.WriteStringValue(str);
                break;
            case Type.NUMBER:
                if (_whole.HasValue)
                    writer.WriteNumberValue(_whole.Value);
                else if (float.IsFinite(n))
                    writer.WriteNumberValue(n);
                else
                    writer.WriteNullValue();
                break;
            case Type.BOOL:
                writer.WriteBooleanValue(b);
                break;
            case Type.OBJECT:
                writer.WriteStartObject();
                for (int i = 0; i < _keys.Count; i++)
                {
                    writer.WritePropertyName(_keys[i]);
                    _values[i].Write(writer);
                }
                writer.WriteEndObject();
                break;
            case Type.ARRAY:
                writer.WriteStartArray();
                foreach (JSONObject value in _values)
                    value.Write(writer);
                writer.WriteEndArray();
                break;
            default:
                writer.WriteNullValue();
                break;
        }
    }

    void Load(JsonElement e)
    {
        switch (e.ValueKind)
        {
            case JsonValueKind.Object:
                _type = Type.OBJECT;
                foreach (JsonProperty p in e.EnumerateObject())
                {
                    JSONObject child = new JSONObject();
                    child.Load(p.Value);
                    AddField(p.Name, child);
                }
                break;
            case JsonValueKind.Array:
                _type = Type.ARRAY;
                foreach (JsonElement item in e.EnumerateArray())
                {
                    JSONObject child = new JSONObject();
                    child.Load(item);
                    _values.Add(child);
                }
                break;
            case JsonValueKind.String:
                _type = Type.STRING;
                str = e.GetString();
                break;
            case JsonValueKind.Number:
                long whole;
                if (e.TryGetInt64(out whole))
                    SetWhole(whole);
                else
                    SetNumber(e.GetDouble());
                break;
            case JsonValueKind.True:
            case JsonValueKind.False:
                _type = Type.BOOL;
                b = e.GetBoolean();
                break;
            default:
                _type = Type.NULL;
                break;
        }
    }

    void SetWhole(long value)
    {
        _type = Type.NUMBER;
        n = value;
        _whole = value;
    }

    void SetNumber(double value)
    {
        _type = Type.NUMBER;
        n = (float)value;
        _whole = Math.Floor(value) == value && Math.Abs(value) < 9e18 ? (long)value : (long?)null;
    }

    static JSONObject Number(long value)
    {
        JSONObject obj = new JSONObject();
        obj.SetWhole(value);
        return obj;
    }

    static JSONObject Number(double value)
    {
        JSONObject obj = new JSONObject();
        obj.SetNumber(value);
        return obj;
    }

    static JSONObject Bool(bool value)
    {
        JSONObject obj = new JSONObject(Type.BOOL);
        obj.b = value;
        return obj;
    }

    static JSONObject Text(string value)
    {
        if (value == null)
            return new JSONObject();
        JSONObject obj = new JSONObject(Type.STRING);
        obj.str = value;
        return obj;
    }
}
