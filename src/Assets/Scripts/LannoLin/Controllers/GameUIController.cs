/*
 * Holds the shared UI camera, canvas and loading screens, and manages the app's local
 * notifications. When the app goes to the background, SetNotification schedules life-refill and
 * day-based reminders, and saves a DayChangeNotification time and a session timestamp to
 * PlayerPrefs. When the app returns, notification reward data is parsed and logged.
 * ResetNotification then compares the saved time with now to choose a 7, 15 or 30 day reward, and
 * CheckForSession compares the session timestamp with sessionTimeOut_spotad. The pauseCalled flag
 * makes the background and foreground handlers alternate. isPhone measures the screen diagonal
 * once and caches the result.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections;
using System;
using System.Collections.Generic;

namespace LannoLin.Controllers
{
    public class GameUIController : Singleton<GameUIController>
    {

        public Camera UICamera;
        public Canvas UICanvas;
        /// <summary>
        /// Must carry a Loading component, which ShowLoadingScreen and HideLoadingScreen fetch on
        /// every call.
        /// </summary>
        public GameObject loadingScreen;
        /// <summary>
        /// Must carry a LoadingHint component, which is used for its fade-in and fade-out.
        /// </summary>
        public GameObject loadingHintScreen;
        [HideInInspector]
        public bool isSidePanelOpen = false;
        /// <summary>
        /// Set by GetRewardDataNotificationDetails after 7 or more days away. It is cleared once a
        /// reward popup is shown, or when no reward applies and the daily bonus check runs instead.
        /// </summary>
        [HideInInspector]
        public bool isGetLocalnotificationReward = false;
        public GameObject particleSpawnerObject;
        public int lastUnlockedLevel = 1;
        /// <summary>
        /// Holds 0, 7, 15 or 30, the tier that CheckLocalNotificationReward branches on.
        /// </summary>
        private int getLocalnotificationDay = 0;
        private bool isScreenDetected = false;
        private bool _isPhone = false;
        /// <summary>
        /// Number of seconds away after which CheckForSession sets SessionReset_spotad.
        /// </summary>
        public int sessionTimeOut_spotad = 120;
        /// <summary>
        /// Set to true by CheckForSession after a long enough absence. This class never sets it
        /// back to false.
        /// </summary>
        public bool SessionReset_spotad = true;
        /// <summary>
        /// Tracks whether the background handler has run without a matching foreground handler yet.
        /// </summary>
        private bool pauseCalled = false;

        /// <summary>
        /// The getter works out the answer only on the first read. The setter writes _isPhone but
        /// leaves isScreenDetected false, so a value set before the first read is overwritten by
        /// GetScreen on that read.
        /// </summary>
        public bool isPhone
        {
            get
            {
                if (isScreenDetected)
                {
                    return _isPhone;
                }
                else
                {
                    return GetScreen();
                }
            }
            set
            {
                _isPhone = value;
            }
        }

        void Awake()
        {
            Application.targetFrameRate = 60;
        }

        /// <summary>
        /// The delayed ResetNotification gives the notification controller a second to initialise
        /// before any pending reward is checked.
        /// </summary>
        void OnEnable()
        {
            if (Singleton<NotificationController>.Instance != null)
            {
                Singleton<NotificationController>.Instance.InitNotification();
            }
            Invoke("ResetNotification", 1.0f);
        }

        void Start()
        {
        }

        public void PlayButtonTapSound()
        {
        }

        public void ActivateParticleSpawner()
        {
            particleSpawnerObject.SetActive(true);
        }

        #region loadingLogic
        /// <summary>
        /// The hide is scheduled 0.25 s before loadTime so the fade-out ends near the requested
        /// time. For example, loadTime 2 hides at 1.75 s. Cancelling first stops repeated calls
        /// from stacking earlier hides. A loadTime of 0 or less leaves the screen up until
        /// HideLoadingHintScreen is called.
        /// </summary>
        public void showLoadingHintScreen(float loadTime, bool FadeinLoading = false)
        {
            loadingHintScreen.SetActive(true);
            if (!FadeinLoading)
            {
                loadingHintScreen.GetComponent<LoadingHint>().FadeInLoadScreen(false);
            }
            else
            {
                loadingHintScreen.GetComponent<LoadingHint>().FadeInLoadScreen(true);
            }

            if (loadTime > 0)
            {
                CancelInvoke("HideLoadingHintScreen");
                Invoke("HideLoadingHintScreen", loadTime - 0.25f);
            }
        }

        public void HideLoadingHintScreen()
        {
            if (loadingHintScreen.activeSelf)
            {
                loadingHintScreen.GetComponent<LoadingHint>().FadeOutLoadScreen();
            }
        }

        public void ShowLoadingScreen()
        {
            loadingScreen.SetActive(true);
        }

        /// <summary>
        /// Follows the same timing as showLoadingHintScreen: the hide is scheduled loadTime minus
        /// 0.25 s after the call, and any pending hide is replaced.
        /// </summary>
        public void ShowLoadingScreen(float loadTime, bool FadeinLoading = false)
        {
            loadingScreen.SetActive(true);
            if (!FadeinLoading)
            {
                loadingScreen.GetComponent<Loading>().FadeInLoadScreen(false);
            }
            else
            {
                loadingScreen.GetComponent<Loading>().FadeInLoadScreen(true);
            }

            if (loadTime > 0)
            {
                CancelInvoke("HideLoadingScreen");
                Invoke("HideLoadingScreen", loadTime - 0.25f);
            }
        }

        public void HideLoadingScreen()
        {
            if (loadingScreen.activeSelf)
            {
                loadingScreen.GetComponent<Loading>().FadeOutLoadScreen();
            }
        }
        #endregion

        /// <summary>
        /// On Android, QuitThisGame sends the activity to the back with moveTaskToBack instead of
        /// ending the process.
        /// </summary>
        public void QuitGame(float delay)
        {
            Invoke("QuitThisGame", delay);
        }

        void QuitThisGame()
        {
            AndroidJavaClass jc = new AndroidJavaClass("com.unity3d.player.UnityPlayer");
            AndroidJavaObject jo = jc.GetStatic<AndroidJavaObject>("currentActivity");
            jo.Call<bool>("moveTaskToBack", true);
        }

        public int GetCurrentTimeStamp()
        {
            // Whole seconds since 1970-01-01 UTC, truncated to an int. SetNotification's callers
            // store it as the session timestamp.
            int unixTimestamp = (int)(DateTime.UtcNow.Subtract(new DateTime(1970, 1, 1))).TotalSeconds;
            return unixTimestamp;
        }

        void SetNotification()
        {
            if (PlayerPrefs.GetInt("notificationsEnabled", 1) == 1 && !GamePlayUI.withCreator)
            {
                double localNotificationSeconds = 0;
                // Notifications for lives are scheduled only when lives are below the maximum.
                // With no lives left, an extra notification fires when the next life refills.
                if (Singleton<LifeController>.Instance.livesCount < Singleton<LifeController>.Instance.maxLivesCount)
                { //Set Notification for lives
                    TimeSpan refillTimerSetForLocalNotification = Singleton<LifeController>.Instance.refillTimer - UnbiasedTime.Instance.Now();
                    if (Singleton<LifeController>.Instance.livesCount == 0)//set notification for 1 more lif time
                    {
                        localNotificationSeconds = refillTimerSetForLocalNotification.TotalSeconds;
                        if (localNotificationSeconds > 10)
                        {
							Singleton<NotificationController>.Instance.setNotification((float)localNotificationSeconds, "Gummy Paradise", Singleton<LocaleManager>.Instance.GetTextFromID("txt1LifeNotification"), "ENERGY", "1", "L-Life");
                        }
                    }
					// Time until lives are full is the remaining time on the current refill plus
					// one full refill time for each further missing life. Example: max 5, lives 2,
					// 300 s left and an 1800 s refill gives 300 + 2 × 1800 = 3900 s. Times of 10 s
					// or less are skipped.
					localNotificationSeconds = refillTimerSetForLocalNotification.TotalSeconds + (Singleton<LifeController>.Instance.maxLivesCount - Singleton<LifeController>.Instance.livesCount - 1) * Singleton<LifeController>.Instance.lifeRefillTime.TotalSeconds;
                    if (localNotificationSeconds > 10)
                    {
						Singleton<NotificationController>.Instance.setNotification((float)localNotificationSeconds, "Gummy Paradise", Singleton<LocaleManager>.Instance.GetTextFromID("txt_localnotification"), "ENERGY", "1", "L-Life");
                    }

                }

                //Set notification for different day

                if (GamePlayUI.withCreator || Debug.isDebugBuild ||Singleton<IpAddressManager>.Instance.gameUserType != IpAddressManager.GameUser.Live) {
                    PlayerPrefs.SetString("DayChangeNotification",DateTime.Now.ToString ());
                }
                else
                {
                    PlayerPrefs.SetString("DayChangeNotification", UnbiasedTime.Instance.Now().ToString());
                }

                PlayerPrefs.Save ();

                //Set notification for different day
				Singleton<NotificationController>.Instance.setNotification(24 * 3600,"Gummy Paradise",Singleton<LocaleManager>.Instance.GetTextFromID("txt_localnotification_Day1"),"Day1","1","L-Day1");
				Singleton<NotificationController>.Instance.setNotification(24 * 3600 * 3,"Gummy Paradise",Singleton<LocaleManager>.Instance.GetTextFromID("txt_localnotification_Day3"),"Day3","1","L-Day3");
				Singleton<NotificationController>.Instance.setNotification(24 * 3600 * 7,"Gummy Paradise",Singleton<LocaleManager>.Instance.GetTextFromID("txt_localnotification_Day7"),"Day7","1","L-Day7");
				Singleton<NotificationController>.Instance.setNotification(24 * 3600 * 15,"Gummy Paradise",Singleton<LocaleManager>.Instance.GetTextFromID("txt_localnotification_Day15"),"Day15","1","L-Day15");
				Singleton<NotificationController>.Instance.setNotification(24 * 3600 * 30,"Gummy Paradise",Singleton<LocaleManager>.Instance.GetTextFromID("txt_localnotification_Day30"),"Day30","1","L-Day30");

                int currentBossLevelEndsAt = 0;
                if (LevelSymbolGetter.instance != null)
                {
                    currentBossLevelEndsAt = LevelSymbolGetter.instance.GetBossNextLevel(UserProfile.LastUnlokedLevel);
                }
                // The day-5 message uses the _2 text when the next boss level is fewer than 6
                // levels past the last unlocked one. Example: boss at 48 and unlocked 45 gives 3,
                // so _2. Without a LevelSymbolGetter the value stays 0 and the _1 text is used.
                if (currentBossLevelEndsAt > 0 && currentBossLevelEndsAt - UserProfile.LastUnlokedLevel < 6)
                {
					Singleton<NotificationController>.Instance.setNotification(24 * 3600 * 5,"Gummy Paradise",Singleton<LocaleManager>.Instance.GetTextFromID("txt_localnotification_Day5_2"),"Day5","1","L-Day5");
                }
                else
                {
					Singleton<NotificationController>.Instance.setNotification(24 * 3600 * 5,"Gummy Paradise",Singleton<LocaleManager>.Instance.GetTextFromID("txt_localnotification_Day5_1"),"Day5","1","L-Day5");
                }


            }
        }

        void OnApplicationPause(bool pause)
        {
            // Pause events in the first 10 s of real time are ignored. Creator mode skips both
            // handlers.
            if (Time.realtimeSinceStartup > 10f)
            {//to avoid issue with the calls for the time availability
                if (!pause)
                {
                    // pauseCalled makes each foreground handler run only after one background
                    // handler, so repeated events with the same pause value are dropped.
                    if (pauseCalled && !GamePlayUI.withCreator)
                    {
                        OnComingFromBackgroud();
                        pauseCalled = false;
                    }

                }
                else
                {
                    if (!pauseCalled && !GamePlayUI.withCreator)
                    {
                        OnWentBackground();
                        pauseCalled = true;
                    }

                }
            }

        }

        void OnWentBackground()
        {
            if (Singleton<NotificationController>.Instance != null)
            {
                Singleton<NotificationController>.Instance.checkStartedFromNotification();
            }
            SetNotification();
            // Saved as the start of the absence that CheckForSession measures when the app
            // returns.
            PlayerPrefs.SetString("LastSessionTimeStamp_spotad", GetCurrentTimeStamp().ToString());
        }

        void OnComingFromBackgroud()
        {
            if (Singleton<NotificationController>.Instance != null)
            {
                Singleton<NotificationController>.Instance.checkStartedFromNotification();
                string notificationDataForReward = Singleton<NotificationController>.Instance.getRewardData();
                if (!string.IsNullOrEmpty(notificationDataForReward))
                {
                    // Reward data is split on '|' and the second part is taken as the notification
                    // ID. Day7, Day15 and Day30 IDs are logged with isRewardGiven true, and every
                    // other ID with false.
                    string[] allNotificationDataString = notificationDataForReward.Split(new char[] { '|' });
                    if (allNotificationDataString.Length > 1)//have type and id
                    {
                        string notificationID = allNotificationDataString[1];
                        if (notificationID.Contains("Day7") ||
                            notificationID.Contains("Day15") ||
                            notificationID.Contains("Day30"))
                        {
                            StartCoroutine(SendNotificationDataWithDelay(allNotificationDataString[1], true, 5f));
                        }
                        else
                        {
                            StartCoroutine(SendNotificationDataWithDelay(allNotificationDataString[1], false, 5f));
                        }
                    }
                }
            }
            Invoke("ResetNotification", 0.2f);
            CheckForSession();
        }
        private IEnumerator SendNotificationDataWithDelay(string notificationId, bool isRewardGiven, float delay)
        {
            // The delay is scaled by GamePlay.TimeDecreaseFactor before the notification data is
            // inserted into the database.
            yield return new WaitForSeconds(GamePlay.TimeDecreaseFactor * delay);
            Singleton<DataBaseManager>.Instance.InsertNotificationData(notificationId, isRewardGiven);
        }
        void ResetNotification()
        {
            if (!GamePlayUI.withCreator && Singleton<NotificationController>.Instance != null)
            {
                Singleton<NotificationController>.Instance.checkStartedFromNotification();
                GetRewardDataNotificationDetails();
            }
        }

        /// <summary>
        /// If the stored text does not parse, TryParse sets the out value to DateTime.MinValue, so
        /// the time passed becomes very large and the 30-day tier is chosen. A missing key defaults
        /// to now, giving 0 days.
        /// </summary>
        void GetRewardDataNotificationDetails()
        {

            DateTime beforeDateTime;
            DateTime nowDateTime;

            if (GamePlayUI.withCreator || Debug.isDebugBuild || Singleton<IpAddressManager>.Instance.gameUserType != IpAddressManager.GameUser.Live)
            {
                beforeDateTime = System.DateTime.Now;
                System.DateTime.TryParse(PlayerPrefs.GetString("DayChangeNotification", System.DateTime.Now.ToString()), out beforeDateTime);
                nowDateTime = System.DateTime.Now;
            }
            else
            {
                beforeDateTime = UnbiasedTime.Instance.Now();
                System.DateTime.TryParse(PlayerPrefs.GetString("DayChangeNotification", UnbiasedTime.Instance.Now().ToString()), out beforeDateTime);
                nowDateTime = UnbiasedTime.Instance.Now();
            }

            TimeSpan timePassed = nowDateTime - beforeDateTime;

            // The largest threshold reached wins. For example, 16 days selects 15. Fewer than 7
            // days leaves both fields as they were.
            if (timePassed.Days >= 30)
            {
                isGetLocalnotificationReward = true;
                getLocalnotificationDay = 30;
            }
            else if (timePassed.Days >= 15)
            {
                isGetLocalnotificationReward = true;
                getLocalnotificationDay = 15;
            }
            else if (timePassed.Days >= 7)
            {
                isGetLocalnotificationReward = true;
                getLocalnotificationDay = 7;
            }

            // The reward is shown only when the top screen is MainMenu. Otherwise the flag stays
            // set, and a later call to CheckLocalNotificationReward can deliver it.
            if (isGetLocalnotificationReward && Singleton<StackManager>.Instance.PeekScreen().name.Equals("MainMenu"))
            {
                Singleton<InputController>.Instance.DisableInputForDelay(5f * GamePlay.TimeDecreaseFactor);
                CheckLocalNotificationReward();
            }
        }

        /// <summary>
        /// Day 30 gives MovesPlus if Power_12_Status is 1, and day 15 always gives 15 coins. Day 7
        /// gives a stripe when Power_3_Status is 1: a random one if Power_4_Status is also 1,
        /// otherwise Vertical_Stripe. Any other case clears the state and opens the daily reward
        /// popup if a reward is available today.
        /// </summary>
        public void CheckLocalNotificationReward()
        {
            if (isGetLocalnotificationReward)
            {
                if (getLocalnotificationDay == 30)
                {
                    if (PlayerPrefs.GetInt("Power_12_Status", 0) == 1)
                    {
                        StartCoroutine("Display30DaySuccess", new RewardDetails(GameRewardType.MovesPlus, 1));
                    }
                    else
                    {
                        isGetLocalnotificationReward = false;
                        getLocalnotificationDay = 0;
                        if (Singleton<DayManager_DailyBonus>.Instance.isRewardAvailableForDay())
						{
							EpisodeScreenManager.instance.callDailyrewardspopup();
                        }
                    }
                }
                else if (getLocalnotificationDay == 15)
                {
                    StartCoroutine("Display30DaySuccess", new RewardDetails(GameRewardType.Coin, 15));
                }
                else if (getLocalnotificationDay == 7)
                {
                    if (PlayerPrefs.GetInt("Power_3_Status", 0) == 1 && PlayerPrefs.GetInt("Power_4_Status", 0) == 1)
                    {
                        // The integer Range excludes its maximum, so rand is 0 or 1, and each
                        // stripe is equally likely.
                        int rand = UnityEngine.Random.Range(0, 2);
                        if (rand == 0)
                        {
                            StartCoroutine("Display30DaySuccess", new RewardDetails(GameRewardType.Horizontal_Stripe, 1));
                        }
                        else
                        {
                            StartCoroutine("Display30DaySuccess", new RewardDetails(GameRewardType.Vertical_Stripe, 1));
                        }
                    }
                    else if (PlayerPrefs.GetInt("Power_3_Status", 0) == 1)
                    {
                        StartCoroutine("Display30DaySuccess", new RewardDetails(GameRewardType.Vertical_Stripe, 1));
                    }
                    else
                    {
                        isGetLocalnotificationReward = false;
                        getLocalnotificationDay = 0;
                        if (Singleton<DayManager_DailyBonus>.Instance.isRewardAvailableForDay())
                        {
                            EpisodeScreenManager.instance.callDailyrewardspopup();
                        }
                    }
                }
                else
                {
                    isGetLocalnotificationReward = false;
                    getLocalnotificationDay = 0;
                    if (Singleton<DayManager_DailyBonus>.Instance.isRewardAvailableForDay())
                    {
                        EpisodeScreenManager.instance.callDailyrewardspopup();
                    }
                }
            }
        }

        /// <summary>
        /// Used for every reward tier. The flag is checked again after the 3 s wait on the main
        /// menu, so if two coroutines start, only the first to finish spawns a success panel.
        /// </summary>
        IEnumerator Display30DaySuccess(RewardDetails data)
        {
            if (Singleton<StackManager>.Instance.PeekScreen().name.Equals("MainMenu"))
            {
                yield return new WaitForSeconds(3.0f * GamePlay.TimeDecreaseFactor);
            }
            if (isGetLocalnotificationReward)
            {
                isGetLocalnotificationReward = false;
                getLocalnotificationDay = 0;
                Singleton<InputController>.Instance.DisableInputForDelay(1f * GamePlay.TimeDecreaseFactor);
                GameObject dailyRewardSuccessPanel = Singleton<StackManager>.Instance.SpawnUIScreen("DailyRewardSuccess", false, true);
                dailyRewardSuccessPanel.GetComponent<DailyBonusSuccess>().IsNotificationPopup = true;
                List<RewardDetails> listOfRewards = new List<RewardDetails>();
                listOfRewards.Add(data);
                dailyRewardSuccessPanel.GetComponent<DailyBonusSuccess>().rewards = listOfRewards;
            }
        }

        public void CheckForSession()
        {
            long sessionStampTime = 0;
            // A missing or unparseable timestamp reads as 0, so the gap equals the current
            // timestamp and the session resets. Example: saved 1000, now 1150, timeout 120 gives
            // 150 > 120, so it resets.
            long.TryParse(PlayerPrefs.GetString("LastSessionTimeStamp_spotad", "0"), out sessionStampTime);
            long currentTimeStamp = GetCurrentTimeStamp();
            long delayTime = currentTimeStamp - sessionStampTime;
            if (delayTime > sessionTimeOut_spotad)
            {//reset secondary rewards
                SessionReset_spotad = true;
            }
        }

        private bool GetScreen()
        {
            // Computes the diagonal in inches from pixels and DPI. Example: 1080 × 1920 at 440 dpi
            // gives about 2.45 × 4.36 in, a 5.0 in diagonal, so it counts as a phone. A DPI of 0
            // makes the diagonal infinite, so the device counts as not a phone.
            float screenHeight = (float)Screen.height;
            float screenWidth = (float)Screen.width;
            float screenDPI = (float)Screen.dpi;
            float inchesHeight = screenHeight / screenDPI;
            float inchesWidth = screenWidth / screenDPI;
            float screenInch = Mathf.Sqrt(inchesHeight * inchesHeight + inchesWidth * inchesWidth);
            if (screenInch < 6.5f)
            {
                _isPhone = true;
            }
            else
            {
                _isPhone = false;
            }
            isScreenDetected = true;

            return _isPhone;
        }

        public RectTransform BoostBG;
        void DisableBlackBG()
        {
            BoostBG.gameObject.SetActive(false);
        }
        /// <summary>
        /// BoostBG is hidden 0.3 s after this call.
        /// </summary>
        public void DisableBlackScreenForboostScreen()
        {
            Invoke("DisableBlackBG", 0.3f);
        }
    }
}
