// Stand-in for Firebase Analytics for Unity (Firebase.Analytics): only the members the game's Firebase wrapper calls.
// Every call is kept in FirebaseAnalytics.Events ("Method|arg|arg..."); nothing is sent.
using System.Collections.Generic;

namespace Firebase.Analytics
{
    public static class FirebaseAnalytics
    {
        public static readonly List<string> Events = new List<string>();

        public static void LogEvent(string name) => Events.Add("LogEvent|" + name);
        public static void LogEvent(string name, string parameterName, string parameterValue) => Events.Add("LogEvent|" + name + "|" + parameterName + "|" + parameterValue);
        public static void SetUserId(string userId) => Events.Add("SetUserId|" + userId);
    }
}
