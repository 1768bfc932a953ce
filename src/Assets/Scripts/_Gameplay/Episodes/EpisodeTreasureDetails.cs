/*
 * Drives the treasure chest on the episode screen: it decides which reward tier to show for the
 * displayed episode, counts down to the next tier, and handles taps that open the chest. OnEnable
 * adds runtime reward data and fixes per-episode tier hours. EnableTreasureBox then shows or hides
 * the chest and calls DisplayTreasureBox, which picks a tier, saves it, and hands it to
 * EnableTreasureType for the visuals and to the StartTimer coroutine for the countdown. Most state
 * lives in per-episode PlayerPrefs keys: the start stamp, the chosen reward type, the finished
 * hours, and a reward state read as -1, 0, or 1 and above. Remaining time is measured from the
 * start stamp of the last unlocked episode, which CurrentEpisodeStartTimer writes the first time
 * that episode is displayed.
 */
using UnityEngine;
using UnityEngine.UI;
using LannoLin;
using System.Collections;
using System.Collections.Generic;
using System;
using DG.Tweening;
using System.Text;
using System.Linq;
using LannoLin.Controllers;

public class EpisodeTreasureDetails : MonoBehaviour
{
    /// <summary>
    /// The episode of the last unlocked level; every EnableTreasureBox call recomputes it, so the
    /// initial 1 is replaced before use.
    /// </summary>
    int CurrentUnlockedEpisode = 1;

    /// <summary>
    /// The tier chosen by the latest DisplayTreasureBox call; StartTimer reads its hours and type
    /// when it begins, so it must be set before that coroutine starts.
    /// </summary>
    RewardTimerDetails rewardToShow;


    public EpisodeCompleteReward AllRewardsForEpisodes;

    /// <summary>
    /// Set to false when the chest-opening sequence starts; NonSerialized keeps Unity from saving
    /// the field or showing it in the Inspector.
    /// </summary>
    [NonSerialized]
    public bool unlockEpisode = true;

    /// <summary>
    /// The last tier applied by EnableTreasureType; after a resume, DisplayTreasureBox compares it
    /// with the saved last reward type.
    /// </summary>
    public treasureType CurrentRewardType;

    public Transform Silver_TimerBadge, Gold_TimerBadge;

    public Text Silver_TimerText, Gold_TimerText;

    /// <summary>
    /// frompause is true only between an app resume and the end of the EnableTreasureBox call that
    /// resume schedules; pauseCalled records that pause or focus was lost.
    /// </summary>
    private bool frompause = false;
    private bool pauseCalled = false;

