using System;
using System.Collections.Generic;
using System.Text;
using UnityEngine;

/// <summary>
/// Turns a task's parameters into a query string (GET) or a form (POST).
/// </summary>
public static class HttpUtility
{
    /// <summary>
    /// "key=value&..." with both parts escaped; null or empty parameters give an empty string, so
    /// no '?' is added.
    /// </summary>
    public static string BuildQueryString(List<HttpParameter> parameters)
    {
        var builder = new StringBuilder();
        if (parameters != null)
        {
            foreach (var p in parameters)
            {
                if (builder.Length > 0)
                {
                    builder.Append('&');
                }
                builder.Append(Uri.EscapeDataString(p.key)).Append('=').Append(Uri.EscapeDataString(p.value ?? string.Empty));
            }
        }
        return builder.ToString();
    }

    public static WWWForm BuildQueryWWWForm(List<HttpParameter> parameters)
    {
        var form = new WWWForm();
        if (parameters != null)
        {
            foreach (var p in parameters)
            {
                form.AddField(p.key, p.value ?? string.Empty);
            }
        }
        return form;
    }
}
