/*
 * Runs a 15-day daily login bonus and keeps its progress in PlayerPrefs. CheckForLastOpenedDate
 * compares server time with the saved claim, last-open and install dates, then advances, resets or
 * starts the pending reward day. GetRewardsData builds the day table from a Resources asset and
 * overlays a reward string kept in prefs. SetStaticDailyRewards and SetPrefsForServerData write
 * that string as "day-type_value|type_value;day-...". On resume the check runs again after a delay
 * and raises DailyBonusAvailble when a reward is due, and OnRewardGiven records the claim.
 */
using System;
using System.Collections.Generic;
using UnityEngine.SceneManagement;
using System.Linq;

using UnityEngine;
using LannoLin;
using LannoLin.Controllers;

/// <summary>
/// Pairs a reward day with its power rewards; the constructor replaces the initializer's empty list
/// with the list passed in.
/// </summary>
public class DailyRewardDetail_DayManager
{
	public int RewardDay;
	public List<PowerRewardData> powerRewardData = new List<PowerRewardData>();

	public DailyRewardDetail_DayManager(int _RewardDay, List<PowerRewardData> _powerRewardData)
	{
		RewardDay = _RewardDay;
		powerRewardData = _powerRewardData;
	}
}

public class PowerRewardData
{
	public int powerID;
	public int powerRewardCount;
	public PowerRewardData(int _powerID, int _powerRewardCount)
	{
		powerID = _powerID;
		powerRewardCount = _powerRewardCount;
	}
}

public class DayManager_DailyBonus : Singleton<DayManager_DailyBonus>
{
	/// <summary>
	/// Picks which sequence of the Resources asset is read; it starts at 1 and becomes 2 after a
	/// full cycle or a missed day, persisted under "currentRewardSequence".
	/// </summary>
	private int currentRewardSequence = 1;

	/// <summary>
	/// Advancing past this day wraps the cycle back to day 1.
	/// </summary>
	private int endDay = 15;

	private int DaysSinceInstall;

	private int DaysSinceLastOpen;
	/// <summary>
	/// Pending reward day, where 0 means none; OnRewardGiven saves it to prefs and then clears it.
	/// </summary>
	private int currentRewardDay;
	private bool isRewardAvailable;
	private bool isFromPause;
	/// <summary>
	/// Set once GetRewardsData has requested fresh data, so CallGetRewards does not request it a
	/// second time.
	/// </summary>
	private bool GetRewardsCalled;
	/// <summary>
	/// Set on pause or focus loss, so only a real resume triggers a recheck.
	/// </summary>
	private bool pauseCalled;

	public static event Action<int> DailyBonusAvailble;

	/// <summary>
	/// The date check runs first and ends by reading the reward string, so on a first run the
	/// static defaults are written only after that read.
	/// </summary>
	private void OnEnable()
	{
		CheckForLastOpenedDate();
		SetStaticDailyRewards();
	}
	
	public void OnEnableStuff()
	{
		Invoke("CallGetRewards",0.5f);
	}

	void CallGetRewards()
	{
		if (GetRewardsCalled == false) {
			DataBaseManager.Instance.GetDailyRewardData ();
		}
	}

