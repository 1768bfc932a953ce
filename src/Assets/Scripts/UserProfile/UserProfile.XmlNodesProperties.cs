/*
 * Records per-level play statistics in in-memory XML documents, saves them, and exposes static
 * progress values and power-up counts. AddNewDataToXML and AddNewDataToCageModeXML each build one
 * "level" element from a data object and append it to the regular, themed or cage-mode document,
 * then optionally call the matching Commit method. UpdateCageModeXmlElementData instead rewrites
 * an existing element in place. UpdateRetryCount finds a level's element, creating a default one
 * if absent, and raises LevelRetry while the level has no score. Power counts live in both the
 * _PowerDetails list and the user-data document, so SetPowerCount writes to both before
 * committing, while episode start times and reward flags are flattened to and from delimited
 * strings kept in PlayerPrefs.
 */
using UnityEngine;
using System.Xml.Linq;
using System.Linq;
using System;
using System.Collections.Generic;

public partial class UserProfile : MonoBehaviour
{

	#region Function
	/// <summary>
	/// Each call appends a new element; no existing element with the same LevelNo is looked up or
	/// replaced. Passing doSaveXML as false defers the write, so several appends can be saved
	/// together later, for example through SaveAllXML.
	/// </summary>
	public void AddNewDataToXML (LevelData data,bool doSaveXML = true, bool IsSpecialEpisodelevel = false)
	{
		// Every attribute value is the field's text, produced by concatenating it with
		// string.Empty. Unique_Id and FB_Id come from the profile and FacebookManager rather than
		// from data, so they reflect whoever is signed in when the call runs.
		XElement node =
		new XElement ("level",
		              new XAttribute ("LevelNo", string.Empty + data.LevelNo + string.Empty),
		              new XAttribute ("Unique_Id", uniqueId),
		              new XAttribute ("FB_Id", FacebookManager.Instance.MeId),
		              new XAttribute ("LevelScore", data.LevelScore + string.Empty),
		              new XAttribute ("EasyLevelRetry", data.EasyLevelRetry + string.Empty),
		              new XAttribute ("LevelStar", data.LevelStar + string.Empty),
		              new XAttribute ("LevelType", data.LevelType + string.Empty),
		              new XAttribute ("RemainingMoves", data.RemainingMoves + string.Empty),
		              new XAttribute ("Status", data.status + string.Empty),
		              new XAttribute ("CompTime", data.CompTime + string.Empty),
		              new XAttribute ("StartTime", data.StartTime + string.Empty),
		              new XAttribute ("RemainingObjectives", data.RemainingObjectives + string.Empty),
		              new XAttribute ("E_AverageRemainingObj", data.E_AverageRemainingObj + string.Empty),
		              new XAttribute ("EM_AverageRemainingObj", data.EM_AverageRemainingObj + string.Empty),
		              new XAttribute ("M_AverageRemainingObj", data.M_AverageRemainingObj + string.Empty),
		              new XAttribute ("MP_AverageRemainingObj", data.MP_AverageRemainingObj + string.Empty),
		              new XAttribute ("H_AverageRemainingObj", data.H_AverageRemainingObj + string.Empty),
		              new XAttribute ("StartSession", data.StartSession + string.Empty),
		              new XAttribute ("EndSession", data.EndSession + string.Empty),
		              new XAttribute ("DiagonalStripesCreated", data.DiagonalStripesCreated + string.Empty),
		              new XAttribute ("PowerCombinationsWithoutRainbow", data.PowerCombinationsWithoutRainbow + string.Empty),
					  new XAttribute ("PowerCombinationsWithRainbow", data.PowerCombinationsWithRainbow + string.Empty),
		              new XAttribute ("PowersCreated", data.PowersCreated + string.Empty),
		              new XAttribute ("MovesLessThanIdeal", data.MovesLessThanIdeal + string.Empty),
		              new XAttribute ("TapBlasts", data.TapBlasts + string.Empty),
		              new XAttribute ("RainbowTapCounts", data.RainbowTapCounts + string.Empty),
		              new XAttribute ("TotalSpentCoin", data.TotalSpentCoin + string.Empty),
		              new XAttribute ("TotalSpentGems", data.TotalSpentGems + string.Empty),
		              new XAttribute ("BoostPowerUsed", data.BoostPowerUsed + string.Empty),
		              new XAttribute ("InGamePowerUsed", data.InGamePowerUsed + string.Empty),
		              new XAttribute ("TotalRescueCount", data.TotalRescueCount + string.Empty),
		              new XAttribute ("TotalMultiRescueCount", data.TotalMultiRescueCount + string.Empty),
		              new XAttribute ("MaxRescueCount", data.MaxRescueCount + string.Empty),
		              new XAttribute ("HardLevelRetry", data.HardLevelRetry + string.Empty),
		              new XAttribute ("SpecialLevelRetry", data.SpecialLevelRetry + string.Empty),
		              new XAttribute ("MediumPlusLevelRetry", data.MediumPlusLevelRetry + string.Empty),
		              new XAttribute ("MediumLevelRetry", data.MediumLevelRetry + string.Empty),
		              new XAttribute ("EasyMediumLevelRetry", data.EasyMediumLevelRetry + string.Empty),
		              new XAttribute ("TotalLevelRetry", data.TotalLevelRetry + string.Empty),
		              new XAttribute ("TwoRainbowCombined", data.TwoRainbowCombined + string.Empty),
		              new XAttribute ("ObjectiveType", data.ObjectiveType + string.Empty),
		              new XAttribute ("CoinRewards", data.CoinRewards + string.Empty),
		              new XAttribute ("HammerPower", data.HammerPower + string.Empty),
		              new XAttribute ("SwapPower", data.SwapPower + string.Empty),
		              new XAttribute ("VerticleStripe", data.VerticleStripe + string.Empty),
		              new XAttribute ("HorizontalStripe", data.HorizontalStripe + string.Empty),
		              new XAttribute ("RainbowPower", data.RainbowPower + string.Empty),
		              new XAttribute ("BombPower", data.BombPower + string.Empty),
		              new XAttribute ("OnFirePower", data.OnFirePower + string.Empty),
		              new XAttribute ("MovesPlusPower", data.MovesPlusPower + string.Empty),
		              new XAttribute ("LifeRefillCoins", data.LifeRefillCoins + string.Empty),
		              new XAttribute ("LevelSequence", data.LevelSequence + string.Empty),
		              new XAttribute ("TotalCoins", data.TotalCoins + string.Empty),
					  new XAttribute ("TotalGems", data.TotalGems + string.Empty),
		              new XAttribute ("UserType", data.UserType + string.Empty),
		              new XAttribute ("PurchaseCount", data.PurchaseCount + string.Empty),
		              new XAttribute ("ShopOpenCount", data.ShopOpenCount + string.Empty),
		              new XAttribute ("DifficultyBy", data.DifficultyBy + string.Empty)
		              );
		
		// Themed elements get an extra Theme attribute. UpdateRetryCount filters themed elements
		// on both LevelNo and Theme, and reading Theme's Value on an element without it would
		// throw there.
		if (IsSpecialEpisodelevel == true) {
			node.Add (new XAttribute ("Theme", CurrentTheme + string.Empty));
			Theme_xdoc_levelData.Root.Add (node);
			if (doSaveXML) {
				this.CommitThemeLevelDataXML ();
			}
		}
		else{
		xdoc_levelData.Root.Add (node);
		if (doSaveXML) {
			this.CommitLevelDataXML ();
			}
		}
	
	}
	/// <summary>
	/// Every named attribute must already exist on LevelElement, because Attribute returns null for
	/// a missing name and setting Value on null throws. The names match those
	/// AddNewDataToCageModeXML creates, so its elements can be updated here. Unlike the add method,
	/// Unique_Id and LevelNo come from data. Nothing is saved here; the caller must commit the
	/// cage-mode document afterwards.
	/// </summary>
	public void UpdateCageModeXmlElementData (XElement LevelElement,CageModeLevelData data)
	{
		LevelElement.Attribute ("Unique_Id").Value = data.Unique_Id + string.Empty;
		LevelElement.Attribute ("StartingDate").Value = data.StartingDate + string.Empty;
		LevelElement.Attribute ("LevelNo").Value = string.Empty + data.LevelNo + string.Empty;
		LevelElement.Attribute ("LevelScore").Value = data.LevelScore + string.Empty;
		LevelElement.Attribute ("StartTime").Value = data.StartTime + string.Empty;
		LevelElement.Attribute ("CompTime").Value = data.CompTime + string.Empty;
		LevelElement.Attribute ("StartSession").Value = data.StartSession + string.Empty;
		LevelElement.Attribute ("EndSession").Value = data.EndSession + string.Empty;
		LevelElement.Attribute ("TotalSpentCoin").Value = data.TotalSpentCoin + string.Empty;
		LevelElement.Attribute ("TotalSpentGems").Value = data.TotalSpentGems + string.Empty;
		LevelElement.Attribute ("BoostPowerUsed").Value = data.BoostPowerUsed + string.Empty;
		LevelElement.Attribute ("InGamePowerUsed").Value = data.InGamePowerUsed + string.Empty;
		LevelElement.Attribute ("RemainingMoves").Value = data.RemainingMoves + string.Empty;
		LevelElement.Attribute ("RemainingObjectives").Value = data.RemainingObjectives + string.Empty;
		LevelElement.Attribute ("TotalRescueCount").Value = data.TotalRescueCount + string.Empty;
		LevelElement.Attribute ("TotalMultiRescueCount").Value = data.TotalMultiRescueCount + string.Empty;
		LevelElement.Attribute ("PayingUser").Value = data.PayingUser + string.Empty;
		LevelElement.Attribute ("HammerPower").Value = data.HammerPower + string.Empty;
		LevelElement.Attribute ("SwapPower").Value = data.SwapPower + string.Empty;
		LevelElement.Attribute ("VerticleStripe").Value = data.VerticleStripe + string.Empty;
		LevelElement.Attribute ("HorizontalStripe").Value = data.HorizontalStripe + string.Empty;
		LevelElement.Attribute ("RainbowPower").Value = data.RainbowPower + string.Empty;
		LevelElement.Attribute ("BombPower").Value = data.BombPower + string.Empty;
		LevelElement.Attribute ("OnFirePower").Value = data.OnFirePower + string.Empty;
		LevelElement.Attribute ("MovesPlusPower").Value = data.MovesPlusPower + string.Empty;
		LevelElement.Attribute ("TotalCoins").Value = data.TotalCoins + string.Empty;
		LevelElement.Attribute ("TotalGems").Value = data.TotalGems + string.Empty;
	}
	/// <summary>
	/// LevelNo is taken from the static CurrentLevel rather than from data, and Unique_Id from the
	/// profile, so SetCurrentLevel must have been called for the level being recorded.
	/// </summary>
	public void AddNewDataToCageModeXML (CageModeLevelData data, bool doSaveXML = true)
	{
		XElement node =
			new XElement ("level",
			              new XAttribute ("StartingDate", string.Empty + data.StartingDate + string.Empty),
			              new XAttribute ("Unique_Id", uniqueId + string.Empty),
			              new XAttribute ("LevelNo", CurrentLevel + string.Empty),
			              new XAttribute ("LevelScore", data.LevelScore + string.Empty),
			              new XAttribute ("StartTime", data.StartTime + string.Empty),
			              new XAttribute ("CompTime", data.CompTime + string.Empty),
			              new XAttribute ("StartSession", data.StartSession + string.Empty),
			              new XAttribute ("EndSession", data.EndSession + string.Empty),
			              new XAttribute ("TotalSpentCoin", data.TotalSpentCoin + string.Empty),
			              new XAttribute ("TotalSpentGems", data.TotalSpentGems + string.Empty),
			              new XAttribute ("BoostPowerUsed", data.BoostPowerUsed + string.Empty),
			              new XAttribute ("InGamePowerUsed", data.InGamePowerUsed + string.Empty),
			              new XAttribute ("RemainingMoves", data.RemainingMoves + string.Empty),
			              new XAttribute ("RemainingObjectives", data.RemainingObjectives + string.Empty),
			              new XAttribute ("TotalRescueCount", data.TotalRescueCount + string.Empty),
			              new XAttribute ("TotalMultiRescueCount", data.TotalMultiRescueCount + string.Empty),
			              new XAttribute ("PayingUser", data.PayingUser + string.Empty),
			              new XAttribute ("HammerPower", data.HammerPower + string.Empty),
			              new XAttribute ("SwapPower", data.SwapPower + string.Empty),
			              new XAttribute ("VerticleStripe", data.VerticleStripe + string.Empty),
			              new XAttribute ("HorizontalStripe", data.HorizontalStripe + string.Empty),
			              new XAttribute ("RainbowPower", data.RainbowPower + string.Empty),
			              new XAttribute ("BombPower", data.BombPower + string.Empty),
			              new XAttribute ("OnFirePower", data.OnFirePower + string.Empty),
			              new XAttribute ("MovesPlusPower", data.MovesPlusPower + string.Empty),
			              new XAttribute ("TotalCoins", data.TotalCoins + string.Empty),
			              new XAttribute ("TotalGems", data.TotalGems + string.Empty)
			              );
		// Saved only when doSaveXML is true; SaveAllXML has no case that commits this document.
		xdoc_CageModeLevelData.Root.Add (node);
		if (doSaveXML) {
			this.CommitCageModeXML ();
		}
	}
	/// <summary>
	/// Counts attempts only for levels not yet scored. When LevelScore parses to 0, LevelRetry is
	/// raised by one and the document is committed; a scored level is left unchanged and nothing is
	/// saved. For example, LevelRetry "2" with LevelScore "0" becomes "3".
	/// </summary>
	public void UpdateRetryCount (int  LevelNumber, bool isSpeciallevel = false)
	{

		if (isSpeciallevel)
		{
			// Themed elements must match both the level number and the _currentTheme field. If
			// several match, FirstOrDefault takes the first in document order.
			XElement LevelDataElement = (from o in Theme_xdoc_levelData.Root.Descendants ("level")
			                             where o.Attribute ("LevelNo").Value.TryParseInt () == LevelNumber && o.Attribute ("Theme").Value == _currentTheme
			                             select o).FirstOrDefault ();
			if (LevelDataElement == null) {
				
				// The created element is not returned, so the same query runs again to fetch it.
				// If no matching element was added, LevelDataElement stays null and the LevelScore
				// read below throws.
				CreatenodeWithDefaultValue (LevelNumber, true);
			
				LevelDataElement = (from o in Theme_xdoc_levelData.Root.Descendants ("level")
				                    where o.Attribute ("LevelNo").Value.TryParseInt () == LevelNumber && o.Attribute ("Theme").Value == _currentTheme
				                    select o).FirstOrDefault ();

				// A freshly created default element goes through the same score check, so its
				// first attempt is also counted.
				var lscore = LevelDataElement.Attribute ("LevelScore").Value.TryParseInt (0);
				if (lscore == 0) {
					int RetryCount = LevelDataElement.Attribute ("LevelRetry").Value.TryParseInt ();
					LevelDataElement.Attribute ("LevelRetry").Value = (RetryCount + 1) + string.Empty;
					this.CommitThemeLevelDataXML ();
				}
			} else 
			{
				var lscore = LevelDataElement.Attribute ("LevelScore").Value.TryParseInt (0);
				if (lscore == 0) {
					int RetryCount = LevelDataElement.Attribute ("LevelRetry").Value.TryParseInt ();
					LevelDataElement.Attribute ("LevelRetry").Value = (RetryCount + 1) + string.Empty;
					this.CommitThemeLevelDataXML ();
				}
			}
		}
		else
		{
			// The regular branch works the same way but filters on LevelNo alone and commits the
			// regular level document instead of the themed one.
			XElement LevelDataElement = (from o in xdoc_levelData.Root.Descendants ("level")
			                             where o.Attribute ("LevelNo").Value.TryParseInt () == LevelNumber
			                             select o).FirstOrDefault ();
			if (LevelDataElement == null)
			{
				CreatenodeWithDefaultValue (LevelNumber);
				LevelDataElement = (from o in xdoc_levelData.Root.Descendants ("level")
				                    where o.Attribute ("LevelNo").Value.TryParseInt () == LevelNumber
				                    select o).FirstOrDefault ();
				
				var lscore = LevelDataElement.Attribute ("LevelScore").Value.TryParseInt (0);
				if (lscore == 0)
				{
					int RetryCount = LevelDataElement.Attribute ("LevelRetry").Value.TryParseInt ();
					LevelDataElement.Attribute ("LevelRetry").Value = (RetryCount + 1) + string.Empty;
					this.CommitLevelDataXML ();
				}
			}
			else
			{
				var lscore = LevelDataElement.Attribute ("LevelScore").Value.TryParseInt (0);
				if (lscore == 0)
				{
					int RetryCount = LevelDataElement.Attribute ("LevelRetry").Value.TryParseInt ();
					LevelDataElement.Attribute ("LevelRetry").Value = (RetryCount + 1) + string.Empty;
					this.CommitLevelDataXML ();
				}
			}
		}

	}




