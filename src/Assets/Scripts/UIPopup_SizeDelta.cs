/*
 * Sets a RectTransform's sizeDelta by orientation. It applies the size at once on enable, and
 * after each orientation event it applies it again with a half-second delay.
 */
using UnityEngine;
using UnityEngine.UI;

public class UIPopup_SizeDelta : MonoBehaviour {

    public bool DoUpdateSize = true;
    public Vector2 LandscapeSize = Vector2.zero;
    public Vector2 PortraitSize = Vector2.zero;

    void OnEnable () {
		OrientationDetector.OnOrientationChanged += OnOrientationChanged;
		ChangSize ();
	}

	void OnOrientationChanged(ScreenOrientation obj)
	{
		// Invoke finds ChangSize by its name string, so renaming the method silently stops the
		// deferred update. Each queued call reads the singleton's orientation when it runs.
		Invoke ("ChangSize", 0.5f);
	}

	void ChangSize()
	{
		ScreenOrientation currentOrientation = Singleton<OrientationDetector>.Instance.currentOrientation;
        // Portrait alone selects PortraitSize; any other orientation uses LandscapeSize.
        if (currentOrientation == ScreenOrientation.Portrait) {
            GetComponent<RectTransform>().sizeDelta = PortraitSize;
		}
		else {
            GetComponent<RectTransform>().sizeDelta = LandscapeSize;
		}
	}

    private void OnDisable () {
        OrientationDetector.OnOrientationChanged -= OnOrientationChanged;
    }
}
