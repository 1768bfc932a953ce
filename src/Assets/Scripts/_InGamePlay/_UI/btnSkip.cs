/*
 * Moves the skip button between two stored anchored positions whenever the orientation detector
 * reports a change. The handler is added in OnEnable and removed in OnDisable, so a disabled
 * button is not moved.
 */
using UnityEngine;
using LannoLin.Controllers;
using DG.Tweening;
public class btnSkip : MonoBehaviour
{
    public static btnSkip instance;
    [HideInInspector]
    public Vector3 PortraitSkipBtnPosition = Vector3.zero;
    [HideInInspector]
    public Vector3 LandScapeSkipBtnPosition = Vector3.zero;
    void OnEnable()
    {
        OrientationDetector.OnOrientationChanged += HandleOnOrientationChanged;
    }
    private void Awake()
    {
        if (instance == null)
        {
            instance = this;
        }
        else
        {
            Destroy(gameObject);
        }
    }
    public void HandleOnOrientationChanged(ScreenOrientation obj)
    {
        // Only LandscapeLeft counts as landscape; every other orientation uses the portrait
        // position.
        if (obj == ScreenOrientation.LandscapeLeft)
        {
            transform.GetComponent<RectTransform>().anchoredPosition3D = LandScapeSkipBtnPosition;
        }
        else
        {
            transform.GetComponent<RectTransform>().anchoredPosition3D = PortraitSkipBtnPosition;
        }
    }
    void OnDisable()
    {
        OrientationDetector.OnOrientationChanged -= HandleOnOrientationChanged;
    }
}
