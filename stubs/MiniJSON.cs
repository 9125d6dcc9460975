// Stand-in for MiniJSON (MiniJSON.Json), handing the JSON work on to Newtonsoft.Json; Deserialize
// returns MiniJSON's shapes: Dictionary<string, object>, List<object>, long, double, string, bool, null.
using System.Collections.Generic;
using System.IO;
using System.Linq;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

namespace MiniJSON
{
    public static class Json
    {
        public static object Deserialize(string json)
        {
            if (json == null)
                return null;
            using var reader = new JsonTextReader(new StringReader(json)) { DateParseHandling = DateParseHandling.None };
            // Malformed JSON makes JToken.ReadFrom throw a JsonReaderException here, whereas
            // MiniJSON's Deserialize returns null for it.
            return ToObject(JToken.ReadFrom(reader));
        }

        public static string Serialize(object obj) => JsonConvert.SerializeObject(obj);

        static object ToObject(JToken token)
        {
            switch (token.Type)
            {
                case JTokenType.Object:
                    return ((JObject)token).Properties().ToDictionary(p => p.Name, p => ToObject(p.Value));
                case JTokenType.Array:
                    return token.Select(ToObject).ToList();
                case JTokenType.Integer:
                    return token.Value<long>();
                case JTokenType.Float:
                    return token.Value<double>();
                case JTokenType.Boolean:
                    return token.Value<bool>();
                case JTokenType.Null:
                    return null;
                default:
                    return token.ToString();
            }
        }
    }
}
