/*
 * Counts an offer down once per second and broadcasts the remaining time as an HH:MM:SS string
 * through a static event. It destroys its own object when the count reaches zero. On pause and
 * resume it subtracts the real time that passed while paused. Disabling the object at zero clears
 * the stored offer data.
 */
using UnityEngine;
using System;

public class TimerController : MonoBehaviour
{
	public static event Action<string> OfferTimerUpdateEvent;
	float pauseTime;
	float resumeTime;
	public double OfferRemainingTime;

	void Awake()
	{
	}

	public void StartTimer()
	{
		if (IsInvoking("CalculateTimer"))
		{
			CancelInvoke("CalculateTimer");
			InvokeRepeating("CalculateTimer", 0.0f, 1.0f);
		}
		else
		{
			InvokeRepeating("CalculateTimer", 0.0f, 1.0f);
		}
	}

	void CalculateTimer()
	{
		OfferRemainingTime --;
		UpdateTimer();

		if (OfferRemainingTime <= 0)
		{
			OfferRemainingTime = 0;
			CancelInvoke("CalculateTimer");
			Destroy (transform.gameObject);
		}
	}

	void OnDisable()
	{
		if ( OfferRemainingTime == 0)
		{
			Singleton<DataBaseManager>.Instance.ResetOfferData();
		}
	}

	void UpdateTimer()
	{
		if (OfferTimerUpdateEvent != null)
		{
			// Integer division splits the seconds, so 3725 seconds gives 01:02:05.
			int Hours = (int)OfferRemainingTime/3600;
			int Minutes = ((int)OfferRemainingTime%3600)/60;
			int Seconds = ((int)OfferRemainingTime%3600)%60;
			OfferTimerUpdateEvent((Hours.ToString("00"))+":"+(Minutes.ToString("00"))+":"+(Seconds.ToString("00")));
		}
	}

	void OnApplicationPause(bool isPause)
	{
		if (isPause)
		{
			pauseTime = Time.realtimeSinceStartup;
			Singleton<OfferController>.Instance.SetOfferNotification(OfferRemainingTime);
		}
		else
		{
			resumeTime = Time.realtimeSinceStartup;
			// Floor drops fractional seconds, so a 90.7-second pause removes 90.
			OfferRemainingTime = OfferRemainingTime - Mathf.Floor(resumeTime - pauseTime);
		}
	}
}
