// Stand-in for the Facebook Unity SDK: a local sign-in service with a test-settable user.
using System;
using System.Collections.Generic;

namespace Facebook.Unity
{
    public delegate void InitDelegate();
    public delegate void FacebookDelegate<T>(T result) where T : IResult;
    public enum HttpMethod { GET, POST, DELETE }

    public interface IResult
    {
        string Error { get; }
        bool Cancelled { get; }
        IDictionary<string, object> ResultDictionary { get; }
        string RawResult { get; }
    }
    public interface ILoginResult : IResult { }
    public interface IGraphResult : IResult { }
    public interface IAppInviteResult : IResult { }

    public class Result : ILoginResult, IGraphResult, IAppInviteResult
    {
        public Result(IDictionary<string, object> data, string error = null) { ResultDictionary = data; Error = error; }
        public string Error { get; }
        public bool Cancelled => false;
        public IDictionary<string, object> ResultDictionary { get; }
        public string RawResult => Newtonsoft.Json.JsonConvert.SerializeObject(ResultDictionary);
    }

    public static class FB
    {
        public static string UserId { get; set; } = "100000000000001";
        public static string AccessToken { get; set; } = "local-test-token";
        public static string UserName { get; set; } = "Test User";
        public static string UserEmail { get; set; } = "test.user@localhost";

        public static bool IsInitialized { get; private set; }
        public static bool IsLoggedIn { get; private set; }
        static int _requests;

        public static void Init(InitDelegate onInitComplete = null)
        {
            IsInitialized = true;
            onInitComplete?.Invoke();
        }

        public static void LogInWithReadPermissions(IEnumerable<string> permissions = null, FacebookDelegate<ILoginResult> callback = null)
        {
            // Logs in at once and always succeeds, whatever the permissions, whereas the Facebook
            // SDK shows a login dialog whose result can carry an error or a cancel.
            IsLoggedIn = true;
            callback?.Invoke(new Result(new Dictionary<string, object> {
                { "user_id", UserId }, { "access_token", AccessToken }, { "granted_permissions", string.Join(",", permissions ?? new string[0]) } }));
        }

        public static void LogOut() => IsLoggedIn = false;

        /// <summary>
        /// Answers locally instead of calling the Graph API: only paths starting with me return
        /// data, namely the id, plus name and email when they are listed after fields=.
        /// </summary>
        public static void API(string query, HttpMethod method, FacebookDelegate<IGraphResult> callback = null)
        {
            if (!IsLoggedIn) { callback?.Invoke(new Result(new Dictionary<string, object>(), "Not logged in")); return; }
            var data = new Dictionary<string, object>();
            if (query.TrimStart('/').StartsWith("me"))
            {
                data["id"] = UserId;
                int f = query.IndexOf("fields=", StringComparison.Ordinal);
                foreach (var field in f < 0 ? new string[0] : query.Substring(f + 7).Split('&')[0].Split(','))
                    if (field == "name") data["name"] = UserName;
                    else if (field == "email") data["email"] = UserEmail;
            }
            callback?.Invoke(new Result(data));
        }

        public static class Mobile
        {
            public static void AppInvite(Uri appLinkUrl, Uri previewImageUrl = null, FacebookDelegate<IAppInviteResult> callback = null)
            {
                IResult r = appLinkUrl == null ? new Result(new Dictionary<string, object>(), "No app link")
                    : IsLoggedIn ? new Result(new Dictionary<string, object> { { "request", (++_requests).ToString() }, { "didComplete", true } })
                    : new Result(new Dictionary<string, object>(), "Not logged in");
                callback?.Invoke((IAppInviteResult)r);
            }
        }
    }
}
