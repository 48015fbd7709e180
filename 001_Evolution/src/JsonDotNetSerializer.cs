/*
 * Implements ISerializer with Newtonsoft.Json's static JsonConvert and default settings.
 */
using Newtonsoft.Json;
using System;

namespace Evolution
{
    public class JsonDotNetSerializer : ISerializer
    {
        /// <summary>
        /// The type argument is ignored, so the output is the JSON of the value's runtime type.
        /// </summary>
        public string Serialize(object value, Type type)
        {
            return JsonConvert.SerializeObject(value);
        }

        public T Deserialize<T>(string json)
        {
            return JsonConvert.DeserializeObject<T>(json);
        }

        public object Deserialize(string json, Type type)
        {
            return JsonConvert.DeserializeObject(json, type);
        }

        /// <summary>
        /// prettyJson is ignored here, so the output is always compact JSON.
        /// </summary>
        public string Serialize<T>(T value, bool prettyJson = false)
        {
            return JsonConvert.SerializeObject(value);
        }
    }
}
