using System;
using Newtonsoft.Json;

namespace Bellanor.Core
{
    /// <summary>
    /// IJsonSerializer on Json.NET with its default settings; the types' own Json attributes decide
    /// what is written.
    /// </summary>
    public class KoJsonSerializer : IJsonSerializer
    {
        public string Serialize(object obj, bool indented)
        {
            return JsonConvert.SerializeObject(obj, indented ? Formatting.Indented : Formatting.None);
        }

        public object Deserialize(string json)
        {
            return JsonConvert.DeserializeObject(json);
        }

        public object Deserialize(string json, Type type)
        {
            return JsonConvert.DeserializeObject(json, type);
        }

        public T Deserialize<T>(string json)
        {
            return JsonConvert.DeserializeObject<T>(json);
        }
    }
}