	#endregion
	#region Properties

	/// <summary>
	/// Read-only; changes go through SetLastUnlokedLevel so the quest hooks there run.
	/// </summary>
	public static int LastUnlokedLevel {
		get {
			return _lastUnlokedLevel;
		}
	}

	

	/// <summary>
	/// The quest counters run only while GamePlayUI.instance exists. They are called before
	/// _lastUnlokedLevel is assigned, so anything they read through LastUnlokedLevel still sees the
	/// previous value.
	/// </summary>
	public static void SetLastUnlokedLevel (int levelNo)
	{
			if(GamePlayUI.instance != null)
			{
				instance.questDetails_completed_count (4, "LastUnlokedLevel");
				instance.questDetails_completed_count (10, "LastUnlokedLevel");
				instance.questDetails_completed_count (2, "EpisodeNumber");
				instance.questDetails_completed_count (13, "EpisodeNumber");
			}
			_lastUnlokedLevel = levelNo;
	}	

	public static int Theme_LastUnlokedLevel {
		get {
			return _Theme_lastUnlokedLevel;
		}
	}

	/// <summary>
	/// Unlike SetLastUnlokedLevel, this setter only stores the value and triggers no quest updates.
	/// </summary>
	public static void SetThemeLastUnlokedLevel (int levelNo)
	{
		_Theme_lastUnlokedLevel = levelNo;
	}

