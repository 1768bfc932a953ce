/*
 * Counts a tournament's remaining seconds down once a second, shows them as HH:MM:SS through an
 * event and an optional Text, and hands control to TournamentController when the count reaches
 * zero. Callers set TournamentRemainingTime before StartTimer. The focus and pause callbacks
 * subtract the whole seconds spent away, because the repeating invoke does not tick while the app
 * is suspended.
 */
using System;
using UnityEngine;
using UnityEngine.UI;

public class TournamentTimerController : Singleton<TournamentTimerController>
{
    public static event Action<string> OnTournamentTimerUpdateEvent;

    public double TournamentRemainingTime;
    private float pauseTime;
    private float resumeTime;

    public Text txtTimer;

    /// <summary>
    /// Cancelling first keeps a single repeating invoke alive. With a zero delay the first tick
    /// runs at once, so one second comes off immediately.
    /// </summary>
    public void StartTimer()
    {
        if (IsInvoking("CalculateTimer"))
        {
            CancelInvoke("CalculateTimer");
            InvokeRepeating("CalculateTimer", 0f, 1f);
        }
        else
        {
            InvokeRepeating("CalculateTimer", 0f, 1f);
        }
    }

    void CalculateTimer()
    {
        TournamentRemainingTime--;

        UpdateTimer();

        if (TournamentRemainingTime <= 0)
        {
            TournamentRemainingTime = 0;
            CancelInvoke("CalculateTimer");
            Singleton<TournamentController>.Instance.CallAfterTimerStop();
        }
    }

    /// <summary>
    /// Hours come from integer division of the truncated value, and minutes and seconds come from
    /// double modulo. For example, 3725 gives 1 hour, then 125 / 60 = 2 and 125 % 60 = 5, so
    /// "01:02:05".
    /// </summary>
    void UpdateTimer()
    {
        if (OnTournamentTimerUpdateEvent != null)
        {
            OnTournamentTimerUpdateEvent(((int)TournamentRemainingTime / 3600).ToString("00") + ":" + ((int)((TournamentRemainingTime % 3600) / 60)).ToString("00") + ":" + ((int)((TournamentRemainingTime % 3600) % 60)).ToString("00"));
        }
        if (txtTimer != null)
        {
            txtTimer.text = ((int)TournamentRemainingTime / 3600).ToString("00") + ":" + ((int)((TournamentRemainingTime % 3600) / 60)).ToString("00") + ":" + ((int)((TournamentRemainingTime % 3600) % 60)).ToString("00");
        }
    }

    void OnApplicationFocus(bool isFocus)
    {
        if (!isFocus)
        {
            // Seconds are floored so time away counts in whole seconds: pausing at 100.7 and
            // resuming at 130.2 subtracts 30.
            pauseTime = Mathf.Floor(Time.realtimeSinceStartup);
        }
        else
        {
            resumeTime = Mathf.Floor(Time.realtimeSinceStartup);
            TournamentRemainingTime -= (resumeTime - pauseTime);
            pauseTime = resumeTime;
        }
    }

    void OnApplicationPause(bool isPause)
    {
        if (isPause)
        {
            pauseTime = Mathf.Floor(Time.realtimeSinceStartup);
        }
        else
        {
            resumeTime = Mathf.Floor(Time.realtimeSinceStartup);
            TournamentRemainingTime -= (resumeTime - pauseTime);
            pauseTime = resumeTime;
        }
    }
}

/// <summary>
/// Holds one tournament participant's data; the full constructor names the player "Guest User" when
/// no name is given.
/// </summary>
public class TournamentPlayersDetails
{
    public string Unique_Id;
    public int Tournament_Id;
    public int SlotNo;
    public int Score;
    public string Name;

    public TournamentPlayersDetails() { }
    public TournamentPlayersDetails(string _uniqueId, int _tournamentId, int _slotId, int _score, string _name = "Guest User")
    {
        Unique_Id = _uniqueId;
        Tournament_Id = _tournamentId;
        SlotNo = _slotId;
        Score = _score;
        Name = _name;
    }
}
