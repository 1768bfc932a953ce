/*
 * On each enable it subscribes to OrientationDetector's event and applies the current orientation
 * at once, so the element is placed without waiting for a change; OnDisable unsubscribes so a
 * disabled element is no longer moved.
 */
using UnityEngine;

/// <summary>
/// Anchored position of a UI element for each orientation, applied while the component is enabled.
/// </summary>
public class UIRectPosition : MonoBehaviour
{
    public Vector2 PortraitAnchoredPosition = Vector2.zero;
    public Vector2 LandScapeAnchoredPosition = Vector2.zero;

    private RectTransform meRectTransform;

    private void OnEnable()
    {
        meRectTransform = GetComponent<RectTransform>();
        OrientationDetector.OnOrientationChanged += OnOrientationChanged;
        OnOrientationChanged(Singleton<OrientationDetector>.Instance.currentOrientation);
    }

    private void OnDisable()
    {
        OrientationDetector.OnOrientationChanged -= OnOrientationChanged;
    }

    void OnOrientationChanged(ScreenOrientation currentOrientation)
    {
        // Only LandscapeLeft and Portrait move the element; any other orientation, such as
        // LandscapeRight, leaves the last position in place.
        if (currentOrientation == ScreenOrientation.LandscapeLeft)
        {
            meRectTransform.anchoredPosition = LandScapeAnchoredPosition;
        }
        else if (currentOrientation == ScreenOrientation.Portrait)
        {
            meRectTransform.anchoredPosition = PortraitAnchoredPosition;
        }
    }
}
