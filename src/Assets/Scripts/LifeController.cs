/*
 * Tracks the player's lives (up to 5) with a 30-minute refill and an optional infinite-lives
 * period. Lives count, last refill time and infinite end time are persisted in PlayerPrefs, with
 * times stored as DateTime.ToBinary strings. Init loads the stored state and starts a one-second
 * UpdateTimer loop that publishes countdown text and grants a life each time the refill deadline
 * passes. Pause and focus changes funnel into CallFromPause, which saves the infinite end time on
 * leaving and re-reads storage on return.
 */
using UnityEngine;
using System;

public class LifeController : Singleton<LifeController>
{
    /// <summary>
    /// Shared deadline: the next life refill while isTimerRunning is set, or the end of infinite
    /// lives while isInfiniteTimer is set.
    /// </summary>
    [HideInInspector]
    public System.DateTime refillTimer;

    #region public events
    public static event Action<string, bool> OnLifeTimerUpdateEvent;
    public static event Action<int, bool> OnLifeCountUpdatedEvent;
    #endregion public events

    bool isTimerRunning;
    [HideInInspector]
    public bool isInfiniteTimer;

    /// <summary>
    /// Becomes true 2 seconds after Init; pause and focus callbacks are ignored before that.
    /// </summary>
    bool isGameStart;
    /// <summary>
    /// Makes the "FULL" text go out only once until a countdown runs again.
    /// </summary>
    bool isFullLifeCalled = false;

    private int _livesCount = 5;

    private int _maxLivesCount = 5;

    public int livesCount{
        get { return _livesCount; }
    }

    public int maxLivesCount{
        get { return _maxLivesCount; }
    }

    [HideInInspector]
    public TimeSpan lifeRefillTime = TimeSpan.FromSeconds(1800);

    /// <summary>
    /// Focus loss and pause can both fire for one transition; this flag lets only the first of them
    /// act.
    /// </summary>
    private bool      PauseCalled = false;

    #region public functions
    public void Init()
    {
        ReadStoredData();
        if (!IsInvoking("UpdateTimer"))
        {
            InvokeRepeating("UpdateTimer", 0.0f, 1f);
        }
        // Delays enabling pause handling, so that callbacks fired during startup do not trigger a
        // second ReadStoredData.
        Invoke("StartGame", 2f);
    }

    void StartGame() {
        isGameStart = true;
    }
    
    private void OnApplicationFocus(bool focus)
    {
        if (isGameStart) {
            if (focus) {
                if (PauseCalled) {
                    PauseCalled = false;
                    CallFromPause(!focus);
                }
            }
            else {
                if (!PauseCalled) {
                    PauseCalled = true;
                    CallFromPause(!focus);
                }
            }
        }
    }

    void OnApplicationPause(bool ispaused)
    {
        if (isGameStart) {
            if (!ispaused) {
                if (PauseCalled) {
                    PauseCalled = false;
                    CallFromPause(ispaused);
                }
            }
            else {
                if (!PauseCalled) {
                    PauseCalled = true;
                    CallFromPause(ispaused);
                }
            }
        }
        
    }

    void CallFromPause(bool IsPaused)
    {
        if (isGameStart) {
            if (IsPaused) {
                if (isInfiniteTimer) {
                    WriteTimestamp("InfiniteTimer", refillTimer);
                }
            }
            else {
                // Re-reads storage to catch up on lives refilled while away; UpdateTimer is
                // restarted in case a full-lives read had cancelled it.
                Invoke("ReadStoredData", 0.5f);
                if (!IsInvoking("UpdateTimer")) {
                    InvokeRepeating("UpdateTimer", 0.0f, 1f);
                }
              
            }
        }
    }

    #endregion public functions

