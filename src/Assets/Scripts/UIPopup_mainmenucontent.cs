/*
 * Scales this object by orientation and can stretch its RectTransform offsets to match that scale.
 * It applies the current orientation on enable and again on every OnOrientationChanged event,
 * unsubscribing when disabled. In landscape the aspect ratio chooses between two scales.
 */
using UnityEngine;
using UnityEngine.UI;

public class UIPopup_mainmenucontent : MonoBehaviour {

    public bool doUpdateScale = false;
    public bool doEnableStretch = false;
    public Vector3 LandscapeScale = Vector3.one;
    public Vector3 LandscapeScale_N9 = Vector3.one;
    public Vector3 PortraitScale = Vector3.one;

    private void OnEnable() {
        OrientationDetector.OnOrientationChanged += OnOrientationChanged;
        OnOrientationChanged(Singleton<OrientationDetector>.Instance.currentOrientation);
    }

    private void OnDisable() {
        OrientationDetector.OnOrientationChanged -= OnOrientationChanged;
    }

    void OnOrientationChanged(ScreenOrientation currentOrientation) {
        if (currentOrientation == ScreenOrientation.LandscapeLeft) {
            if (doUpdateScale) {
                float aspect = (float)Screen.width / (float)Screen.height;
                // Above 1.6 counts as wide: 1920×1080 gives 1.78 and takes LandscapeScale, while
                // 1024×768 gives 1.33 and takes LandscapeScale_N9.
                if (aspect > 1.6f) {
                    transform.localScale = LandscapeScale;
                }
                else {
                    transform.localScale = LandscapeScale_N9;
                }
            }
        }
        else if (currentOrientation == ScreenOrientation.Portrait) {
            if (doUpdateScale) {
                transform.localScale = PortraitScale;
            }
        }

        // This runs even when doUpdateScale is false, using whatever scale the transform already
        // has. The as-cast yields null on a plain Transform.
        if (doEnableStretch) {
            // Unity's Vector3 inequality is approximate, so a scale within a tiny tolerance of one
            // takes the zero-offset branch.
            if (transform.localScale != Vector3.one) {
                // The x offset pairs with Screen.height and the y offset with Screen.width. At
                // 1920×1080 with scale 0.5, offsetMax becomes (540, 960) and offsetMin becomes
                // (-540, -960), pushing each edge out past the anchors.
                Vector2 sizePlus = new Vector2(Screen.height * transform.localScale.y, Screen.width * transform.localScale.x);
                Vector2 sizeMinus = new Vector2(-(Screen.height * transform.localScale.y), -(Screen.width * transform.localScale.x));
                (transform as RectTransform).offsetMax = sizePlus;
                (transform as RectTransform).offsetMin = sizeMinus;
            }
            else {
                (transform as RectTransform).offsetMax = Vector2.zero;
                (transform as RectTransform).offsetMin = Vector2.zero;
            }
        }
    }
}
