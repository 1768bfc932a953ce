/*
 * Sets the transform's localPosition from a landscape value or a portrait value. It applies the
 * current orientation on enable and re-applies it on every OnOrientationChanged event until
 * disabled.
 */
using UnityEngine;
using UnityEngine.UI;

public class UIPopup_Position_Transform : MonoBehaviour {

    public bool doUpdatePosition = false;

    public Vector3 LandscapePosition = Vector3.zero;

    public Vector3 PortraitPostion = Vector3.zero;

    private void OnEnable() {
        OrientationDetector.OnOrientationChanged += OnOrientationChanged;
        OnOrientationChanged(Singleton<OrientationDetector>.Instance.currentOrientation);
    }

    private void OnDisable() {
        OrientationDetector.OnOrientationChanged -= OnOrientationChanged;
    }

    void OnOrientationChanged(ScreenOrientation currentOrientation) {
        // Only LandscapeLeft and Portrait move the object, and only when doUpdatePosition is true.
        if (currentOrientation == ScreenOrientation.LandscapeLeft) {
            if (doUpdatePosition) {
                transform.localPosition = LandscapePosition;
            }
        }
        else if (currentOrientation == ScreenOrientation.Portrait) {
            if (doUpdatePosition) {
                transform.localPosition = PortraitPostion;
            }
        }
    }
}
