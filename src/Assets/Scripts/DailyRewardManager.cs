/*
 * Runs a once-a-day reward level, called cage mode here, timed by server time from
 * IpAddressManager and stored in PlayerPrefs, and also flags testing devices. CheckLastStoredTime,
 * run shortly after enable and after each return from pause or focus loss, decides whether a
 * reward day is open, picks a level with GetCurrentLevel, raises OnDayChanged and builds
 * CurrentDayRewards through defineCurrentDayRewards. OnDailyRewardCollect and OnDailyrewardFailed
 * close the day by clearing the stored reward day, while ShowCageModeForFirstTime opens a first
 * day with level 1. DeviceController separately compares the Android device id with a fixed list.
 */
using System;
using UnityEngine;
using System.Linq;
using System.Collections.Generic;
using UnityEngine.UI;
using LannoLin.Controllers;

public class DailyRewardManager : Singleton<DailyRewardManager>
{
    
    /// <summary>
    /// True while a reward day is open; set by the day checks, cleared on collect or fail, and read
    /// through isDayChanged.
    /// </summary>
    bool Showdailyreward = false;
    [NonSerialized]
    public int CageModeIntroDay = 6;
    [SerializeField] public List<FairyModeRewardsData> CageModeAllRewards = new List<FairyModeRewardsData>();
    [HideInInspector]  public FairyModeRewardsData CurrentDayRewards = new  FairyModeRewardsData();
    [SerializeField] public List<LevelDifficultiesData> levelDifficultyDetails = new List<LevelDifficultiesData>();

    public string str_remainingTime = null;
    public float RemainingSeconds;

    int SelectedLevel = 0;
    /// <summary>
    /// Lets defineCurrentDayRewards keep one reward set across repeated calls on the same day;
    /// reset on collect and fail.
    /// </summary>
    bool isCurrentDayRewardsDefined = false;
    public static event Action<bool> OnDayChanged = null;
    
    /// <summary>
    /// Set when the app pauses or loses focus, so the return that follows schedules one new day
    /// check.
    /// </summary>
    bool pauseCalled = false;
    void OnEnable()
    {
        GetInitailData();
        // Invoke calls the method by name 0.5 s later, so renaming CheckLastStoredTime breaks this
        // without a compile error.
        Invoke("CheckLastStoredTime", 0.5f);
        
    }
    public void GetInitailData()
    {
        DataBaseManager.Instance.GetFairyModeRewards();
    }
    public bool isDayChanged()
    {
        return Showdailyreward;
    }
    public int getSelectedLevel()
    {
        return SelectedLevel;
    }
    public void ShowCageModeForFirstTime(bool ignoreIntrolevel = false)
    {
        // Runs when forced, or on the intro level while the Introover_CageMode flag is unset; a
        // forced call leaves the flag unset, so the automatic intro can still run later.
        if (ignoreIntrolevel || (UserProfile.LastUnlokedLevel == CageModeIntroDay && PlayerPrefs.GetInt("Introover_CageMode",0) == 0))
        {
            if(!ignoreIntrolevel)
                PlayerPrefs.SetInt("Introover_CageMode", 1);
            // Resets the collected-days count and marks today's day of year as the open reward
            // day, so a later CheckLastStoredTime takes its first branch and keeps level 1 instead
            // of picking another.
            PlayerPrefs.SetInt("Dailyreward_rewardsCollected_day", 0);
            WriteDailyrewardTime();
            PlayerPrefs.SetInt("Dailyreward_currentRewardDayOfyear", GetCurrenttime().DayOfYear);
            // Seeds the played-level history with level 1, so GetCurrentLevel will not pick it
            // again until every listed level has been played.
            PlayerPrefs.SetString("Dailyreward_AlreadyPlayedLevels", "1");
            SelectedLevel = 1;
            if (EpisodeScreenManager.instance != null && EpisodeScreenManager.instance.gameObject.activeSelf)
            {
                EpisodeScreenManager.instance.ManagerCageModeButton(UserProfile.instance.isInternetAvailable());
            }
            Showdailyreward = true;
            invokeDailyRewardEvent();
            defineCurrentDayRewards();
        }
    }
    public void defineCurrentDayRewards()
    {
        LevelDifficulty difficulty = GetCurrentLevelDifficulty(SelectedLevel);
        // Level 1 gets fixed rewards set by which powers are unlocked: with powers 2 and 11 one
        // Swap, one OnFire and 30 to 39 coins, with only power 2 one Swap and 40 to 49 coins,
        // otherwise 100 coins; the int Random.Range excludes its upper bound.
        if (SelectedLevel == 1)
        {
            CurrentDayRewards = new FairyModeRewardsData();
            CurrentDayRewards.SequenceId = 1;
            if (PlayerPrefs.GetInt("Power_2_Status", 0) == 1 && PlayerPrefs.GetInt("Power_11_Status", 0) == 1)
            {
                CurrentDayRewards.Swap = 1;
                CurrentDayRewards.OnFire = 1;
                CurrentDayRewards.Coin = UnityEngine.Random.Range(30, 40);
            }
            else if (PlayerPrefs.GetInt("Power_2_Status", 0) == 1)
            {
                CurrentDayRewards.Swap = 1;
                CurrentDayRewards.Coin = UnityEngine.Random.Range(40, 50);
            }
            else
            {
                CurrentDayRewards.Coin = 100;
            }
            isCurrentDayRewardsDefined = true;
        }
        else if ((CurrentDayRewards != null && CurrentDayRewards.Difficulty != difficulty) || !isCurrentDayRewardsDefined)
        {
            List<FairyModeRewardsData> result = CageModeAllRewards.FindAll(o => o.Difficulty == difficulty);
            int randomIndex = UnityEngine.Random.Range(0, result.Count);
            CurrentDayRewards = result[randomIndex];
            // The coin amount is drawn between the entry's Coin and Coin + CoinVariation.
            CurrentDayRewards.Coin = UnityEngine.Random.Range(CurrentDayRewards.Coin, CurrentDayRewards.Coin + CurrentDayRewards.CoinVariation);
            isCurrentDayRewardsDefined = true;
        }
    }

