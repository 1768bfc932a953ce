/*
 * Moves its object to one of two inspector-set positions, written to localPosition, when it is
 * enabled and on each orientation event.
 */
using UnityEngine;

public class UITransformPosition : MonoBehaviour {
	public Vector2 PortraitAnchoredPosition = Vector2.zero;
	public Vector2 LandScapeAnchoredPosition =Vector2.zero;

	void Awake(){
		if(GetComponent<Transform>()==null){
			Destroy(GetComponent<UITransformPosition>());
			return;
		}
	}

	void OnEnable () {
		OrientationDetector.OnOrientationChanged += OnOrientationChanged;
		OnOrientationChanged(OrientationDetector.Instance.currentOrientation);
	}

	void OnDisable () {
        OrientationDetector.OnOrientationChanged -= OnOrientationChanged;
    }

    void OnOrientationChanged(ScreenOrientation orientation){
		// Only LandscapeLeft and Portrait are handled, and any other orientation leaves the
		// position unchanged; converting the Vector2 values sets z to 0.
		if (orientation == ScreenOrientation.LandscapeLeft)
			transform.localPosition = LandScapeAnchoredPosition;
		else if (orientation == ScreenOrientation.Portrait)
			transform.localPosition = PortraitAnchoredPosition;
	}
}
