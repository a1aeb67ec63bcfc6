using System.Collections.Generic;

/// <summary>
/// One server request as the Action classes build it: commandType is the "/Area/Command" path,
/// baseUrl the full address (GET parameters are appended to it when sent).
/// </summary>
public class HttpTask
{
    public string commandType;
    public string baseUrl;
    public HttpMethod httpMethod;
    /// <summary>May stay null: no headers are added.</summary>
    public Dictionary<string, string> headers;
    /// <summary>Empty unless set; some tasks send none.</summary>
    public List<HttpParameter> parameters = new List<HttpParameter>();
}