	/// <summary>
	/// Gets the rewards data. Extra loads from resources and combines server data, which is saved in prefs.
	/// </summary>
	List<Dailyrewards_sequence> AllRewardsDetails = new List<Dailyrewards_sequence>();
	/// <summary>
	/// Reads the sequence matching the saved sequence id, then applies each server day over it: an
	/// existing day has its rewards replaced and a new day is appended.
	/// </summary>
	void GetRewardsData()
	{
		Dailyrewards_sequenceDetails scriptableObject = (Dailyrewards_sequenceDetails)Resources.Load ("Scriptables/DailyBonus_sequenceDetails");
		currentRewardSequence = PlayerPrefs.GetInt("currentRewardSequence",1);
		if (scriptableObject != null)
		{
			// The asset's own list object is kept, so server days added below go into that same
			// in-memory list.
			AllRewardsDetails = scriptableObject.dailyRewardData.Find(o => o.sequenceId == currentRewardSequence).DayRewardDetails;
		}
		bool IsServerDataAvailable = false;
		//if available, save server prefs data to daily data
		if (PlayerPrefs.GetString ("DailyBonusRewards_AWS",string.Empty) != string.Empty)
		{
			IsServerDataAvailable = true;
			// For example "8-3_1;15-0_150" yields day 8 with one reward of type 3 and count 1, and
			// day 15 with type 0 and count 150.
			List<string> serverRewardCombined = PlayerPrefs.GetString("DailyBonusRewards_AWS",string.Empty).Split(new char[]{';'}).ToList();
			foreach (var combineInstance in serverRewardCombined)
			{
				// An entry whose day does not parse falls back to 0 and is skipped.
				int day = Extentions.ExtentionMenthods.TryParseInt(combineInstance.Split(new char[]{'-'})[0],0);
				if (day != 0)
				{
					List<string> rewards = combineInstance.Split(new char[]{'-'})[1].Split(new char[]{'|'}).ToList();
					List<RewardDetails> rewardDetails = new List<RewardDetails>();
					foreach(string singleReward in rewards)
					{
						// A type that does not parse becomes -1, and a count that does not parse
						// becomes 1.
						rewardDetails.Add(new RewardDetails((GameRewardType)Extentions.ExtentionMenthods.TryParseInt(singleReward.Split(new char[]{'_'})[0],-1),Extentions.ExtentionMenthods.TryParseInt(singleReward.Split(new char[]{'_'})[1],1)));
					}
					if (AllRewardsDetails.FindIndex(o => o.day == day) == -1)
					{
						AllRewardsDetails.Add(new Dailyrewards_sequence(day,rewardDetails));
					}else{
						AllRewardsDetails.Find(o => o.day == day).rewards = rewardDetails;
					}
				}
			}
		}

		// With no stored string, or on day 1 or 15, the stored data is cleared and fetched again.
		if (!IsServerDataAvailable || currentRewardDay == 1 || currentRewardDay == 15)
		{
			PlayerPrefs.SetInt("dailyBonusRewards_AWS_Updated",0);
			PlayerPrefs.SetString("DailyBonusRewards_AWS", string.Empty);
			PlayerPrefs.Save();
			GetRewardsCalled = true;
			DataBaseManager.Instance.GetDailyRewardData();
		}
	}

	/// <summary>
	/// Only when AWS sync is off and nothing is stored, this writes built-in rewards for days 8 to
	/// 15, encoded the same way as server data.
	/// </summary>
	private void SetStaticDailyRewards()
	{
		if (Constants.AWSSync == false && PlayerPrefs.GetString("DailyBonusRewards_AWS", string.Empty) == string.Empty)
		{
			List<Dailyrewards_sequence> serverData = new List<Dailyrewards_sequence>();
			serverData.Add(new Dailyrewards_sequence(8,new List<RewardDetails>(){new RewardDetails(GameRewardType.Bomb,1)}));
			serverData.Add(new Dailyrewards_sequence(9,new List<RewardDetails>(){new RewardDetails(GameRewardType.MovesPlus,1)}));
			serverData.Add(new Dailyrewards_sequence(10,new List<RewardDetails>(){new RewardDetails(GameRewardType.OnFire,1)}));
			serverData.Add(new Dailyrewards_sequence(11,new List<RewardDetails>(){new RewardDetails(GameRewardType.MovesPlus,1)}));
			serverData.Add(new Dailyrewards_sequence(12,new List<RewardDetails>(){new RewardDetails(GameRewardType.Bomb,1)}));
			serverData.Add(new Dailyrewards_sequence(13,new List<RewardDetails>(){new RewardDetails(GameRewardType.Rainbow,1)}));
			serverData.Add(new Dailyrewards_sequence(14,new List<RewardDetails>(){new RewardDetails(GameRewardType.Hammer,1)}));
			serverData.Add(new Dailyrewards_sequence(15,new List<RewardDetails>(){new RewardDetails(GameRewardType.Coin,150)}));

			if(serverData != null && serverData.Count > 0)
			{
				string saveString = string.Empty;

				for(int i = 0; i < serverData.Count; i++)
				{
					saveString += (i==0?string.Empty:";")+serverData[i].day +"-";
					for(int j = 0 ; j < serverData[i].rewards.Count ; j++)
					{
						saveString += (j==0?string.Empty:"|")+((int)serverData[i].rewards[j].Id)+"_" + serverData[i].rewards[j].Value;
					}
				}
				PlayerPrefs.SetString("DailyBonusRewards_AWS",saveString);
			}
		}
	}

