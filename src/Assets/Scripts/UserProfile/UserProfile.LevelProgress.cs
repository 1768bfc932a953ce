/*
 * Keeps the player's per-level progress in three in-memory lists (regular levels, themed-episode
 * levels, and cage-mode days) and mirrors each change into XML. Regular and themed records are
 * keyed by level number and kept sorted by it. Cage records are keyed by a date string. A replayed
 * level is merged with its stored record and handed to UpdateXmlData. A level seen for the first
 * time is appended, re-sorted and handed to AddNewDataToXML. Separately, user XML is read into the
 * power list and the coin and gem balances, and a one-shot coroutine runs two PlayerPrefs-guarded
 * migrations.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Xml.Linq;
using System;

public partial class UserProfile : MonoBehaviour {
	#region XML Progress data Methods
	/// <summary>
	/// Fills holes in the regular level list so level numbers run without gaps from 1 up to the
	/// highest stored level. With stored levels 1, 2 and 5, the scan collects 3 and 4, and a
	/// default record and an XML "level" element are added for each. Because prevLevel starts at 0,
	/// a list whose first entry is level 3 also gets levels 1 and 2. Nothing is added past the
	/// highest stored level, and an empty list does nothing.
	/// </summary>
	public void UpdateLevelXmlIfNeeded(bool doSaveXML = true)
	{
		// The gap scan compares each entry with the one before it, so it needs ascending order. A
		// duplicate level number gives a difference of 0 and adds nothing.
		_levelDetails = _levelDetails.OrderBy (o => o.LevelNo).ToList ();
		List<int> defaultLevel = new List<int> ();
		int prevLevel = 0;
		for (int i = 0; i < _levelDetails.Count; i++) {
			if (_levelDetails [i].LevelNo - prevLevel > 1) {
				for (int j = prevLevel + 1; j < _levelDetails [i].LevelNo; j++) {
					defaultLevel.Add (j);
				}
			}
			prevLevel = _levelDetails [i].LevelNo;
		}
		if (defaultLevel.Count > 0) {
			for (int i = 0; i < defaultLevel.Count; i++) {
				// A filler record sets only its episode, identity and current coin and gem
				// balances. Every other field keeps whatever LevelData gives a new instance.
				LevelData data = new LevelData {
					EpisodeNumber = GetEpisodeNumberFromLevelNumber (defaultLevel[i]),
					Unique_Id = uniqueId,
					FB_Id = FacebookManager.Instance.MeId,
					LevelNo = defaultLevel[i],
					TotalCoins = UserProfile.CurrencyBalance,
					TotalGems = UserProfile.GemsBalance,
				};
				_levelDetails.Add (data);
				// Re-sorting after each append keeps the list ordered by LevelNo. It also replaces
				// the list object, so a reference taken earlier through LevelDetails no longer
				// sees later changes.
				_levelDetails = _levelDetails.OrderBy (o => o.LevelNo).ToList ();

				// Each field is written as a string attribute. Concatenating with string.Empty
				// turns a null reference field into "" instead of passing null to XAttribute.
				xdoc_levelData.Root.Add (new XElement ("level", 
					new XAttribute ("LevelNo", string.Empty + data.LevelNo + string.Empty),
					new XAttribute ("Unique_Id", uniqueId),
					new XAttribute ("FB_Id", FacebookManager.Instance.MeId),
					new XAttribute ("LevelScore", string.Empty + data.LevelScore + string.Empty),
					new XAttribute ("EasyLevelRetry", string.Empty +  data.EasyLevelRetry + string.Empty),
					new XAttribute ("LevelStar", string.Empty + data.LevelStar + string.Empty),
					new XAttribute ("LevelType", data.LevelType + string.Empty),
					new XAttribute ("RemainingMoves", string.Empty + data.RemainingMoves + string.Empty),
					new XAttribute ("Status", string.Empty + data.status + string.Empty),
					new XAttribute ("CompTime", data.CompTime + string.Empty),
					new XAttribute ("StartTime", data.StartTime + string.Empty),
					new XAttribute ("RemainingObjectives", data.RemainingObjectives + string.Empty),
					new XAttribute ("E_AverageRemainingObj", string.Empty + data.E_AverageRemainingObj + string.Empty),
					new XAttribute ("EM_AverageRemainingObj", string.Empty + data.EM_AverageRemainingObj + string.Empty),
					new XAttribute ("M_AverageRemainingObj", string.Empty + data.M_AverageRemainingObj + string.Empty),
					new XAttribute ("MP_AverageRemainingObj", string.Empty + data.MP_AverageRemainingObj + string.Empty),
					new XAttribute ("H_AverageRemainingObj", string.Empty + data.H_AverageRemainingObj + string.Empty),
					new XAttribute ("StartSession", string.Empty + data.StartSession + string.Empty),
					new XAttribute ("EndSession", string.Empty + data.EndSession + string.Empty),
					new XAttribute ("MovesLessThanIdeal", string.Empty + data.MovesLessThanIdeal + string.Empty),
					new XAttribute ("PowerCombinationsWithoutRainbow", string.Empty + data.PowerCombinationsWithoutRainbow + string.Empty),
					new XAttribute ("PowerCombinationsWithRainbow", string.Empty + data.PowerCombinationsWithRainbow + string.Empty),
					new XAttribute ("PowersCreated", string.Empty + data.PowersCreated + string.Empty),
					new XAttribute ("RainbowTapCounts", string.Empty + data.RainbowTapCounts + string.Empty),
					new XAttribute ("TapBlasts", string.Empty + data.TapBlasts + string.Empty),
					new XAttribute ("DiagonalStripesCreated", string.Empty + data.DiagonalStripesCreated + string.Empty),
					new XAttribute ("TotalSpentCoin", string.Empty + data.TotalSpentCoin + string.Empty),
					new XAttribute ("TotalSpentGems", string.Empty + data.TotalSpentGems + string.Empty),
					new XAttribute ("BoostPowerUsed", string.Empty + data.BoostPowerUsed + string.Empty),
					new XAttribute ("InGamePowerUsed", string.Empty + data.InGamePowerUsed + string.Empty),
					new XAttribute ("TotalRescueCount", string.Empty + data.TotalRescueCount + string.Empty),
					new XAttribute ("TotalMultiRescueCount", string.Empty + data.TotalMultiRescueCount + string.Empty),
					new XAttribute ("MaxRescueCount", string.Empty + data.MaxRescueCount + string.Empty),
					new XAttribute ("HardLevelRetry", string.Empty + data.HardLevelRetry + string.Empty),
					new XAttribute ("SpecialLevelRetry", string.Empty + data.SpecialLevelRetry + string.Empty),
					new XAttribute ("MediumPlusLevelRetry", string.Empty + data.MediumPlusLevelRetry + string.Empty),
					new XAttribute ("MediumLevelRetry", string.Empty + data.MediumLevelRetry + string.Empty),
					new XAttribute ("EasyMediumLevelRetry", string.Empty + data.EasyMediumLevelRetry + string.Empty),
					new XAttribute ("TotalLevelRetry", string.Empty + data.TotalLevelRetry + string.Empty),
					new XAttribute ("TwoRainbowCombined", string.Empty + data.TwoRainbowCombined + string.Empty),
					new XAttribute ("ObjectiveType", data.ObjectiveType + string.Empty),
					new XAttribute ("CoinRewards", string.Empty + data.CoinRewards + string.Empty),
					new XAttribute ("HammerPower", data.HammerPower + string.Empty),
					new XAttribute ("SwapPower", data.SwapPower + string.Empty),
					new XAttribute ("VerticleStripe", data.VerticleStripe + string.Empty),
					new XAttribute ("HorizontalStripe", data.HorizontalStripe + string.Empty),
					new XAttribute ("RainbowPower", data.RainbowPower + string.Empty),
					new XAttribute ("BombPower", data.BombPower + string.Empty),
					new XAttribute ("OnFirePower", data.OnFirePower + string.Empty),
					new XAttribute ("MovesPlusPower", data.MovesPlusPower + string.Empty),
					new XAttribute ("LifeRefillCoins", string.Empty + data.LifeRefillCoins + string.Empty),
					new XAttribute ("LevelSequence", string.Empty + data.LevelSequence + string.Empty),
					new XAttribute ("TotalCoins", string.Empty + data.TotalCoins + string.Empty),
					new XAttribute ("TotalGems", string.Empty + data.TotalGems + string.Empty),
					new XAttribute ("UserType", data.UserType + string.Empty),
					new XAttribute ("PurchaseCount", string.Empty + data.PurchaseCount + string.Empty),
					new XAttribute ("ShopOpenCount", string.Empty + data.ShopOpenCount + string.Empty),
					new XAttribute ("DifficultyBy", string.Empty + data.DifficultyBy + string.Empty)
				));
			}

			// A commit happens only when at least one filler was added and doSaveXML is true.
			// Passing false leaves the new elements in xdoc_levelData unsaved until a later
			// commit.
			if (doSaveXML) {
				CommitLevelDataXML ();
			}
		}
	}

	/// <summary>
	/// Reads the user XML into the power list and balances, and does nothing when xdoc_userData is
	/// null. Power entries are appended to whatever _PowerDetails already holds, so each call adds
	/// another set. Descendants finds Power elements at any depth, not only directly under the
	/// root.
	/// </summary>
	public void LoadUserData()
	{
		if (xdoc_userData != null) {
			List<XElement> powerElements = xdoc_userData.Root.Descendants ("Power").ToList ();
			foreach (var el in powerElements) {
				_PowerDetails.Add (
                    new PowerData (
                        el.Attribute ("id").Value.TryParseInt (),
                        el.Attribute ("value").Value.TryParseInt (),
                        el.Attribute ("Desc").Value
                       )
				);
			}
			// A missing Gold or Gems element leaves the current balance as it was.
			if (xdoc_userData.Root.Element ("Gold") != null) {
				_CurrencyBalance = xdoc_userData.Root.Element("Gold").Attribute("value").Value.TryParseInt();
			}
			if (xdoc_userData.Root.Element ("Gems") != null) {
				_GemsBalance = xdoc_userData.Root.Element("Gems").Attribute("value").Value.TryParseInt();
			}
		} 
	}

	/// <summary>
	/// Runs two migrations, each guarded by its own PlayerPrefs flag. Each flag is set before its
	/// work, so each migration runs once per device even if it adds nothing. For example, when the
	/// root has no Power children, no powers are added, and later runs will not try again. The
	/// coroutine itself does not commit xdoc_userData.
	/// </summary>
	IEnumerator AddNewPowerElements()
	{
		if (PlayerPrefs.GetInt ("newPowersAddedInXml", 0) == 0) {
			PlayerPrefs.SetInt ("newPowersAddedInXml", 1);
			// Elements looks only at direct children of the root, unlike the Descendants query in
			// LoadUserData.
			List<XElement> powerElements = xdoc_userData.Root.Elements ("Power").ToList ();
			if (powerElements != null && powerElements.Count > 0) {
				string desc = string.Empty;
				// Checks ids 7 to 10 and adds only the ones that are missing. An existing id keeps
				// its element and value.
				for (int i = 7; i <= 10; i++) {
					desc = string.Empty;
					// Here the id is parsed with int.Parse, so a Power element whose id is not a
					// number throws at this point.
					if (powerElements.FindIndex (o => int.Parse (o.Attribute ("id").Value) == i) == -1) {
						switch (i) {
						case 7:
							{
								desc = "Rainbow";
							}
							break;
						case 8:
							{
								desc = "Bomb-Plus";
							}
							break;
						case 9:
							{
								desc = "Rocket";
							}
							break;
						case 10:
							{
								desc = "Bomb-Stripe";
							}
							break;
						}
						// The new element uses the same id, Desc and value attribute names that
						// LoadUserData reads. Each added power starts at "2".
						XElement ele = new XElement ("Power");
						ele.Add (new XAttribute ("id", i.ToString ()));
						ele.Add (new XAttribute ("Desc", desc));
						ele.Add (new XAttribute ("value", "2"));
						xdoc_userData.Root.Add (ele);
					}
				}
			}
		}

		// Marks the completion-reward pref as set for every episode before the one holding the
		// last unlocked level. If that level falls in episode 3, the keys for episodes 1 and 2 are
		// set to 1. For episode 1, or for episode 0 from an unmatched level, no keys are written.
		if (PlayerPrefs.GetInt ("EpisodeRewardPrefsSet", 0) == 0) {
			PlayerPrefs.SetInt ("EpisodeRewardPrefsSet", 1);
			int currentEpisode = GetEpisodeNumberFromLevelNumber (UserProfile.LastUnlokedLevel);
			// have to make these prefs true by default if user has completed some episdoe
			if (currentEpisode > 1) {
				for (int i = 1; i < currentEpisode; i++) {
					PlayerPrefs.SetInt ("EpisdoeCompleteReward_" + i + string.Empty, 1);
				}
			}
		}
		// All of the work above runs synchronously before this single zero-second yield.
		yield return new WaitForSeconds (0f);
	}

	#endregion

    /// <summary>
    /// Maps a level number to its episode. It walks AllEpisodeLastLevelDetails in list order and
    /// returns the first episode whose last level is at least the given number. With last levels 20
    /// and 40, level 25 passes episode one, fails at 20, and matches at 40. This relies on the list
    /// being in ascending order of last level. A level beyond every entry, or an empty list,
    /// returns 0.
    /// </summary>
    public int GetEpisodeNumberFromLevelNumber(int LevelNumber , bool IsSpecialLevel = false)
	{
		int returnVal = 0;
        // Special levels map to episode 1 only when GamePlayUI.withCreator is false. Otherwise
        // they go through the same scan as regular levels.
        if (IsSpecialLevel && !GamePlayUI.withCreator)
        {
            returnVal = 1;
        }
        else
        {
            foreach (var ele in AllEpisodeLastLevelDetails)
            {
                if (LevelNumber <= ele._lastLevelNumber)
                {
                    returnVal = ele._episodeNumber;
                    break;
                }
            }
        }
		return returnVal;
	}

	/// <summary>
	/// Returns the live list, not a copy, so callers that change it change profile state. Sorting
	/// elsewhere replaces _levelDetails with a new list, so a reference kept across an update can
	/// go stale.
	/// </summary>
	public static List<LevelData> LevelDetails
	{
		get
		{
			return _levelDetails;
		}
	}

	public static List<UserPurchaseDetails> PurchaseDetails
	{
		get
		{
			return _PurchaseDetails;
		}
	}

	public static List<LevelData> ThemelevelDetails
	{
		get
		{
			return _ThemelevelDetails;
		}
	}

	public static List<CageModeLevelData> CageModeLevelDetails
	{
		get
		{
			return _CageModeLevelDetails;
		}
	}

	/// <summary>
	/// Searches the themed list or the regular list by LevelNo. It returns the stored instance
	/// itself, or null when no record exists.
	/// </summary>
	public LevelData GetLevelData(int levelNumber , bool IsSpecialEpisode = false)
	{
		if (IsSpecialEpisode) {
			int specialLevelIndex = _ThemelevelDetails.FindIndex (o => o.LevelNo == levelNumber);
			if (specialLevelIndex == -1) {
				return null;
			} else {
				return _ThemelevelDetails [specialLevelIndex];
			}
		} else {
			int levelIndex = _levelDetails.FindIndex (o => o.LevelNo == levelNumber);
			if (levelIndex == -1) {
				return null;
			} else {
				return _levelDetails [levelIndex];
			}
		}
	}

	/// <summary>
	/// Matches StartingDate by exact string equality. Records made by CreateCageModeLevelNode use
	/// the "yyyy-MM-dd" form, so a lookup must use that form too.
	/// </summary>
	public CageModeLevelData GetCageModeLeveldata(string date)
	{
		int cageLevelIndex = _CageModeLevelDetails.FindIndex (o => o.StartingDate == date);
		if (cageLevelIndex == -1) {
			return null;
		} else {
			return _CageModeLevelDetails [cageLevelIndex];
		}
	}

	/// <summary>
	/// Merges a finished play into the stored record, or stores it as a new one. For an existing
	/// level, the stars, score, remaining moves and EasyLevelRetry keep the larger of the old and
	/// new values. The status becomes 1, and FB_Id, balances and user type are refreshed. Every
	/// other field keeps the value the caller passed. The caller's object then replaces the stored
	/// one, so later changes to it by the caller change the profile.
	/// </summary>
	public void UpdateLevelData(LevelData data , bool doSaveXML = true , bool IsSpecialEpisodeLevel = false)
	{
		if (IsSpecialEpisodeLevel == true) {
			int specialLevelIndex = _ThemelevelDetails.FindIndex (o => o.LevelNo == data.LevelNo);
			if (specialLevelIndex != -1) {
				data.FB_Id = FacebookManager.Instance.MeId;
				// With 3 stars stored and 2 earned now, 3 is kept. With 1 stored and 2 earned, 2
				// is kept.
				data.LevelStar = data.LevelStar	< _ThemelevelDetails[specialLevelIndex].LevelStar	? _ThemelevelDetails[specialLevelIndex].LevelStar	: data.LevelStar;
				data.LevelScore = data.LevelScore < _ThemelevelDetails[specialLevelIndex].LevelScore	? _ThemelevelDetails[specialLevelIndex].LevelScore	: data.LevelScore;
				data.RemainingMoves = data.RemainingMoves	< _ThemelevelDetails[specialLevelIndex].RemainingMoves	? _ThemelevelDetails[specialLevelIndex].RemainingMoves	: data.RemainingMoves;
				// These self-assignments change nothing. The fields keep the values the caller
				// supplied.
				data.CompTime = data.CompTime;
				data.StartTime = data.StartTime;
				data.EasyLevelRetry = data.EasyLevelRetry < _ThemelevelDetails[specialLevelIndex].EasyLevelRetry ? _ThemelevelDetails[specialLevelIndex].EasyLevelRetry : data.EasyLevelRetry;
				data.status	= 1;
				data.RemainingObjectives = data.RemainingObjectives;
				data.E_AverageRemainingObj = data.E_AverageRemainingObj;
				data.EM_AverageRemainingObj = data.EM_AverageRemainingObj;
				data.M_AverageRemainingObj = data.M_AverageRemainingObj;
				data.MP_AverageRemainingObj = data.MP_AverageRemainingObj;
				data.H_AverageRemainingObj = data.H_AverageRemainingObj;
				data.StartSession = data.StartSession;
				data.EndSession = data.EndSession;
				data.DiagonalStripesCreated = data.DiagonalStripesCreated;
				data.PowerCombinationsWithoutRainbow = data.PowerCombinationsWithoutRainbow;
				data.PowerCombinationsWithRainbow = data.PowerCombinationsWithRainbow;
				data.TapBlasts = data.TapBlasts;
				data.RainbowTapCounts = data.RainbowTapCounts;
				data.PowersCreated = data.PowersCreated;
				data.TotalSpentCoin = data.TotalSpentCoin;
				data.TotalSpentGems = data.TotalSpentGems;
				data.BoostPowerUsed = data.BoostPowerUsed;
				data.InGamePowerUsed = data.InGamePowerUsed;
				data.TotalRescueCount = data.TotalRescueCount;
				data.TotalMultiRescueCount = data.TotalMultiRescueCount;
				data.MaxRescueCount = data.MaxRescueCount;
				data.HardLevelRetry = data.HardLevelRetry;
				data.SpecialLevelRetry = data.SpecialLevelRetry;
				data.MediumPlusLevelRetry = data.MediumPlusLevelRetry;
				data.MediumLevelRetry = data.MediumLevelRetry;
				data.EasyMediumLevelRetry = data.EasyMediumLevelRetry;
				data.TotalLevelRetry = data.TotalLevelRetry;
				data.TwoRainbowCombined	= data.TwoRainbowCombined;
				data.ObjectiveType = data.ObjectiveType;
				data.CoinRewards = data.CoinRewards;
				data.HammerPower	= data.HammerPower;
				data.SwapPower = data.SwapPower;
				data.VerticleStripe = data.VerticleStripe;
				data.HorizontalStripe = data.HorizontalStripe;
				data.RainbowPower = data.RainbowPower;
				data.BombPower = data.BombPower;
				data.OnFirePower = data.OnFirePower;
				data.MovesPlusPower = data.MovesPlusPower;
				data.LifeRefillCoins = data.LifeRefillCoins;
				data.LevelSequence = data.LevelSequence;
				data.TotalCoins	= UserProfile.CurrencyBalance;
				data.TotalGems = UserProfile.GemsBalance;
				data.UserType = currentUserType.ToString ();
				data.PurchaseCount = data.PurchaseCount;
				data.ShopOpenCount = data.ShopOpenCount;
				data.DifficultyBy = data.DifficultyBy;
				_ThemelevelDetails [specialLevelIndex] = data;
				// The third argument picks the themed-episode side of the XML update. doSaveXML is
				// passed through unchanged.
				UpdateXmlData (data, doSaveXML , true);
			} else {
				// A first record for a themed level is stored as given, apart from its status.
				// FB_Id, balances and user type are not refreshed on this path.
				data.status = 1;
				_ThemelevelDetails.Add (data);
				// Re-sorting replaces the list so GetLevelData and the gap scan still see levels
				// in order.
				_ThemelevelDetails = _ThemelevelDetails.OrderBy (o => o.LevelNo).ToList ();
				AddNewDataToXML (data, doSaveXML , true);
			}
		} else {
			int levelIndex = _levelDetails.FindIndex (o => o.LevelNo == data.LevelNo);
			if (levelIndex != -1) {
				data.FB_Id = FacebookManager.Instance.MeId;
				// This applies the same best-value merge as the themed branch, against the regular
				// list.
				data.LevelStar = data.LevelStar	< _levelDetails[levelIndex].LevelStar	? _levelDetails[levelIndex].LevelStar	: data.LevelStar;
				data.LevelScore = data.LevelScore < _levelDetails[levelIndex].LevelScore	? _levelDetails[levelIndex].LevelScore	: data.LevelScore;
				data.RemainingMoves = data.RemainingMoves	< _levelDetails[levelIndex].RemainingMoves	? _levelDetails[levelIndex].RemainingMoves	: data.RemainingMoves;
				data.CompTime = data.CompTime;
				data.StartTime = data.StartTime;
				data.EasyLevelRetry = data.EasyLevelRetry < _levelDetails[levelIndex].EasyLevelRetry ? _levelDetails[levelIndex].EasyLevelRetry : data.EasyLevelRetry;
				data.status	= 1;
				data.RemainingObjectives = data.RemainingObjectives;
				data.E_AverageRemainingObj = data.E_AverageRemainingObj;
				data.EM_AverageRemainingObj = data.EM_AverageRemainingObj;
				data.M_AverageRemainingObj = data.M_AverageRemainingObj;
				data.MP_AverageRemainingObj = data.MP_AverageRemainingObj;
				data.H_AverageRemainingObj = data.H_AverageRemainingObj;
				data.StartSession = data.StartSession;
				data.EndSession = data.EndSession;
				data.DiagonalStripesCreated = data.DiagonalStripesCreated;
				data.PowerCombinationsWithoutRainbow = data.PowerCombinationsWithoutRainbow;
				data.PowerCombinationsWithRainbow = data.PowerCombinationsWithRainbow;
				data.TapBlasts = data.TapBlasts;
				data.RainbowTapCounts = data.RainbowTapCounts;
				data.PowersCreated = data.PowersCreated;
				data.TotalSpentCoin = data.TotalSpentCoin;
				data.TotalSpentGems = data.TotalSpentGems;
				data.BoostPowerUsed = data.BoostPowerUsed;
				data.InGamePowerUsed = data.InGamePowerUsed;
				data.TotalRescueCount = data.TotalRescueCount;
				data.TotalMultiRescueCount = data.TotalMultiRescueCount;
				data.MaxRescueCount = data.MaxRescueCount;
				data.HardLevelRetry = data.HardLevelRetry;
				data.SpecialLevelRetry = data.SpecialLevelRetry;
				data.MediumPlusLevelRetry = data.MediumPlusLevelRetry;
				data.MediumLevelRetry = data.MediumLevelRetry;
				data.EasyMediumLevelRetry = data.EasyMediumLevelRetry;
				data.TotalLevelRetry = data.TotalLevelRetry;
				data.TwoRainbowCombined	= data.TwoRainbowCombined;
				data.ObjectiveType = data.ObjectiveType;
				data.CoinRewards = data.CoinRewards;
				data.HammerPower	= data.HammerPower;
				data.SwapPower = data.SwapPower;
				data.VerticleStripe = data.VerticleStripe;
				data.HorizontalStripe = data.HorizontalStripe;
				data.RainbowPower = data.RainbowPower;
				data.BombPower = data.BombPower;
				data.OnFirePower = data.OnFirePower;
				data.MovesPlusPower = data.MovesPlusPower;
				data.LifeRefillCoins = data.LifeRefillCoins;
				data.LevelSequence = data.LevelSequence;
				data.TotalCoins	= UserProfile.CurrencyBalance;
				data.TotalGems = UserProfile.GemsBalance;
				data.UserType = currentUserType.ToString ();
				data.PurchaseCount = data.PurchaseCount;
				data.ShopOpenCount = data.ShopOpenCount;
				data.DifficultyBy = data.DifficultyBy;
				_levelDetails [levelIndex] = data;
				UpdateXmlData (data, doSaveXML , false);
			} else {
				// A first record for a regular level is stored as given, apart from its status,
				// then sorted and added to the XML.
				data.status = 1;
				_levelDetails.Add (data);
				_levelDetails = _levelDetails.OrderBy (o => o.LevelNo).ToList ();
				AddNewDataToXML (data, doSaveXML , false);
			}
		}
	}

	/// <summary>
	/// Replaces or appends the cage record for data.StartingDate. On replace, only TotalCoins and
	/// TotalGems are changed; the other assignments leave the caller's values. The XML helpers are
	/// always called with true as their second argument. Appended cage records are not sorted.
	/// </summary>
	public void UpdateCageModeLevelData(CageModeLevelData data , bool doSaveXML = true)
	{
		int cageDataIndex = _CageModeLevelDetails.FindIndex (o => o.StartingDate == data.StartingDate);
		if (cageDataIndex != -1) {
			data.LevelScore = data.LevelScore;
			data.RemainingMoves = data.RemainingMoves;
			data.RemainingObjectives = data.RemainingObjectives;
			data.StartSession = data.StartSession;
			data.EndSession = data.EndSession;
			data.TotalSpentCoin = data.TotalSpentCoin;
			data.TotalSpentGems = data.TotalSpentGems;
			data.BoostPowerUsed = data.BoostPowerUsed;
			data.InGamePowerUsed = data.InGamePowerUsed;
			data.PayingUser = data.PayingUser;
			data.StartTime = data.StartTime;
			data.CompTime = data.CompTime;
			data.TotalRescueCount = data.TotalRescueCount;
			data.TotalMultiRescueCount = data.TotalMultiRescueCount;
			data.HammerPower = data.HammerPower;
			data.SwapPower = data.SwapPower;
			data.VerticleStripe = data.VerticleStripe;
			data.HorizontalStripe = data.HorizontalStripe;
			data.RainbowPower = data.RainbowPower;
			data.BombPower = data.BombPower;
			data.OnFirePower = data.OnFirePower;
			data.MovesPlusPower = data.MovesPlusPower;
			data.TotalCoins	= UserProfile.CurrencyBalance;
			data.TotalGems = UserProfile.GemsBalance;
			_CageModeLevelDetails [cageDataIndex] = data;
			UpdateCageModeXmlData (data, true);
		} else {
			_CageModeLevelDetails.Add(data);
			AddNewDataToCageModeXML (data, true);
		}
	}

	/// <summary>
	/// Makes sure a record exists before play starts, and leaves any existing record untouched.
	/// Outside cage mode, it creates a default regular or themed record for LevelNumber and adds it
	/// to the XML with saving on. In cage mode, LevelNumber is ignored and the current server date
	/// decides which record is created.
	/// </summary>
	public void CreatenodeWithDefaultValue(int LevelNumber, bool IsSpecialLevel = false)
	{
		if (levelmode != LevelMode.Cage) {
			if (IsSpecialLevel) {
				int specialLevelIndex = _ThemelevelDetails.FindIndex (o => o.LevelNo == LevelNumber);
				if (specialLevelIndex == -1) {
					// The episode is worked out with IsSpecialLevel passed on, so outside creator
					// mode this record gets episode 1.
					LevelData data = new LevelData {
						EpisodeNumber = GetEpisodeNumberFromLevelNumber (LevelNumber, IsSpecialLevel),
						Unique_Id = uniqueId,
						FB_Id = FacebookManager.Instance.MeId,
						LevelNo = LevelNumber,
						TotalCoins = UserProfile.CurrencyBalance,
						TotalGems = UserProfile.GemsBalance,
					};
					_ThemelevelDetails.Add (data);
					_ThemelevelDetails = _ThemelevelDetails.OrderBy (o => o.LevelNo).ToList ();
					AddNewDataToXML (data, true, true);
				}
			} else {
				int levelIndex = _levelDetails.FindIndex (o => o.LevelNo == LevelNumber);
				if (levelIndex == -1) {
					LevelData data = new LevelData {
						EpisodeNumber = GetEpisodeNumberFromLevelNumber (LevelNumber),
						Unique_Id = uniqueId,
						FB_Id = FacebookManager.Instance.MeId,
						LevelNo = LevelNumber,
						TotalCoins = UserProfile.CurrencyBalance,
						TotalGems = UserProfile.GemsBalance,
					};
					_levelDetails.Add (data);
					_levelDetails = _levelDetails.OrderBy (o => o.LevelNo).ToList ();
					AddNewDataToXML (data, true, false);
				}
			}
		} else if (levelmode == LevelMode.Cage) {
			CreateCageModeLevelNode ();
		}
	}

	/// <summary>
	/// Creates at most one cage record per server date. If today's date already has a record,
	/// nothing happens. A new record takes the current level, the session count and balances, a
	/// start timestamp, zero counters and "0_0" power strings, and is written to the cage XML with
	/// saving on.
	/// </summary>
	public void CreateCageModeLevelNode()
	{
		string Date = IpAddressManager.Instance.GetCurrentServerTime().ToString("yyyy-MM-dd");
		int specialLevelIndex = _CageModeLevelDetails.FindIndex (o => o.StartingDate == Date);
		if (specialLevelIndex == -1) {
			CageModeLevelData data = new CageModeLevelData {
				Unique_Id = uniqueId,
				StartingDate = IpAddressManager.Instance.GetCurrentServerTime().ToString("yyyy-MM-dd"),
				LevelNo = UserProfile.CurrentLevel,
				LevelScore = 0,
				RemainingMoves = 0,
				RemainingObjectives = "NA",
				StartSession = SessionManager.Instance.SessionCount,
				EndSession = 0,
				TotalSpentCoin = 0,
				TotalSpentGems = 0,
				BoostPowerUsed = 0,
				InGamePowerUsed = 0,
				PayingUser = 0,
				StartTime = IpAddressManager.Instance.GetCurrentServerTime().ToString("yyyy-MM-dd HH':'mm':'ss"),
				CompTime = "0",
				TotalRescueCount = 0,
				TotalMultiRescueCount = 0,
				HammerPower = "0_0",
				SwapPower = "0_0",
				VerticleStripe = "0_0",
				HorizontalStripe = "0_0",
				RainbowPower = "0_0",
				BombPower = "0_0",
				OnFirePower = "0_0",
				MovesPlusPower = "0_0",
				TotalCoins = UserProfile.CurrencyBalance,
				TotalGems = UserProfile.GemsBalance,
			};
			_CageModeLevelDetails.Add (data);
			AddNewDataToCageModeXML (data, true);
		}
	}
}
