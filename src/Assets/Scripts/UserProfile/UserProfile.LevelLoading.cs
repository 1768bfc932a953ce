/*
 * Rebuilds the profile's in-memory level records from two XML documents and fills gaps in the
 * theme document's level numbering. LoadLevelData parses every level element of xdoc_levelData
 * into _levelDetails, and only the current theme's elements of Theme_xdoc_levelData into
 * _ThemelevelDetails. It sorts both lists by LevelNo, clamps each highest number to its level
 * total, passes it to the last-unlocked setters, and sets story PlayerPrefs flags along the way.
 * UpdateThemeLevelXmlIfNeeded works on the _ThemelevelDetails list that LoadLevelData fills: it
 * adds a mostly default record and a matching XML element for each number missing below the
 * highest, then commits when asked. The attribute names written for a new element match those read
 * back during loading, so the two methods must change together.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SceneManagement;
using System.Linq;
using System;
using System.Xml.Linq;

public partial class UserProfile : MonoBehaviour {

	/// <summary>
	/// Always returns 0; its results are the fields it replaces and the setters it calls. Both
	/// documents must already be loaded. Every level element it reads must carry every attribute
	/// named below, because .Value is read on each Attribute result without a null check.
	/// </summary>
	public int LoadLevelData()
	{
		// A fresh list is built on every call, so records from an earlier load are discarded
		// rather than merged.
		_levelDetails = null;
		_levelDetails = new List<LevelData>();

		// Descendants matches level elements at any depth under the root, not only direct
		// children, and no Theme filter applies to this document.
		List<XElement> results = xdoc_levelData.Root.Descendants("level").ToList();

		foreach (XElement levelEntity in results)
		{

			// Entries whose LevelNo comes back from TryParseInt(0) as 0 fail the check below and
			// are left out of the list.
			int levelNumber = levelEntity.Attribute ("LevelNo").Value.TryParseInt(0);
			if (levelNumber != 0) {
				// Numeric attributes go through TryParseInt(0), while text attributes such as
				// LevelType, StartTime, RemainingObjectives and the power fields are copied as raw
				// strings. EpisodeNumber is derived from the level number rather than read from
				// the XML.
				LevelData levelData = new LevelData {EpisodeNumber=GetEpisodeNumberFromLevelNumber(levelNumber),Unique_Id = levelEntity.Attribute ("Unique_Id").Value,FB_Id = levelEntity.Attribute ("FB_Id").Value, LevelNo = levelNumber, LevelStar = levelEntity.Attribute ("LevelStar").Value.TryParseInt (0),status = levelEntity.Attribute ("Status").Value.TryParseInt (0), LevelScore = levelEntity.Attribute ("LevelScore").Value.TryParseInt (0), EasyLevelRetry = levelEntity.Attribute ("EasyLevelRetry").Value.TryParseInt (0), LevelType = levelEntity.Attribute ("LevelType").Value, RemainingMoves = levelEntity.Attribute ("RemainingMoves").Value.TryParseInt (0), StartTime = levelEntity.Attribute ("StartTime").Value, CompTime = levelEntity.Attribute ("CompTime").Value, RemainingObjectives = levelEntity.Attribute ("RemainingObjectives").Value,E_AverageRemainingObj=levelEntity.Attribute ("E_AverageRemainingObj").Value.TryParseInt (0),EM_AverageRemainingObj=levelEntity.Attribute ("EM_AverageRemainingObj").Value.TryParseInt (0),M_AverageRemainingObj=levelEntity.Attribute ("M_AverageRemainingObj").Value.TryParseInt (0),MP_AverageRemainingObj=levelEntity.Attribute ("MP_AverageRemainingObj").Value.TryParseInt (0),H_AverageRemainingObj=levelEntity.Attribute ("H_AverageRemainingObj").Value.TryParseInt (0), StartSession = levelEntity.Attribute ("StartSession").Value.TryParseInt (0), EndSession = levelEntity.Attribute ("EndSession").Value.TryParseInt (0), PowersCreated = levelEntity.Attribute ("PowersCreated").Value.TryParseInt (0), TapBlasts = levelEntity.Attribute ("TapBlasts").Value.TryParseInt (0), DiagonalStripesCreated = levelEntity.Attribute ("DiagonalStripesCreated").Value.TryParseInt (0), PowerCombinationsWithRainbow = levelEntity.Attribute ("PowerCombinationsWithRainbow").Value.TryParseInt (0), PowerCombinationsWithoutRainbow = levelEntity.Attribute ("PowerCombinationsWithoutRainbow").Value.TryParseInt (0), RainbowTapCounts = levelEntity.Attribute ("RainbowTapCounts").Value.TryParseInt (0), MovesLessThanIdeal = levelEntity.Attribute ("MovesLessThanIdeal").Value.TryParseInt (0), TotalSpentCoin = levelEntity.Attribute ("TotalSpentCoin").Value.TryParseInt (0), TotalSpentGems = levelEntity.Attribute ("TotalSpentGems").Value.TryParseInt (0), BoostPowerUsed = levelEntity.Attribute ("BoostPowerUsed").Value.TryParseInt (0), InGamePowerUsed = levelEntity.Attribute ("InGamePowerUsed").Value.TryParseInt (0), TotalRescueCount = levelEntity.Attribute ("TotalRescueCount").Value.TryParseInt (0), TotalMultiRescueCount = levelEntity.Attribute ("TotalMultiRescueCount").Value.TryParseInt (0), MaxRescueCount = levelEntity.Attribute ("MaxRescueCount").Value.TryParseInt (0), HardLevelRetry = levelEntity.Attribute ("HardLevelRetry").Value.TryParseInt (0), SpecialLevelRetry = levelEntity.Attribute ("SpecialLevelRetry").Value.TryParseInt (0), MediumPlusLevelRetry = levelEntity.Attribute ("MediumPlusLevelRetry").Value.TryParseInt (0), MediumLevelRetry = levelEntity.Attribute ("MediumLevelRetry").Value.TryParseInt (0), EasyMediumLevelRetry = levelEntity.Attribute ("EasyMediumLevelRetry").Value.TryParseInt (0), TotalLevelRetry = levelEntity.Attribute ("TotalLevelRetry").Value.TryParseInt (0), TwoRainbowCombined = levelEntity.Attribute ("TwoRainbowCombined").Value.TryParseInt (0), ObjectiveType = levelEntity.Attribute ("ObjectiveType").Value, CoinRewards = levelEntity.Attribute ("CoinRewards").Value.TryParseInt (0), HammerPower = levelEntity.Attribute ("HammerPower").Value, SwapPower = levelEntity.Attribute ("SwapPower").Value, VerticleStripe = levelEntity.Attribute ("VerticleStripe").Value, HorizontalStripe = levelEntity.Attribute ("HorizontalStripe").Value, RainbowPower = levelEntity.Attribute ("RainbowPower").Value, BombPower = levelEntity.Attribute ("BombPower").Value, OnFirePower = levelEntity.Attribute ("OnFirePower").Value, MovesPlusPower = levelEntity.Attribute ("MovesPlusPower").Value, LifeRefillCoins = levelEntity.Attribute ("LifeRefillCoins").Value.TryParseInt (0), LevelSequence = levelEntity.Attribute ("LevelSequence").Value.TryParseInt (0), TotalCoins = levelEntity.Attribute ("TotalCoins").Value.TryParseInt (0), TotalGems = levelEntity.Attribute ("TotalGems").Value.TryParseInt (0), UserType = levelEntity.Attribute ("UserType").Value, PurchaseCount = levelEntity.Attribute ("PurchaseCount").Value.TryParseInt (0), ShopOpenCount = levelEntity.Attribute ("ShopOpenCount").Value.TryParseInt (0), DifficultyBy = levelEntity.Attribute("DifficultyBy").Value.TryParseInt (0)};
				_levelDetails.Add(levelData);
			}

		}

		// Orders records by LevelNo ascending; LINQ OrderBy is stable, so two records with the
		// same number are both kept, in file order.
		_levelDetails = _levelDetails.OrderBy (o => o.LevelNo).ToList ();

		// Max throws InvalidOperationException on an empty sequence, so at least one level element
		// with a nonzero LevelNo must be present.
		int _MaxLevelNo = _levelDetails.Max (o => o.LevelNo);
		// Clamps to TotalLevels: if TotalLevels were 500, a highest LevelNo of 510 would become
		// 500, while 42 would stay 42.
		_MaxLevelNo = _MaxLevelNo >= TotalLevels ? TotalLevels : _MaxLevelNo;
		// The value passed on is the clamped highest LevelNo present in the data, whatever that
		// level's Status or LevelStar holds.
		SetLastUnlokedLevel(_MaxLevelNo);

		// Story flags only move from 0 to 1 here and are never cleared, so a later load with fewer
		// levels leaves earlier flags set. The greater-than-8 and greater-than-502 checks sit
		// inside this branch, which they imply anyway. For example, a maximum of 9 sets steps 1
		// and 6 but not 7.
		if (_MaxLevelNo > 3) {
			if (PlayerPrefs.GetInt ("StoryStep1Completed", 0) == 0) {
				PlayerPrefs.SetInt ("StoryStep1Completed", 1);
			}

			if (_MaxLevelNo > 8 && PlayerPrefs.GetInt ("StoryStep6Completed", 0) == 0) {
				PlayerPrefs.SetInt ("StoryStep6Completed", 1);
			}

			if (_MaxLevelNo > 502 && PlayerPrefs.GetInt ("StoryStep7Completed", 0) == 0) {
				PlayerPrefs.SetInt ("StoryStep7Completed", 1);
			}
		}
		// The theme list is rebuilt the same way as the main one, but only from elements tagged
		// with the current theme.
		_ThemelevelDetails = null;
		_ThemelevelDetails = new List<LevelData>();

		List<XElement> results2 = new List<XElement>();
		// The count check scans every descendant, while the query below takes only direct children
		// of the root, so a nested level element can pass this check and still not appear in
		// results2.
		if (Theme_xdoc_levelData.Root.Descendants ("level").ToList ().Count > 0) {
			// Every direct level child needs a Theme attribute, since .Value is read on it for
			// each element before the comparison with _currentTheme.
			results2 = Theme_xdoc_levelData.Root.Elements ("level").Where (e => e.Attribute ("Theme").Value == _currentTheme).ToList ();
		}
		// When the current theme has no elements, CreatenodeWithDefaultValue is called for level 1
		// with true as its second argument. results2 is not reloaded afterwards, so the loop below
		// still sees an empty list on this call.
		if (results2 != null && results2.Count <= 0) {
			CreatenodeWithDefaultValue (1,true);
		}

		foreach (XElement levelEntity in results2)
		{
			int levelNumber = levelEntity.Attribute ("LevelNo").Value.TryParseInt(0);
			if (levelNumber != 0) {
				// Reads the same attribute set as the main document, in a different order, and
				// passes true as the second argument of GetEpisodeNumberFromLevelNumber.
				LevelData levelData = new LevelData {EpisodeNumber=GetEpisodeNumberFromLevelNumber(levelNumber,true),Unique_Id = levelEntity.Attribute ("Unique_Id").Value,FB_Id = levelEntity.Attribute ("FB_Id").Value, CompTime = levelEntity.Attribute ("CompTime").Value, DiagonalStripesCreated = levelEntity.Attribute ("DiagonalStripesCreated").Value.TryParseInt (0), EndSession = levelEntity.Attribute ("EndSession").Value.TryParseInt (0), LevelNo = levelNumber, EasyLevelRetry = levelEntity.Attribute("EasyLevelRetry").Value.TryParseInt (0), LevelScore = levelEntity.Attribute ("LevelScore").Value.TryParseInt (0), LevelStar = levelEntity.Attribute ("LevelStar").Value.TryParseInt (0), LevelType = levelEntity.Attribute ("LevelType").Value, MovesLessThanIdeal = levelEntity.Attribute ("MovesLessThanIdeal").Value.TryParseInt (0), PowerCombinationsWithoutRainbow = levelEntity.Attribute ("PowerCombinationsWithoutRainbow").Value.TryParseInt (0), PowerCombinationsWithRainbow = levelEntity.Attribute ("PowerCombinationsWithRainbow").Value.TryParseInt (0), PowersCreated = levelEntity.Attribute ("PowersCreated").Value.TryParseInt (0), RainbowTapCounts = levelEntity.Attribute ("RainbowTapCounts").Value.TryParseInt (0), RemainingMoves = levelEntity.Attribute ("RemainingMoves").Value.TryParseInt (0), RemainingObjectives = levelEntity.Attribute ("RemainingObjectives").Value, E_AverageRemainingObj=levelEntity.Attribute ("E_AverageRemainingObj").Value.TryParseInt (0),EM_AverageRemainingObj=levelEntity.Attribute ("EM_AverageRemainingObj").Value.TryParseInt (0),M_AverageRemainingObj=levelEntity.Attribute ("M_AverageRemainingObj").Value.TryParseInt (0),MP_AverageRemainingObj=levelEntity.Attribute ("MP_AverageRemainingObj").Value.TryParseInt (0),H_AverageRemainingObj=levelEntity.Attribute ("H_AverageRemainingObj").Value.TryParseInt (0), StartSession = levelEntity.Attribute ("StartSession").Value.TryParseInt (0), StartTime = levelEntity.Attribute ("StartTime").Value, status = levelEntity.Attribute ("Status").Value.TryParseInt (0), TapBlasts = levelEntity.Attribute ("TapBlasts").Value.TryParseInt (0), TotalSpentCoin = levelEntity.Attribute ("TotalSpentCoin").Value.TryParseInt (0), TotalSpentGems = levelEntity.Attribute ("TotalSpentGems").Value.TryParseInt (0), BoostPowerUsed = levelEntity.Attribute ("BoostPowerUsed").Value.TryParseInt (0), InGamePowerUsed = levelEntity.Attribute ("InGamePowerUsed").Value.TryParseInt (0), TotalRescueCount = levelEntity.Attribute ("TotalRescueCount").Value.TryParseInt (0), TotalMultiRescueCount = levelEntity.Attribute ("TotalMultiRescueCount").Value.TryParseInt (0), MaxRescueCount = levelEntity.Attribute ("MaxRescueCount").Value.TryParseInt (0), HardLevelRetry = levelEntity.Attribute ("HardLevelRetry").Value.TryParseInt (0), SpecialLevelRetry = levelEntity.Attribute ("SpecialLevelRetry").Value.TryParseInt (0), MediumPlusLevelRetry = levelEntity.Attribute ("MediumPlusLevelRetry").Value.TryParseInt (0), MediumLevelRetry = levelEntity.Attribute ("MediumLevelRetry").Value.TryParseInt (0), EasyMediumLevelRetry = levelEntity.Attribute ("EasyMediumLevelRetry").Value.TryParseInt (0), TotalLevelRetry = levelEntity.Attribute ("TotalLevelRetry").Value.TryParseInt (0), TwoRainbowCombined = levelEntity.Attribute ("TwoRainbowCombined").Value.TryParseInt (0), ObjectiveType = levelEntity.Attribute ("ObjectiveType").Value, CoinRewards = levelEntity.Attribute ("CoinRewards").Value.TryParseInt (0), HammerPower = levelEntity.Attribute ("HammerPower").Value, SwapPower = levelEntity.Attribute ("SwapPower").Value, VerticleStripe = levelEntity.Attribute ("VerticleStripe").Value, HorizontalStripe = levelEntity.Attribute ("HorizontalStripe").Value, RainbowPower = levelEntity.Attribute ("RainbowPower").Value, BombPower = levelEntity.Attribute ("BombPower").Value, OnFirePower = levelEntity.Attribute ("OnFirePower").Value, MovesPlusPower = levelEntity.Attribute ("MovesPlusPower").Value, LifeRefillCoins = levelEntity.Attribute("LifeRefillCoins").Value.TryParseInt (0), LevelSequence = levelEntity.Attribute("LevelSequence").Value.TryParseInt (0), TotalCoins = levelEntity.Attribute ("TotalCoins").Value.TryParseInt (0), TotalGems = levelEntity.Attribute ("TotalGems").Value.TryParseInt (0), UserType = levelEntity.Attribute ("UserType").Value, PurchaseCount = levelEntity.Attribute ("PurchaseCount").Value.TryParseInt (0), ShopOpenCount = levelEntity.Attribute ("ShopOpenCount").Value.TryParseInt (0), DifficultyBy = levelEntity.Attribute("DifficultyBy").Value.TryParseInt (0)};
				_ThemelevelDetails.Add(levelData);
			}
		}

		// Sorting here matters because UpdateThemeLevelXmlIfNeeded appends new elements at the end
		// of the root, so file order need not follow LevelNo.
		_ThemelevelDetails = _ThemelevelDetails.OrderBy (o => o.LevelNo).ToList ();


		// As with the main list, Max throws if _ThemelevelDetails is still empty at this point.
		int _ThemeMaxLevelNo = _ThemelevelDetails.Max (o => o.LevelNo);
		// Clamped to TotalThemeLevles the same way the main maximum is clamped to TotalLevels; no
		// story flags depend on this value.
		_ThemeMaxLevelNo = _ThemeMaxLevelNo >= TotalThemeLevles ? TotalThemeLevles : _ThemeMaxLevelNo;

		SetThemeLastUnlokedLevel (_ThemeMaxLevelNo);



		return 0;
	}

	/// <summary>
	/// Expects _ThemelevelDetails to have been filled by LoadLevelData. Gaps are filled only
	/// between 1 and the highest LevelNo present; numbers above it, up to TotalThemeLevles, are not
	/// added. Passing false for doSaveXML changes the XML in memory only, leaving the commit to a
	/// later call.
	/// </summary>
	public void UpdateThemeLevelXmlIfNeeded(bool doSaveXML = true){
		// The gap scan below needs ascending order, because it compares each LevelNo only with the
		// one before it.
		_ThemelevelDetails = _ThemelevelDetails.OrderBy (o => o.LevelNo).ToList ();
		List<int> missingIndexes = new List<int> ();
		// Holds the previous LevelNo and starts at 0, so numbers missing before the first entry
		// are found too.
		int missingIndex = 0;

		// For LevelNos 3, 4, 7 the scan adds 1 and 2 at the first entry, nothing at 4, and 5 and 6
		// at 7.
		for (int i = 0; i < _ThemelevelDetails.Count; i++) {
			// A duplicate LevelNo gives a difference of 0 and a consecutive one gives 1, so
			// neither adds anything.
			if((_ThemelevelDetails [i].LevelNo - missingIndex) > 1){
				for (int j = missingIndex + 1; j < _ThemelevelDetails [i].LevelNo; j++) {
					missingIndexes.Add (j);
				}
			}

			missingIndex = _ThemelevelDetails [i].LevelNo;
		}

		if (missingIndexes.Count > 0) {
			for (int i = 0; i < missingIndexes.Count; i++) {
				// A new record gets only identity fields, its level number and episode, and the
				// current coin and gem balances; every other field keeps its LevelData default,
				// which the XML element below writes out.
				LevelData levelData = new LevelData {EpisodeNumber=GetEpisodeNumberFromLevelNumber(missingIndexes[i],true), Unique_Id = uniqueId,FB_Id = Singleton<FacebookManager>.Instance.MeId,LevelNo = missingIndexes [i], TotalCoins = CurrencyBalance, TotalGems = GemsBalance};				
				_ThemelevelDetails.Add (levelData);
				// Re-sorting after each insert keeps _ThemelevelDetails ordered by LevelNo, the
				// same order LoadLevelData produces.
				_ThemelevelDetails = _ThemelevelDetails.OrderBy (o => o.LevelNo).ToList ();

				// The element is appended at the end of the root, not at its LevelNo position, and
				// carries the Theme attribute so that LoadLevelData's filter picks it up. Each
				// value is concatenated with string.Empty, which turns numbers into text and null
				// strings into empty text, so XAttribute never receives a null value. Attribute
				// names must stay matched with those LoadLevelData reads, since one that is absent
				// makes loading throw.
				Theme_xdoc_levelData.Root.Add(new XElement("level",
					new XAttribute ("LevelNo", string.Empty + levelData.LevelNo + string.Empty),
					new XAttribute ("Theme", _currentTheme + string.Empty),
					new XAttribute ("Unique_Id", uniqueId),
					new XAttribute ("FB_Id", Singleton<FacebookManager>.Instance.MeId),
					new XAttribute ("LevelScore", string.Empty + levelData.LevelScore + string.Empty),
					new XAttribute ("EasyLevelRetry", string.Empty + levelData.EasyLevelRetry + string.Empty),
					new XAttribute ("LevelStar", string.Empty + levelData.LevelStar + string.Empty),
					new XAttribute ("LevelType",levelData.LevelType + string.Empty ),
					new XAttribute ("RemainingMoves", string.Empty + levelData.RemainingMoves + string.Empty),
					new XAttribute ("Status", string.Empty + levelData.status + string.Empty),
					new XAttribute ("CompTime", levelData.CompTime + string.Empty),
					new XAttribute ("StartTime", levelData.StartTime + string.Empty),
					new XAttribute ("RemainingObjectives", levelData.RemainingObjectives + string.Empty),
					new XAttribute ("E_AverageRemainingObj", string.Empty + levelData.E_AverageRemainingObj + string.Empty),
					new XAttribute ("EM_AverageRemainingObj", string.Empty + levelData.EM_AverageRemainingObj + string.Empty),
					new XAttribute ("M_AverageRemainingObj", string.Empty + levelData.M_AverageRemainingObj + string.Empty),
					new XAttribute ("MP_AverageRemainingObj", string.Empty + levelData.MP_AverageRemainingObj + string.Empty),
					new XAttribute ("H_AverageRemainingObj", string.Empty + levelData.H_AverageRemainingObj + string.Empty),
					new XAttribute ("StartSession", string.Empty + levelData.StartSession + string.Empty),
					new XAttribute ("EndSession", string.Empty + levelData.EndSession + string.Empty),
					new XAttribute ("DiagonalStripesCreated", string.Empty + levelData.DiagonalStripesCreated + string.Empty),
					new XAttribute ("PowerCombinationsWithoutRainbow", string.Empty + levelData.PowerCombinationsWithoutRainbow + string.Empty),
					new XAttribute ("PowerCombinationsWithRainbow", string.Empty + levelData.PowerCombinationsWithRainbow + string.Empty),
					new XAttribute ("PowersCreated", string.Empty + levelData.PowersCreated + string.Empty),
					new XAttribute ("MovesLessThanIdeal", string.Empty + levelData.MovesLessThanIdeal + string.Empty),
					new XAttribute ("TapBlasts", string.Empty + levelData.TapBlasts + string.Empty),
					new XAttribute ("RainbowTapCounts", string.Empty + levelData.RainbowTapCounts + string.Empty),
					new XAttribute ("TotalSpentCoin", string.Empty + levelData.TotalSpentCoin + string.Empty),
					new XAttribute ("TotalSpentGems", string.Empty + levelData.TotalSpentGems + string.Empty),
					new XAttribute ("BoostPowerUsed", string.Empty + levelData.BoostPowerUsed + string.Empty),
					new XAttribute ("InGamePowerUsed", string.Empty + levelData.InGamePowerUsed + string.Empty),
					new XAttribute ("TotalRescueCount", string.Empty + levelData.TotalRescueCount + string.Empty),
					new XAttribute ("TotalMultiRescueCount", string.Empty + levelData.TotalMultiRescueCount + string.Empty),
					new XAttribute ("MaxRescueCount", string.Empty + levelData.MaxRescueCount + string.Empty),
					new XAttribute ("HardLevelRetry", string.Empty + levelData.HardLevelRetry + string.Empty),
					new XAttribute ("SpecialLevelRetry", string.Empty + levelData.SpecialLevelRetry + string.Empty),
					new XAttribute ("MediumPlusLevelRetry", string.Empty + levelData.MediumPlusLevelRetry + string.Empty),
					new XAttribute ("MediumLevelRetry", string.Empty + levelData.MediumLevelRetry + string.Empty),
					new XAttribute ("EasyMediumLevelRetry", string.Empty + levelData.EasyMediumLevelRetry + string.Empty),
					new XAttribute ("TotalLevelRetry", string.Empty + levelData.TotalLevelRetry + string.Empty),
					new XAttribute ("TwoRainbowCombined", string.Empty + levelData.TwoRainbowCombined + string.Empty),
					new XAttribute ("ObjectiveType", levelData.ObjectiveType + string.Empty),
					new XAttribute ("CoinRewards", string.Empty + levelData.CoinRewards + string.Empty),
					new XAttribute ("HammerPower", levelData.HammerPower + string.Empty),
					new XAttribute ("SwapPower", levelData.SwapPower + string.Empty),
					new XAttribute ("VerticleStripe", levelData.VerticleStripe + string.Empty),
					new XAttribute ("HorizontalStripe", levelData.HorizontalStripe + string.Empty),
					new XAttribute ("RainbowPower", levelData.RainbowPower + string.Empty),
					new XAttribute ("BombPower", levelData.BombPower + string.Empty),
					new XAttribute ("OnFirePower", levelData.OnFirePower + string.Empty),
					new XAttribute ("MovesPlusPower", levelData.MovesPlusPower + string.Empty),
					new XAttribute ("LifeRefillCoins", string.Empty + levelData.LifeRefillCoins + string.Empty),
					new XAttribute ("LevelSequence", string.Empty + levelData.LevelSequence + string.Empty),
					new XAttribute ("TotalCoins", string.Empty + levelData.TotalCoins + string.Empty),
					new XAttribute ("TotalGems", string.Empty + levelData.TotalGems + string.Empty),
					new XAttribute ("UserType", levelData.UserType + string.Empty),
					new XAttribute ("PurchaseCount", string.Empty + levelData.PurchaseCount + string.Empty),
					new XAttribute ("ShopOpenCount", string.Empty + levelData.ShopOpenCount + string.Empty),
					new XAttribute("DifficultyBy", string.Empty + levelData.DifficultyBy + string.Empty)
				));
			}
			// Commits only when at least one gap was filled and doSaveXML is true; otherwise the
			// added elements stay only in Theme_xdoc_levelData until something else commits it.
			if(doSaveXML)
				CommitThemeLevelDataXML ();
		}
	}

}
