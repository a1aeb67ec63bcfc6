/*
 * Reads optional values from a LitJson object with fixed defaults, and writes name-value pairs.
 * Each Opt method looks its key up through Opt. Opt unwraps the JsonData into a plain string, int,
 * long, double or bool through Value. The Opt method then converts that value with Convert under
 * the invariant culture, unless IsEmpty says the default applies.
 */
using System;
using System.Globalization;
using LitJson;

/// <summary>
/// LitJson扩展: optional reads with the defaults of the Hashtable parsers (JsonUtils): a missing,
/// null or empty value gives 0, "", false or DateTime.MinValue. Data that is not an object, or a
/// value that does not convert, throws, as Convert does.
/// </summary>
public static class LitJsonExtension
{
    public static string OptString(this JsonData data, string key)
    {
        // A missing key or JSON null gives "". A number is turned into text, so a double 2.5 gives
        // "2.5".
        var value = Opt(data, key);
        return value == null ? string.Empty : Convert.ToString(value, CultureInfo.InvariantCulture);
    }

    public static int OptInt32(this JsonData data, string key)
    {
        var value = Opt(data, key);
        // Convert.ToInt32 rounds a double to the nearest even integer, so 2.5 gives 2 and 3.5
        // gives 4. A long outside the Int32 range throws OverflowException.
        return IsEmpty(value) ? 0 : Convert.ToInt32(value, CultureInfo.InvariantCulture);
    }

    public static long OptInt64(this JsonData data, string key)
    {
        var value = Opt(data, key);
        return IsEmpty(value) ? 0 : Convert.ToInt64(value, CultureInfo.InvariantCulture);
    }

    public static float OptSingle(this JsonData data, string key)
    {
        var value = Opt(data, key);
        return IsEmpty(value) ? 0 : Convert.ToSingle(value, CultureInfo.InvariantCulture);
    }

    public static bool OptBoolean(this JsonData data, string key)
    {
        var value = Opt(data, key);
        // A string must read "true" or "false", in any case. A number is true when it is not zero.
        return !IsEmpty(value) && Convert.ToBoolean(value, CultureInfo.InvariantCulture);
    }

    /// <summary>
    /// Dates come as "yyyy-MM-dd HH:mm:ss".
    /// </summary>
    public static DateTime OptDateTime(this JsonData data, string key)
    {
        var value = Opt(data, key);
        return IsEmpty(value) ? DateTime.MinValue : Convert.ToDateTime(value, CultureInfo.InvariantCulture);
    }

    public static bool ContainsKeyAndNotNull(this JsonData data, string key)
    {
        // LitJson keeps a JSON null as a null entry, so a key that is present but null passes
        // ContainsKey and fails the second test.
        return data.ContainsKey(key) && data[key] != null;
    }

    public static float ToSingle(this JsonData data)
    {
        // Value gives null for null, array or object data, and Convert.ToSingle turns null into 0.
        return Convert.ToSingle(Value(data), CultureInfo.InvariantCulture);
    }

    public static void WriteProperty(this JsonWriter writer, string name, long value)
    {
        // JsonWriter expects the property name before each value inside an object.
        writer.WritePropertyName(name);
        writer.Write(value);
    }

    public static void WriteProperty(this JsonWriter writer, string name, string value)
    {
        writer.WritePropertyName(name);
        writer.Write(value);
    }

    private static object Opt(JsonData data, string key)
    {
        // ContainsKey throws unless data is an object, so non-object data fails here.
        return data.ContainsKey(key) ? Value(data[key]) : null;
    }

    private static object Value(JsonData data)
    {
        if (data == null) return null;
        IJsonWrapper value = data;
        // IsInt is tested before IsLong, so a number that fits Int32 comes back as int. Arrays and
        // objects fall through to null.
        if (data.IsString) return value.GetString();
        if (data.IsInt) return value.GetInt();
        if (data.IsLong) return value.GetLong();
        if (data.IsDouble) return value.GetDouble();
        if (data.IsBoolean) return value.GetBoolean();
        return null;
    }

    private static bool IsEmpty(object value)
    {
        // Only null and the exact empty string count as empty. A string of spaces goes on to
        // Convert.
        return value == null || "".Equals(value);
    }
}