    /// <summary>
    /// Returns the live list, so changes made by callers alter the in-memory counts without
    /// touching the XML.
    /// </summary>
    public List<PowerData> PowerDetails
    {
        get
        {
            return _PowerDetails;
        }
    }

    /// <summary>
    /// An unknown PowerId leaves everything unchanged and saves nothing. Otherwise the list entry
    /// and every matching Power element in the user document are set to PowerCount, and the
    /// document is committed. When isPowerUsed is true, a lifetime counter in PlayerPrefs is also
    /// raised; for PowerId 3 the key is "TotalPower3Used".
    /// </summary>
    public void SetPowerCount(int PowerId, int PowerCount, bool isPowerUsed = false)
    {
        int index = _PowerDetails.FindIndex(o => o._powerId == PowerId);
        if(index != -1)
        {
            _PowerDetails[index]._powerCount = PowerCount;
            // Every Power element whose id matches is updated, so duplicates stay in step. If the
            // list has the id but the XML has no such element, only the in-memory count changes,
            // and the commit still runs.
            List<XElement> PowerElement = xdoc_userData.Root.Descendants("Power").ToList();
            foreach (XElement p in PowerElement)
            {
                if (p.Attribute("id").Value.TryParseInt() == PowerId)
                {
                    p.Attribute("value").Value = PowerCount + string.Empty;
                }
            }
            if (isPowerUsed)
            {
                int TotalPowerUsed = PlayerPrefs.GetInt("TotalPower" + PowerId + "Used", 0);
                TotalPowerUsed++;
                PlayerPrefs.SetInt("TotalPower" + PowerId + "Used", TotalPowerUsed);
            }
            this.CommitUserDataXML();
        }
    }