    private void OnEnable()
    {
        frompause = false;
        // The displayed episode, which can differ from the episode that holds the last unlocked
        // level.
        int episodenumber = EpisodeScreenManager.instance.EpisodeData._currentEpisodeNumber;

        if (episodenumber > UserProfile.instance.staticEpisodes) // fill the episode reward list with the runtime downloaded episode rewards
        {
            // Walks episode IDs from the first one after staticEpisodes up to InGameEpisodes; an
            // ID with no runtime entry (FindIndex gives -1), or a missing reward asset, is
            // skipped.
            for (int i = UserProfile.instance.staticEpisodes + 1; i <= UserProfile.instance.InGameEpisodes; i++)
            {
                int indexOfEpisode = Singleton<UpdateManager>.Instance.RuntimeEpisodeRewardData.FindIndex(o => o.episodeID == i);
                if (indexOfEpisode != -1 && AllRewardsForEpisodes != null)
                {
                    AllRewardsForEpisodes.RewardData.Add(Singleton<UpdateManager>.Instance.RuntimeEpisodeRewardData[indexOfEpisode]);
                }
            }
        }
        //if the episode movement for first episode needs to be changed then change here
        if (episodenumber > 1 && episodenumber == UserProfile.instance.GetEpisodeNumberFromLevelNumber(UserProfile.LastUnlokedLevel))
        {
            // Tier hours are fixed per episode, and only while the player is on that episode and
            // it is not episode 1: the first visit copies the global settings into episode keys,
            // and later visits reuse those keys even if the global values change.
            if (AllRewardsForEpisodes != null)
            {
                int goldRewardDays = 72, silverRewardDays = 120;
                if (!PlayerPrefs.HasKey("Episode_" + episodenumber + "_UnlockRewards_Gold"))
                {
                    goldRewardDays = PlayerPrefs.GetInt("EpisodeUnlockReward_Gold", 72);
                    // Silver is stored as a total of gold hours plus the silver extra, and both
                    // tiers count from the same start stamp; with no global keys, gold is 72 hours
                    // and silver is 72 + 48 = 120.
                    silverRewardDays = goldRewardDays + PlayerPrefs.GetInt("EpisodeUnlockReward_Silver", 48);

                    PlayerPrefs.SetInt("Episode_" + episodenumber + "_UnlockRewards_Gold", goldRewardDays);
                    PlayerPrefs.SetInt("Episode_" + episodenumber + "_UnlockRewards_Silver", silverRewardDays);
                }
                else
                {
                    goldRewardDays = PlayerPrefs.GetInt("Episode_" + episodenumber + "_UnlockRewards_Gold", goldRewardDays);
                    silverRewardDays = PlayerPrefs.GetInt("Episode_" + episodenumber + "_UnlockRewards_Silver", silverRewardDays);
                }
                // The predicate always returns false, so Find visits every reward entry and acts
                // as a loop that writes hours into the stored list; ?. skips the call when the
                // episode has no reward entry.
                AllRewardsForEpisodes.RewardData.Find(o => o.episodeID == episodenumber)?.rewardDetails.Find(o =>
                {
                    switch (o.rewardType)
                    {
                        case treasureType.gold:
                            o.hours = goldRewardDays;  //goldRewardDays overridden with firebase
                            break;
                        case treasureType.silver:
                            o.hours = silverRewardDays;  //silverRewardDays overridden with firebase
                            break;
                    }
                    return false;
                });
            }
        }

        EnableTreasureBox();
    }

