/*
 * Runs a three-box level gift event, with Wood, Silver and Gold boxes each tied to a future level
 * number. The event state is kept as three PlayerPrefs strings: the box levels, an end time and a
 * reward spec. AssignLevelGiftEvent creates a new event. InitLevelGiftEvent rebuilds the box list
 * from storage and works out which box reward is due. CheckIfGiftLevelCompleted marks a finished
 * gift level, ClaimLevelGift pays that box's powers, and CallOnGiftTimerComplete wipes everything.
 * LevelGiftEventTimerController counts down the end time, and static events tell listeners when
 * the event starts, when a gift is collected and when it ends.
 */
using UnityEngine;
using System.Collections.Generic;
using System;

public class LevelGiftEventController : Singleton<LevelGiftEventController>
{

    #region Variables
    /// <summary>
    /// Boxes still in play, in slot order Wood, Silver, Gold; entries are removed as they are
    /// claimed, and the list is rebuilt from GiftEventLevels on init.
    /// </summary>
    [SerializeField]
    public List<LevelGiftEventRewards> lstLevelGiftDetails = new List<LevelGiftEventRewards>();

    /// <summary>
    /// Despite its name, this is parsed as the event's end time, and it is stored under the
    /// PlayerPrefs key GiftEventStartTime.
    /// </summary>
    [HideInInspector]
    public string GiftEventCompletionTime = string.Empty;
    /// <summary>
    /// Comma-separated box levels in slot order, e.g. "52,58,66"; a claimed slot is stored as "0".
    /// An empty value means no event exists.
    /// </summary>
    public string GiftEventLevels = string.Empty;
    /// <summary>
    /// Box rewards: boxes are separated by ';', rewards within a box by ',', and type and count by
    /// '_'; for example "Bomb_1;Rainbow_1,OnFire_1;..." gives the first box one Bomb.
    /// </summary>
    public string GiftEventRewards = string.Empty;

    /// <summary>
    /// Level number, as text, of the box whose reward is due; lookups compare it against
    /// Level.ToString().
    /// </summary>
    private String rewardForLevel = "0";
    /// <summary>
    /// Gate for CheckIfGiftLevelCompleted; it is set only when a countdown with time left has been
    /// started.
    /// </summary>
    private bool doCheckGiftEvent = false;

    /// <summary>
    /// UI flags; this class only ever sets them to true, except doShowCloseScreen, which
    /// CallOnGiftTimerComplete clears.
    /// </summary>
    [HideInInspector]
    public bool doShowRewardScreen = false;
    [HideInInspector]
    public bool doShowCloseScreen = false;
    [HideInInspector]
    public bool doShowStartScreen = false;
    #endregion

    #region Events
    public static event Action OnLevelGiftTimerCompleted;
    public static event Action OnLevelGiftEventStarted;
    public static event Action<string> OnLevelGiftCollected;
    #endregion

    #region Core
    private void OnEnable() {
        this.GiftEventLevels = PlayerPrefs.GetString("GiftEventLevels", string.Empty);
        this.GiftEventCompletionTime = PlayerPrefs.GetString("GiftEventStartTime", string.Empty);
        // The default spec gives one Bomb for Wood, Rainbow and OnFire for Silver, and Bomb,
        // MovesPlus and Hammer for Gold.
        this.GiftEventRewards = PlayerPrefs.GetString("GiftEventRewards", "Bomb_1;Rainbow_1,OnFire_1;Bomb_1,MovesPlus_1,Hammer_1");
    }
    #endregion