	/// <summary>
	/// Encodes received days into the prefs string and marks it updated; null or empty input leaves
	/// prefs untouched.
	/// </summary>
	public void SetPrefsForServerData(List<Dailyrewards_sequence> ReceivedData)
	{
		if(ReceivedData != null && ReceivedData.Count > 0)
		{
			string saveString = string.Empty;

			for(int i = 0; i < ReceivedData.Count; i++)
			{
				saveString += (i==0?string.Empty:";")+ReceivedData[i].day +"-";
				for(int j = 0 ; j < ReceivedData[i].rewards.Count ; j++)
				{
					saveString += (j==0?string.Empty:"|")+((int)ReceivedData[i].rewards[j].Id)+"_" + ReceivedData[i].rewards[j].Value;
				}
			}
			PlayerPrefs.SetInt("dailyBonusRewards_AWS_Updated",1);
			PlayerPrefs.SetString("DailyBonusRewards_AWS",saveString);
		}
	}
	void InvokeEvent()
	{
		if(DailyBonusAvailble != null) 
		{	
			DailyBonusAvailble.Invoke(currentRewardDay);
		}
	}

	/// <summary>
	/// The date logic runs only with an internet connection and a user type other than FRAUD, and
	/// GetRewardsData runs in every case.
	/// </summary>
	void CheckForLastOpenedDate()
	{
		DateTime CurrentDateTime = GetCurrentDateTime();

		// On a first run the claim date is set to now, so no new day is seen until the calendar
		// date moves on.
		if (!PlayerPrefs.HasKey("lastRewardTakenDate"))
		PlayerPrefs.SetString("lastRewardTakenDate", CurrentDateTime.ToString());

		string TempRetrivedDate = PlayerPrefs.GetString("lastRewardTakenDate",CurrentDateTime.ToString());

		DateTime RetrievedDate;

		RetrievedDate = ParseSavedDate(TempRetrivedDate, CurrentDateTime);

		if (UserProfile.instance.isInternetAvailable() && Singleton<IpAddressManager>.Instance.gameUserType != GAME_USER_TYPE.FRAUD)
		{
			// Reached when no reward is pending yet or a new calendar day has begun since the last
			// claim.
			if (isRewardAvailable == false || ((CurrentDateTime.Date > RetrievedDate.Date) || PlayerPrefs.GetString("lastRewardTakenDate",string.Empty) == string.Empty))
			{
				string tempInstallDate = PlayerPrefs.GetString("InstalledDateString",CurrentDateTime.ToString());
				string tempLastOpenedDate = PlayerPrefs.GetString("LastOpenedDate",CurrentDateTime.ToString());

				DateTime LastopenedDate = ParseSavedDate(tempLastOpenedDate, CurrentDateTime);
				DateTime InstallDate = ParseSavedDate(tempInstallDate, CurrentDateTime);

				if(!PlayerPrefs.HasKey("LastOpenedDate"))
				{
					PlayerPrefs.SetString("LastOpenedDate", CurrentDateTime.ToString());
				}
				// The install date defaults to now on the first pass and is written back, which
				// fixes it from then on.
				PlayerPrefs.SetString("InstalledDateString", InstallDate.ToString());

				// LastOpenedDate changes only on a first run or in OnRewardGiven, so this counts
				// days since the last claim.
				DaysSinceLastOpen = (CurrentDateTime.Date - LastopenedDate.Date).Days;
				DaysSinceInstall = (CurrentDateTime.Date - InstallDate.Date).Days;

				if ((CurrentDateTime.Date > RetrievedDate.Date) || PlayerPrefs.GetString("lastRewardTakenDate",string.Empty) == string.Empty)
				{
					//new day opened
					if(DaysSinceLastOpen == 1)
					{
						// Claiming on consecutive days advances the day, for example saved day 7
						// becomes 8. The new value reaches prefs only when OnRewardGiven runs.
						currentRewardDay = PlayerPrefs.GetInt("currentRewardDay",0);
						currentRewardDay += 1;
						if(currentRewardDay > endDay)
						{
							currentRewardDay = 1;
							PlayerPrefs.SetInt("currentRewardSequence",2);
							currentRewardSequence = 2;
							PlayerPrefs.SetInt("displayRewardFirstTime",0);
						}

						// Days 8 and above come from sequence 2, and the stored id is changed here
						// while the field keeps its value.
						if(currentRewardDay > 7)
						{
							PlayerPrefs.SetInt("currentRewardSequence",2);
						}
					}
					else if(DaysSinceLastOpen == 0 && DaysSinceInstall == 0)
					{
						//new user
						currentRewardDay = 0;
						// Install day and open day are both today, so a new user gets no reward
						// yet.
						PlayerPrefs.SetInt("currentRewardDay",0);
					}
					else if(DaysSinceLastOpen > 1)
					{
						// Missing a day restarts the cycle at day 1 of sequence 2.
						PlayerPrefs.SetInt("currentRewardSequence",2);
						currentRewardSequence = 2;
						currentRewardDay = 1;
						PlayerPrefs.SetInt("currentRewardDay",currentRewardDay);
					}
					else
					{
					}
				}

				// A server time earlier than the saved claim day resets the stored day to 0.
				if(CurrentDateTime < RetrievedDate.Date)
				{
					PlayerPrefs.SetInt("currentRewardDay",0);
					PlayerPrefs.SetInt("currentRewardSequence",2);
					
					currentRewardSequence = 2;
				}

				if (currentRewardDay > 0) 
				{
					isRewardAvailable = true;
					// The event fires only for checks started by a resume, not for the one run
					// from OnEnable.
					if(isFromPause)
					{
						InvokeEvent();
					}
				}
				isFromPause = false;
			}
		}

		GetRewardsData();
	}