    /// <summary>
    ///  This function enables treasure boxes and starts timer I.E one main function which defines what is displayed in episode selection scene
    /// </summary>
    void EnableTreasureBox()
    {
        // The chest logic keys on the episode that holds the last unlocked level, not on the
        // displayed one.
        CurrentUnlockedEpisode = UserProfile.instance.GetEpisodeNumberFromLevelNumber(UserProfile.LastUnlokedLevel);
        if (UserProfile.instance.GetEpisodeNumberFromLevelNumber(UserProfile.LastUnlokedLevel) > 1)
        {
            // Skipped while _ShowTreasureAnim is set, which leaves introOverForEpisode unchanged.
            if (!EpisodeScreenManager.instance.EpisodeData._ShowTreasureAnim)
            {
                EpisodeLevels episodeDetails = UserProfile.instance.AllEpisodeLastLevelDetails.Find(o => o._episodeNumber == EpisodeScreenManager.instance.EpisodeData._currentEpisodeNumber);
                if (episodeDetails != null)
                {
                    // First level number of the displayed episode is its last level minus (count -
                    // 1); for example, last level 40 with 20 levels gives 21.
                    int EpisodeUnlocklevel = episodeDetails._lastLevelNumber - (episodeDetails._totalLevelsInEpisode - 1);
                    if (UserProfile.LastUnlokedLevel >= EpisodeUnlocklevel)
                    {
                        // The key holds a single episode number, so each write replaces the
                        // previous one.
                        PlayerPrefs.SetInt("introOverForEpisode", EpisodeScreenManager.instance.EpisodeData._currentEpisodeNumber);
                    }
                }
            }
        }
        else
        {
            // Episode 1 uses a fixed threshold instead: the flag is set only after the last
            // unlocked level passes Episode1TreasreIntroLevel.
            if (UserProfile.LastUnlokedLevel > EpisodeScreenManager.instance.Episode1TreasreIntroLevel)
            {
                PlayerPrefs.SetInt("introOverForEpisode", 1);
            }
        }

        // There are three cases. If the flag matches the unlocked episode, the chest shows on that
        // episode while its reward state is below 1. If the displayed episode is earlier, the
        // chest is hidden when the state is 1 or above and shown otherwise. Anything else hides
        // it. A state of -1 means the key is absent.
        if (PlayerPrefs.GetInt("introOverForEpisode", 0) == CurrentUnlockedEpisode)
        {
            if (EpisodeScreenManager.instance.EpisodeData._currentEpisodeNumber == CurrentUnlockedEpisode)
            {
                if (PlayerPrefs.GetInt("EpisdoeCompleteReward_" + EpisodeScreenManager.instance.EpisodeData._currentEpisodeNumber + "", -1) < 1)
                {
                    DisplayTreasureBox();
                }
            }
        }
        else if (EpisodeScreenManager.instance.EpisodeData._currentEpisodeNumber < CurrentUnlockedEpisode)
        {
            if (PlayerPrefs.GetInt("EpisdoeCompleteReward_" + EpisodeScreenManager.instance.EpisodeData._currentEpisodeNumber + "", -1) >= 1)
            {
                // Hides every child except the one named PopupContainer.
                foreach (Transform child in transform)
                {
                    if (!child.name.Equals("PopupContainer"))
                        child.gameObject.SetActive(false);
                }
            }
            else
            {
                DisplayTreasureBox(false);
            }
        }
        else
        {
            foreach (Transform child in transform)
            {
                if (!child.name.Equals("PopupContainer"))
                    child.gameObject.SetActive(false);
            }
        }

        // Clears the resume flag only after DisplayTreasureBox has read it, so a later
        // timer-driven redisplay does not replay the change animation.
        frompause = false;
    }

    /// <summary>
    /// to populate the list of runtime episodes data 
    /// </summary>
    /// <param name="episodeNo"></param>
    /// <returns></returns>
    public List<RewardTimerDetails> GetRewardsForEpisode(int episodeNo)
    {
        List<RewardTimerDetails> rewardDetails = new List<RewardTimerDetails>();

        // Returns the episode's own list from the asset, not a copy, so callers that change
        // entries also change AllRewardsForEpisodes; an unknown episode or a missing asset yields
        // a new empty list.
        if (AllRewardsForEpisodes != null && AllRewardsForEpisodes.RewardData.Find(o => o.episodeID == episodeNo) != null)
        {
            rewardDetails = AllRewardsForEpisodes.RewardData.Find(o => o.episodeID == episodeNo).rewardDetails;
            return rewardDetails;
        }
        else
        {
            return rewardDetails;
        }
    }