    #region Level Gift Event
    /// <summary>
    /// Each cap argument is a "min_max" pair giving the range of level offsets from
    /// LastUnlokedLevel for one box. Nothing happens unless the player is past level 40 and no
    /// event is stored.
    /// </summary>
    public void AssignLevelGiftEvent(string Level_CapLimit_1, string Level_CapLimit_2, string Level_CapLimit_3, int GiftEventId)
    {
        if (UserProfile.LastUnlokedLevel > 40 && string.IsNullOrEmpty(this.GiftEventLevels)) //lock event
        {
            int firstValue, secondValue;
            string[] levelGiftRewards = GiftEventRewards.Split(';');
            lstLevelGiftDetails = null;
            lstLevelGiftDetails = new List<LevelGiftEventRewards>();


            // UnityEngine.Random.Range with ints excludes the max, so with LastUnlokedLevel 50 and
            // "2_4" the Wood level is 52 or 53.
            firstValue = ((String)Level_CapLimit_1.Split('_')[0]).TryParseInt(2);
            secondValue = ((String)Level_CapLimit_1.Split('_')[1]).TryParseInt(4);
            int woodLevel = UserProfile.LastUnlokedLevel + UnityEngine.Random.Range(firstValue, secondValue);

            firstValue = ((String)Level_CapLimit_2.Split('_')[0]).TryParseInt(7);
            secondValue = ((String)Level_CapLimit_2.Split('_')[1]).TryParseInt(10);
            int silverLevel = UserProfile.LastUnlokedLevel + UnityEngine.Random.Range(firstValue, secondValue);

            firstValue = ((String)Level_CapLimit_3.Split('_')[0]).TryParseInt(15);
            secondValue = ((String)Level_CapLimit_3.Split('_')[1]).TryParseInt(18);
            int goldLevel = UserProfile.LastUnlokedLevel + UnityEngine.Random.Range(firstValue, secondValue);

            // The event is created only if the Gold level leaves at least one more level in the
            // current episode; otherwise nothing is stored and the event stays unassigned.
            if (IsLastGiftLevelInEpisode(goldLevel)) {
                lstLevelGiftDetails.Add(new LevelGiftEventRewards(woodLevel, GiftboxType.Wood, GetLevelRewards(levelGiftRewards[0].Split(',')) ) );
                lstLevelGiftDetails.Add(new LevelGiftEventRewards(silverLevel, GiftboxType.Silver, GetLevelRewards(levelGiftRewards[1].Split(','))));
                lstLevelGiftDetails.Add(new LevelGiftEventRewards(goldLevel, GiftboxType.Gold, GetLevelRewards(levelGiftRewards[2].Split(','))));

                // GiftEventCompletionTime is not set by this method, so the end time saved is
                // whatever was loaded in OnEnable or assigned from outside.
                this.GiftEventLevels = woodLevel + "," + silverLevel + "," + goldLevel;
                PlayerPrefs.SetString("GiftEventLevels", this.GiftEventLevels);
                PlayerPrefs.SetString("GiftEventStartTime", this.GiftEventCompletionTime);
                PlayerPrefs.SetString("GiftEventRewards", this.GiftEventRewards);

                // If the string does not parse, TryParse overwrites the default with
                // DateTime.MinValue, so the span comes out negative.
                DateTime EventEndTime = UnbiasedTime.Instance.Now().ToUniversalTime();
                DateTime.TryParse(this.GiftEventCompletionTime, out EventEndTime);
                TimeSpan timespan = EventEndTime - UnbiasedTime.Instance.Now().ToUniversalTime();

                // A positive span starts the countdown, opens gift-level checks, records the join
                // with the database and raises the start event.
                if (timespan.TotalSeconds > 0) {
                    Singleton<LevelGiftEventTimerController>.Instance.RemainingTime = timespan.TotalSeconds;
                    Singleton<LevelGiftEventTimerController>.Instance.StartTimer();
                    this.doCheckGiftEvent = true;
                    Singleton<DataBaseManager>.Instance.UpdateGiftEventUserCount(GiftEventId);
                    doShowStartScreen = true;

                    if (OnLevelGiftEventStarted != null) {
                        OnLevelGiftEventStarted();
                    }
                }
                else if (!doShowRewardScreen) {
                    CallOnGiftTimerComplete();
                }
            }
        }

    }

