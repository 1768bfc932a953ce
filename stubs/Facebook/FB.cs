// Stand-in for the Facebook SDK for Unity (Facebook.Unity): only the members the game calls.
// Init completes at once; nobody is logged in and dialogs are cancelled unless a test calls FB.TestAcceptNextLogin / TestAcceptNextDialog;
// app events are kept in FB.Events; the Graph API answers only "/me", the app requests a test sent to the user, and empty lists.
using System;
using System.Collections.Generic;
using System.Linq;

namespace Facebook.Unity
{
    public delegate void InitDelegate();
    public delegate void HideUnityDelegate(bool isUnityShown);
    public delegate void FacebookDelegate<T>(T result);

    /// <summary>
    /// POST is missing, while the SDK's HttpMethod has GET, POST and DELETE. Graph calls here can
    /// only read or delete.
    /// </summary>
    public enum HttpMethod { GET, DELETE }

    public interface IGraphResult { string RawResult { get; } }
    public interface IShareResult { string RawResult { get; } }
    public interface ILoginResult { }
    public interface IAccessTokenRefreshResult { }
    public interface IAppRequestResult { string RequestID { get; } IEnumerable<string> To { get; } }
    public interface IAppLinkResult { string Ref { get; } string TargetUrl { get; } string Url { get; } }

    internal class FBResult : IGraphResult, IShareResult, ILoginResult, IAccessTokenRefreshResult, IAppRequestResult, IAppLinkResult
    {
        public string RawResult { get; set; }
        public string RequestID { get; set; }
        public IEnumerable<string> To { get; set; } = new List<string>();
        public string Ref { get; set; } = string.Empty;
        public string TargetUrl { get; set; } = string.Empty;
        public string Url { get; set; } = string.Empty;
    }

    public class AccessToken
    {
        public static AccessToken CurrentAccessToken { get; internal set; }
        public IEnumerable<string> Permissions { get; internal set; }
        internal string UserId, UserName, Email;
        internal readonly List<object> Requests = new List<object>();
    }

    public static class FB
    {
        public static readonly List<string> Events = new List<string>();
        // App requests the user sent through an accepted dialog: "data|to,to...".
        public static readonly List<string> SentRequests = new List<string>();
        static AccessToken nextLogin;
        static bool acceptDialog;
        static int requestIds;

        // Test hook: the next app request dialog is sent.
        public static void TestAcceptNextDialog() => acceptDialog = true;

        // Test hook: a friend sends the user who is logged in (or logs in next) an app request ("send_life", "ask_life", ...).
        public static void TestReceiveRequest(string fromId, string fromName, string data)
            => (AccessToken.CurrentAccessToken ?? nextLogin).Requests.Add(new Dictionary<string, object>
                { { "id", "request" + ++requestIds }, { "data", data }, { "from", new Dictionary<string, object> { { "id", fromId }, { "name", fromName } } } });

        // Test hook: the next login dialog is accepted by this user, granting the permissions it asks for.
        public static void TestAcceptNextLogin(string userId, string userName, string email = null)
        {
            nextLogin = new AccessToken { UserId = userId, UserName = userName, Email = email };
        }

        public static bool IsInitialized { get; private set; }
        public static bool IsLoggedIn => AccessToken.CurrentAccessToken != null;

        public static void Init(InitDelegate onInitComplete = null, HideUnityDelegate onHideUnity = null, string authResponse = null)
        {
            IsInitialized = true;
            onInitComplete?.Invoke();
        }

        public static void ActivateApp() => Events.Add("ActivateApp");

        public static void LogAppEvent(string logEvent, float? valueToSum = null, Dictionary<string, object> parameters = null)
            => Events.Add("LogAppEvent|" + logEvent + "|" + valueToSum + "|" + Join(parameters));

        public static void LogPurchase(float logPurchase, string currency = null, Dictionary<string, object> parameters = null)
            => Events.Add("LogPurchase|" + logPurchase + "|" + currency + "|" + Join(parameters));