    public void DisplayTreasureBox(bool isCurrentEpisode = true)
    {
        var isFromPause = frompause;

        int episodenumber = EpisodeScreenManager.instance.EpisodeData._currentEpisodeNumber;
        if (EpisodeScreenManager.instance.EpisodeData._unlockEpisode)
        {
            // While unlocking, the episode comes from the third dash-separated part of the content
            // container's name, so that name needs at least two dashes or the Split indexing
            // throws. The second argument to TryParseInt is 1 for episode 1, the displayed episode
            // once the final level is unlocked, and otherwise the previous episode (for example, 3
            // becomes 2).
            episodenumber = EpisodeScreenManager.instance._container_episodeContent.name.Split('-')[2].TryParseInt(episodenumber < 2 ? 1 : UserProfile.LastUnlokedLevel == UserProfile.TotalLevels ? episodenumber : episodenumber - 1);
        }

        // The saved tier as an int cast of treasureType, or -1 if none has been saved yet.
        int RewardNumber = PlayerPrefs.GetInt("EpisdoeCompleteReward_" + episodenumber + "_RewardType", -1);
        List<RewardTimerDetails> rewardDetails = GetRewardsForEpisode(episodenumber);

        // Episodes the player has already moved past keep their saved tier, and their timers are
        // not re-evaluated.
        if (RewardNumber > -1 && episodenumber < UserProfile.instance.GetEpisodeNumberFromLevelNumber(UserProfile.LastUnlokedLevel))
        {
            rewardToShow = rewardDetails.Find(o => (int)o.rewardType == RewardNumber);

            EnableTreasureType(rewardToShow);
        }
        else
        {
            if (PlayerPrefs.GetInt("EpisdoeCompleteReward_" + episodenumber + "", -1) < 0) //no reward is claimed
            {
                // Returns the unlocked episode's start stamp, writing it now on the first call
                // made while that episode is displayed; "0" means no stamp exists.
                string StartTime = CurrentEpisodeStartTimer();
                if (StartTime != "0" && rewardDetails.Count > 0)
                {
                    double RemainingTime = 0;
                    if (rewardDetails != null && rewardDetails.Count > 0)
                    {
                        rewardToShow = null;
                        // Picks the tier with the smallest positive remaining time, with
                        // RemainingTime 0 meaning nothing is picked yet; tiers with 0 hours or
                        // expired time are skipped. For example, with gold at 72 h and silver at
                        // 120 h, starting 10 h ago leaves 62 h and 110 h, so gold shows with 62 h
                        // left; after 72 h gold reaches 0 and silver takes over.
                        rewardDetails.ForEach(o =>
                        {
                            if (o.hours != 0)
                            {
                                double remainingTimeforOneReward = GetRemainingTimeForEpisode(episodenumber, o.hours);
                                if (remainingTimeforOneReward > 0)
                                {
                                    if (RemainingTime != 0 && RemainingTime > remainingTimeforOneReward)
                                    {
                                        RemainingTime = remainingTimeforOneReward;
                                        rewardToShow = o;
                                    }
                                    else
                                    {
                                        if (RemainingTime == 0)
                                        {
                                            RemainingTime = remainingTimeforOneReward;
                                            rewardToShow = o;
                                        }
                                    }
                                }
                            }
                        });

                        // When every timed tier has expired, the entry with 0 hours is used; the
                        // list must contain one, because its rewardType is read right after.
                        if (rewardToShow == null)
                        {
                            rewardToShow = rewardDetails.Find(o => o.hours == 0);
                        }
                        else
                        {
                            // The timer is started by name so that this string-based StopCoroutine
                            // can end any earlier countdown; Unity cannot start a coroutine on an
                            // inactive object, hence the active checks.
                            StopCoroutine("StartTimer");
                            if (EpisodeScreenManager.instance.gameObject.activeSelf && this.gameObject.activeSelf)
                            {
                                StartCoroutine("StartTimer", RemainingTime);
                            }
                        }

                        // Saving the type lets later visits, and displays of this episode once it
                        // is behind the player, show this tier without re-timing it.
                        PlayerPrefs.SetInt("EpisdoeCompleteReward_" + episodenumber + "_RewardType", (int)rewardToShow.rewardType);
                        EnableTreasureType(rewardToShow);
                    }
                }
            }
            else
            {
                // For a reward state of 0 or above, the saved tier is shown with both countdown
                // badges hidden.
                rewardToShow = rewardDetails.Find(o => (int)o.rewardType == RewardNumber);

                EnableTreasureType(rewardToShow);
                Gold_TimerBadge.gameObject.SetActive(false);
                Silver_TimerBadge.gameObject.SetActive(false);
            }
        }

        if (isFromPause)  // to display reward animation if the time expires while application is on pause
        {
            // The saved type from an earlier display is compared with the tier EnableTreasureType
            // just applied; values below 1 skip the animation.
            int lastRewardType = PlayerPrefs.GetInt("Episode_" + episodenumber + "_lastRewardType", -1);
            var currentRewardType = CurrentRewardType;

            if (lastRewardType >= 1 && lastRewardType != (int)currentRewardType)
            {
                EpisodeScreenManager.instance.CallTreasureChangeAnimation(currentRewardType, lastRewardType);
            }
        }
    }

