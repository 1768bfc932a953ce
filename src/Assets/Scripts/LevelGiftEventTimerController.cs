/*
 * Counts down the gift event's remaining seconds with a one-second InvokeRepeating tick and
 * broadcasts the time as HH:MM:SS. When the count reaches zero it sets the gift controller's
 * close-screen flag. Time between pause and resume is taken off the count.
 */
using UnityEngine;
using System;

public class LevelGiftEventTimerController : Singleton<LevelGiftEventTimerController>
{

    public double RemainingTime;

    private float pauseTime;
    private float resumeTime;

    #region public events
    public static event Action<string> OnLevelGiftTimerUpdateEvent;
    #endregion public events

    #region public functions
    public void StartTimer()
    {
        // Cancels any running tick first so that repeated starts never stack; the first tick fires
        // at once and already subtracts a second.
        if (IsInvoking("CalculateTimer")) {
            CancelInvoke("CalculateTimer");
            InvokeRepeating("CalculateTimer", 0, 1.0f);
        }
        else {
            InvokeRepeating("CalculateTimer", 0, 1.0f);
        }
    }
    #endregion public functions

    #region private functions
    private void CalculateTimer()
    {
        RemainingTime--;
        UpdateTimer();
        if (RemainingTime <= 0) {
            RemainingTime = 0;
            CancelInvoke("CalculateTimer");
            Singleton<LevelGiftEventController>.Instance.doShowCloseScreen = true;
        }
    }

    
    private void UpdateTimer()
    {   
        if (OnLevelGiftTimerUpdateEvent != null) {
            // For 3725 seconds this gives "01:02:05": 3725/3600 is 1, 125/60 is 2 and 125%60 is 5.
            OnLevelGiftTimerUpdateEvent(((int)(RemainingTime / 3600)).ToString("00") + ":" + ((int)(((int)RemainingTime % 3600) / 60)).ToString("00") + ":" + ((int)(((int)RemainingTime % 3600) % 60)).ToString("00"));
        }
    }

    private void OnApplicationPause(bool isPause)
    {
        if (isPause){
            pauseTime = Mathf.Floor(Time.realtimeSinceStartup);
        } else{
            resumeTime = Mathf.Floor(Time.realtimeSinceStartup);
            // The count may go negative here; the next tick then clamps it to 0 and completes.
            RemainingTime -= (resumeTime - pauseTime);
        }
    }
    #endregion private functions
}
