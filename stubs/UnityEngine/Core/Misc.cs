// Stand-in for the Unity engine core (UnityEngine): enums, attributes and Debug, only the members the game calls.
using System;

namespace UnityEngine
{
    public enum SendMessageOptions { RequireReceiver, DontRequireReceiver }
    public enum RuntimePlatform { Android = 11 }
    public enum SystemLanguage { English = 10 }
    public enum TextAnchor { UpperLeft, UpperCenter, UpperRight, MiddleLeft, MiddleCenter, MiddleRight, LowerLeft, LowerCenter, LowerRight }

    [AttributeUsage(AttributeTargets.Field)] public sealed partial class SerializeField : Attribute { }
    [AttributeUsage(AttributeTargets.Field)] public sealed partial class HideInInspector : Attribute { }
    [AttributeUsage(AttributeTargets.Field, AllowMultiple = true)]
    public partial class HeaderAttribute : Attribute { public HeaderAttribute(string header) { } }
    [AttributeUsage(AttributeTargets.Class, AllowMultiple = true)]
    public sealed partial class RequireComponent : Attribute
    {
        internal readonly Type m_Type0;
        public RequireComponent(Type requiredComponent) { m_Type0 = requiredComponent; }
    }
    [AttributeUsage(AttributeTargets.Class)]
    public sealed partial class CreateAssetMenuAttribute : Attribute { public string menuName { get; set; } public string fileName { get; set; } public int order { get; set; } }

    // GAME_LOG=0 silences Debug.Log; errors are always written.
    public partial class Debug
    {
        /// <summary>
        /// Always false in this stub, unlike Unity, where it is true in the Editor and in
        /// development builds.
        /// </summary>
        public static bool isDebugBuild => false;
        public static void Log(object message) { if (Environment.GetEnvironmentVariable("GAME_LOG") != "0") Console.Out.WriteLine(message); }
        public static void LogError(object message) => Console.Error.WriteLine("Error: " + message);
        /// <summary>
        /// The context object is ignored here, while Unity uses it to link the logged message to
        /// that object.
        /// </summary>
        public static void LogError(object message, Object context) => LogError(message);
        public static void LogException(Exception exception) => Console.Error.WriteLine("Exception: " + exception);
    }
}
