/*
 * Sizes this object's RectTransform to match screen orientation: Start applies the size for the
 * orientation the OrientationDetector singleton holds, and the OnOrientationChanged event
 * re-applies it on each later change while the component is enabled.
 */
using UnityEngine;
using UnityEngine.UI;

public class SetOrientationPosition : MonoBehaviour {

	public Vector2 LandscapeWidth_Height;
	public Vector2 PortraitWidth_Height;

	void OnEnable () {
		OrientationDetector.OnOrientationChanged += HandleOnOrientationChangedLevelComplete;
	}

	void Start () {
		if (Singleton<OrientationDetector>.Instance.currentOrientation == ScreenOrientation.LandscapeLeft) {
			GetComponent<RectTransform> ().sizeDelta = LandscapeWidth_Height;
		} 
		else {
			GetComponent<RectTransform> ().sizeDelta = PortraitWidth_Height; 
		}
	}

	void HandleOnOrientationChangedLevelComplete (ScreenOrientation obj)
	{
		// Only LandscapeLeft gets the landscape size; any other orientation value takes
		// PortraitWidth_Height.
		if (obj == ScreenOrientation.LandscapeLeft) {
			GetComponent<RectTransform> ().sizeDelta = LandscapeWidth_Height;
		} 
		else {
			GetComponent<RectTransform> ().sizeDelta = PortraitWidth_Height; 
		}
	}

    private void OnDisable () {
        OrientationDetector.OnOrientationChanged -= HandleOnOrientationChangedLevelComplete;
    }
}
