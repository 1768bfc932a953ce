/*
 * Sizes and places a UI rectangle to suit the screen orientation. On enable it subscribes to the
 * orientation detector's event and applies the current orientation at once, so the layout is set
 * even before any change fires; on disable it unsubscribes. Awake caches the RectTransform that
 * every handler call uses, and orientations other than LandscapeLeft and Portrait leave the rect
 * untouched.
 */
using UnityEngine;
using DG.Tweening;

public class UIBackground : MonoBehaviour {

    RectTransform rect;

    void Awake () {

        rect = GetComponent<RectTransform>();
    }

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
        if(currentOrientation == ScreenOrientation.LandscapeLeft)
        {
            rect.anchorMin = new Vector2(0.5f, 0.5f);
            rect.anchorMax = new Vector2(0.5f, 0.5f);
            rect.pivot = new Vector2(0.5f, 0.5f);

            // The side length grows with the aspect ratio: a 1920x1080 screen gives 1.7778 * 1136,
            // truncated to 2019, so the square is wider than the portrait size of 1136.
            float screenRatio = ((float)Screen.width / (float)Screen.height);
            int size = (int)(screenRatio * 1136);
            rect.sizeDelta = new Vector2(size, size);

            rect.anchoredPosition3D = new Vector3(0f, -140f, 0f);

        }
        else if(currentOrientation == ScreenOrientation.Portrait)
        {
            rect.anchorMin = new Vector2(0.5f, 0.5f);
            rect.anchorMax = new Vector2(0.5f, 0.5f);
            rect.pivot = new Vector2(0.5f, 0.5f);
            rect.sizeDelta = new Vector2(1136, 1136);
            rect.anchoredPosition3D = Vector3.zero;
        }
    }
}
