using System;
using System.Collections.Generic;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

namespace Evolution.Webservice.CustomConverters
{
    /// <summary>
    /// Reads a JSON object into a dictionary, and an empty array, as the server sends for an
    /// empty dictionary, into an empty one.
    /// </summary>
    public class DictionaryOrEmptyArrayConverter<TKey, TValue> : JsonConverter
    {
        public override bool CanConvert(Type objectType)
        {
            return typeof(IDictionary<TKey, TValue>).IsAssignableFrom(objectType);
        }

        public override object ReadJson(JsonReader reader, Type objectType, object existingValue, JsonSerializer serializer)
        {
            if (reader.TokenType == JsonToken.Null)
                return null;
            if (reader.TokenType == JsonToken.StartArray)
            {
                JArray.Load(reader);
                return new Dictionary<TKey, TValue>();
            }
            return serializer.Deserialize<Dictionary<TKey, TValue>>(reader);
        }

        public override void WriteJson(JsonWriter writer, object value, JsonSerializer serializer)
        {
            serializer.Serialize(writer, value);
        }
    }
}