    /// <summary>
    /// The stored slots must hold three comma-separated entries. A slot at or above
    /// LastUnlokedLevel is still pending, a lower nonzero slot has been passed and its reward is
    /// due, and "0" has already been claimed.
    /// </summary>
    public void InitLevelGiftEvent()
    {
        if (!string.IsNullOrEmpty(this.GiftEventLevels)) {
            string[] levelGiftRewards = this.GiftEventRewards.Split(';');
            string[] evenEveryLevels = this.GiftEventLevels.Split(',');

            lstLevelGiftDetails = null;
            lstLevelGiftDetails = new List<LevelGiftEventRewards>();

            if (evenEveryLevels[0].TryParseInt() >= UserProfile.LastUnlokedLevel) {
                    lstLevelGiftDetails.Add( new LevelGiftEventRewards(evenEveryLevels[0].TryParseInt(), GiftboxType.Wood, GetLevelRewards( levelGiftRewards[0].Split(',')) ) );
            }
            else if (evenEveryLevels[0] != "0") {
                doShowRewardScreen = true;
                rewardForLevel = evenEveryLevels[0];

                lstLevelGiftDetails.Add(new LevelGiftEventRewards(evenEveryLevels[0].TryParseInt(), GiftboxType.Wood, GetLevelRewards(levelGiftRewards[0].Split(','))));
            }

            if (evenEveryLevels[1].TryParseInt() >= UserProfile.LastUnlokedLevel) {
                 lstLevelGiftDetails.Add( new LevelGiftEventRewards(evenEveryLevels[1].TryParseInt(), GiftboxType.Silver, GetLevelRewards(levelGiftRewards[1].Split(','))));
            }
            else if (evenEveryLevels[1] != "0") {
                // When an earlier slot was already passed, the list is cleared so that only the
                // latest passed box is offered. For "52,58,66" at level 60, Wood is dropped,
                // Silver (58) is due and Gold stays pending, giving [Silver, Gold].
                if (doShowRewardScreen) {
                    lstLevelGiftDetails = null;
                    lstLevelGiftDetails = new List<LevelGiftEventRewards>();
                }
                else {
                    doShowRewardScreen = true;
                }
                rewardForLevel = evenEveryLevels[1];
                lstLevelGiftDetails.Add(new LevelGiftEventRewards(evenEveryLevels[1].TryParseInt(), GiftboxType.Silver, GetLevelRewards(levelGiftRewards[1].Split(','))));
            }

            if (evenEveryLevels[2].TryParseInt() >= UserProfile.LastUnlokedLevel) {
                lstLevelGiftDetails.Add(new LevelGiftEventRewards(evenEveryLevels[2].TryParseInt(), GiftboxType.Gold, GetLevelRewards(levelGiftRewards[2].Split(','))));
            }
            else if (evenEveryLevels[2] != "0") {
                if (doShowRewardScreen) {
                    lstLevelGiftDetails = null;
                    lstLevelGiftDetails = new List<LevelGiftEventRewards>();
                }
                else {
                    doShowRewardScreen = true;
                }
                rewardForLevel = evenEveryLevels[2];
                lstLevelGiftDetails.Add(new LevelGiftEventRewards(evenEveryLevels[2].TryParseInt(), GiftboxType.Gold, GetLevelRewards(levelGiftRewards[2].Split(','))));
            }

            // The level string is written back unchanged; the countdown restarts only if the
            // stored end time is still in the future.
            if (lstLevelGiftDetails.Count > 0) {

                PlayerPrefs.SetString("GiftEventLevels", evenEveryLevels[0] + "," + evenEveryLevels[1] + "," + evenEveryLevels[2]);

                DateTime EventEndTime = UnbiasedTime.Instance.Now().ToUniversalTime();
                DateTime.TryParse(this.GiftEventCompletionTime, out EventEndTime);
                TimeSpan timespan = EventEndTime - UnbiasedTime.Instance.Now().ToUniversalTime();

                if (timespan.TotalSeconds > 0) {
                    Singleton<LevelGiftEventTimerController>.Instance.RemainingTime = timespan.TotalSeconds;
                    Singleton<LevelGiftEventTimerController>.Instance.StartTimer();
                    this.doCheckGiftEvent = true;
                }
                else if (!doShowRewardScreen) {
                    this.doShowCloseScreen = true;
                }

            } else if(!doShowRewardScreen) {
                CallOnGiftTimerComplete();
            }
        }
    }

