/*
 * Tracks play sessions: it counts them in PlayerPrefs, keeps a record for each session in
 * UserProfile with start, end, duration and usage counters, and logs the order of visited screens.
 * A new session starts shortly after launch, and again whenever the app returns from a pause
 * longer than SessionDuration. StartSession closes the previous record using the last saved
 * LastActiveTime before it creates the next one. Pausing, losing focus and quitting save that
 * timestamp, and the Update methods add to the record numbered by SessionCount.
 */
using LannoLin.Controllers;
using System;
using UnityEngine;
using GameAnalyticsSDK;

public class SessionManager : Singleton<SessionManager>
{

    /// <summary>
    /// Raised with the new count only when a resume starts a new session, not for the first session
    /// after launch.
    /// </summary>
    public static event Action<int> OnSessionCountUpdate;

    void InvokeSessionCountUpdateEvent(){
        if (OnSessionCountUpdate != null) {
            OnSessionCountUpdate(SessionCount);
        }
    }

    /// <summary>
    /// Start overwrites this with a minute count from PlayerPrefs (default 5, giving 300 seconds),
    /// so the 2-minute value applies only before Start runs.
    /// </summary>
    public float SessionDuration = (2 * 60); // 2 minutes (in seconds)
    [HideInInspector]
    public int SessionCount = 0;
    public string screenFlow = string.Empty;
    int screenLogCount = 0;
  
    // Use this for initialization
    void Start()
    {
        SessionDuration = PlayerPrefs.GetInt("SessionDuration", 5) * 60;
        Invoke("StartSession", 1.5f);
    }

    float pauseStartTime = 0, pauseEndTime = 0;

    void StartSession()
    {
        screenFlow = string.Empty;
        screenLogCount = 0;

        SessionCount = PlayerPrefs.GetInt("SessionCount", 0);

        // If no LastActiveTime was saved, the current server time is used, so the previous session
        // ends now and the gap to the new session is zero.
        DateTime LastActiveTime = DateTime.Parse (PlayerPrefs.GetString ("LastActiveTime", IpAddressManager.Instance.GetCurrentServerTime ().ToString ()));

        if (SessionCount > 0) {
            SessionData data = UserProfile.instance.GetSessionData (SessionCount);
            if (data != null) {
                data.CompTime = LastActiveTime.ToString ("yyyy-MM-dd HH':'mm':'ss");
                DateTime sessionBeginTime = DateTime.Parse (data.StartTime);
                // Example: a session that began at 10:00:00 and was last active at 10:07:30 is
                // recorded with duration 00:07:30. A span of a day or more gets a leading days
                // field, and an end time before the start sets TimeChanged.
                TimeSpan ts = LastActiveTime - sessionBeginTime;
                ts = TimeSpan.FromSeconds (ts.TotalSeconds);
                if (ts.Days > 0) {
                    data.SessionDuration = ts.Days.ToString ("D2") + ":" + ts.Hours.ToString ("D2") + ":" + ts.Minutes.ToString ("D2") + ":" + ts.Seconds.ToString ("D2");
                } else {
                    data.SessionDuration = ts.Hours.ToString ("D2") + ":" + ts.Minutes.ToString ("D2") + ":" + ts.Seconds.ToString ("D2");
                }
                if (ts.TotalSeconds < 0) {
                    data.TimeChanged = 1;
                }
                UserProfile.instance.SetSessionData (data, true);
            }
        }

        // The count is incremented before the new record is created, so that record gets the next
        // number; the gap since the last active time is passed along with it.
        SessionCount += 1;
        UserProfile.instance.CreateSessionNode (SessionCount, TimeSpan.FromSeconds((IpAddressManager.Instance.GetCurrentServerTime () - LastActiveTime).TotalSeconds));

		PlayerPrefs.SetInt("SessionCount", SessionCount);
		PlayerPrefs.SetInt("NextShowInterstitialAds", 0);

        if (Constants.isAgeAbove13) {
            GA_UserEngagementDetails();
        }
    }