    /// <summary>
    /// Returns 0 both for an unknown id and for a known power with none left; use GetPowerDetails,
    /// which returns null for unknown ids, to tell these apart.
    /// </summary>
    public int GetPowerCount(int PowerId)
    {
        int index = _PowerDetails.FindIndex(o => o._powerId == PowerId);
        if (index != -1)
        {
            return _PowerDetails[index]._powerCount;
        }
        return 0;
    }

    /// <summary>
    /// Returns the list's own object, so editing it changes the in-memory count without updating
    /// the XML; persist changes through SetPowerCount.
    /// </summary>
    public PowerData GetPowerDetails(int PowerId)
    {
        int index = _PowerDetails.FindIndex(o => o._powerId == PowerId);
        if (index != -1)
        {
            return _PowerDetails[index];
        }
        return null;
    }


	/// <summary>
	/// Static, so it is shared by all instances. It is read by AddNewDataToCageModeXML as the level
	/// number it records.
	/// </summary>
	public static int CurrentLevel {
		get {
			return _CurrentLevel;
		}
	}


	public static void SetCurrentLevel (int levelNo)
	{
		_CurrentLevel = levelNo;
	}
	public static int TotalLevels {
		get {
			return _TotalLevels;
		}
	}

	public static void SetTotalLevel (int levelNo)
	{
		_TotalLevels = levelNo;
	}