    public void CheckLastStoredTime()
    {
        // Seeds the saved time on first run, so ReadDailyrewardTime has a stored value to compare.
        if (PlayerPrefs.GetString("Dailyreward_savedtime", "0") == "0")
        {
            WriteDailyrewardTime();
        }
        // Nothing happens offline or before IpAddressManager has a user type, because the day is
        // judged by server time; the check runs again on the next return to the app.
        if (UserProfile.instance.isInternetAvailable() && IpAddressManager.Instance.gameUserType != IpAddressManager.GameUser.NotReady)
        {
            int CurrentDayOfYear = GetCurrenttime().DayOfYear;
            // Today is still the open reward day, so the reward is offered again; a level is only
            // picked when none is held, as after a restart.
            if (CurrentDayOfYear == PlayerPrefs.GetInt("Dailyreward_currentRewardDayOfyear", 0))
            {
                if (SelectedLevel == 0)
                    SelectedLevel = GetCurrentLevel();

                if (EpisodeScreenManager.instance != null && EpisodeScreenManager.instance.gameObject.activeSelf)
                {
                    EpisodeScreenManager.instance.ManagerCageModeButton(UserProfile.instance.isInternetAvailable());
                }
                Showdailyreward = true;
                invokeDailyRewardEvent();
                defineCurrentDayRewards();
            }
            else if (ReadDailyrewardTime().Date < GetCurrenttime().Date)
            {
                SelectedLevel = GetCurrentLevel();
                if (EpisodeScreenManager.instance != null && EpisodeScreenManager.instance.gameObject.activeSelf)
                {
                    EpisodeScreenManager.instance.ManagerCageModeButton(UserProfile.instance.isInternetAvailable());
                }
                Showdailyreward = true;
                PlayerPrefs.SetInt("Dailyreward_currentRewardDayOfyear", GetCurrenttime().DayOfYear);
                WriteDailyrewardTime();
                invokeDailyRewardEvent();

                defineCurrentDayRewards();
            }
        }
    }

    public DateTime GetCurrenttime()
    {
        return IpAddressManager.Instance.GetCurrentServerTime();
    }

