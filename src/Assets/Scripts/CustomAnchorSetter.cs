/*
 * Applies one of two inspector-set RectTransform layouts: landscape for LandscapeLeft and portrait
 * for every other orientation. It applies the current orientation right away in OnEnable, then
 * again on each OrientationDetector event until disabled. Anchors are always set; offsets, pivot,
 * position and size change only when their flag is on.
 */
using UnityEngine;
using UnityEngine.UI;

public class CustomAnchorSetter : MonoBehaviour {

    /// <summary>
    /// Each flag turns on one optional property; with all flags off, only the anchors move.
    /// </summary>
    public bool doUpdatePosition;
    public bool doUpdateOffset;
    public bool doUpdatePivot;
    public bool doUpdateSize;
    

    [Header("Portrait Settings")]
    public Vector2 Anchor_min_P;
    public Vector2 Anchor_max_P;
    public Vector2 Pivot_P;
    public Vector2 SizeDelta_P;
    public Vector2 Position_P;

    [Header("Landscape Settings")]
    public Vector2 Anchor_min_L;
    public Vector2 Anchor_max_L;
    public Vector2 Pivot_L;
    public Vector2 SizeDelta_L;
    public Vector2 Position_L;

    RectTransform currentRect;
    void OnEnable ()
    {
        // The cast needs a RectTransform; on a plain Transform, currentRect is null.
        currentRect = transform as RectTransform;
        OrientationDetector.OnOrientationChanged += OrientationDetector_OnOrientationChanged;

        OrientationDetector_OnOrientationChanged(Singleton<OrientationDetector>.Instance.currentOrientation);
    }

    void OrientationDetector_OnOrientationChanged (ScreenOrientation obj)
    {
        // Zeroing both offsets first makes the rect fill its anchor box; the pivot, position or
        // size set later can still move it.
        if (doUpdateOffset)
        {
            currentRect.offsetMax = Vector2.zero;
            currentRect.offsetMin = Vector2.zero;
        }
        if(obj == ScreenOrientation.LandscapeLeft)
        {
            currentRect.anchorMax = Anchor_max_L;
            currentRect.anchorMin = Anchor_min_L;
            if (doUpdatePivot)
            {
                currentRect.pivot = Pivot_L;
            }
            if (doUpdatePosition)
            {
                currentRect.anchoredPosition = Position_L;
            }
            if (doUpdateSize)
            {
                currentRect.sizeDelta = SizeDelta_L;
            }
        }
        else
        {
            currentRect.anchorMax = Anchor_max_P;
            currentRect.anchorMin = Anchor_min_P;
            if (doUpdatePivot)
            {
                currentRect.pivot = Pivot_P;
            }
            if (doUpdatePosition)
            {
                currentRect.anchoredPosition = Position_P;
            }
            if (doUpdateSize)
            {
                currentRect.sizeDelta = SizeDelta_P;
            }
        }
    }
    void OnDisable()
    {
        OrientationDetector.OnOrientationChanged -= OrientationDetector_OnOrientationChanged;
    }
}