	public static int TotalThemeLevles {
		get {
			return _TotalThemeLevles;
		}
	}

	/// <summary>
	/// Read-only here, as is GemsBalance; neither getter contains any logic.
	/// </summary>
	public static int CurrencyBalance {
		get {
			
			return _CurrencyBalance;
		}
	}

	public static int GemsBalance {
		get {
			
			return _GemsBalance;
		}
	}
	#endregion

	#region Actions 
	/// <summary>
	/// AllXml, the default, commits the user, regular level and themed level documents, but no case
	/// commits the cage-mode document. Any other enum value matches no case and saves nothing.
	/// </summary>
	public void SaveAllXML (XmlToSave obj = XmlToSave.AllXml)
	{
		switch (obj) {
		case XmlToSave.UserXml:
			this.CommitUserDataXML ();
			break;
		case XmlToSave.LevelXml:
			this.CommitLevelDataXML ();
			break;
		case XmlToSave.UserAndLevelXml:
			this.CommitUserDataXML ();
			this.CommitLevelDataXML ();
			break;
		case XmlToSave.AllXml:
			this.CommitUserDataXML ();
			this.CommitLevelDataXML ();
			this.CommitThemeLevelDataXML ();
			break;
		}
	}

	#endregion


	/// <summary>
	/// Builds "episode_startTime" pairs joined by ';' for episodes 1 through the episode that holds
	/// LastUnlokedLevel; an episode with no stored time contributes "0". For example, two episodes
	/// with times "A" and unset give "1_A;2_0". If that episode number is below 1 the loop adds
	/// nothing and "NA" is returned.
	/// </summary>
	public string GetEpisodeStartTime()
	{
		string EpiodeStartTimeKey = string.Empty;
		int LastEpisodeNumber = GetEpisodeNumberFromLevelNumber(LastUnlokedLevel, false);
		for (int i = 1; i <= LastEpisodeNumber; i++)
		{
			string _currentEpiodeStartTime = PlayerPrefs.GetString("Episode_" + i.ToString() + "_StartTime", "0");
			EpiodeStartTimeKey += i.ToString() + "_" + _currentEpiodeStartTime + ";";
		}
		if (string.IsNullOrEmpty(EpiodeStartTimeKey))
			return "NA";
		// Drops the trailing ';' that the loop leaves after the last pair.
		EpiodeStartTimeKey = EpiodeStartTimeKey.Substring(0, EpiodeStartTimeKey.Length - 1);
		return EpiodeStartTimeKey;
	}

