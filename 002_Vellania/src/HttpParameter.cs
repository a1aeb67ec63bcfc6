using System;
using System.Globalization;

/// <summary>
/// One request field. The value is sent as invariant text (a float use time never gets a decimal
/// comma); a null value is sent as an empty string.
/// </summary>
public class HttpParameter
{
    public string key;
    public string value;

    public HttpParameter(string key, object value)
    {
        this.key = key;
        this.value = Convert.ToString(value, CultureInfo.InvariantCulture) ?? string.Empty;
    }
}
