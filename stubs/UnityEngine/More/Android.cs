// Stand-in for the Unity engine (UnityEngine: AndroidJavaObject, AndroidJavaClass): only the members the game calls. No device: the calls to a plugin class are kept, and it answers the type's default unless a test gives its answer.
using System.Collections.Generic;

namespace UnityEngine
{
    public partial class AndroidJavaObject
    {
        public T Call<T>(string methodName, params object[] args) => default;
    }

    public partial class AndroidJavaClass : AndroidJavaObject
    {
        public static readonly List<(string className, string methodName, object[] args)> Calls = new List<(string, string, object[])>();
        static readonly Dictionary<(string, string), object> answers = new Dictionary<(string, string), object>();
        readonly string className;

        public AndroidJavaClass(string className) { this.className = className; }
        public T GetStatic<T>(string fieldName) => default;
        public T CallStatic<T>(string methodName, params object[] args)
        {
            Calls.Add((className, methodName, args));
            return answers.TryGetValue((className, methodName), out var v) ? (T)v : default;
        }
        public void CallStatic(string methodName, params object[] args) => Calls.Add((className, methodName, args));

        // The device's plugin answers this from now on.
        public static void TestAnswer(string className, string methodName, object value) => answers[(className, methodName)] = value;
        internal static void Clear() { Calls.Clear(); answers.Clear(); }
    }
}