	/// <summary>
	/// Reverses GetEpisodeStartTime: the i-th ';' segment goes to episode i by position, not by the
	/// number written in the segment, and the stored time is the text between its first and second
	/// '_'. The input "0" is ignored and writes nothing.
	/// </summary>
	public void SetEpisodeStartTimePrefs(int lastunlocklevel,string episodestarttime)
	{
		if (episodestarttime != "0")
		{
			string[] EpisodeStartTime = episodestarttime.Split(new char[] { ';' });
			for (int i = 1; i <= EpisodeStartTime.Length; i++)
			{
				PlayerPrefs.SetString("Episode_" + i.ToString() + "_StartTime", EpisodeStartTime[i-1].Split(new char[] { '_' })[1]);
			}
		}
	}

	/// <summary>
	/// Below level 40 the loop is skipped and the result is "NA". Otherwise each episode adds
	/// "episode_completedWithCoin_rewardType", with -1 for any unset pref. For example, episode 1
	/// with values 1 and 2 and episode 2 unset gives "1_1_2;2_-1_-1".
	/// </summary>
	public string GetEpisodeRewardStatus()
	{
		string EpisoeRewardStatus = string.Empty;
		int LastEpisodeNumber = GetEpisodeNumberFromLevelNumber(LastUnlokedLevel, false);
		if (LastUnlokedLevel >= 40)
		{
			for (int i = 1; i <= LastEpisodeNumber; i++)
			{
				int _IScompletedWithCoin = PlayerPrefs.GetInt("EpisdoeCompleteReward_" + i.ToString(), -1);
				int _RewardType = PlayerPrefs.GetInt("EpisdoeCompleteReward_" + i.ToString() + "_RewardType", -1);
				EpisoeRewardStatus += i.ToString() + "_" + _IScompletedWithCoin.ToString() + "_" + _RewardType + ";";
			}
		}
		if (string.IsNullOrEmpty(EpisoeRewardStatus))
			return "NA";
		EpisoeRewardStatus = EpisoeRewardStatus.Substring(0, EpisoeRewardStatus.Length - 1);
		return EpisoeRewardStatus;
	}
	/// <summary>
	/// An unparsable string leaves _binary at 0, the same as the text "0", so both return
	/// defaultValue. Any other number is decoded with DateTime.FromBinary, which restores the Kind
	/// encoded by ToBinary and throws ArgumentException for values outside the DateTime range.
	/// </summary>
	public DateTime ConvertBinaryToDateTime(string str_time, DateTime defaultValue)
	{
		long _binary;
		long.TryParse(str_time, out _binary);
		if (_binary != 0)
			return DateTime.FromBinary(_binary);
		return defaultValue;
	}
}
