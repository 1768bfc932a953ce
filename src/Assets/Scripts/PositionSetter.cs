/*
 * Subscribes to orientation changes while enabled and unsubscribes on disable; the handler only
 * reads the rect's size.
 */
using UnityEngine;

public class PositionSetter : MonoBehaviour
{
	[SerializeField]
	private RectTransform rect;

	private void OnEnable()
	{
		OrientationDetector.OnOrientationChanged += OnOrientationChanged;
	}

	private void OnOrientationChanged(ScreenOrientation obj)
	{
		Vector2 sizeDelta = rect.sizeDelta;
	}

	private void OnDisable()
	{
		OrientationDetector.OnOrientationChanged -= OnOrientationChanged;
	}
}
