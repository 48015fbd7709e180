/*
 * Runs a queue of HTTP GET and form-POST requests on a Unity GameObject, retries them, and reports
 * connection health through events. Get and Post only enqueue. The InternalUpdate coroutine
 * started in Awake dequeues at most one request per 0.2 s tick while fewer than MaxOpenConnections
 * are open, and starts Consume for it. Consume sends the request while TimeoutRequest watches it.
 * Both share openConnections and the request's Attempts and State; whichever settles the request
 * first lowers the count, and the request is then either requeued or its reply text is handed to
 * the callback.
 */
using Evolution.EVODebug;
using Newtonsoft.Json;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

namespace Evolution.Web
{
    public class EvoHttpConnection : MonoBehaviour
    {
        /// <summary>
        /// Requests sent but not yet settled: raised in Consume and lowered once, either by Consume
        /// on a reply or by TimeoutRequest on a timeout.
        /// </summary>
        public int openConnections;
        public bool VerboseOutput = true;
        /// <summary>
        /// Awake overwrites this with 30 and MaxOpenConnections with 5, so values set in the
        /// inspector or before Awake do not hold.
        /// </summary>
        public int MaxAttempts = 1115;
        public int MaxOpenConnections = 10;
        /// <summary>
        /// TimeoutRequest polls every TimeOutUpdateTime seconds for up to Timeout seconds;
        /// WebserviceManager sets these to 0.2 and 4.
        /// </summary>
        public float TimeOutUpdateTime = 0.1f;
        public float Timeout = 3f;

        readonly string serviceUrl;

        private Action _connectionLost;
        private Action _wrongUserData;
        private Action _resume;
        private Action _tryingToReconnect;

        /// <summary>
        /// Created in Awake, or by InternalUpdate if still missing, so Get and Post throw a
        /// NullReferenceException if called before then.
        /// </summary>
        Queue<EvoHttpRequest> requestQueue;

        /// <summary>
        /// Only enqueues. InternalUpdate sends the request later, to Url with a '/' appended and
        /// each payload pair as a form field.
        /// </summary>
        public void Post(EvoHttpPostRequest evoHttpPostRequest)
        {
            requestQueue.Enqueue(evoHttpPostRequest);
        }

        /// <summary>
        /// Reports zero instead of throwing while the queue does not yet exist.
        /// </summary>
        public int PendingRequestCount
        {
            get
            {
                if (requestQueue == null) return 0;
                return requestQueue.Count;
            }
        }

        /// <summary>
        /// The events wrap private delegate fields so the raise helpers below can copy a field to a
        /// local and null-check it before invoking.
        /// </summary>
        public event Action ConnectionLost
        {
            add { _connectionLost += value; }
            remove { _connectionLost -= value; }
        }

        public event Action WrongUserData
        {
            add {_wrongUserData += value; }
            remove {_wrongUserData -= value; }
        }

        public event Action TryingToReconnect
        {
            add { _tryingToReconnect += value; }
            remove { _tryingToReconnect -= value; }
        }

        public event Action Resumed
        {
            add { _resume += value; }
            remove { _resume -= value; }
        }

        public EvoHttpConnection()
        {
        }

        public EvoHttpConnection(String serviceUrl)
        {
            this.serviceUrl = serviceUrl;
        }

        /// <summary>
        /// Creates the queue and starts the dispatch loop; nothing is sent until this has run.
        /// </summary>
        void Awake()
        {
            MaxOpenConnections = 5;
            MaxAttempts = 30;
            requestQueue = new Queue<EvoHttpRequest>();
            StartCoroutine(InternalUpdate());
        }

        public void Get(EvoHttpRequest request)
        {
            requestQueue.Enqueue(request);
        }

        /// <summary>
        /// Polls until the request leaves Processing or Timeout elapses; with 4 s and 0.2 s steps
        /// that is about 20 waits. A request still Processing is disposed, its connection is
        /// counted down, and it is requeued with one more attempt.
        /// </summary>
        public IEnumerator TimeoutRequest(EvoHttpRequest request, WWW www)
        {
            for(float i = 0; i < Timeout; i += TimeOutUpdateTime)
            {
                if (request.State != EvoHttpRequest.RequestState.Processing)
                {
                    //request was completed, no need to time out
                    break;
                }

                yield return new WaitForSeconds(TimeOutUpdateTime);
            }

            // Counting the attempt before requeuing tells Consume to drop the late reply.
            if (request.State == EvoHttpRequest.RequestState.Processing)
            {
                //request was not completed after timeout and has to be handled as a timeout event
                request.State = EvoHttpRequest.RequestState.TimedOut;
                // Abandons the download; this coroutine has now taken over the connection count
                // and the retry for this try.
                www.Dispose();
                openConnections--;
                if (request.HaltOnError)
                {
                    OnTryReconnect();
                }
                request.Attempts++;
                request.State = EvoHttpRequest.RequestState.InQueue;
                requestQueue.Enqueue(request);
            }
        }