    /// <summary>
    /// Counts down in whole seconds from timerRemaining and shows HH:MM:SS with days folded into
    /// hours (90000 s shows 25:00:00), mirrored to the manager's TreasureBoxTimer.
    /// </summary>
    IEnumerator StartTimer(double timerRemaining)
    {
        // Hours are read once at the start, so later changes to rewardToShow do not affect a
        // running countdown.
        int rewardHours = rewardToShow.hours;


        if (rewardHours == 0)
            yield break;

        // Any tier other than gold uses the silver text.
        Text timerText = rewardToShow.rewardType == treasureType.gold ? Gold_TimerText : Silver_TimerText;
        timerText.transform.parent.gameObject.SetActive(true);

        // Ends without counting when the recorded finished hours already reach this tier's hours.
        if (PlayerPrefs.GetInt("Episode_" + EpisodeScreenManager.instance.EpisodeData._currentEpisodeNumber + "_FinishedHours", -1) >= rewardHours)
        {
            yield break;
        }

        while (timerRemaining > 0)
        {
            TimeSpan t = TimeSpan.FromSeconds(timerRemaining);
            if (timerRemaining > 0)
            {
                string formattedTime = String.Format("{0:D2}:{1:D2}:{2:D2}", t.Hours + t.Days * 24, t.Minutes, t.Seconds);
                timerText.text = formattedTime;
                EpisodeScreenManager.instance.TreasureBoxTimer.text = formattedTime;
            }

            if (timerRemaining <= 0)
            {
                PlayerPrefs.SetInt("Episode_" + EpisodeScreenManager.instance.EpisodeData._currentEpisodeNumber + "_FinishedHours", rewardHours);
                DisplayTreasureBox();
            }

            // Each step subtracts one second and waits one scaled second, so a fractional start
            // such as 2.5 ticks three times (2.5, 1.5, 0.5) before the loop ends.
            timerRemaining--;

            yield return new WaitForSeconds(1f);

        }

        // Records this tier's hours as finished and redisplays, which moves the selection to the
        // next tier whose time is still positive.
        PlayerPrefs.SetInt("Episode_" + EpisodeScreenManager.instance.EpisodeData._currentEpisodeNumber + "_FinishedHours", rewardHours);
        DisplayTreasureBox(); // to display animation after the timer expires

    }

