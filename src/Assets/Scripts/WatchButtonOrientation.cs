/*
 * Scales this object to 0.9 in LandscapeLeft and to 1 in Portrait. It applies the current
 * orientation as soon as it is enabled and again on each orientation event, and any other
 * orientation leaves the scale unchanged.
 */
#region NameSpaceRegion
using UnityEngine;
using UnityEngine.UI;
#endregion
public class WatchButtonOrientation : MonoBehaviour
{
    Transform MainObject;
    Vector3 LandscapeScale = Vector3.one;
    Vector3 PortraitScale = Vector3.one;

    private void OnEnable()
    {
        MainObject = transform;

        LandscapeScale = new Vector3(0.9f, 0.9f, 0.9f);
        PortraitScale = Vector3.one;
    
        OrientationDetector.OnOrientationChanged += OnOrientationChanged;
        OnOrientationChanged(Singleton<OrientationDetector>.Instance.currentOrientation);
    }

    private void OnDisable()
    {
        OrientationDetector.OnOrientationChanged -= OnOrientationChanged;
    }

    void OnOrientationChanged(ScreenOrientation currentOrientation)
    {
        if (currentOrientation == ScreenOrientation.LandscapeLeft)
        {
            MainObject.localScale = LandscapeScale;
        }
        else if (currentOrientation == ScreenOrientation.Portrait)
        {
            MainObject.localScale = PortraitScale;
        }
    }
}
