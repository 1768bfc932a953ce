/*
 * Applies inspector-set scale and anchored position to this object according to screen
 * orientation. It subscribes to OrientationDetector while enabled and unsubscribes when disabled.
 * On enable it applies the current state right away, judging orientation from the screen size.
 * Only LandscapeLeft and Portrait are handled; any other orientation value leaves the transform
 * unchanged.
 */
using UnityEngine;

public class LoadingHintScale : MonoBehaviour
{
    public bool doUpdateScale = true;
    public Vector3 LandscapeScale = Vector3.one;
    public Vector3 PortraitScale = Vector3.one;

    public bool doUpdatePosition;
    public Vector2 LandscapePosition = Vector2.zero;
    public Vector2 PortraitPostion = Vector2.zero;
    RectTransform meRectTransform;

    void OnEnable()
    {
        OrientationDetector.OnOrientationChanged += OnOrientationChanged;

        // Width greater than height counts as LandscapeLeft; a square screen counts as Portrait.
        ScreenOrientation newOrientation = Screen.width > Screen.height ? ScreenOrientation.LandscapeLeft : ScreenOrientation.Portrait;
        // Fetched before the first OnOrientationChanged call, because that method writes to it;
        // with doUpdatePosition set, the object needs a RectTransform.
        meRectTransform = GetComponent<RectTransform>();
        OnOrientationChanged(newOrientation);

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
            if (doUpdatePosition)
            {
                meRectTransform.anchoredPosition = LandscapePosition;
            }
        }
        else if (currentOrientation == ScreenOrientation.Portrait)
        {
            if (doUpdateScale)
            {
                transform.localScale = PortraitScale;
            }
            if (doUpdatePosition)
            {
                meRectTransform.anchoredPosition = PortraitPostion;
            }
        }
    }
}