    /// <summary>
    /// Shows the child named for the tier and hides the other two; nothing changes when the details
    /// are null or _ShowTreasureAnim is set. The timer badge shows and the claim button hides only
    /// on the unlocked episode with a reward state other than 0; otherwise the claim button shows.
    /// Wood has no timer badge.
    /// </summary>
    public void EnableTreasureType(RewardTimerDetails rewardDetails)
    {
        if (rewardDetails != null)
        {
            if (!EpisodeScreenManager.instance.EpisodeData._ShowTreasureAnim)
            {
                treasureType treasureToShow = rewardDetails.rewardType;
                bool isButtonActive = (EpisodeScreenManager.instance.EpisodeData._currentEpisodeNumber == UserProfile.instance.GetEpisodeNumberFromLevelNumber(UserProfile.LastUnlokedLevel)) ? true : false;

                if (EpisodeScreenManager.instance.EpisodeData._currentEpisodeNumber == UserProfile.instance.GetEpisodeNumberFromLevelNumber(UserProfile.LastUnlokedLevel))
                {
                    if (PlayerPrefs.GetInt("EpisdoeCompleteReward_" + EpisodeScreenManager.instance.EpisodeData._currentEpisodeNumber + "", -1) == 0)
                    {
                        isButtonActive = false;
                    }
                    else
                    {
                        isButtonActive = true;
                    }
                }
                else
                {
                    isButtonActive = false;
                }

                switch (treasureToShow)
                {
                    case treasureType.gold:
                        // The children Gold, Silver and Wood, and each one's btn-Claim, must
                        // exist, because the transform.Find results are used without null checks.
                        this.transform.Find("Gold").gameObject.SetActive(true);
                        this.transform.Find("Silver").gameObject.SetActive(false);
                        this.transform.Find("Wood").gameObject.SetActive(false);
                        Gold_TimerBadge.gameObject.SetActive(isButtonActive);
                        transform.Find("Gold/btn-Claim").gameObject.SetActive(!isButtonActive);

                        break;
                    case treasureType.silver:
                        this.transform.Find("Silver").gameObject.SetActive(true);
                        this.transform.Find("Gold").gameObject.SetActive(false);
                        this.transform.Find("Wood").gameObject.SetActive(false);
                        Silver_TimerBadge.gameObject.SetActive(isButtonActive);
                        transform.Find("Silver/btn-Claim").gameObject.SetActive(!isButtonActive);
                        break;
                    case treasureType.wood:
                        this.transform.Find("Wood").gameObject.SetActive(true);
                        this.transform.Find("Gold").gameObject.SetActive(false);
                        this.transform.Find("Silver").gameObject.SetActive(false);
                        this.transform.Find("Wood/btn-Claim").gameObject.SetActive(!isButtonActive);
                        break;
                }

                // Recorded only when the visuals change, so the resume comparison sees the tier
                // that is actually shown.
                CurrentRewardType = treasureToShow;
            }
        }
    }

    public string GetCurrentTimeStamp()
    {
        // DateTime.ToBinary packs the ticks and the Kind into one long, which ReadTimestamp
        // restores with FromBinary.
        return UnbiasedTime.Instance.Now().ToBinary().ToString();
    }

    public DateTime GetCurrentTime()
    {
        return UnbiasedTime.Instance.Now();
    }

    /// <summary>
    /// This method will return the start timer of the current episode
    /// </summary>
    /// <returns></returns>
    public string CurrentEpisodeStartTimer()
    {
        // The stamp belongs to the episode of the last unlocked level, so viewing an earlier
        // episode returns the unlocked episode's stamp and never writes one.
        var numberOfCurrentUnlockedEpisode = UserProfile.instance.GetEpisodeNumberFromLevelNumber(UserProfile.LastUnlokedLevel);
        ShowDebugMessage("currentepisode " + numberOfCurrentUnlockedEpisode + " , " + EpisodeScreenManager.instance.EpisodeData._currentEpisodeNumber);
        if (EpisodeScreenManager.instance.EpisodeData._currentEpisodeNumber == numberOfCurrentUnlockedEpisode)
        {
            ShowDebugMessage("currentepisode start timer " + PlayerPrefs.GetString("Episode_" + numberOfCurrentUnlockedEpisode + "_StartTime", "0") + " , " + GetCurrentTimeStamp());
            // "0" marks an absent stamp; the unlocked episode's clock starts at its first view
            // here.
            if (PlayerPrefs.GetString("Episode_" + numberOfCurrentUnlockedEpisode + "_StartTime", "0") == "0")
            {
                PlayerPrefs.SetString("Episode_" + numberOfCurrentUnlockedEpisode + "_StartTime", GetCurrentTimeStamp());
            }
        }

        return PlayerPrefs.GetString("Episode_" + numberOfCurrentUnlockedEpisode + "_StartTime", "0");
    }

    /// <summary>
    /// Discards its message, so the diagnostic calls have no effect.
    /// </summary>
    private void ShowDebugMessage(string message)
    {
    }

