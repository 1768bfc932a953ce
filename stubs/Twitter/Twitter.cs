// Stand-in for the Prime31 Twitter plugin (Prime31: TwitterCombo, TwitterManager, Utils, Json): only the members the game calls.
// Nobody is logged in: the login dialog fails unless a test calls TwitterCombo.TestAcceptNextLogin; there is no Twitter server,
// so every post and request fails.
using System;
using System.Collections.Generic;

namespace Prime31
{
    public static class TwitterManager
    {
        public static event Action<string> loginSucceededEvent;
        public static event Action<string> loginFailedEvent;
        public static event Action<object> requestDidFinishEvent;
        public static event Action<string> requestDidFailEvent;
        public static event Action<bool> tweetSheetCompletedEvent;

        internal static void LoginSucceeded(string username) => loginSucceededEvent?.Invoke(username);
        internal static void LoginFailed(string error) => loginFailedEvent?.Invoke(error);
        internal static void RequestFailed(string error) => requestDidFailEvent?.Invoke(error);
    }

    public static class TwitterCombo
    {
        static bool initialized;
        static string username, nextLogin;

        // Test hook: the next login dialog is accepted by this user.
        public static void TestAcceptNextLogin(string user) => nextLogin = user;

        public static void init(string consumerKey, string consumerSecret) => initialized = true;
        public static bool isLoggedIn() => username != null;
        public static string loggedInUsername() => username;
        public static void logout() => username = null;

        public static void showLoginDialog()
        {
            if (initialized && nextLogin != null) { username = nextLogin; nextLogin = null; TwitterManager.LoginSucceeded(username); }
            else TwitterManager.LoginFailed(initialized ? "login cancelled" : "not initialized");
        }

        public static void postStatusUpdate(string status) => Fail();
        public static void postStatusUpdate(string status, string pathToImage) => Fail();
        public static void performRequest(string methodType, string path, Dictionary<string, string> parameters) => Fail();

        static void Fail() => TwitterManager.RequestFailed(username == null ? "not logged in" : "no Twitter server");
    }

    public static class Utils
    {
        public static void logObject(object obj) => UnityEngine.Debug.Log(MiniJsonCodec.Serialize(obj));
    }

    public class Json
    {
        public static string jsonEncode(object json) => MiniJsonCodec.Serialize(json);
    }
}
