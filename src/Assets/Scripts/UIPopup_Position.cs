/*
 * Moves a UI element's anchored position between a landscape value and a portrait value. OnEnable
 * caches the RectTransform, subscribes to OrientationDetector.OnOrientationChanged and applies the
 * current orientation at once. OnDisable unsubscribes, so a disabled component stops reacting.
 */
using UnityEngine;
using UnityEngine.UI;

public class UIPopup_Position : MonoBehaviour {

    public bool doUpdatePosition = false;
    public Vector2 LandscapePosition = Vector2.zero;
    public Vector2 PortraitPostion = Vector2.zero;

    private RectTransform meRectTransform;

    private void OnEnable() {
        meRectTransform = GetComponent<RectTransform>();
        OrientationDetector.OnOrientationChanged += OnOrientationChanged;
        OnOrientationChanged(Singleton<OrientationDetector>.Instance.currentOrientation);
    }

    private void OnDisable() {
        OrientationDetector.OnOrientationChanged -= OnOrientationChanged;
    }

    void OnOrientationChanged(ScreenOrientation currentOrientation) {
        // Orientations other than LandscapeLeft and Portrait leave the position unchanged, and so
        // does a false doUpdatePosition.
        if (currentOrientation == ScreenOrientation.LandscapeLeft) {
            if (doUpdatePosition) {
                meRectTransform.anchoredPosition = LandscapePosition;
            }
        }
        else if (currentOrientation == ScreenOrientation.Portrait) {
            if (doUpdatePosition) {
                meRectTransform.anchoredPosition = PortraitPostion;
            }
        }
    }
}
