/*
 * Copies each time string raised by TimerController.OfferTimerUpdateEvent into a Text label, and
 * listens only while the component is enabled.
 */
using UnityEngine;
using UnityEngine.UI;

public class OfferTimer : MonoBehaviour
{

	public Text txtTimer;
	void OnEnable ()
	{
		TimerController.OfferTimerUpdateEvent += OfferTimerUpdateEvent;

		if (txtTimer == null) {
			txtTimer = GetComponent<Text> ();
		}
	}

	void OnDisable ()
	{
		TimerController.OfferTimerUpdateEvent -= OfferTimerUpdateEvent;
	}

	void OfferTimerUpdateEvent (string time)
	{
		txtTimer.text = time;
	}
}