    /// <summary>
    /// With no argument it looks up the pending reward level. It returns null when no box has that
    /// level, including after ClaimLevelGift has removed it.
    /// </summary>
    public LevelGiftEventRewards GetCompletedLevelRewardDetails( string levelNo = "")
    {
        int giftLevelIndex = -1;
        if (string.IsNullOrEmpty(levelNo)) {
            giftLevelIndex = this.lstLevelGiftDetails.FindIndex(f => f.Level.ToString() == this.rewardForLevel);
        }
        else {
            giftLevelIndex = this.lstLevelGiftDetails.FindIndex(f => f.Level.ToString() == levelNo);
        }

        if (giftLevelIndex > -1) {
            return this.lstLevelGiftDetails[giftLevelIndex];
        }

        return null;
    }

    /// <summary>
    /// Turns one box's "Type_count" entries into RewardDetails. Enum.Parse throws on a name that is
    /// not a GameRewardType member, and an entry without '_' throws on the [1] index.
    /// </summary>
    List<RewardDetails> GetLevelRewards(string[] rewards)
    {
        List<RewardDetails> rewardDetails = new List<RewardDetails>();
        
        foreach(string reward in rewards)
        {
            rewardDetails.Add(new RewardDetails((GameRewardType)Enum.Parse(typeof(GameRewardType), reward.Split('_')[0]) , ((String)reward.Split('_')[1] ).TryParseInt(1) ));
        }

        return rewardDetails;
    }
    /// <summary>
    /// Episode 1 is taken to span levels 1 to 40; later episodes take their bounds from
    /// UserProfile's episode records.
    /// </summary>
    bool IsLastGiftLevelInEpisode(int lastGiftLevel)
    {
        int firstLevel = 1, lastLevel = 40;

        int currentEpisodeNumber = UserProfile.instance.GetEpisodeNumberFromLevelNumber(UserProfile.LastUnlokedLevel, false);
        if (currentEpisodeNumber > 1) {
            EpisodeLevels currentEpisode = UserProfile.instance.AllEpisodeLastLevelDetails.Find(Details => Details._episodeNumber == currentEpisodeNumber);
            firstLevel = currentEpisode._lastLevelNumber - currentEpisode._totalLevelsInEpisode + 1;
            lastLevel = currentEpisode._lastLevelNumber;
        }
        // True when a level exists after the gift level in this episode: with a last level of 60,
        // gift level 59 passes and 60 fails.
        if (((lastGiftLevel + 1)) <= lastLevel) {
            return true;
        }
        return false;
    }

    /// <summary>
    /// Called with a finished level number; while checks are on, a match with any remaining box
    /// marks that box's reward as due.
    /// </summary>
    public void CheckIfGiftLevelCompleted(int levelNo)
    {
        if (doCheckGiftEvent) {
            int index = this.lstLevelGiftDetails.FindIndex(f => f.Level == levelNo);
            if (index > -1) {
                doShowRewardScreen = true;
                this.rewardForLevel = this.lstLevelGiftDetails[index].Level.ToString(); 
             }
        }
    }

