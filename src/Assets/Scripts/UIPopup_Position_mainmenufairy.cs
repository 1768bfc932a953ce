/*
 * Places a UI element by orientation, with two landscape positions chosen by the screen's aspect
 * ratio. OnEnable caches the RectTransform, subscribes to orientation changes and applies the
 * current orientation at once. OnDisable removes the subscription.
 */
using UnityEngine;
using UnityEngine.UI;

public class UIPopup_Position_mainmenufairy : MonoBehaviour {

    public bool doUpdatePosition = false;
    public Vector2 LandscapePosition = Vector2.zero;
    public Vector2 LandscapePosition_N9 = Vector3.zero;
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
        if (currentOrientation == ScreenOrientation.LandscapeLeft) {
            if (doUpdatePosition) {
                float aspect = (float)Screen.width / (float)Screen.height;
                // The 1.6 threshold splits wide screens from squarer ones: 1920×1080 gives 1.78
                // and uses LandscapePosition, while 2048×1536 gives 1.33 and uses
                // LandscapePosition_N9.
                if (aspect > 1.6f) {
                    meRectTransform.anchoredPosition = LandscapePosition;
                }
                else {
                    meRectTransform.anchoredPosition = LandscapePosition_N9;
                }
            }
        }
        else if (currentOrientation == ScreenOrientation.Portrait) {
            if (doUpdatePosition) {
                meRectTransform.anchoredPosition = PortraitPostion;
            }
        }
    }
}