    #region private functions
    /// <summary>
    /// Rebuilds all timer state from storage. The countdown is stopped first so that a stale
    /// deadline is not used. A missing timestamp reads back as now, and is saved as now.
    /// </summary>
    private void ReadStoredData()
    {
        StopTimer();

        isInfiniteTimer = false;
        DateTime dt = ReadTimestamp("InfiniteTimer", UnbiasedTime.Instance.Now());
        TimeSpan ts = dt - UnbiasedTime.Instance.Now();
        // An end time still in the future restores infinite lives; a missing or past one is
        // deleted.
        if (ts.TotalSeconds > 0) {
            AddInfiniteTimer(ts.TotalSeconds);
        }
        else
        {
            PlayerPrefs.DeleteKey("InfiniteTimer");
        }

        _livesCount = PlayerPrefs.GetInt("StoredLivesCount", _maxLivesCount);
        DateTime lastRefillTime = ReadTimestamp("LastLifeRefillTime", UnbiasedTime.Instance.Now());
        TimeSpan systemDateTime = UnbiasedTime.Instance.Now().Subtract(lastRefillTime);

        // For example, with the last refill 70 minutes ago: refillNumber is 2 and remainder is 600
        // s.
        var refillNumber = (int)(systemDateTime.TotalSeconds / lifeRefillTime.TotalSeconds);
        var remainder = Mathf.RoundToInt((float)(systemDateTime.TotalSeconds % lifeRefillTime.TotalSeconds));

        if (_livesCount >= _maxLivesCount)
        {
            // Full lives need no refill clock, so the stamp is deleted after the save writes it;
            // the tick loop stops unless infinite time needs it.
            SaveTimerData(true);
            PlayerPrefs.DeleteKey("LastLifeRefillTime");
            if (IsInvoking("UpdateTimer") && !isInfiniteTimer)
            {
                CancelInvoke("UpdateTimer");
            }
        }
        else
        {
            if (refillNumber > 0)
            {
                AddLife(refillNumber, true);
                if (_livesCount < _maxLivesCount)
                {
                    // Must follow AddLife, which stamped now; advancing the old stamp by whole
                    // intervals keeps partial progress. From 2 lives this gives 4 lives, with the
                    // stamp set 10 minutes ago.
                    WriteTimestamp("LastLifeRefillTime", lastRefillTime.AddSeconds(refillNumber * lifeRefillTime.TotalSeconds));
                    PlayerPrefs.Save();
                }
            }
        }

        if (_livesCount < _maxLivesCount)
        {
            // The next refill is due after the rest of the interval: 1800 - 600 = 1200 s in the
            // example above.
            StartTimer(lifeRefillTime.TotalSeconds - remainder);
        }

        CallOnLiveCountUpdated(_livesCount, isInfiniteTimer);
    }

    /// <summary>
    /// Does nothing during infinite lives or when fewer than count lives remain.
    /// </summary>
    public void ReduceLife(int count = 1)
    {
        bool isWaitTime = false;

        if (_livesCount >= count && !isInfiniteTimer)
        {
            // Dropping from full starts a fresh 30-minute wait from now and ensures the tick loop
            // runs.
            if (_livesCount >= _maxLivesCount)
            {
                isWaitTime = true;

                StartTimer(lifeRefillTime.TotalSeconds);
                if (!IsInvoking("UpdateTimer"))
                {
                    InvokeRepeating("UpdateTimer", 0.0f, 1f);
                }
                SaveTimerData(true);
            }

            _livesCount -= count;
            PlayerPrefs.SetInt("StoredLivesCount", _livesCount);
            PlayerPrefs.Save();

            if (isWaitTime) {
                // Saved again after the decrement so that the stored count matches the new lives
                // count.
                SaveTimerData(isWaitTime);
            }

            CallOnLiveCountUpdated(_livesCount, isInfiniteTimer);
        }
    }

    /// <summary>
    /// Clamps to the maximum, so 4 + 5 gives 5; at full the refill countdown stops.
    /// </summary>
    public void AddLife(int count, bool isSaveTimerData)
    {
        if (_livesCount < _maxLivesCount)
        {
            _livesCount += count;
            _livesCount = Mathf.Clamp(_livesCount, 0, _maxLivesCount);
            SaveTimerData(isSaveTimerData);
        }

        if (_livesCount >= _maxLivesCount)
        {
            StopTimer();
        }
        // The event is skipped when count is the maximum or more, as with the full refill from
        // AddInfiniteTimer.
        if (count < maxLivesCount) {
            CallOnLiveCountUpdated(_livesCount, isInfiniteTimer);
        }
        
    }

    private void SaveTimerData(bool isSaveRefillTime)
    {
        PlayerPrefs.SetInt("StoredLivesCount", _livesCount);
        // Reaching full also stamps now as the refill time.
        if (isSaveRefillTime || _livesCount >= _maxLivesCount)
        {
            WriteTimestamp("LastLifeRefillTime", UnbiasedTime.Instance.Now());
        }
        PlayerPrefs.Save();
    }

    void UpdateTimer()
    {
        if (isTimerRunning)
        {
            TimeSpan ts = refillTimer - UnbiasedTime.Instance.Now();
            isFullLifeCalled = false;
            // Index 0 is unused, so only minutes and seconds are shown; the refill interval stays
            // below an hour.
            string formattedTS = string.Format("{1:D2}:{2:D2}", ts.Hours, ts.Minutes, ts.Seconds);
            if (OnLifeTimerUpdateEvent != null)
            {
                OnLifeTimerUpdateEvent(formattedTS, isInfiniteTimer);
            }

            if (ts.TotalSeconds <= 0)
            {
                // RestartTimer only restarts the countdown while lives are still below the
                // maximum.
                AddLife(1, true);
                RestartTimer(lifeRefillTime.TotalSeconds);
            }
        }
        else
        {
            if (isInfiniteTimer)
            {
                TimeSpan ts = refillTimer - UnbiasedTime.Instance.Now();
                // TotalHours lets long periods show more than 24 hours, e.g. "26:05:09".
                string formattedTS = string.Format("{0}:{1:D2}:{2:D2}", (int)ts.TotalHours, ts.Minutes, ts.Seconds);
                isFullLifeCalled = false;
                if (OnLifeTimerUpdateEvent != null)
                {
                    OnLifeTimerUpdateEvent(formattedTS, isInfiniteTimer);
                }

                if (ts.TotalSeconds <= 0)
                {
                    OnInfiniteTimeComplete();
                }
            }
            else
            {
                if (!isFullLifeCalled)
                {
                    if (OnLifeTimerUpdateEvent != null)
                    {
                        // The flag is set only when a listener exists, so "FULL" is retried each
                        // tick until one subscribes.
                        isFullLifeCalled = true;
                        OnLifeTimerUpdateEvent("FULL", isInfiniteTimer);
                    }
                }
            }
        }
    }

