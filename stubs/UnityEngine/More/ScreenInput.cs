// Stand-in for the Unity engine (UnityEngine: Screen, Input, Camera, Ray): only the members the game calls. A simulated 1080x1920 portrait phone; no input device (a test sets the input state).
using System.Collections.Generic;

namespace UnityEngine
{
    public enum ScreenOrientation { Portrait = 1, LandscapeLeft = 3, LandscapeRight = 4, AutoRotation = 5, Landscape = 3 }

    public static partial class Screen
    {
        static ScreenOrientation _orientation = ScreenOrientation.Portrait;
        public static int width { get; set; } = 1080;
        public static int height { get; set; } = 1920;
        public static float dpi { get; set; } = 420f;
        public static bool autorotateToPortrait { get; set; } = true;
        public static bool autorotateToPortraitUpsideDown { get; set; } = true;
        public static bool autorotateToLandscapeLeft { get; set; } = true;
        public static bool autorotateToLandscapeRight { get; set; } = true;
        // Setting a fixed orientation turns the simulated screen as a device does.
        public static ScreenOrientation orientation
        {
            get => _orientation;
            set
            {
                _orientation = value;
                if (value == ScreenOrientation.AutoRotation) return;
                bool landscape = value == ScreenOrientation.LandscapeLeft || value == ScreenOrientation.LandscapeRight;
                if (landscape != width > height) (width, height) = (height, width);
            }
        }
        internal static void Reset()
        {
            _orientation = ScreenOrientation.Portrait;
            (width, height) = (1080, 1920);
            autorotateToPortrait = autorotateToPortraitUpsideDown = autorotateToLandscapeLeft = autorotateToLandscapeRight = true;
        }
    }

    public enum KeyCode { None = 0, Escape = 27 }

    public static partial class Input
    {
        static readonly Dictionary<KeyCode, int> pressed = new Dictionary<KeyCode, int>();
        public static Vector3 mousePosition { get; set; }
        public static bool multiTouchEnabled { get; set; } = true;
        // A test presses a key: GetKeyDown answers true during the next frame (or the current one, when called within a frame).
        public static void PressKey(KeyCode key) => pressed[key] = Time.frameCount + (EngineHost.s_inFrame ? 0 : 1);
        public static bool GetKeyDown(KeyCode key) => pressed.TryGetValue(key, out int f) && f == Time.frameCount;
    }

    public partial struct Ray
    {
        public Ray(Vector3 origin, Vector3 direction) { this.origin = origin; this.direction = direction.normalized; }
        public Vector3 origin { get; set; }
        public Vector3 direction { get; set; }
    }

    public enum CameraClearFlags { SolidColor = 2, Depth = 3 }

    public partial class Camera : Behaviour
    {
        public CameraClearFlags clearFlags { get; set; }

        public static Camera main
        {
            get
            {
                foreach (var c in FindObjectsOfType<Camera>())
                    if (c.enabled && c.gameObject.activeInHierarchy && c.gameObject.tag == "MainCamera") return c;
                return null;
            }
        }

        // Screen pixels map one to one onto world units; the camera looks along +z.
        public Vector3 ScreenToWorldPoint(Vector3 position) => position;
        public Ray ScreenPointToRay(Vector3 position) => new Ray(new Vector3(position.x, position.y, transform.position.z), new Vector3(0, 0, 1));
    }
}
