/*
 * Shows the portrait or the landscape child to match screen orientation, applying the current
 * orientation on enable and each later change while enabled.
 */
using UnityEngine;
using System.Collections;

public class Power_Active_sky : MonoBehaviour {

	public GameObject portraitObj;
	public GameObject LandscapeObj;

	private void OnEnable()
	{
		OrientationDetector.OnOrientationChanged += OrientationDetector_OnOrientationChanged;
		OrientationDetector_OnOrientationChanged(OrientationDetector.Instance.currentOrientation);
	}

	IEnumerator ChangeOrientation(ScreenOrientation obj)
	{
		// After a short scaled wait, this transform is reset to unit scale and centered, keeping
		// only its z.
		yield return new WaitForSeconds(0.2f*GamePlay.TimeDecreaseFactor);
		transform.localScale = Vector3.one;
		transform.localPosition = new Vector3 (0f, 0f, transform.localPosition.z);
		// Only Portrait selects the portrait child; every other orientation, including
		// upside-down, shows the landscape one.
		if(obj == ScreenOrientation.Portrait)
		{
			portraitObj.SetActive(true);
			LandscapeObj.SetActive(false);

			portraitObj.transform.localScale = Vector3.one;
		}
		else
		{
			LandscapeObj.SetActive(true);
			portraitObj.SetActive(false);

			LandscapeObj.transform.localScale = Vector3.one;
		}
	}

	private void OrientationDetector_OnOrientationChanged(ScreenOrientation obj)
	{
		StartCoroutine("ChangeOrientation", obj);
	}

	private void OnDisable()
	{
		OrientationDetector.OnOrientationChanged -= OrientationDetector_OnOrientationChanged;
	}
}
