// Stand-in for the Unity engine (UnityEngine: immediate-mode GUI, Matrix4x4): only the members the game calls. Nothing is drawn; controls answer the values they are given, a button is pressed only by a test's own call to GUI.Click.
using System.Collections.Generic;

namespace UnityEngine
{
    public partial class GUIStyleState
    {
        public Color textColor { get; set; }
    }

    public partial class GUIStyle
    {
        public GUIStyle() { }
        /// <summary>
        /// Copies only the normal text colour, whereas Unity's copy constructor copies every
        /// setting of the style.
        /// </summary>
        public GUIStyle(GUIStyle other) { normal.textColor = other.normal.textColor; }
        public static GUIStyle none { get; } = new GUIStyle();
        public GUIStyleState normal { get; } = new GUIStyleState();
    }

    public partial class GUISkin : ScriptableObject
    {
        public GUIStyle textField { get; set; } = new GUIStyle();
        public GUIStyle verticalScrollbar { get; set; } = new GUIStyle();
    }

    public partial struct Matrix4x4
    {
        internal System.Numerics.Matrix4x4 m;
        public static Matrix4x4 TRS(Vector3 pos, Quaternion q, Vector3 s) => new Matrix4x4
        {
            m = System.Numerics.Matrix4x4.CreateScale(s.x, s.y, s.z)
                * System.Numerics.Matrix4x4.CreateFromQuaternion(new System.Numerics.Quaternion(q.x, q.y, q.z, q.w))
                * System.Numerics.Matrix4x4.CreateTranslation(pos.x, pos.y, pos.z)
        };
    }

    public static partial class GUI
    {
        static GUISkin _skin;
        static readonly HashSet<string> clicks = new HashSet<string>();
        public delegate void WindowFunction(int id);

        public static GUISkin skin { get => _skin ??= ScriptableObject.CreateInstance<GUISkin>(); set => _skin = value; }
        public static Matrix4x4 matrix { get; set; } = new Matrix4x4 { m = System.Numerics.Matrix4x4.Identity };

        // A test presses the button with this text: the next GUI.Button drawn with it answers true once.
        public static void Click(string text) => clicks.Add(text);
        public static bool Button(Rect position, string text) => clicks.Remove(text);
        public static void Label(Rect position, string text) { }
        public static void DrawTexture(Rect position, Texture image) { }
        public static bool Toggle(Rect position, bool value, string text) => value;
        public static string TextField(Rect position, string text) => text;
        /// <summary>
        /// maxLength and style are ignored here and below; with nothing typed, the text comes back
        /// as given.
        /// </summary>
        public static string TextField(Rect position, string text, int maxLength) => text;
        public static string TextField(Rect position, string text, int maxLength, GUIStyle style) => text;
        /// <summary>
        /// maskChar and maxLength are ignored and the password comes back unchanged.
        /// </summary>
        public static string PasswordField(Rect position, string password, char maskChar, int maxLength) => password;
        public static Rect Window(int id, Rect clientRect, WindowFunction func, string text) { func(id); return clientRect; }
        public static Vector2 BeginScrollView(Rect position, Vector2 scrollPosition, Rect viewRect) => scrollPosition;
        public static Vector2 BeginScrollView(Rect position, Vector2 scrollPosition, Rect viewRect, GUIStyle horizontalScrollbar, GUIStyle verticalScrollbar) => scrollPosition;
        public static void EndScrollView() { }
    }
}