     /// <summary>
     /// Sets the count without creating a record, so the Update methods then write to whichever
     /// record already exists for that number.
     /// </summary>
     public void SetCurrentSession(int newSession){
        SessionCount = newSession;
        PlayerPrefs.SetInt ("SessionCount", newSession);
    }

	public void UpdatePurchaseCount()
	{
		// Each Update method reads the current session's record, changes one field and writes the
		// record back; nothing happens when no record exists for SessionCount.
		SessionData data = UserProfile.instance.GetSessionData(SessionCount);
		if(data!=null)
		{
			data.TotalPurchase += 1;
			UserProfile.instance.SetSessionData(data, true);
		}
	}

	public void UpdatePayedLevelsCount()
	{
		SessionData data = UserProfile.instance.GetSessionData(SessionCount);
		if(data!=null)
		{
			data.PlayedTotalLevels += 1;
			UserProfile.instance.SetSessionData(data, true);
		}
	}

	public void UpdateSpentAmount(float price)
	{
		SessionData data = UserProfile.instance.GetSessionData(SessionCount);
		if(data!=null)
		{
			data.SpentAmount += price;
			UserProfile.instance.SetSessionData(data, true);
		}
	}

	public void UpdateCompletedLevels()
	{
		SessionData data = UserProfile.instance.GetSessionData(SessionCount);
		if(data!=null)
		{
			data.CompletedLevels += 1;
			UserProfile.instance.SetSessionData(data, true);
		}
	}

	public void UpdateTotalRetries()
	{
		SessionData data = UserProfile.instance.GetSessionData(SessionCount);
		if(data!=null)
		{
			data.TotalRetries += 1;
			UserProfile.instance.SetSessionData(data, true);
           
		}
	}

	public void UpdateTotalSpentCoins(int spentcoin)
	{
		
		SessionData data = UserProfile.instance.GetSessionData(SessionCount);
		if(data!=null)
		{
			data.TotalSpentCoins += spentcoin;
			UserProfile.instance.SetSessionData(data, true);
          
        }
    }

    public void UpdateTotalSpentGems(int spentgems)
	{
		SessionData data = UserProfile.instance.GetSessionData(SessionCount);
		if(data!=null)
		{
			data.TotalSpentGems += spentgems;
			UserProfile.instance.SetSessionData(data, true);
          
        }
    }

    public void UpdateScreenFlow(string screenName)
	{
        screenLogCount += 1;
        // An empty or "NA" flow is replaced rather than prefixed with a comma, so logging Menu and
        // then Level gives "Menu,Level".
        if (string.IsNullOrEmpty(screenFlow) || screenFlow == "NA") {
            screenFlow += screenName;
        } else {
		    screenFlow = screenFlow + "," + screenName;
        }

        // The flow is pushed to the database only for players below level 20 in their first four
        // sessions. In session 1 it is pushed on every screen, in session 2 on screens whose names
        // contain "_Move_" and on every tenth screen, and otherwise on every tenth screen logged.
        if (UserProfile.LastUnlokedLevel < 20 && SessionCount <= 4){
            if (screenLogCount % 10 == 0 || SessionCount == 1 || (SessionCount < 3 && screenName.Contains("_Move_"))) {
                UpdateScreenFlowToXML(true);
            }
		}
        
    }

	public void UpdateScreenFlowToXML(bool doUpdateAWS = false)
	{
        SessionData data = UserProfile.instance.GetSessionData(SessionCount);
		if(data!=null)
		{
			data.ScreenFlow = screenFlow;
			UserProfile.instance.SetSessionData(data, true);
            if (doUpdateAWS) {
                Singleton<DataBaseManager>.Instance.UpdateSessionData(data);
            }
		}
	}

    // Unity Functions

