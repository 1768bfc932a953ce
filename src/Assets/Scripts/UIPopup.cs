/*
 * Sets a popup's scale and stretch for the screen orientation. Like the other orientation
 * listeners, it hooks the detector event on enable, applies the current orientation immediately,
 * and unhooks on disable. Scaling happens only when doUpdateScale is set and uses the Inspector
 * scales. Stretching happens only when doEnableStretch is set, runs for every orientation, and
 * reads whatever scale the transform has at that moment.
 */
using UnityEngine;
using DG.Tweening;

public class UIPopup : MonoBehaviour {

    public bool doUpdateScale;
    public Vector3 LandscapeScale = Vector3.one;
    public Vector3 PortraitScale = Vector3.one;

    public bool doEnableStretch;
    void OnEnable()
    {
        OrientationDetector.OnOrientationChanged += OnOrientationChanged;
        OnOrientationChanged(Singleton<OrientationDetector>.Instance.currentOrientation);
    }

    void OnDisable()
    {
        OrientationDetector.OnOrientationChanged -= OnOrientationChanged;
    }

    void OnOrientationChanged(ScreenOrientation currentOrientation)
    {
        if (currentOrientation == ScreenOrientation.LandscapeLeft)
        {
            if (doUpdateScale)
            {
                transform.localScale = LandscapeScale;
            }
        }
        else if (currentOrientation == ScreenOrientation.Portrait)
        {
            if (doUpdateScale)
            {
                transform.localScale = PortraitScale;
            }
        }

        if(doEnableStretch)
        {
            // With a non-unit scale, the offsets extend by screen size times scale on each side,
            // with x taken from screen height and y from screen width. For example, a height of
            // 1080 and y scale 0.5 give offsetMax.x 540 and offsetMin.x -540. A unit scale resets
            // both offsets to zero. The casts require the object to carry a RectTransform.
            if (transform.localScale != Vector3.one)
            {
                Vector2 offsetMax = new Vector2(Screen.height * transform.localScale.y, Screen.width * transform.localScale.x);
                Vector2 offsetMin = new Vector2(0 - (Screen.height * transform.localScale.y),0 - (Screen.width * transform.localScale.x));

                ((RectTransform)transform).offsetMax = offsetMax;
                ((RectTransform)transform).offsetMin = offsetMin;

            }
            else
            {
                ((RectTransform)transform).offsetMax = Vector2.zero;
                ((RectTransform)transform).offsetMin = Vector2.zero;
            }
        }
    }
}
