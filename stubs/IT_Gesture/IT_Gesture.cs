// Stand-in for Input.Touch's IT_Gesture: only the members the game calls. There is no device: the events are raised only by
// calling the On... methods (as the library's detectors do), e.g. from a test.
using UnityEngine;

public class DragInfo
{
    public Vector2 pos;

    public DragInfo(Vector2 p) { pos = p; }
}

public class IT_Gesture : MonoBehaviour
{
    public delegate void TouchDownHandler(Vector2 pos);
    public delegate void TouchUpHandler(Vector2 pos);
    public delegate void Mouse1DownHandler(Vector2 pos);
    public delegate void Mouse1UpHandler(Vector2 pos);
    public delegate void DraggingHandler(DragInfo dragInfo);

    public static event TouchDownHandler onTouchDownE;
    public static event TouchUpHandler onTouchUpE;
    public static event Mouse1DownHandler onMouse1DownE;
    public static event Mouse1UpHandler onMouse1UpE;
    public static event DraggingHandler onDraggingE;

    public static void OnTouchDown(Vector2 pos) => onTouchDownE?.Invoke(pos);
    public static void OnTouchUp(Vector2 pos) => onTouchUpE?.Invoke(pos);
    public static void OnMouse1Down(Vector2 pos) => onMouse1DownE?.Invoke(pos);
    public static void OnMouse1Up(Vector2 pos) => onMouse1UpE?.Invoke(pos);
    public static void OnDragging(DragInfo dragInfo) => onDraggingE?.Invoke(dragInfo);
}