    private DateTime ReadTimestamp(string key, DateTime defaultValue)
    {
        // Stored values are ToBinary longs; the "0" default marks a missing key, and
        // Convert.ToInt64 throws on non-numeric text.
        long temp = Convert.ToInt64(PlayerPrefs.GetString(key, "0"));

        if (temp == 0)
        {
            WriteTimestamp(key, defaultValue);
            return defaultValue;
        }

        return DateTime.FromBinary(temp);
    }

    private void WriteTimestamp(string key, DateTime time)
    {
        PlayerPrefs.SetString(key, time.ToBinary().ToString());
    }

    private void StopTimer()
    {
        isTimerRunning = false;
    }

    private void StartTimer(double seconds)
    {
        isTimerRunning = true;
        refillTimer = UnbiasedTime.Instance.Now().AddSeconds((double)seconds);
    }

    private void RestartTimer(double seconds)
    {
        StopTimer();
        if (_livesCount < _maxLivesCount)
        {
            isTimerRunning = true;
            refillTimer = UnbiasedTime.Instance.Now().AddSeconds((double)seconds);
        }
    }

    /// <summary>
    /// After writing the new end time, ReadStoredData resets isInfiniteTimer and rebuilds
    /// refillTimer from that stamp, so the deadline survives the re-read.
    /// </summary>
    public void StartInfiniteTimer(double seconds)
    {
        AddInfiniteTimer(seconds);

        WriteTimestamp("InfiniteTimer", refillTimer);

        ReadStoredData();

        if (!IsInvoking("UpdateTimer"))
        {
            InvokeRepeating("UpdateTimer", 0.0f, 1f);
        }

    }
    /// <summary>
    /// Extends any active period: with 600 s left, adding 3600 gives an end of now + 4200 s. Lives
    /// are filled and the refill stamp is dropped.
    /// </summary>
    private void AddInfiniteTimer(double seconds)
    {
        PlayerPrefs.DeleteKey("LastLifeRefillTime");

        AddLife(_maxLivesCount, true);
        isTimerRunning = false;
        if (!isInfiniteTimer)
        {
            refillTimer = UnbiasedTime.Instance.Now();
            isInfiniteTimer = true;
        }

        TimeSpan dt = refillTimer - UnbiasedTime.Instance.Now();
        double ds = dt.TotalSeconds + seconds;

        refillTimer = UnbiasedTime.Instance.Now().AddSeconds(ds);
    }

    private void OnApplicationQuit()
    {
        if (isInfiniteTimer)
        {
            WriteTimestamp("InfiniteTimer", refillTimer);
        }
    }

    /// <summary>
    /// The stored stamp is left in place; the next ReadStoredData sees it is past and deletes it.
    /// </summary>
    void OnInfiniteTimeComplete()
    {
        isInfiniteTimer = false;
        CallOnLiveCountUpdated(_livesCount, isInfiniteTimer);
    }

    private void CallOnLiveCountUpdated(int lvsCount, bool isInfiniteLives)
    {
        if (OnLifeCountUpdatedEvent != null) {
            OnLifeCountUpdatedEvent(lvsCount, isInfiniteLives);
        }
    }

    /// <summary>
    /// Re-sends the current state for UI that subscribed late.
    /// </summary>
    public void RefreshTimerData()
    {
        if (OnLifeCountUpdatedEvent != null)
        {
            OnLifeCountUpdatedEvent(_livesCount, isInfiniteTimer);
        }

        if (_livesCount >= _maxLivesCount && !isInfiniteTimer)
        {
            if (OnLifeTimerUpdateEvent != null)
            {
                OnLifeTimerUpdateEvent("FULL", isInfiniteTimer);
            }
        }
    }

    public void StartInfiniteTimerEvent()
    {
        if (OnLifeTimerUpdateEvent != null)
        {
            OnLifeTimerUpdateEvent("FULL", isInfiniteTimer);
        }
    }
    #endregion private functions
}
