/*
 * Shows a countdown for an infinite-lives period in place of the normal lives display, then swaps
 * back when it ends. The StartTimer coroutine starts on enable, restarts on a locale change or
 * through OnInfiteTimeStart, and is stopped or restarted around app pause and focus changes. The
 * remaining time is held in Difference, in seconds.
 */
using System.Collections;
using UnityEngine;
using UnityEngine.UI;

public class infinteLifeTimer : MonoBehaviour
{
    [Header(" Things To Enable")]
    public Text InfinteLifeTime;
    public Image InfinteIcon;
    public GameObject Timerbar;
    [Header(" Things To Disable")]
    public Text LivesCount;
    public GameObject LivesBgPanel;
    public GameObject PlusBtn;
    public GameObject FullText;
    float Difference;
    bool PauseCalled;

    void OnEnable()
    {
        StartCoroutine("StartTimer");
        LocaleManager.OnLocaleChangedEvent += OnLocaleChanged;
    }

    public void OnInfiteTimeStart()
    {
        StopCoroutine("StartTimer");
        StartCoroutine("StartTimer");
    }

    void OnLocaleChanged(Locale obj)
    {
        StopCoroutine("StartTimer");
        StartCoroutine("StartTimer");
    }

    void OnDisable()
    {
        StopCoroutine("StartTimer");
        LocaleManager.OnLocaleChangedEvent -= OnLocaleChanged;

    }

    /// <summary>
    /// Losing focus counts as a pause, so !focus is passed on. PauseCalled lets only the first
    /// focus or pause event in each direction act, since both can fire for one interruption.
    /// </summary>
    void OnApplicationFocus(bool focus)
    {
        if(focus == true)
        {
            if(PauseCalled)
            {
                PauseCalled = false;
                CallFromPause(!focus);
            }
        }
        else
        {
            if (!PauseCalled)
            {
                PauseCalled = true;
                CallFromPause(!focus);
            }
        }
    }

    void OnApplicationPause(bool ispaused)
    {
        if(ispaused == false)
        {
            if (PauseCalled)
            {
                PauseCalled = false;
                CallFromPause(ispaused);
            }
        }
        else
        {
            if (!PauseCalled)
            {
                PauseCalled = true;
                CallFromPause(ispaused);
            }
        }
    }

    void CallFromPause(bool IsPaused)
    {
        if (IsPaused == true)
        {
            StopCoroutine("StartTimer");
        }
        else
        {
            StartCoroutine("StartTimer");
        }
    }

    /// <summary>
    /// Difference is a field and is not reset here, so a restarted coroutine resumes from the count
    /// already reached.
    /// </summary>
    IEnumerator StartTimer()
    {
        if(Difference > 0)
        {
            //texts to disable
            LivesCount.gameObject.SetActive(false);
            LivesBgPanel.SetActive(false);
            PlusBtn.SetActive(false);
            FullText.SetActive(false);

            //texts to enable
            InfinteLifeTime.gameObject.SetActive(true);
            InfinteIcon.gameObject.SetActive(true);
            Timerbar.gameObject.SetActive(true);

            // Each pass waits one second, then shows Difference and decrements it. With Difference
            // 3661, the first text, shown after 1 s, is 01:01:01. Hours include Days * 24, so a
            // span over a day shows, for example, 25:00:00 instead of wrapping.
            while (Difference > 0)
            {
                yield return new WaitForSeconds(1);
                var t = System.TimeSpan.FromSeconds(Difference);
                InfinteLifeTime.text = string.Format("{0:D2}:{1:D2}:{2:D2}", t.Hours + (t.Days * 24), t.Minutes, t.Seconds);
                Difference--;
            }
        }

        // This block runs immediately when Difference is already zero or below. It restores the
        // normal lives UI and stores the ended state in PlayerPrefs.
        if (Difference <= 0)
        {
            PlayerPrefs.SetString("InfinteEnergyTimerState", "ended");
            InfinteLifeTime.gameObject.SetActive(false);
            InfinteIcon.gameObject.SetActive(false);
            Timerbar.gameObject.SetActive(false);

            LivesCount.gameObject.SetActive(true);
            LivesBgPanel.SetActive(true);
            PlusBtn.SetActive(true);
            FullText.SetActive(true);
        }
    }
}