    void OnApplicationPause(bool pause)
    {
        if (!pause)
        {
            // Times are rounded up to whole seconds of realtimeSinceStartup. For example, with 300
            // s, a pause from 100 to 450 starts a new session, while one ending at 390 does not.
            pauseEndTime = Mathf.Ceil(Time.realtimeSinceStartup);
            if (pauseEndTime - pauseStartTime > SessionDuration)
            {
                if (UserProfile.instance.isInternetAvailable())
                {
                    StartCoroutine(IpAddressManager.Instance.CheckForLocalUser(null));
                }
                // StartSession runs before the per-session resets and the update check, and the
                // count event fires last, so listeners see the finished state.
                StartSession();
                OfferController.Instance.ResetPopupShowCount();

                //update ads shown per session - this sets the ads session count to 0 every minimum session duration.
                SupersonicAds.Instance.ResetAdsSessionCount();
                AdMobController.Instance.ResetAdsSessionCount();

                StartupOfferController.Instance.CheckforStartupOffer();
                UserProfile.instance.SetPlayingDaysPrefs();

                if (PlayerPrefs.GetInt("UpdateAvailable", 0) == 1) {
                    UserProfile.instance.doShowUpdateScreen = true;
                }

                if (Constants.AWSSync && UserProfile.instance.isInternetAvailable()) {
                     Singleton<DataBaseManager>.Instance.GetUserProfileData(UserProfile.uniqueId);
                    
                }
                InvokeSessionCountUpdateEvent();
            }


        }
        else
        {
            // On pause, the screen flow is saved locally only, and the pause start and last active
            // time are recorded for the check above.
            UpdateScreenFlowToXML ();
            pauseStartTime = Mathf.Ceil (Time.realtimeSinceStartup);
            PlayerPrefs.SetString ("LastActiveTime", IpAddressManager.Instance.GetCurrentServerTime ().ToString ("yyyy-MM-dd HH':'mm':'ss"));
        }
	}

	void OnApplicationFocus( bool isFocus){
        if (!isFocus) {
            PlayerPrefs.SetString ("LastActiveTime", IpAddressManager.Instance.GetCurrentServerTime ().ToString ("yyyy-MM-dd HH':'mm':'ss"));
        }
	}

    void OnApplicationQuit()
    {
        UpdateScreenFlowToXML ();
        PlayerPrefs.SetString ("LastActiveTime", IpAddressManager.Instance.GetCurrentServerTime ().ToString ("yyyy-MM-dd HH':'mm':'ss"));
    }

    //-----------------------------------------------------
    // Game Analytics
    //-----------------------------------------------------
    void GA_UserEngagementDetails()
    {
        if (PlayerPrefs.GetString("GAUserStartDate", string.Empty) == string.Empty)
        {
            PlayerPrefs.SetString("GAUserStartDate", UnbiasedTime.Instance.Now().ToString());
        }

        DateTime userStartDate;
        if (!DateTime.TryParse(PlayerPrefs.GetString("GAUserStartDate", string.Empty), out userStartDate))
            userStartDate = UnbiasedTime.Instance.Now();
        TimeSpan t = UnbiasedTime.Instance.Now() - userStartDate;

        int sessionCount = PlayerPrefs.GetInt("GAUserSessionCount", 0);
        sessionCount++;

        // Buckets are taken after the increment: sessions 1 to 5 count as low, 6 to 13 as
        // moderate, and 14 or more as highly engaged.
        if (sessionCount > 13)
        {
            GameAnalyticsController.Instance.UserCustomDimension(2, "Highly_Engaged");
        }
        else if (sessionCount > 5)
        {
            GameAnalyticsController.Instance.UserCustomDimension(2, "Moderatly_Engaged");
        }
        else if(sessionCount > 0)
        {
            GameAnalyticsController.Instance.UserCustomDimension(2, "Low_Engaged");
        }

        PlayerPrefs.SetInt("GAUserSessionCount", sessionCount);

        // More than 8 whole days since the start date restarts the window, so the next call counts
        // as session 1 again; the dimension for this call has already been sent.
        if (t.Days > 8)
        {
            PlayerPrefs.SetString("GAUserStartDate", UnbiasedTime.Instance.Now().ToString());
            PlayerPrefs.SetInt("GAUserSessionCount", 0);
        }
        
    }
}