        static string Join(Dictionary<string, object> d) => d == null ? "" : string.Join(",", d.Select(p => p.Key + "=" + p.Value));

        public static void LogInWithReadPermissions(IEnumerable<string> permissions = null, FacebookDelegate<ILoginResult> callback = null)
        {
            var token = AccessToken.CurrentAccessToken ?? nextLogin;
            nextLogin = null;
            if (token != null)
            {
                token.Permissions = (token.Permissions ?? new string[0]).Union(permissions ?? new string[0]).ToList();
                AccessToken.CurrentAccessToken = token;
            }
            callback?.Invoke(new FBResult());
        }

        public static void LogOut() => AccessToken.CurrentAccessToken = null;

        public static void API(string query, HttpMethod method, FacebookDelegate<IGraphResult> callback = null, IDictionary<string, string> formData = null)
        {
            var result = new FBResult();
            var me = AccessToken.CurrentAccessToken;
            string path = query.Split('?')[0];
            if (me != null && method == HttpMethod.GET && path == "/me")
            {
                var fields = query.Contains("fields=") ? query.Substring(query.IndexOf("fields=") + 7).Split(',') : new[] { "id", "name" };
                var known = new Dictionary<string, object> { { "id", me.UserId }, { "name", me.UserName }, { "email", me.Email } };
                result.RawResult = MiniJsonCodec.Serialize(fields.Where(f => known.ContainsKey(f) && known[f] != null).ToDictionary(f => f, f => known[f]));
            }
            else if (me != null && method == HttpMethod.GET && path == "/me/apprequests")
                result.RawResult = MiniJsonCodec.Serialize(new Dictionary<string, object> { { "data", me.Requests } });
            else if (me != null && method == HttpMethod.GET && path.StartsWith("/me/"))
                result.RawResult = "{\"data\":[]}";
            else if (me != null && method == HttpMethod.DELETE)
                me.Requests.RemoveAll(r => (string)((Dictionary<string, object>)r)["id"] == path);
            callback?.Invoke(result);
        }

        public static void FeedShare(string toId = "", Uri link = null, string linkName = "", string linkCaption = "", string linkDescription = "",
            Uri picture = null, string mediaSource = "", FacebookDelegate<IShareResult> callback = null)
            => callback?.Invoke(new FBResult());

        /// <summary>
        /// filters, excludeIds, maxRecipients and title are ignored. When to is null, which in the
        /// SDK opens a friend picker, the dialog always comes back empty with no RequestID, even
        /// after TestAcceptNextDialog. The accept flag is cleared either way.
        /// </summary>
        public static void AppRequest(string message, IEnumerable<string> to = null, IEnumerable<object> filters = null, IEnumerable<string> excludeIds = null,
            int? maxRecipients = null, string data = "", string title = "", FacebookDelegate<IAppRequestResult> callback = null)
        {
            var result = new FBResult();
            if (acceptDialog && IsLoggedIn && to != null)
            {
                result.RequestID = "sent" + ++requestIds;
                result.To = to.ToList();
                SentRequests.Add(data + "|" + string.Join(",", result.To));
            }
            acceptDialog = false;
            callback?.Invoke(result);
        }

        public static class Mobile
        {
            /// <summary>
            /// Always reports no deferred link: Ref, TargetUrl and Url stay empty strings, where
            /// the SDK returns the link data when the app was opened from one.
            /// </summary>
            public static void FetchDeferredAppLinkData(FacebookDelegate<IAppLinkResult> callback = null) => callback?.Invoke(new FBResult());
            /// <summary>
            /// Leaves the current token as it is and answers with an empty result. The SDK asks
            /// Facebook for a fresh token and expiry.
            /// </summary>
            public static void RefreshCurrentAccessToken(FacebookDelegate<IAccessTokenRefreshResult> callback = null) => callback?.Invoke(new FBResult());
        }
    }
}
