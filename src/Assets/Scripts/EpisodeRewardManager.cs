/*
 * Drives a panel that shows the time-limited treasure tiers of the current episode and counts down
 * the selected one. OnEnable pulls in runtime reward data, fixes the gold and silver hour
 * thresholds for the episode in PlayerPrefs, then calls CheckTimer. CheckTimer works out the
 * seconds left for each timed tier from a start timestamp in PlayerPrefs, picks a tier, and starts
 * two coroutines: SetContainerselected rebuilds the reward UI and StartTimer ticks once a second.
 * When the countdown reaches zero it records the finished hours and calls CheckTimer again, which
 * moves on to the next tier. Resuming the app reruns CheckTimer so the display catches up with the
 * clock.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using LannoLin.Controllers;

public class EpisodeRewardManager : MonoBehaviour
{
    /// <summary>
    /// Set in Awake or OnEnable only while it is null, and cleared in OnDisable; several methods
    /// call through it rather than this.
    /// </summary>
    public static EpisodeRewardManager instance;

    /// <summary>
    /// OnEnable appends entries to this asset and overwrites tier hours on it directly, so the
    /// changes land on the shared asset object.
    /// </summary>
    public EpisodeCompleteReward RewardsDetails;
    public Text timerText;
    /// <summary>
    /// The tier being shown; null tells CheckTimer to choose one itself, while a tap sets it
    /// explicitly.
    /// </summary>
    private RewardTimerDetails RewardDataToDisplay;

    public Transform TreasureContainer;
    public Transform TreasureImgContainer;
    public Transform TreasureRewardContainer;
    public Transform RewardContent;

    public Sprite selectedContainer;
    public Sprite regularContainer;

    /// <summary>
    /// The asset's own tier list for the episode, returned by GetRewardsForEpisode without copying.
    /// </summary>
    private List<RewardTimerDetails> RewardDetails;

    public Transform Cat;
    public Transform Rabbit;
    public Transform FlashRays;

    public AudioClip popupSound;

    [HideInInspector]
    public bool DoCallLevelTransition;

    /// <summary>
    /// Seconds left on the shown tier, decremented by StartTimer.
    /// </summary>
    private double timerRemaining;
    /// <summary>
    /// Set when the app pauses or loses focus, so only the next resume rechecks the timers.
    /// </summary>
    private bool pauseCalled;

    /// <summary>
    /// Starts as gold, so the flash and sound in SetContainerselected play only when a different
    /// type becomes selected.
    /// </summary>
    private treasureType lastSelectedTreasure = treasureType.gold;
    /// <summary>
    /// Seconds remaining, keyed by tier hours; tiers with equal hours share one entry.
    /// </summary>
    private Dictionary<int, double> TimerDetails = new Dictionary<int, double>();
    private void Awake()
    {
        if (instance == null)
        {
            instance = this;
        }
    }

    public string GetCurrentTimeStamp()
    {
        return UnbiasedTime.Instance.Now().ToBinary().ToString();
    }

    public DateTime GetCurrentTime()
    {
        return UnbiasedTime.Instance.Now();
    }

    void OnEnable()
    {
        if (instance == null)
        {
            instance = this;
        }
        int episodenumber = EpisodeScreenManager.instance.EpisodeData._currentEpisodeNumber;
        // Episodes past the static count get their reward entries at runtime from UpdateManager;
        // the entry matching this episode is appended to the asset list so the lookups below can
        // find it.
        if (episodenumber > UserProfile.instance.staticEpisodes)
        {
            for (int i = UserProfile.instance.staticEpisodes + 1; i <= UserProfile.instance.InGameEpisodes; i++)
            {
                int episodenumberIndex = Singleton<UpdateManager>.Instance.RuntimeEpisodeRewardData.FindIndex(o => o.episodeID == episodenumber);
                if (episodenumberIndex != -1 && RewardsDetails != null)
                {
                    RewardsDetails.RewardData.Add(Singleton<UpdateManager>.Instance.RuntimeEpisodeRewardData[episodenumberIndex]);
                }
            }
        }

        // Hour thresholds are fixed only when viewing the episode of the last unlocked level, and
        // never for episode 1.
        if (episodenumber > 1 && episodenumber == UserProfile.instance.GetEpisodeNumberFromLevelNumber(UserProfile.LastUnlokedLevel, false) && RewardsDetails != null)
        {
            int goldRewardDays = 72;
            int silverRewardDays = 120;
            // On the first visit the thresholds are read from the shared settings and stored for
            // this episode, so later changes to the settings do not move them. With the defaults,
            // gold is 72 and silver is 72 + 48 = 120; both values are used as hours.
            if (!PlayerPrefs.HasKey("Episode_" + episodenumber + "_UnlockRewards_Gold"))
            {
                goldRewardDays = PlayerPrefs.GetInt("EpisodeUnlockReward_Gold", 72);
                silverRewardDays = goldRewardDays + PlayerPrefs.GetInt("EpisodeUnlockReward_Silver", 48);

                PlayerPrefs.SetInt("Episode_" + episodenumber + "_UnlockRewards_Gold", goldRewardDays);
                PlayerPrefs.SetInt("Episode_" + episodenumber + "_UnlockRewards_Silver", silverRewardDays);
            }
            else
            {
                goldRewardDays = PlayerPrefs.GetInt("Episode_" + episodenumber + "_UnlockRewards_Gold", goldRewardDays);
                silverRewardDays = PlayerPrefs.GetInt("Episode_" + episodenumber + "_UnlockRewards_Silver", silverRewardDays);
            }

            // The predicate always returns false, so Find acts as a loop over every tier of the
            // episode; wood tiers keep their asset hours.
            RewardsDetails.RewardData.Find(o => o.episodeID == episodenumber).rewardDetails.Find(o =>
                {
                    switch (o.rewardType)
                    {
                        case treasureType.gold:
                            o.hours = goldRewardDays;
                            break;
                        case treasureType.silver:
                            o.hours = silverRewardDays;
                            break;
                    }
                    return false;
                });
        }

        DisplayTreasureBox();
    }

    private void Start()
    {
        int currentEpisodeNumber = EpisodeScreenManager.instance.EpisodeData._currentEpisodeNumber;
        // Puts the episode number in place of "###" in the localized header text.
        transform.Find("MainContent/Top-Panel/Image-Header/Text").GetComponent<Text>().setFormattedTextWithID("txt_episodeCompelteRewards", new TextFormation("###", currentEpisodeNumber.ToString()));
    }

    private void StartCatRabbitRewardPointing()
    {

    }

    public void PlaySoundsForAnimation(AudioClip clipToPlay)
    {
        if (AudioManager.isSoundEnabled)
            transform.audioSource().PlayOneShot(clipToPlay);
    }

    IEnumerator PlaySoundsWithDelay(AudioClip clipToPlay, float delay)
    {
        yield return new WaitForSeconds(delay);
        if (AudioManager.isSoundEnabled)
            transform.audioSource().PlayOneShot(clipToPlay);
    }

    void OnDestroy()
    {

    }

    private void OnDisable()
    {
        if (EpisodeScreenManager.instance.EpisodeData._ShowTreasureAnim)
        {
            // The coroutine is started on EpisodeScreenManager because coroutines on this object
            // stop once it is disabled.
            EpisodeScreenManager.instance.StartCoroutine("AfterTreasureBoxAnimationComplete");
        }
        else if (DoCallLevelTransition)
        {
            EpisodeScreenManager.instance.CallBringthisLevelToCenter();
        }

        instance = null;
    }

    #region TREASURE BOX
    public void DisplayTreasureBox()
    {
        CheckTimer();
    }
    public void CheckTimer()
    {
        // Stopping by name works because StartTimer is always started by name; this keeps a single
        // countdown running.
        StopCoroutine("StartTimer");
        int episodenumber = UserProfile.instance.GetEpisodeNumberFromLevelNumber(UserProfile.LastUnlokedLevel, false);
        // Timers apply only to the episode of the last unlocked level; other episodes leave the
        // panel unchanged.
        if (EpisodeScreenManager.instance.EpisodeData._currentEpisodeNumber == episodenumber)
        {
            RewardDetails = instance.GetRewardsForEpisode(EpisodeScreenManager.instance.EpisodeData._currentEpisodeNumber);
            TimerDetails.Clear();
            if (RewardDetails != null && RewardDetails.Count > 0)
            {
                RewardDetails.ForEach(o =>
                {
                    // Tiers with 0 hours have no timer and get no dictionary entry.
                    if (o.hours != 0)
                    {
                        if (!TimerDetails.ContainsKey(o.hours))
                        {
                            double timerRemainingTemp = instance.GetRemainingTimeForEpisode(EpisodeScreenManager.instance.EpisodeData._currentEpisodeNumber, o.hours);
                            TimerDetails.Add(o.hours, instance.GetRemainingTimeForEpisode(EpisodeScreenManager.instance.EpisodeData._currentEpisodeNumber, o.hours));
                            // An expired gold or silver tier is dimmed to half alpha and stops
                            // taking taps.
                            if (timerRemainingTemp <= 0)
                            {
                                switch (o.rewardType)
                                {
                                    case treasureType.gold:
                                        TreasureContainer.Find("reward-gold").GetComponent<Image>().raycastTarget = false;
                                        TreasureContainer.Find("reward-gold").GetComponent<Image>().color = new Color(1f, 1f, 1f, 0.5f);
                                        break;
                                    case treasureType.silver:
                                        TreasureContainer.Find("reward-silver").GetComponent<Image>().raycastTarget = false;
                                        TreasureContainer.Find("reward-silver").GetComponent<Image>().color = new Color(1f, 1f, 1f, 0.5f);
                                        break;
                                }
                            }
                        }
                        else
                        {
                            TimerDetails[o.hours] = instance.GetRemainingTimeForEpisode(EpisodeScreenManager.instance.EpisodeData._currentEpisodeNumber, o.hours);
                        }
                    }
                });
            }

            // Picks the first TimerDetails entry with time left. For example, with gold at 72 and
            // silver at 120, 80 hours after the start gold reads 0, so silver is shown and the
            // gold box is dimmed.
            if (RewardDataToDisplay == null)
            {
                foreach (KeyValuePair<int, double> data in TimerDetails)
                {
                    if (data.Value > 0)
                    {
                        RewardDataToDisplay = RewardDetails.Find(o => o.hours == data.Key);
                        if (RewardDataToDisplay.rewardType == treasureType.silver)
                        {
                            TreasureContainer.Find("reward-gold").GetComponent<Image>().color = new Color(1f, 1f, 1f, 0.5f);
                            TreasureContainer.Find("reward-gold").GetComponent<Image>().raycastTarget = false;
                        }
                        else if (RewardDataToDisplay.rewardType == treasureType.wood)
                        {
                            TreasureContainer.Find("reward-gold").GetComponent<Image>().color = new Color(1f, 1f, 1f, 0.5f);
                            TreasureContainer.Find("reward-gold").GetComponent<Image>().raycastTarget = false;
                            TreasureContainer.Find("reward-silver").GetComponent<Image>().color = new Color(1f, 1f, 1f, 0.5f);
                            TreasureContainer.Find("reward-silver").GetComponent<Image>().raycastTarget = false;
                        }
                        break;
                    }
                }
                // When every timed tier has expired, the wood tier is shown; if there is no wood
                // tier the selection stays null and SetContainerselected does nothing.
                if (RewardDataToDisplay == null)
                {
                    RewardDataToDisplay = RewardDetails.Find(o => o.rewardType == treasureType.wood);
                }
            }
            StartCoroutine("SetContainerselected");
            StartCoroutine("StartTimer");
        }
    }
    IEnumerator SetContainerselected()
    {
        if (RewardDataToDisplay != null)
        {
            // The flash rays are switched off for one frame and back on to restart them, with the
            // sound played only on a change of type.
            if (lastSelectedTreasure != RewardDataToDisplay.rewardType)
            {
                lastSelectedTreasure = RewardDataToDisplay.rewardType;
                FlashRays.gameObject.SetActive(false);
                yield return new WaitForEndOfFrame();
                FlashRays.gameObject.SetActive(true);
                PlaySoundsForAnimation(popupSound);
            }

            yield return new WaitForSeconds(0.15f);

            GameObject Panel1 = TreasureRewardContainer.Find("panel-1").gameObject;
            GameObject Panel2 = TreasureRewardContainer.Find("panel-2").gameObject;

            // The second panel is used only for five or more rewards.
            if (RewardDataToDisplay.rewardData.Count < 5)
            {
                Panel2.gameObject.SetActive(false);
            }
            else
            {
                Panel2.gameObject.SetActive(true);
            }

            // Clears the rewards of the previous selection; Destroy takes effect at the end of the
            // frame.
            foreach (Transform tr in Panel1.transform)
            {
                Destroy(tr.gameObject);
            }

            foreach (Transform tr in Panel2.transform)
            {
                Destroy(tr.gameObject);
            }

            if (RewardDataToDisplay != null)
            {
                int counter = 1;
                foreach (RewardDetails data in RewardDataToDisplay.rewardData)
                {
                    GameObject RewardObject = Instantiate(RewardContent.gameObject);
                    // Rewards alternate between panels by position. With six rewards, rewards 1, 3
                    // and 5 go to panel-1 and 2, 4 and 6 to panel-2; with four rewards all go to
                    // panel-1.
                    if ((counter % 2 == 0) && Panel2.gameObject.activeSelf)
                    {
                        RewardObject.transform.SetParent(Panel2.transform);
                    }
                    else
                    {
                        RewardObject.transform.SetParent(Panel1.transform);
                    }
                    RewardObject.name = "reward-" + counter;
                    RewardObject.transform.localScale = Vector3.one;
                    RewardObject.transform.Find("txt-reward").GetComponent<Text>().text = data.Value + "";
                    // If no image matches the reward id, the template's sprite is kept.
                    RewardImageManager reward = UserProfile.instance.rewardimageslist.rewardImages.Find(o => o.rewardType.Equals(data.Id));
                    if (reward != null && reward.rewardImage != null)
                    {
                        RewardObject.transform.Find("img-reward").GetComponent<Image>().sprite = reward.rewardImage;
                    }

                    RewardObject.SetActive(true);
                    counter++;
                }
            }

            // Shows the chest image, animation and highlight only for the selected type.
            TreasureImgContainer.Find("reward-gold").gameObject.SetActive(RewardDataToDisplay.rewardType == treasureType.gold ? true : false);
            TreasureImgContainer.Find("reward-silver").gameObject.SetActive(RewardDataToDisplay.rewardType == treasureType.silver ? true : false);
            TreasureImgContainer.Find("reward-wood").gameObject.SetActive(RewardDataToDisplay.rewardType == treasureType.wood ? true : false);

            TreasureContainer.Find("reward-gold").GetChild(0).GetComponent<Animator>().SetBool("chestEnable", RewardDataToDisplay.rewardType == (treasureType.gold) ? true : false);
            TreasureContainer.Find("reward-silver").GetChild(0).GetComponent<Animator>().SetBool("chestEnable", RewardDataToDisplay.rewardType == (treasureType.silver) ? true : false);
            TreasureContainer.Find("reward-wood").GetChild(0).GetComponent<Animator>().SetBool("chestEnable", RewardDataToDisplay.rewardType == (treasureType.wood) ? true : false);

            TreasureContainer.Find("reward-gold").GetComponent<Image>().overrideSprite = RewardDataToDisplay.rewardType == (treasureType.gold) ? selectedContainer : regularContainer;
            TreasureContainer.Find("reward-silver").GetComponent<Image>().overrideSprite = RewardDataToDisplay.rewardType == (treasureType.silver) ? selectedContainer : regularContainer;
            TreasureContainer.Find("reward-wood").GetComponent<Image>().overrideSprite = RewardDataToDisplay.rewardType == (treasureType.wood) ? selectedContainer : regularContainer;

            // Moves the timer label's parent to a height that depends on the tier type and on the
            // name of this object.
            if (RewardDataToDisplay.rewardType == treasureType.wood)
            {
                iTween.MoveTo(timerText.transform.parent.gameObject, iTween.Hash("isLocal", true, "y", 229f, "time", 0.5f));
            }
            else if (transform.name.Contains("EpisodeUnlockRewards_text"))
            {
                iTween.MoveTo(timerText.transform.parent.gameObject, iTween.Hash("isLocal", true, "y", 345f, "time", 0.5f));
            }
            else
            {
                iTween.MoveTo(timerText.transform.parent.gameObject, iTween.Hash("isLocal", true, "y", 300f, "time", 0.5f));
            }
        }
    }

    public void OnTreasureContainerTap(string TreasureBoxtype)
    {
        // Ignores the tap while input is blocked, when nothing is shown, or when the tapped type
        // is already shown. The argument is compared with the enum name, so buttons must pass
        // names such as "gold".
        if (InputController.canInput && RewardDataToDisplay != null && !RewardDataToDisplay.rewardType.ToString().Equals(TreasureBoxtype))
        {
            // If the episode has no tier of the tapped type the selection becomes null and no
            // refresh runs here, so the next CheckTimer picks a tier itself.
            RewardDataToDisplay = RewardDetails.Find(o => o.rewardType.ToString() == TreasureBoxtype);
            Singleton<InputController>.Instance.DisableInputForDelay(1.5f*GamePlay.TimeDecreaseFactor);
            if (RewardDataToDisplay != null)
            {
                CheckTimer();
            }
        }
    }

    private void ShowDebugMessage(string message)
    {
    }

    IEnumerator StartTimer()
    {
        // Wood tiers have no TimerDetails entry, so they get no countdown and the timer text is
        // left as it was.
        if (RewardDataToDisplay != null && TimerDetails.ContainsKey(RewardDataToDisplay.hours))
        {
            timerRemaining = TimerDetails[RewardDataToDisplay.hours];

            timerText.transform.parent.Find("txt-timer_txt").gameObject.SetActive(Singleton<LocaleManager>.Instance.currentLocale.languageName == "English" ? true : false);

            // Counts down only if this tier's hours exceed the hours recorded as finished for the
            // episode. For example, after gold at 72 expires the stored value is 72, so silver at
            // 120 still runs.
            if (PlayerPrefs.GetInt("Episode_" + EpisodeScreenManager.instance.EpisodeData._currentEpisodeNumber + "_FinishedHours", -1) < RewardDataToDisplay.hours)
            {
                while (true)
                {
                    TimeSpan time = TimeSpan.FromSeconds(timerRemaining);
                    if (timerRemaining > 0)
                    {
                        // Days are folded into hours: 90061 seconds is 1 day, 1:01:01, and shows
                        // as "25:01:01".
                        string temp = string.Format("{0:D2}:{1:D2}:{2:D2}", time.Hours + (time.Days * 24), time.Minutes, time.Seconds);
                        timerText.text = temp;
                    }
                    if (timerRemaining <= 0)
                    {
                        // Records the expiry, clears the selection and reruns CheckTimer so the
                        // next tier is chosen.
                        PlayerPrefs.SetInt("Episode_" + EpisodeScreenManager.instance.EpisodeData._currentEpisodeNumber + "_FinishedHours", RewardDataToDisplay.hours);
                        RewardDataToDisplay = null;
                        CheckTimer();
                        yield break;
                    }
                    // Copies the keys first so that writing values does not touch the collection
                    // being enumerated; every timer entry ticks down together.
                    List<int> keysList = new List<int>(TimerDetails.Keys);
                    foreach (int key in keysList)
                    {
                        TimerDetails[key] = TimerDetails[key] - 1;
                    }
                    timerRemaining--;
                    // Each tick waits at least one second, so the count can fall behind the clock;
                    // the recheck on resume corrects it from stored times.
                    yield return new WaitForSeconds(1.0f);
                }
            }
        }
    }

    /// <summary>
    /// Returns the first timed tier, in list order, whose hours exceed the finished hours, else the
    /// tier with 0 hours, else null. With gold 72, silver 120 and wood 0, a finished value of 72
    /// gives silver and 120 gives wood.
    /// </summary>
    public RewardTimerDetails GetRewardsOnEpisodeCompletion(int EpisodeNumber)
    {
        List<RewardTimerDetails> RewardDetails = instance.GetRewardsForEpisode(EpisodeNumber);

        int FinishedHours = PlayerPrefs.GetInt("Episode_" + EpisodeScreenManager.instance.EpisodeData._currentEpisodeNumber + "_FinishedHours", -1);

        int idx = RewardDetails.FindIndex(o => o.hours > 0 && FinishedHours < o.hours);
        idx = idx == -1 ? RewardDetails.FindIndex(o => o.hours == 0) : idx;
        if (idx != -1)
        {
            return RewardDetails[idx];
        }
        return null;
    }

    void OnApplicationPause(bool pause)
    {
        if (!pause)
        {
            if (pauseCalled)
            {
                // Waits half a second, then recomputes the timers from the clock. The pause and
                // focus handlers share the flag, so only the first resume event does this.
                Invoke("CheckTimer", (0.5f));
                pauseCalled = false;
            }
        }
        else
        {
            pauseCalled = true;
        }
    }

    void OnApplicationFocus(bool focus)
    {
        if (focus)
        {
            if (pauseCalled)
            {
                Invoke("CheckTimer", (0.5f));
                pauseCalled = false;
            }
        }
        else
        {
            pauseCalled = true;
        }
    }

    public string CurrentEpisodeStartTimer()
    {
        int EpisodeNumber = UserProfile.instance.GetEpisodeNumberFromLevelNumber(UserProfile.LastUnlokedLevel, false);
        ShowDebugMessage("from CurrentEpisodeStartTimer " + EpisodeNumber + "," + EpisodeScreenManager.instance.EpisodeData._currentEpisodeNumber);
        
        if (EpisodeScreenManager.instance.EpisodeData._currentEpisodeNumber == EpisodeNumber)
        {
            ShowDebugMessage("from CurrentEpisodeStartTimer " + PlayerPrefs.GetString("Episode_" + EpisodeNumber + "_StartTime", "0") + "," + GetCurrentTimeStamp());
            // "0" is the unset marker: the start is stamped the first time the last unlocked
            // episode is shown and is never overwritten. The stored value is the DateTime binary
            // form as text.
            if (PlayerPrefs.GetString("Episode_" + EpisodeNumber + "_StartTime", "0") == "0")
            {
                PlayerPrefs.SetString("Episode_" + EpisodeNumber + "_StartTime", GetCurrentTimeStamp());
            }
        }
        // May return "0" when the episode has never been stamped.
        return PlayerPrefs.GetString("Episode_" + EpisodeNumber + "_StartTime", "0");
    }

    public double GetRemainingTimeForEpisode(int EpisodeNumber, int totalHours)
    {
        // Makes sure a start time exists, then reads the start of the last unlocked level's
        // episode.
        CurrentEpisodeStartTimer();
        int episodenumber = UserProfile.instance.GetEpisodeNumberFromLevelNumber(UserProfile.LastUnlokedLevel, false);
        ShowDebugMessage("from GetRemainingTimeForEpisode " + episodenumber + "," + EpisodeScreenManager.instance.EpisodeData._currentEpisodeNumber);

        if (PlayerPrefs.GetString("Episode_" + episodenumber + "_StartTime", "0") == "0")
        {
            // -1 means no start has been recorded.
            return -1;
        }
        DateTime EpisodeStartTime = ReadTimestamp(PlayerPrefs.GetString("Episode_" + episodenumber + "_StartTime", "0"), GetCurrentTime());

        // Worked example: if the start was 10 hours ago and totalHours is 72, the end is 62 hours
        // away, so the method returns 223200 seconds. Past the end it returns 0.
        EpisodeStartTime = EpisodeStartTime.AddSeconds(totalHours * 3600);

        TimeSpan differencetime = EpisodeStartTime - GetCurrentTime();

        return differencetime.TotalSeconds > 0 ? differencetime.TotalSeconds : 0;
    }

    DateTime ReadTimestamp(string str_time, DateTime defaultValue)
    {
        // Convert.ToInt64 throws on text that is not a number.
        long temp = Convert.ToInt64(str_time);
        DateTime dt = DateTime.FromBinary(temp);
        return dt;
    }

    public List<RewardTimerDetails> GetRewardsForEpisode(int episodeNo)
    {
        // Returns the asset's own list when the episode exists, so callers that change it change
        // the asset; otherwise an empty new list.
        List<RewardTimerDetails> RewardTimerDetails = new List<RewardTimerDetails>();
        if (RewardsDetails != null)
        {
            if (RewardsDetails.RewardData.Find(o => o.episodeID == episodeNo) != null)
            {
                RewardTimerDetails = RewardsDetails.RewardData.Find(o => o.episodeID == episodeNo).rewardDetails;
                return RewardTimerDetails;
            }
        }
        return RewardTimerDetails;
    }
    #endregion

    public void OnCloseButtonPressed(Button clickedButton)
    {
        if (InputController.canInput)
        {
            // Blocks input for half a second, plays the close-button tap sound, then asks
            // StackManager to go back.
            Singleton<InputController>.Instance.DisableInputForDelay(0.5f);
            Singleton<UIAudioController>.Instance.OnButtonTap(clickedButton, ButtonTypes.close_button, true);
            OnClose();
        }
    }

    void OnClose()
    {
        Singleton<StackManager>.Instance.OnBackButtonPressed(true);
    }
}