    /// <summary>
    /// It will return the remaining time required to open the chest.
    /// </summary>
    /// <param name="totalHours">Hours of episode reward</param>
    /// <returns></returns>
    public double GetRemainingTimeForEpisode(int EpisodeNumber, int totalHours)
    {
        ShowDebugMessage("calling currentepisodestarttimer from getremainingtie forepisode " + EpisodeNumber + "," + totalHours);
        // Makes sure the start stamp exists whenever the unlocked episode is displayed.
        CurrentEpisodeStartTimer();
        var numberOfCurrentUnlockedEpisode = UserProfile.instance.GetEpisodeNumberFromLevelNumber(UserProfile.LastUnlokedLevel);
        ShowDebugMessage("from getremainingtie forepisode " + numberOfCurrentUnlockedEpisode + "," + EpisodeScreenManager.instance.EpisodeData._currentEpisodeNumber);

        // -1 signals that no start stamp exists; DisplayTreasureBox skips any tier whose result is
        // not positive.
        if (PlayerPrefs.GetString("Episode_" + numberOfCurrentUnlockedEpisode + "_StartTime", "0") == "0")
            return -1;

        DateTime Starttime = ReadTimestamp(PlayerPrefs.GetString("Episode_" + numberOfCurrentUnlockedEpisode + "_StartTime", "0"), GetCurrentTime());

        // The deadline is the start plus totalHours × 3600 seconds, and the result is the seconds
        // left, floored at 0; for example, a 72 h tier checked 58 h after the start gives 14 ×
        // 3600 = 50400.
        Starttime = Starttime.AddSeconds(totalHours * 3600);

        TimeSpan diff = Starttime - GetCurrentTime();

        return diff.TotalSeconds > 0 ? diff.TotalSeconds : 0;
    }

    private DateTime ReadTimestamp(string str_time, DateTime defaultValue)
    {
        // Convert.ToInt64 throws FormatException for text that is not a number; a stored 0 returns
        // defaultValue.
        long value = Convert.ToInt64(str_time);
        if (value == 0) return defaultValue;
        return DateTime.FromBinary(value);
    }

    /// <summary>
    /// Handles a tap on the chest and locks input briefly so repeated taps are ignored. On the
    /// unlocked episode, a reward state of -1 opens the EpisodeUnlockRewards screen and 0 opens the
    /// chest. On an earlier episode, any state below 1 opens it, and later episodes ignore the tap.
    /// Opening needs internet; otherwise a claim popup opens with UnlockEpisode set to false.
    /// </summary>
    public void OnTreasureBoxTap()
    {
        if (InputController.canInput)
        {
            Singleton<InputController>.Instance.DisableInputForDelay(1);
            int currentUnlockedEP = UserProfile.instance.GetEpisodeNumberFromLevelNumber(UserProfile.LastUnlokedLevel);

            if (currentUnlockedEP == EpisodeScreenManager.instance.EpisodeData._currentEpisodeNumber)
            {
                Singleton<InputController>.Instance.DisableInputForDelay(0.5f);

                int isRewardClaimed = PlayerPrefs.GetInt("EpisdoeCompleteReward_" + EpisodeScreenManager.instance.EpisodeData._currentEpisodeNumber + "", -1);
                if (isRewardClaimed == -1)
                {
                    Singleton<StackManager>.Instance.SpawnUIScreen("EpisodeUnlockRewards", isAddBackButton: true);
                }
                else if (isRewardClaimed == 0)
                {
                    if (UserProfile.instance.isInternetAvailable())
                    {
                        StartCoroutine("OpenTreasureBoxForReward");
                    }
                    else
                    {
                        GameObject popup = Singleton<StackManager>.Instance.SpawnUIScreen("CommonPopup_episodeclaim", isAddBackButton: true);
                        if (popup != null)
                        {
                            popup.GetComponent<CommonPopup_episodeClaim>().UnlockEpisode = false;
                        }
                    }
                }
            }
            else
            {
                if (currentUnlockedEP > EpisodeScreenManager.instance.EpisodeData._currentEpisodeNumber)
                {
                    if (PlayerPrefs.GetInt("EpisdoeCompleteReward_" + EpisodeScreenManager.instance.EpisodeData._currentEpisodeNumber + "", -1) < 1)
                    {
                        if (UserProfile.instance.isInternetAvailable())
                        {
                            StartCoroutine("OpenTreasureBoxForReward");
                        }
                        else
                        {
                            GameObject popup = Singleton<StackManager>.Instance.SpawnUIScreen("CommonPopup_episodeclaim", isAddBackButton: true);
                            if (popup != null)
                            {
                                popup.GetComponent<CommonPopup_episodeClaim>().UnlockEpisode = false;
                            }
                        }
                    }
                }
            }
        }
    }

