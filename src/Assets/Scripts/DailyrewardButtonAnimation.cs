/*
 * Drives the daily-reward button. Until DailyRewardManager reports a day change, it shows the
 * disabled cage and a countdown to the next server midnight; after that, it shows the enabled cage
 * and a localized title. State is read on enable, updated through the OnDayChanged and locale
 * events subscribed in OnEnable and removed in OnDisable, and re-synced by CallTimer after
 * enabling and after the app returns from pause or focus loss. The StartTimer coroutine is started
 * and stopped by name, and CallTimer stops any running one before starting another.
 */
using System;
using System.Collections;
using UnityEngine;
using UnityEngine.UI;

public class DailyrewardButtonAnimation : MonoBehaviour {

    public AudioClip fairyHeySound;
    public Text TimerText;
    public GameObject enabledCage, disabledCage;
    /// <summary>
    /// Set when the app pauses or loses focus; whichever resume callback sees it first clears it
    /// and schedules one CallTimer.
    /// </summary>
    bool pauseCalled = false;

    /// <summary>
    /// True switches to the enabled state, at once if the enabled cage is already visible,
    /// otherwise through the WakeFairy flash; false shows the disabled cage.
    /// </summary>
    private void DailyRewardManager_OnDayChanged(bool obj)
    {
        if (obj)
        {
            if (enabledCage.gameObject.activeSelf)
            {
                TimerText.text = Singleton<LocaleManager>.Instance.GetTextFromID("title_fairyEscape");
                StopCoroutine("StartTimer");
                disabledCage.gameObject.SetActive(false);
            }
            else
            {
                StartCoroutine("WakeFairy");
            }
        }
        else
        {
            enabledCage.gameObject.SetActive(false);
            disabledCage.gameObject.SetActive(true);
        }
    }
    /// <summary>
    /// Stops the countdown, shows the star_change_flash child, then swaps cages 0.12 s later.
    /// </summary>
    IEnumerator WakeFairy()
    {
        TimerText.text = Singleton<LocaleManager>.Instance.GetTextFromID("title_fairyEscape");
        StopCoroutine("StartTimer");
        transform.Find("star_change_flash").gameObject.SetActive(true);
        yield return new WaitForSeconds(0.12f);
        disabledCage.gameObject.SetActive(false);
        enabledCage.gameObject.SetActive(true);
    }

    private void OnEnable()
    {
        if (!DailyRewardManager.Instance.isDayChanged())
        {
            enabledCage.gameObject.SetActive(false);
            disabledCage.gameObject.SetActive(true);
            // 86400 minus the seconds since server midnight is the time left in the server day: at
            // 18:30:00, TimeOfDay is 66600 s, which leaves 19800 s, shown as 05:30:00.
            StartCoroutine("StartTimer", 86400 - IpAddressManager.Instance.GetCurrentServerTime().TimeOfDay.TotalSeconds);
        }
        else
        {
            disabledCage.gameObject.SetActive(false);
            enabledCage.gameObject.SetActive(true);
        }
        LocaleManager.OnLocaleChangedEvent += LocaleManager_OnLocaleChangedEvent;
        DailyRewardManager.OnDayChanged +=DailyRewardManager_OnDayChanged;
        // CallTimer runs half a second later and replaces the countdown just started with one
        // recomputed from server time.
        Invoke("CallTimer", 0.5f);
    }

    private void LocaleManager_OnLocaleChangedEvent(Locale obj)
    {
        // Only the post-change title is localized; the countdown digits need no update.
        if (DailyRewardManager.Instance.isDayChanged())
            TimerText.text = Singleton<LocaleManager>.Instance.GetTextFromID("title_fairyEscape");
    }

    private void OnDisable()
    {
        StopCoroutine("StartTimer");
        LocaleManager.OnLocaleChangedEvent -= LocaleManager_OnLocaleChangedEvent;
        DailyRewardManager.OnDayChanged -= DailyRewardManager_OnDayChanged;
    }

    /// <summary>
    /// Recomputes the countdown from the current server time, because StartTimer only advances on
    /// WaitForSeconds ticks, which do not run while the app is paused.
    /// </summary>
    void CallTimer()
    {
        StopCoroutine("StartTimer");
        if (!DailyRewardManager.Instance.isDayChanged() && gameObject.activeSelf)
        {
            StartCoroutine("StartTimer", 86400 - IpAddressManager.Instance.GetCurrentServerTime().TimeOfDay.TotalSeconds);
        }
        else
        {
            if (enabledCage.gameObject.activeSelf)
            {
                TimerText.text = Singleton<LocaleManager>.Instance.GetTextFromID("title_fairyEscape");
                StopCoroutine("StartTimer");
                disabledCage.gameObject.SetActive(false);
            }
            else
            {
                StartCoroutine("WakeFairy");
            }
        }
    }

    /// <summary>
    /// Pause and focus share pauseCalled, so returning from either one triggers the re-sync.
    /// </summary>
    void OnApplicationPause(bool pause)
    {
        if (!pause) {

            if (pauseCalled)
            {
                pauseCalled = false;
                Invoke("CallTimer", 0.5f);
            }
        }
        else
            pauseCalled = true;
    }

    void OnApplicationFocus(bool focus)
    {
        if (focus)
        {
            if (pauseCalled)
            {
                pauseCalled = false;
                Invoke("CallTimer", 0.5f);
            }
        }
        else
            pauseCalled = true;
    }

    void Activateparticle()
    {
        
    }

    void PlaySound()
    {
        transform.audio_playOneShot(fairyHeySound);
    }

    void OnDestroy()
    {
    }

    /// <summary>
    /// Counts down one second per WaitForSeconds(1) by decrementing a float, and shows HH:MM:SS
    /// built from the TimeSpan's Hours, Minutes and Seconds parts.
    /// </summary>
    IEnumerator StartTimer(float RemainingSeconds)
    {
        if (!DailyRewardManager.Instance.isDayChanged())
        {
            enabledCage.gameObject.SetActive(false);
            disabledCage.gameObject.SetActive(true);
        }
        var RemainingTime = TimeSpan.FromSeconds(RemainingSeconds);
        if (RemainingTime.TotalHours > 0)
        {
            TimerText.text = string.Format("{0:D2}:{1:D2}:{2:D2}", RemainingTime.Hours, RemainingTime.Minutes, RemainingTime.Seconds);
        }
        else
        {
            TimerText.text = string.Format("{0:D2}:{1:D2}:{2:D2}", RemainingTime.Hours, RemainingTime.Minutes, RemainingTime.Seconds);
        }
        while (RemainingSeconds > 0)
        {
            RemainingSeconds--;
            RemainingTime = TimeSpan.FromSeconds(RemainingSeconds);

            if (RemainingTime.TotalHours > 0)
            {
                TimerText.text = string.Format("{0:D2}:{1:D2}:{2:D2}", RemainingTime.Hours, RemainingTime.Minutes, RemainingTime.Seconds);
            }
            else
            {
                TimerText.text = string.Format("{0:D2}:{1:D2}:{2:D2}", RemainingTime.Hours, RemainingTime.Minutes, RemainingTime.Seconds);
            }

            yield return new WaitForSeconds(1);
        }
        // Once the count reaches zero, it swaps to the enabled cage and asks DailyRewardManager to
        // check its stored time again.
        if (RemainingSeconds <= 0)
        {
            StartCoroutine("WakeFairy");
            DailyRewardManager.Instance.CheckLastStoredTime();
        }
    }
}
