// Stand-in for the MiniJSON helper (outside code, not rebuilt): hands on to Newtonsoft.Json.
// Objects decode to Hashtable, arrays to ArrayList, numbers to double; bad input gives null.
using System;
using System.Collections;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

namespace MiniJson
{
    public partial class MiniJSON
    {
        public static object jsonDecode(string json)
        {
            if (json == null) return null;
            try
            {
                using (var reader = new JsonTextReader(new System.IO.StringReader(json)) { DateParseHandling = DateParseHandling.None, FloatParseHandling = FloatParseHandling.Double })
                {
                    JToken token = JToken.ReadFrom(reader);
                    if (reader.Read()) return null;
                    return Convert(token);
                }
            }
            catch (JsonException)
            {
                return null;
            }
        }

        static object Convert(JToken token)
        {
            switch (token.Type)
            {
                case JTokenType.Object:
                    var table = new Hashtable();
                    foreach (JProperty p in ((JObject)token).Properties()) table[p.Name] = Convert(p.Value);
                    return table;
                case JTokenType.Array:
                    var list = new ArrayList();
                    foreach (JToken t in (JArray)token) list.Add(Convert(t));
                    return list;
                case JTokenType.Integer:
                case JTokenType.Float:
                    return System.Convert.ToDouble(((JValue)token).Value, System.Globalization.CultureInfo.InvariantCulture);
                case JTokenType.Boolean:
                    return (bool)token;
                case JTokenType.Null:
                case JTokenType.Undefined:
                    return null;
                default:
                    return token.ToString();
            }
        }

        public static string jsonEncode(object json)
        {
            return JsonConvert.SerializeObject(json);
        }
    }
}