    /// <summary>
    /// Function to open treasure box of episode, and reward player as per reward type timer of episode
    /// </summary>
    IEnumerator OpenTreasureBoxForReward()
    {
        unlockEpisode = false;

        // The 3 s lock covers the 0.5 s scroll tween and the 0.8 s wait below.
        Singleton<InputController>.Instance.DisableInputForDelay(3f);

        Transform EpisodeContainer = EpisodeScreenManager.instance._container_episodeContent.Find("EpisodeContainer/EpisodeContent");
        Transform TreasureBox = EpisodeScreenManager.instance._container_episodeLevel.Find("TreasureBox");
        ScrollRect currentScrollrect = EpisodeContainer.transform.parent.GetComponent<ScrollRect>();

        // Shifts the container by minus the box's world x, so a box that moves with the container
        // ends at world x 0; y and z are unchanged.
        Vector3 pos = new Vector3(EpisodeContainer.position.x - TreasureBox.transform.position.x, EpisodeContainer.position.y, EpisodeContainer.position.z);

        // disable scrolling
        currentScrollrect.horizontal = false;
        // Horizontal scrolling is off during the tween; on completion it is restored and the
        // anchored y is reset to 0.
        EpisodeContainer.DOMove(pos, 0.5f).SetEase(Ease.Linear).OnComplete(() =>
        {
            currentScrollrect.horizontal = true;//true in case you want to be able to scroll later
            EpisodeContainer.GetComponent<RectTransform>().anchoredPosition = new Vector2(EpisodeContainer.GetComponent<RectTransform>().anchoredPosition.x, 0);
        });

        yield return new WaitForSeconds(0.8f);
        TreasureBox.gameObject.SetActive(true);
        // Triggers CallReward on the first active tier child other than PopupContainer and hides
        // its claim button, and break limits this to one chest; that child needs both btn-Claim
        // and a Treasure_Box with an Animator.
        foreach (Transform child in TreasureBox)
        {
            if (child.name != "PopupContainer")
            {
                if (child.gameObject.activeSelf)
                {
                    child.transform.Find("btn-Claim").gameObject.SetActive(false);
                    child.transform.Find("Treasure_Box").GetComponent<Animator>().SetTrigger("CallReward");
                    break;
                }
            }
        }
    }

    private void OnDisable()
    {

    }

    /// <summary>
    /// Losing pause or focus sets pauseCalled. On regaining either, the first handler to run clears
    /// it, sets frompause, and schedules EnableTreasureBox after 0.5 s, so the other handler does
    /// not schedule a second refresh.
    /// </summary>
    private void OnApplicationPause(bool pause)
    {
        if (!pause)
        {
            if (pauseCalled)
            {
                pauseCalled = false;
                frompause = true;
                Invoke("EnableTreasureBox", 0.5f);
            }
        }
        else
        {
            pauseCalled = true;
        }
    }

    private void OnApplicationFocus(bool focus)
    {
        if (focus)
        {
            if (pauseCalled)
            {
                pauseCalled = false;
                frompause = true;
                Invoke("EnableTreasureBox", 0.5f);
            }
        }
        else
        {
            pauseCalled = true;
        }
    }
}