    /// <summary>
    /// Pays out the box matching rewardForLevel by adding each reward's count to the player's power
    /// stock; reward types without a case here are skipped.
    /// </summary>
    public void ClaimLevelGift()
    {
        int index = lstLevelGiftDetails.FindIndex(f => f.Level == rewardForLevel.TryParseInt() );
        if (index > -1) {
            foreach (RewardDetails rewardDetails in lstLevelGiftDetails[index].Rewards) {
                switch (rewardDetails.Id) {
                    case GameRewardType.Hammer:
                        UserProfile.instance.SetPowerCount((int)PowerType.Hammer, (UserProfile.instance.GetPowerCount((int)PowerType.Hammer) + rewardDetails.Value), false);
                        break;

                    case GameRewardType.Swap:
                        UserProfile.instance.SetPowerCount((int)PowerType.Swap, (UserProfile.instance.GetPowerCount((int)PowerType.Swap) + rewardDetails.Value), false);
                        break;

                    case GameRewardType.Vertical_Stripe:
                        UserProfile.instance.SetPowerCount((int)PowerType.Vertical_Stripe, (UserProfile.instance.GetPowerCount((int)PowerType.Vertical_Stripe) + rewardDetails.Value), false);
                        break;

                    case GameRewardType.Horizontal_Stripe:
                        UserProfile.instance.SetPowerCount((int)PowerType.Horizontal_Stripe, (UserProfile.instance.GetPowerCount((int)PowerType.Horizontal_Stripe) + rewardDetails.Value), false);
                        break;

                    case GameRewardType.Rainbow:
                        UserProfile.instance.SetPowerCount((int)PowerType.Rainbow, (UserProfile.instance.GetPowerCount((int)PowerType.Rainbow) + rewardDetails.Value), false);
                        break;

                    case GameRewardType.Bomb:
                        UserProfile.instance.SetPowerCount((int)PowerType.Bomb, (UserProfile.instance.GetPowerCount((int)PowerType.Bomb) + rewardDetails.Value), false);
                        break;

                    case GameRewardType.OnFire:
                        UserProfile.instance.SetPowerCount((int)PowerType.OnFire, (UserProfile.instance.GetPowerCount((int)PowerType.OnFire) + rewardDetails.Value), false);
                        break;
                    case GameRewardType.MovesPlus:
                        UserProfile.instance.SetPowerCount((int)PowerType.MovesPlus, (UserProfile.instance.GetPowerCount((int)PowerType.MovesPlus) + rewardDetails.Value), false);
                        break;
                }
               
            }
            // Claiming the last box ends the whole event through CallOnGiftTimerComplete, which
            // also runs before the collected event below is raised.
            lstLevelGiftDetails.RemoveAt(index);
            if (lstLevelGiftDetails.Count == 0) {
                CallOnGiftTimerComplete();
            }
            else {
                // Otherwise the claimed slot is zeroed in the stored string so that a later
                // InitLevelGiftEvent skips it: claiming 58 from "52,58,66" stores "52,0,66".
                String[] evenEveryLevels = this.GiftEventLevels.Split(',');
                String str = string.Empty;
                for(int i = 0; i < evenEveryLevels.Length; i++) {
                    if (evenEveryLevels[i] == rewardForLevel) {
                        evenEveryLevels[i] = "0";
                    }
                    if (str == string.Empty) {
                        str = evenEveryLevels[i];
                    }
                    else {
                        str = str + "," + evenEveryLevels[i];
                    }
                }
                this.GiftEventLevels = str;
                PlayerPrefs.SetString("GiftEventLevels", this.GiftEventLevels);
            }
            if (OnLevelGiftCollected != null) {
                OnLevelGiftCollected(this.rewardForLevel);
            }
        }
    }

    /// <summary>
    /// Clears all persisted keys and in-memory state and stops gift-level checks. It leaves
    /// doShowRewardScreen and doShowStartScreen as they are, then raises the completed event.
    /// </summary>
    public void CallOnGiftTimerComplete()
    {
        PlayerPrefs.SetString("GiftEventLevels", string.Empty);
        PlayerPrefs.SetString("GiftEventStartTime", string.Empty);
        PlayerPrefs.SetString("GiftEventRewards", string.Empty);
        PlayerPrefs.SetInt("GiftEventStartTime", 0);
        lstLevelGiftDetails = null;
        lstLevelGiftDetails = new List<LevelGiftEventRewards>();
        GiftEventCompletionTime = string.Empty;
        GiftEventLevels = string.Empty;
        GiftEventRewards = string.Empty;
        doCheckGiftEvent = false;
        doShowCloseScreen = false;
        if (OnLevelGiftTimerCompleted != null) {
            OnLevelGiftTimerCompleted();
        }
    }
    #endregion Level Gift Event

    /// <summary>
    /// Normal is an alias of Wood, so both are 0, Silver is 1 and Gold is 2.
    /// </summary>
    public enum GiftboxType
    {
        Wood,
        Normal = Wood,
        Silver,
        Gold
    }
}

/// <summary>
/// One gift box: its trigger level, its tier and the rewards it pays out.
/// </summary>
[Serializable]
public class LevelGiftEventRewards
{
    public int          Level;
    public LevelGiftEventController.GiftboxType      GiftType;
    public List<RewardDetails> Rewards = new List<RewardDetails>();

    public LevelGiftEventRewards(int _level,  LevelGiftEventController.GiftboxType _type, List<RewardDetails> _rewards)
    {
        Level = _level;
        GiftType = _type;
        // The constructor replaces the initializer's list with the one passed in, which
        // GetLevelRewards always builds new.
        Rewards = _rewards;
    }
}