        /// <summary>
        /// Sends one request and routes the outcome. Empty or unreadable replies are retried. A
        /// reply whose code is PlayerNotLoggedInOrTimeout or PlayerNotFound raises its event before
        /// the callback runs, and any other reply goes straight to the callback.
        /// </summary>
        IEnumerator Consume(EvoHttpRequest request)
        {
            WWW www;

            //Check for HTTP Post request
            var postRequest = request as EvoHttpPostRequest;

            if (postRequest != null)
            {
                WWWForm form = new WWWForm();
                foreach (var element in postRequest.Payload)
                {
                    form.AddField(element.Key, element.Value);
                }
                // Posts go to Url plus a trailing slash, with one form field per payload entry.
                www = new WWW(postRequest.Url + "/", form);
            }
            else
            {
                www = new WWW(request.Url);
            }

            openConnections++;
            request.State = EvoHttpRequest.RequestState.Processing;
            // TimeoutRequest raises Attempts while this coroutine waits, and the check after the
            // yield compares against this snapshot to detect that.
            int attempts = request.Attempts;

            StartCoroutine(TimeoutRequest(request, www));
            yield return www;

            // A timeout has already counted the connection down and requeued the request.
            if (request.Attempts != attempts) yield break;

            openConnections--;

            //request was completed, but possibly ran into a timeout state;
            if (request.State != EvoHttpRequest.RequestState.TimedOut)
            {
                request.State = EvoHttpRequest.RequestState.Returned;

                bool isEmpty;
                StatusCode errorCode = StatusCode.OK;

                try
                {
                    // Reading text can throw on a failed request, and a reply that is not JSON
                    // throws in GetErrorCode; both are treated like an empty reply.
                    Debug.Log(www.text);
                    isEmpty = string.IsNullOrEmpty(www.text.Trim());
                    if (!isEmpty) errorCode = GetErrorCode(www.text);
                }
                catch (Exception e)
                {
                    GaltaRio.Logger.Debug(e);
                    isEmpty = true;
                }

                if (isEmpty)
                {
                    // Each empty reply adds one attempt, so InternalUpdate eventually drops the
                    // request once Attempts exceeds MaxAttempts.
                    request.Attempts++;

                    if (request.HaltOnError)
                    {
                        Debug.Log("Firing tryingtoreconnect for request: " + request);
                        OnTryReconnect();
                    }

                    //Requeue request
                    request.State = EvoHttpRequest.RequestState.InQueue;
                    requestQueue.Enqueue(request);
                }
                else
                {
                    if (VerboseOutput) GaltaRio.Logger.Debug("Finished Consume Webservice: " + request + www.text);

                    // A "null" reply counts as a session expiry.
                    if (errorCode == StatusCode.PlayerNotLoggedInOrTimeout)
                    {
                        Debug.LogWarning("Hallo Karl. Deine Session ist abgelaufen... ");
                        // OnConnectionLost clears the queue before the callback runs, so every
                        // other pending request is dropped without its callback.
                        OnConnectionLost();
                        if (request.CallBackAction != null) request.CallBackAction(www.text); //Might not be nice
                    }
                    else if (errorCode == StatusCode.PlayerNotFound)
                    {
                        // The local copy is the one checked and invoked, so the delegate cannot
                        // become null between the check and the call.
                        var wrongUserData = _wrongUserData;
                        if (wrongUserData != null)
                        {
                            wrongUserData();
                        }
                        if (request.CallBackAction != null) request.CallBackAction(www.text);
                    }
                    else
                    {
                        if (request.CallBackAction != null) request.CallBackAction(www.text);
                    }
                }
            }
        }

        private void OnTryReconnect()
        {
            var tryingToReconnect = _tryingToReconnect;
            if (tryingToReconnect != null) tryingToReconnect();
        }

        private void OnResume()
        {
            var resume = _resume;
            if (resume != null) resume();
        }

        /// <summary>
        /// Clearing first means requests enqueued by ConnectionLost handlers survive, while those
        /// queued earlier are discarded.
        /// </summary>
        private void OnConnectionLost()
        {
            requestQueue.Clear();
            var lostConnection = _connectionLost;
            if (lostConnection != null) lostConnection();
        }

        /// <summary>
        /// A JSON "null" deserializes to null and maps to PlayerNotLoggedInOrTimeout. Text that is
        /// not JSON throws, which lands in Consume's catch.
        /// </summary>
        private StatusCode GetErrorCode(string json)
        {
            WSResponse webResponse = JsonConvert.DeserializeObject<WSResponse>(json);
            return webResponse != null ? webResponse.code : StatusCode.PlayerNotLoggedInOrTimeout;
        }

        /// <summary>
        /// One request at most starts per 0.2 s tick, so five queued requests take about a second
        /// to dispatch even when connections are free.
        /// </summary>
        IEnumerator InternalUpdate()
        {
            if (requestQueue == null)
            {
                requestQueue = new Queue<EvoHttpRequest>();
            }

            while (true)
            {
                if (requestQueue.Count > 0 && openConnections < MaxOpenConnections)
                {
                    EvoHttpRequest request = requestQueue.Dequeue();

                    // With MaxAttempts at 30 and WebserviceManager creating requests at Attempts
                    // 5, a request that keeps failing is sent at most 26 times (Attempts 5 through
                    // 30) before it is dropped here.
                    if (request.Attempts > MaxAttempts)
                    {
                        // A HaltOnError request ends the session through ConnectionLost, which
                        // also clears the queue; any other request is only logged and discarded.
                        if (request.HaltOnError)
                        {
                            Debug.LogWarning("Maximum number of attempts was exceeded... shutting DOWN KARL");
                            OnConnectionLost();
                        }
                        else
                        {
                            Debug.LogError("Failed to fullfill request: " + request);
                        }
                    }
                    else
                    {
                        StartCoroutine("Consume", request);
                    }
                }
                //When no jobs are enqueued and all connections are idle, game is back in connected state
                else if (requestQueue.Count <= 0 && openConnections <= 0)
                {
                    // Resumed fires on every idle tick, not only after a recovery, so handlers
                    // receive it repeatedly while nothing is pending.
                    OnResume();
                }

                yield return new WaitForSeconds(0.2f);
            }
        }
    }
}