    public int GetCurrentLevel()
    {

        // Played levels are stored as numbers joined by '_', and the candidates come from the
        // comma lists in levelDifficultyDetails; entries that parse to 0 are skipped.
        if (PlayerPrefs.GetString("Dailyreward_AlreadyPlayedLevels", string.Empty) != string.Empty)
        {
            string scessedString = PlayerPrefs.GetString("Dailyreward_AlreadyPlayedLevels", string.Empty);

            List<int> playedLevels = new List<int>();
            int LevelToCheck = 0;
            scessedString.Split('_').ToList().ForEach(o => {
                LevelToCheck = o.TryParseInt();
                if (LevelToCheck != 0)
                {
                    playedLevels.Add(LevelToCheck);
                }
            });
            List<int> totalRemainingLevels = new List<int>();
            LevelToCheck = 0;
            List<int> allLevelData = new List<int>();
            foreach (LevelDifficultiesData item in levelDifficultyDetails)
            {
                item.Levels.Split(',').ToList().ForEach(o =>
                {
                    LevelToCheck = o.TryParseInt();
                    if (LevelToCheck != 0)
                    {
                        allLevelData.Add(LevelToCheck);
                        if (!playedLevels.Contains(LevelToCheck))
                        {
                            totalRemainingLevels.Add(LevelToCheck);
                        }
                    }
                });
            }
            // Picks a random unplayed level and appends it: history '1_4' with lists '1,2,3' and
            // '4,5' leaves 2, 3 and 5, and picking 3 stores '1_4_3'. Once all are played, the
            // history restarts with only the new pick.
            int levelNumber = 0;
            if (totalRemainingLevels.Count > 0)
            {
                levelNumber = totalRemainingLevels[UnityEngine.Random.Range(0, totalRemainingLevels.Count)];
                scessedString = scessedString + "_" + levelNumber;
            }
            else
            {
                levelNumber = allLevelData[UnityEngine.Random.Range(0, allLevelData.Count)];
                scessedString = levelNumber.ToString();
            }
            PlayerPrefs.SetString("Dailyreward_AlreadyPlayedLevels", scessedString);
            return levelNumber;
        }
        else
        {
            // With no history the first reward level is 1.
            PlayerPrefs.SetString("Dailyreward_AlreadyPlayedLevels","1");
            return 1;
        }
    }

    /// <summary>
    /// Writing dailyreward time and date in playerpref
    /// </summary>
    public void WriteDailyrewardTime()
    {
        // ToBinary keeps the DateTime kind with the ticks, and ReadDailyrewardTime reverses it
        // with FromBinary; the default '0' reads back as the minimum DateTime, earlier than any
        // server date.
        PlayerPrefs.SetString("Dailyreward_savedtime", GetCurrenttime().ToBinary().ToString());
    }

    /// <summary>
    /// Reading last saved dailyreward time and date from playerpref
    /// </summary>
    /// <returns></returns>
    public DateTime ReadDailyrewardTime()
    {
        long temp = Convert.ToInt64(PlayerPrefs.GetString("Dailyreward_savedtime", "0"));

        return DateTime.FromBinary(temp);
    }

    /// <summary>
    /// Once The dailyreward is claimed update and read all the data related to daily reward
    /// </summary>
    public void OnDailyRewardCollect()
    {
        // Closes the day: the flags are cleared, the collected-days count rises by one and the
        // stored reward day becomes 0. RemainingSeconds gets the saved time's time of day in
        // seconds.
        isCurrentDayRewardsDefined = false;
        Showdailyreward = false;
        DateTime temp = ReadDailyrewardTime();
        RemainingSeconds = (float)temp.TimeOfDay.TotalSeconds;
        int rewardsCollectionDay = PlayerPrefs.GetInt("Dailyreward_rewardsCollected_day", 0);
        rewardsCollectionDay++;
        PlayerPrefs.SetInt("Dailyreward_rewardsCollected_day", rewardsCollectionDay);
        PlayerPrefs.SetInt("Dailyreward_currentRewardDayOfyear", 0);
    }
    // Once the daily reward levelPlay "failed" clicked, reset the current reward day
    public void OnDailyrewardFailed()
    {
        // Same as collecting, except that the collected-days count stays as it is.
        isCurrentDayRewardsDefined = false;
        Showdailyreward = false;
        DateTime temp = ReadDailyrewardTime();
        RemainingSeconds = (float)temp.TimeOfDay.TotalSeconds;
        PlayerPrefs.SetInt("Dailyreward_currentRewardDayOfyear", 0);
    }

