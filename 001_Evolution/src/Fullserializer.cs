/*
 * Adapts the FullSerializer library to ISerializer, routing every call through one shared static
 * fsSerializer. Serializing turns the value into fsData and prints it as compact or indented JSON.
 * Deserializing first parses the text into fsData and then maps that onto the target type. A
 * failure in any stage is thrown as an exception rather than returned to the caller.
 */
using FullSerializer;
using System;

namespace Evolution
{
    public class Fullserializer : ISerializer
    {
        public static readonly fsSerializer Internal = new fsSerializer();

        public string Serialize(object value, Type type)
        {
            fsData data;

            // AssertSuccessWithoutWarnings throws on warnings as well as on failure, so this
            // overload is stricter than the generic one below.
            Internal.TrySerialize(type, value, out data).AssertSuccessWithoutWarnings();
            return fsJsonPrinter.CompressedJson(data);
        }

        public string Serialize<T>(T value, bool prettyJson = false)
        {
            fsData data;

            var result = Internal.TrySerialize(value, out data);

            if (result.Failed)
                throw result.AsException;

            // Kind of calling convention. Unity Json saves pretty printed json where top elements are named "content" and more info
            // while FullSerializer uses "$content"

            if (data.IsDictionary && data.AsDictionary.ContainsKey("$content"))
                data = data.AsDictionary["$content"];

            if (!prettyJson)
                return fsJsonPrinter.CompressedJson(data);
            return fsJsonPrinter.PrettyJson(data);
        }

        public T Deserialize<T>(string json)
        {
            // Null or empty input returns default(T) without parsing, so it yields null for
            // reference types and zero for numbers.
            if (string.IsNullOrEmpty(json))
                return default(T);

            fsData data;
            var result = fsJsonParser.Parse(json, out data);

            if (result.Failed)
                throw result.AsException;

            var t = default(T);

            result = Internal.TryDeserialize(data, ref t);

            if (result.Failed)
                throw result.AsException;

            return t;
        }

        public object Deserialize(string json, Type type)
        {
            if (string.IsNullOrEmpty(json))
                return null;

            fsData data;
            var result = fsJsonParser.Parse(json, out data);

            if (result.Failed)
                throw result.AsException;

            // The type needs a public parameterless constructor, because this instance is created
            // first and TryDeserialize then fills it through the ref argument.
            var t = Activator.CreateInstance(type);

            result = Internal.TryDeserialize(data, type, ref t);

            if (result.Failed)
                throw result.AsException;

            return t;
        }
    }
}
