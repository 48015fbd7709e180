// Stand-in for the FullSerializer plug-in: the members the game calls, handing on to Newtonsoft.Json.
using System;
using System.Collections.Generic;
using System.Linq;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

namespace FullSerializer
{
    public class fsData
    {
        internal readonly JToken Token;

        internal fsData(JToken token)
        {
            Token = token ?? JValue.CreateNull();
        }

        public bool IsDictionary => Token is JObject;

        public Dictionary<string, fsData> AsDictionary =>
            ((JObject)Token).Properties().ToDictionary(p => p.Name, p => new fsData(p.Value));
    }

    public struct fsResult
    {
        private readonly Exception _error;

        internal fsResult(Exception error)
        {
            _error = error;
        }

        public static readonly fsResult Success = new fsResult(null);

        public bool Failed => _error != null;

        public Exception AsException => _error;

        /// <summary>
        /// Throws only on an error. This stub keeps no warnings, so unlike FullSerializer it never
        /// throws for a result that succeeded with messages.
        /// </summary>
        public fsResult AssertSuccessWithoutWarnings()
        {
            if (_error != null)
                throw _error;
            return this;
        }

        internal static fsResult Run(Action action)
        {
            try
            {
                action();
                return Success;
            }
            catch (Exception e)
            {
                return new fsResult(e);
            }
        }
    }

    public class fsSerializer
    {
        /// <summary>
        /// storageType is ignored here, so no $type entry is written for an instance of a derived
        /// type, as FullSerializer would write.
        /// </summary>
        public fsResult TrySerialize(Type storageType, object instance, out fsData data)
        {
            fsData result = null;
            var r = fsResult.Run(() => result = new fsData(instance == null ? null : JToken.FromObject(instance)));
            data = result;
            return r;
        }

        public fsResult TrySerialize<T>(T instance, out fsData data)
        {
            return TrySerialize(typeof(T), instance, out data);
        }

        public fsResult TryDeserialize<T>(fsData data, ref T result)
        {
            var value = result;
            var r = fsResult.Run(() => value = data.Token.ToObject<T>());
            result = value;
            return r;
        }

        public fsResult TryDeserialize(fsData data, Type storageType, ref object result)
        {
            var value = result;
            var r = fsResult.Run(() => value = data.Token.ToObject(storageType));
            result = value;
            return r;
        }
    }

    public static class fsJsonPrinter
    {
        public static string CompressedJson(fsData data) => data.Token.ToString(Formatting.None);

        public static string PrettyJson(fsData data) => data.Token.ToString(Formatting.Indented);
    }

    public static class fsJsonParser
    {
        public static fsResult Parse(string input, out fsData data)
        {
            fsData result = null;
            var r = fsResult.Run(() => result = new fsData(JToken.Parse(input)));
            data = result;
            return r;
        }
    }
}
