/*
 * Holds the data for one queued HTTP request and, for posts, its form fields. EvoHttpConnection
 * reads and changes Attempts and State as it sends, times out and retries the request.
 */
using System;
using System.Collections.Generic;
using System.Linq;

namespace Evolution.Web
{
    public class EvoHttpRequest
    {
        public int Attempts;
        public Action<string> CallBackAction;
        public string Url;
        public bool HaltOnError = true;
        public RequestState State = RequestState.Undefined;

        public override string ToString()
        {
            return string.Format("CallBackAction: {0}, Attempts: {1}, HaltOnError: {2}, Url: {3}",CallBackAction, Attempts, HaltOnError, Url);
        }

        /// <summary>
        /// Processing is set when a try starts; Returned or TimedOut ends the try; InQueue marks a
        /// requeued retry. A freshly enqueued request stays Undefined.
        /// </summary>
        public enum RequestState
        {
            Undefined,
            InQueue,
            Processing,
            Returned,
            TimedOut
        }
    }

    public class EvoHttpPostRequest : EvoHttpRequest
    {
        public Dictionary<string, string> Payload;

        /// <summary>
        /// The payload text names the fields only, since login requests carry the password.
        /// </summary>
        public override string ToString()
        {
            // Lists only the keys, one per line; a login payload yields SessionId, PlayerId,
            // method, jsonstring and Password, each followed by a newline.
            var stringPayload =
                Payload.Select(x => x.Key + "\n").Aggregate("", (current, s) => current + s);

            return string.Format("CallBackAction: {0}, Attempts: {1}, HaltOnError: {2}, Url: {3}, Payload: {4}", CallBackAction, Attempts, HaltOnError, Url, stringPayload);
        }
    }
}