	/// <summary>
	/// Starts the first cycle at day 1 and marks the intro done, without waiting for a new day.
	/// </summary>
	public void ShowDailyrewardforFirstTime()
	{
		currentRewardDay = 1;
		PlayerPrefs.SetInt("Introover_Dailyreward",1);
		PlayerPrefs.SetInt("currentRewardDay",currentRewardDay);
		isRewardAvailable = true;
	}

	/// <summary>
	/// Tries DateTime.TryParse first and otherwise passes the text and the fallback to the
	/// TryParseDateTime extension.
	/// </summary>
	private static DateTime ParseSavedDate(string value, DateTime missing)
	{
		DateTime parsed;
		return DateTime.TryParse(value, out parsed) ? parsed : value.TryParseDateTime(missing);
	}

	private DateTime GetCurrentDateTime()
	{
		return IpAddressManager.Instance.GetCurrentServerTime();
	}

	public bool isRewardAvailableForDay()
	{
		return isRewardAvailable;
	}

	[System.NonSerialized]
	public int dailyrewardIntroLevel = 5;
	public int GetRewardDay()
	{
		return currentRewardDay;
	}

	public List<Dailyrewards_sequence> GetRewardDetails()
	{
		return AllRewardsDetails;
	}

	/// <summary>
	/// Writes the day just claimed, then stamps both the claim date and the last-open date with the
	/// current server time. These stamps drive the next day's comparison.
	/// </summary>
	public void OnRewardGiven()
	{
		isRewardAvailable = false;
		
		PlayerPrefs.SetInt("currentRewardDay", currentRewardDay); 
		PlayerPrefs.SetString("lastRewardTakenDate",GetCurrentDateTime().ToString());
		PlayerPrefs.SetString("LastOpenedDate", GetCurrentDateTime().ToString());
		currentRewardDay = 0;
	}

	/// <summary>
	/// On resume after a pause, the check is delayed 0.5 s and pauseCalled is cleared, so the
	/// matching focus callback does not run it again.
	/// </summary>
	void OnApplicationPause(bool pause)
	{
		if (!pause)
		{
			if(pauseCalled)
			{
				isFromPause = true;
				Invoke("CheckForLastOpenedDate",0.5f);//Delay for double firing from unity
				pauseCalled = false;
			}
		}else{
			pauseCalled = true;
		}
	}

	/// <summary>
	/// Mirrors OnApplicationPause, and whichever callback arrives first after a pause schedules the
	/// check.
	/// </summary>
	void OnApplicationFocus(bool focus)
	{
		if (focus)
		{
			if(pauseCalled)
			{
				isFromPause = true;
				Invoke("CheckForLastOpenedDate",0.5f);//Delay for double firing from unity
				pauseCalled = false;
			}
		}else{
			pauseCalled = true;
		}
	}
}
