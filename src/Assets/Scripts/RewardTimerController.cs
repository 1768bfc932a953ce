/*
 * Runs a cooldown for a claimable reward and keeps the last claim time in PlayerPrefs under a key
 * built from PrefsString, so the cooldown survives restarts. onCliamPresss stamps the current
 * unbiased time, and ReadStoredData then checks whether a full interval has passed. If it has not,
 * ReadStoredData starts UpdateTimer once a second, counting down to refillTimer, and the stored
 * stamp is deleted when the countdown reaches zero. Resuming the app recomputes the countdown from
 * the stored stamp.
 */
using UnityEngine;
using System;
using DG.Tweening;
using UnityEngine.UI;
using LannoLin.Controllers;

public class RewardTimerController : MonoBehaviour
{
    public int TotalRefillTimeinSeconds;
    public string PrefsString=string.Empty;
    private TimeSpan lifeRefillTime;
    private bool isTimerRunning = false;
    private DateTime refillTimer;
   
    void Start()
    {
        lifeRefillTime = TimeSpan.FromSeconds(TotalRefillTimeinSeconds);

        ReadStoredData();
    }
    
    public void onCliamPresss(){
        WriteTimestamp("Last"+PrefsString+"RefillTime", UnbiasedTime.Instance.Now());
        ReadStoredData();
    }
    
    
    private void ReadStoredData()
    {
        StopTimer();

        if (IsInvoking("UpdateTimer")){
            CancelInvoke("UpdateTimer");
        }

        // With no stored stamp, the default is exactly one interval ago, so refillCount comes out
        // as 1 and no timer starts. ReadTimestamp writes that default, and the branch below
        // deletes it again.
        DateTime lastRefillTimer = ReadTimestamp("Last"+PrefsString+"RefillTime", UnbiasedTime.Instance.Now() - lifeRefillTime);


        TimeSpan Difference = UnbiasedTime.Instance.Now() - lastRefillTimer;


        // Example: a 3600 s interval and a claim made 1000 s ago give refillCount 0 and remainder
        // 1000, so the countdown is set to 2600 s. A stamp 3600 s old or older deletes the key
        // instead.
        int refillCount = (int)(Difference.TotalSeconds / lifeRefillTime.TotalSeconds);
        if (refillCount > 0) {
            PlayerPrefs.DeleteKey ("Last"+PrefsString+"RefillTime");
        }else{
            
            int remainder = Mathf.RoundToInt((float)(Difference.TotalSeconds % lifeRefillTime.TotalSeconds));
            Debug.Log(Difference.TotalSeconds + " :: " + lifeRefillTime.TotalSeconds);
            Debug.Log(remainder);

            if (!IsInvoking ("UpdateTimer")){
                InvokeRepeating ("UpdateTimer", 0.0f, 1.0f);
            }
            StartTimer ((double)(lifeRefillTime.TotalSeconds - (double)remainder));
        }
    }
    private void UpdateTimer()
    {
        if (isTimerRunning)
        {

            TimeSpan ts = refillTimer - UnbiasedTime.Instance.Now();
            // The format string uses only arguments 1 and 2, so the text shows minutes and
            // seconds.
            string TextToShow = string.Format("{1:D2}:{2:D2}", ts.Hours, ts.Minutes, ts.Seconds);
            Debug.Log(TextToShow);
            if (ts.TotalSeconds <= 0)
            {
                PlayerPrefs.DeleteKey ("Last"+PrefsString+"RefillTime");
                StopTimer();

                if (IsInvoking("UpdateTimer"))
                {
                    CancelInvoke("UpdateTimer");
                }
            }

        }
        else
        {
            if (IsInvoking("UpdateTimer"))
            {
                CancelInvoke("UpdateTimer");
            }
        }
    }

    private void OnApplicationPause(bool paused)
    {
        if (!paused)
        {
            ReadStoredData();
            if (!IsInvoking("UpdateTimer"))
            {
                InvokeRepeating("UpdateTimer", 0.0f, 1.0f);
            }
        }
    }

    private void StopTimer()
    {
        isTimerRunning = false;
    }

    private void StartTimer(double seconds)
    {
        isTimerRunning = true;
        refillTimer = UnbiasedTime.Instance.Now().AddSeconds(seconds);
    }
    
    private DateTime ReadTimestamp(string key, DateTime defaultValue)
    {
        // A missing key reads as "0", which counts as no stamp; stored values are
        // DateTime.ToBinary results written by WriteTimestamp.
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



}