    public LevelDifficulty GetCurrentLevelDifficulty(int levelNo)
    {
        LevelDifficulty levelDifficulty = LevelDifficulty.MediumPlus;
        // The level-1 case checks SelectedLevel, not levelNo; a level found in no list gets
        // MediumPlus.
        if (SelectedLevel == 1)
        {
            return LevelDifficulty.EasyMedium;
        }
        foreach (LevelDifficultiesData currentLevelDifficulty in levelDifficultyDetails)
        {
            // int.Parse needs every comma entry here to be a number; the first list that holds
            // levelNo wins.
            List<int> levelNumbers = currentLevelDifficulty.Levels.Split(',').Select(int.Parse).ToArray().ToList();
            foreach (int No in levelNumbers)
            {
                if (No == levelNo)
                {
                    return currentLevelDifficulty.levelDifficulty;
                }
            }
        }
        return levelDifficulty;
    }

    public FairyModeRewardsData GetRewardsForCurrentDay(bool FairyUnlocked)
    {
        return CurrentDayRewards;

    }


    private void invokeDailyRewardEvent(bool status = true)
    {
        // Null when nothing has subscribed.
        if (OnDayChanged != null)
            OnDayChanged(status);
    }

    void OnApplicationPause(bool pause)
    {
        if (!pause)
        {
            // OnApplicationPause and OnApplicationFocus share pauseCalled, so whichever reports
            // the return first schedules the check and the other then does nothing.
            if (pauseCalled)
            {
                Invoke("CheckLastStoredTime", 0.5f);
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
                Invoke("CheckLastStoredTime", 0.5f);
                pauseCalled = false;
            }
        }
        else
        {
            pauseCalled = true;
        }
    }
}

/// <summary>
/// Sets isTestingDevice when the device id is in the fixed list; only the first instance becomes
/// the static instance and fills its list.
/// </summary>
public class DeviceController : MonoBehaviour
{
    public static DeviceController instance;
    [HideInInspector]
    public bool isTestingDevice = false;
    private List<string> lstTestingDevice = new List<string>();
    private AndroidJavaClass pluginPermission;
    private AndroidJavaObject activityPermission;

    void Awake()
    {
        if (instance == null)
        {
            instance = this;
            TestingDeviceList();
        }
    }

    void OnEnable()
    {
        // Other platforms keep this default, which is looked up in the list like any id.
        string value = "1234567890123456789";
        if (Application.platform == RuntimePlatform.Android)
        {
            // The id comes from the plugin's GetDeviceID, which is given Unity's current Android
            // activity.
            pluginPermission = new AndroidJavaClass("com.lannolin.androidunityplugin.PluginUtilityCollection");
            AndroidJavaClass activityClass = new AndroidJavaClass("com.unity3d.player.UnityPlayer");
            activityPermission = activityClass.GetStatic<AndroidJavaObject>("currentActivity");
            value = pluginPermission.CallStatic<string>("GetDeviceID", activityPermission);
        }
        if (lstTestingDevice.Contains(value))
        {
            isTestingDevice = true;
        }
        else
        {
            isTestingDevice = false;
        }
    }

    /// <summary>
    /// Awake fills this list before OnEnable runs on the same object.
    /// </summary>
    void TestingDeviceList()
    {
        lstTestingDevice.Add("c3527da06ab96c7f");
        lstTestingDevice.Add("79846ae92518e8a3");
        lstTestingDevice.Add("1ab7b5471af267a4");
        lstTestingDevice.Add("b02412ed5bf86674");
        lstTestingDevice.Add("dd5a466bd80ad4e2");
        lstTestingDevice.Add("28dc624b987848e9");
        lstTestingDevice.Add("26b7b8f6944b2b77");
        lstTestingDevice.Add("af046e5c93ce1189");
        lstTestingDevice.Add("33638f8e5bf6dcdf");
        lstTestingDevice.Add("204fe0d2f8f5af86");
        lstTestingDevice.Add("88df3c87fb88a63a");
        lstTestingDevice.Add("d33940ac53fbfddc");
        lstTestingDevice.Add("87f0269a2da7e8da");
        lstTestingDevice.Add("238d662ea67a72d3");
        lstTestingDevice.Add("d4948df77572178d");
        lstTestingDevice.Add("26d2d2d9e68ff0e4");
        lstTestingDevice.Add("14a26898c4b32280");
        lstTestingDevice.Add("cd695413b9b47161");
        lstTestingDevice.Add("676285e7d82dddf9");
        lstTestingDevice.Add("2826f188943d0847");
        lstTestingDevice.Add("cef924e38b97fe2b");
        lstTestingDevice.Add("8639a76a1c33de4e");
        lstTestingDevice.Add("7a27434dd4ef899c");
        lstTestingDevice.Add("7b654aef0adafbe");
        lstTestingDevice.Add("546b468deccd19f1");
    }
}
