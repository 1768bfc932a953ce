/*
 * Prepares a level for play as a coroutine and ends by handing control either to a tutorial
 * component or to the player. It first picks up to three colors from the current board's color
 * combination into FromTopSameCandy and reads the power energy values. It then waits out intro
 * screens and sets the row window for the active board. Next it binds the objective counter texts,
 * lays out the star markers on the score arc and runs an initial UpdateMatchBlocks pass and a
 * full-board CheckAllAffectedColumns pass. It relies on fields shared across the GamePlay partial
 * class and on the GamePlayUI, GameProcess and LevelReader singletons already being filled for the
 * current level.
 */
#pragma warning disable 1591
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using UnityEngine.SceneManagement;
using System.Collections;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Xml.Linq;
using Facebook.Unity;
using LannoLin;
using LannoLin.Controllers;
using DG.Tweening;



public partial class GamePlay : MonoBehaviour
{
	/// <summary>
	/// Must run through StartCoroutine, because its steps are separated by waits on UI state, on
	/// the screen stack and on timed delays. Input is disabled partway through and is re-enabled
	/// only near the end, by the boost placement, the tutorial component or the direct EnableInput
	/// branch.
	/// </summary>
	public IEnumerator SetGamePlay()
	{
		powercombinationFlagGameComplete = false;
		List<int> FromTopSameCandyTemp=new List<int>();
		// When ColorCombButterfly holds more than one list, there is one list per board and
		// CurrentBoard is 1-based, so board 2 reads index 1. Otherwise the single ColorComb list
		// is used. Either way the values are copied into a temporary list so the removals below
		// leave the source lists untouched.
		if (GameProcess.instance.ColorCombButterfly.Count > 1)
		{
			GameProcess.instance.ColorCombButterfly[GamePlayUI.instance.CurrentBoard - 1].ForEach(o=>{FromTopSameCandyTemp.Add(o);});
		}
		else
		{
			GameProcess.instance.ColorComb.ForEach(o=>{FromTopSameCandyTemp.Add(o);});
		}

		// Three identical draws without replacement. For example, from a temp list of [2,4,5,6],
		// drawing 5 leaves [2,4,6], then drawing 2 leaves [4,6], and so on. If the source has
		// fewer than three entries, FromTopSameCandy ends up shorter. Remove drops only the first
		// equal entry, so a value listed twice in the source can be picked twice.
		FromTopSameCandy=new List<int>();
		int n=1;
		if(FromTopSameCandyTemp.Count>0)
		{
			n=FromTopSameCandyTemp[UnityEngine.Random.Range(0,FromTopSameCandyTemp.Count)];
			FromTopSameCandy.Add(n);FromTopSameCandyTemp.Remove(n);
		}
		if(FromTopSameCandyTemp.Count>0)
		{
			n=FromTopSameCandyTemp[UnityEngine.Random.Range(0,FromTopSameCandyTemp.Count)];
			FromTopSameCandy.Add(n);FromTopSameCandyTemp.Remove(n);
		}
		if(FromTopSameCandyTemp.Count>0)
		{
			n=FromTopSameCandyTemp[UnityEngine.Random.Range(0,FromTopSameCandyTemp.Count)];
			FromTopSameCandy.Add(n);FromTopSameCandyTemp.Remove(n);
		}
		BoostPowersCallFirstTime=false;
		BossOnfireHelpflag = true;
		bombTapHintHelp = true;
		CallPlacePowerFlag = true;
		LevelScoreTxt = GamePlayUI.instance.ScoreContainer.transform.Find("txt-score").GetComponent<Text>();

		// Each energy string is read only up to its first '|', so "12|30" gives 12. An empty
		// string skips the assignment and keeps the field's current value. A first segment that is
		// not a number makes int.Parse throw, which ends the coroutine.
		if (stripeHEnergystring != string.Empty && stripeHEnergystring.Split('|').ToList ().Count > 0) {
			stripeHEnergy = int.Parse (stripeHEnergystring.Split ('|').ToList () [0]);
		}
		if (stripeVEnergystring != string.Empty && stripeVEnergystring.Split('|').ToList ().Count > 0) {
			stripeVEnergy = int.Parse (stripeVEnergystring.Split ('|').ToList () [0]);
		}
		if (stripeLEnergystring != string.Empty && stripeLEnergystring.Split('|').ToList ().Count > 0) {
			stripeLEnergy = int.Parse (stripeLEnergystring.Split ('|').ToList () [0]);
		}
		if (stripeREnergystring != string.Empty && stripeREnergystring.Split('|').ToList ().Count > 0) {
			stripeREnergy = int.Parse (stripeREnergystring.Split ('|').ToList () [0]);
		}
		if (bombEnergystring != string.Empty && bombEnergystring.Split('|').ToList ().Count > 0) {
			bombEnergy = int.Parse (bombEnergystring.Split ('|').ToList () [0]);
		}
		if (rainbowEnergystring != string.Empty && rainbowEnergystring.Split('|').ToList ().Count > 0) {
			rainbowEnergy = int.Parse (rainbowEnergystring.Split ('|').ToList () [0]);
		}
		if (combEnergystring != string.Empty && combEnergystring.Split('|').ToList ().Count > 0) {
			combEnergy = int.Parse (combEnergystring.Split ('|').ToList () [0]);
		}
		// All power energies are forced to zero below level 7, and also on levels that have
		// neither a boss (bossNo is 0) nor any edge blocks. This overrides whatever was parsed
		// above.
		if (UserProfile.CurrentLevel < 7 || (bossNo == 0 && EdgeBlocks.Count == 0))
		{
			stripeHEnergy = 0;
			stripeVEnergy = 0;
			stripeLEnergy = 0;
			stripeREnergy = 0;
			bombEnergy = 0;
			rainbowEnergy = 0;
			combEnergy = 0;
		}


		// If the on-fire help view is open, setup waits until it closes. Otherwise, levels without
		// a scripted tutorial pause for one TimeDecreaseFactor-scaled second first.
		if (GamePlayUI.instance.onFireHelpViewFlag)
		{
			yield return new WaitUntil (() => !GamePlayUI.instance.onFireHelpViewFlag);
		}
		else if (!GamePlayUI.instance.HelpLevelNoList.Contains (UserProfile.CurrentLevel))
		{
			yield return new WaitForSeconds (TimeDecreaseFactor * 1f);
		}

		helpMatchPowerCombFlag = true;
		PreEdgeBlockList.Clear ();
		// Departure and Boarding bound the rows in play. In quest mode they come from TakeBoundry.
		// Otherwise each board is offset by 9 rows: on board 2, Departure is 9 and Boarding is
		// TotalRowCount + 9.
		if (LevelReader.instance.CheckQuestMode) {
			Departure = TakeBoundry.HigherBoundry;
			Boarding = TakeBoundry.LowerBoundry;
		} else {
			Departure = (GamePlayUI.instance.CurrentBoard - 1) * 9;
			Boarding = TotalRowCount + (GamePlayUI.instance.CurrentBoard - 1) * 9;
		}
		// Resets the on-fire panel from any earlier run. It removes old click listeners, hides
		// both boss fire overlays and clears the Indication animator flag.
		GamePlayUI.instance.onFireContainer.transform.Find ("img-score-back").GetComponent<Button>().onClick.RemoveAllListeners ();
		GamePlayUI.instance.onFireContainer.transform.Find ("img-score-back/boss_onfire0").gameObject.SetActive (false);
		GamePlayUI.instance.onFireContainer.transform.Find ("img-score-back").GetComponent<Animator> ().SetBool ("Indication", false);
		GamePlayUI.instance.onFireContainer.transform.Find ("img-score-back/boss_onfire1").gameObject.SetActive (false);
		GamePlayUI.instance.isHelpOnScreen = true;
		GamePlayUI.instance.isPowerInUse = false;
		ObjectiveRootContainer = GamePlayUI.instance.ObjectiveRoot;
		// Each objectives flag enables one counter. objectives[1] is read without a length check,
		// while indices 3, 4 and 5 are guarded by Length. When the named child is missing, the
		// Text field keeps whatever it held before.
		if (objectives [1]) {
			Transform t = ObjectiveRootContainer.transform.Find ("ObjJelly");
			if (t != null) {
				jellyTxt = t.transform.Find ("txt-Count").GetComponent<Text> ();
			}
		}
		if (objectives.Length > 3 && objectives [3]) {
			Transform t = ObjectiveRootContainer.transform.Find ("ObjStone");
			if (t != null) {
				stoneTxt = t.transform.Find ("txt-Count").GetComponent<Text> ();
			}
		}
		if (objectives.Length > 5 && objectives [5])
		{
			Transform t = ObjectiveRootContainer.transform.Find ("ObjIng");
			if (t != null) {
				ingTxt = t.transform.Find ("txt-Count").GetComponent<Text> ();
			}
		}
		if (objectives.Length > 4 && objectives [4])
		{
			Transform t = ObjectiveRootContainer.transform.Find ("ObjPrincess");
			if (t != null) {
				princessTxt = t.transform.Find ("txt-Count").GetComponent<Text> ();
			}
		}

		if (objectives [2]) {
			Transform t = null;
			// Each orderNo entry names a child "img-gameobjective-N" and routes its counter Text
			// to the matching field. Codes 42 and 54 share collectibleTxt. Any code not listed
			// here finds nothing to bind and is skipped.
			for (int i = 0; i < orderNo.Count; i++) {
				t = ObjectiveRootContainer.transform.Find ("img-gameobjective-" + orderNo [i]);
				if (t != null) {
					if (orderNo [i] == 0) {
						candy1Txt = t.transform.Find ("txt-Count").GetComponent<Text> ();
					} else if (orderNo [i] == 1) {
						candy2Txt = t.transform.Find ("txt-Count").GetComponent<Text> ();
					} else if (orderNo [i] == 2) {
						candy3Txt = t.transform.Find ("txt-Count").GetComponent<Text> ();
					} else if (orderNo [i] == 3) {
						candy4Txt = t.transform.Find ("txt-Count").GetComponent<Text> ();
					} else if (orderNo [i] == 4) {
						candy5Txt = t.transform.Find ("txt-Count").GetComponent<Text> ();
					} else if (orderNo [i] == 5) {
						candy6Txt = t.transform.Find ("txt-Count").GetComponent<Text> ();
					} else if (orderNo [i] == 6) {
						candy7Txt = t.transform.Find ("txt-Count").GetComponent<Text> ();
					} else if (orderNo [i] == 7) {
						bossBoxTxt = t.transform.Find ("txt-Count").GetComponent<Text> ();
					} else if (orderNo [i] == 22) {
						colBlastTxt = t.transform.Find ("txt-Count").GetComponent<Text> ();
					} else if (orderNo [i] == 34) {
						sixLayerTxt = t.transform.Find ("txt-Count").GetComponent<Text> ();
					} else if (orderNo [i] == 42 || orderNo [i] == 54) {
						collectibleTxt = t.transform.Find ("txt-Count").GetComponent<Text> ();
					} else if (orderNo [i] == 43) {
						jamTxt = t.transform.Find ("txt-Count").GetComponent<Text> ();
					} else if (orderNo [i] == 44) {
						goalTxt = t.transform.Find ("txt-Count").GetComponent<Text> ();
					} else if (orderNo [i] == 45) {
						boss1Txt = t.transform.Find ("txt-Count").GetComponent<Text> ();
					} else if (orderNo [i] == 46) {
						boss2Txt = t.transform.Find ("txt-Count").GetComponent<Text> ();
					} else if (orderNo [i] == 47) {
						boss3Txt = t.transform.Find ("txt-Count").GetComponent<Text> ();
					} else if (orderNo [i] == 48) {
						boss4Txt = t.transform.Find ("txt-Count").GetComponent<Text> ();
					} else if (orderNo [i] == 49) {
						boss5Txt = t.transform.Find ("txt-Count").GetComponent<Text> ();
					} else if (orderNo [i] == 50) {
						boss6Txt = t.transform.Find ("txt-Count").GetComponent<Text> ();
					} else if (orderNo [i] == 51) {
						boss7Txt = t.transform.Find ("txt-Count").GetComponent<Text> ();
					} else if (orderNo [i] == 52) {
						strawberryTxt = t.transform.Find ("txt-Count").GetComponent<Text> ();
					} else if (orderNo [i] == 53) {
						parachuteTxt = t.transform.Find ("txt-Count").GetComponent<Text> ();
					} else if (orderNo [i] == 55) {
						moldTxt = t.transform.Find ("txt-Count").GetComponent<Text> ();
					} else if (orderNo [i] == 33) {
						movingObjectTxt = t.transform.Find ("txt-Count").GetComponent<Text> ();
					}
				}
			}
		
		}

		// Keeps the player from swapping while the board is being built and any tutorial is being
		// chosen.
		Singleton<InputController>.Instance.DisableInput ();
		int TotalStarBarAngle = 114;
		// A star target of 0 is replaced by 1, 2 or 3. This keeps starTarget[2] non-zero for the
		// divisions below.
		starTarget [0] = (starTarget [0] == 0) ? 1 : starTarget [0];
		starTarget [1] = (starTarget [1] == 0) ? 2 : starTarget [1];
		starTarget [2] = (starTarget [2] == 0) ? 3 : starTarget [2];
		Transform OnfireBar = GamePlayUI.instance.onFireContainer.transform.Find ("img-score-back/Onfire-Bar");
		OnfireBar.transform.Find ("barfill").GetComponent<Image> ().fillAmount = 0;
		if (totalBoss > 0) {
			GamePlayUI.instance.onFireContainer.transform.Find ("img-score-back/img-icon").gameObject.SetActive (false);
			GamePlayUI.instance.onFireContainer.transform.Find ("img-score-back/img-bear").gameObject.SetActive (true);
		}else{
			GamePlayUI.instance.onFireContainer.transform.Find ("img-score-back/img-icon").gameObject.SetActive (true);
			GamePlayUI.instance.onFireContainer.transform.Find ("img-score-back/img-bear").gameObject.SetActive (false);
		}
		Transform starBar = GamePlayUI.instance.ScoreContainer.transform.Find ("Star-Bar");
		// A star's angle is its share of the third target across a 114-degree arc that starts at
		// 318 degrees. With targets of 1000, 2000 and 3000, star 1 sits at 318 + 38 = 356 and star
		// 2 at 318 + 76 = 394, which renders as 34 degrees.
		float firstStarPosX = (starTarget [0] * TotalStarBarAngle) / starTarget [2];
		Transform star1 = starBar.transform.Find ("star-panel-1");
		star1.GetComponent<RectTransform>().eulerAngles = new Vector3 (0, 0, 318 + firstStarPosX);
		float secondStarPosX = (starTarget [1] * TotalStarBarAngle) / starTarget [2];
		Transform star2 = starBar.transform.Find ("star-panel-2");
		star2.GetComponent<RectTransform>().eulerAngles = new Vector3 (0, 0, 318 + secondStarPosX);
		starBar.gameObject.SetActive (true);
		GamePlayUI.instance.ScoreContainer.transform.Find ("Moves-Panel").gameObject.SetActive (true);
		// The initial match pass is awaited before affectedBlock is filled. That way the column
		// check below sees the board as this pass left it.
		yield return StartCoroutine(UpdateMatchBlocks (0, false, 0, 0, false, true,false));

		// Every block on the board is queued in affectedBlock, so CheckAllAffectedColumns(true)
		// later processes the whole grid rather than only recent changes.
		foreach(List<BlockManager> l in _BlockList)
		{
			affectedBlock.AddRange(l);
		}
		ObjectiveRootContainer.gameObject.SetActive (true);
        // Saved immediately with PlayerPrefs.Save, so the last played level survives even if the
        // app stops mid-level.
        PlayerPrefs.SetString("lastPlayedLevel", UserProfile.CurrentLevel.ToString());
        PlayerPrefs.Save();
        // On non-tutorial levels the cat is moved to its fixed start position. Tutorial levels
        // leave its placement to the help component.
        if (!GamePlayUI.instance.HelpLevelNoList.Contains (UserProfile.CurrentLevel)	&& GamePlayUI.instance.CatCharacter != null) {
			GamePlayUI.instance.CatCharacter.transform.localPosition = new Vector3(0f, -0.35f, -1f);
		}
		helpLevel=false;
		bool isStorystep=false;
		// Tutorials are picked by comparing the level number as a string, and the chain does not
		// run in quest mode. Every branch follows the same order: clear helpMatchPowerCombFlag,
		// set helpLevel, set that tutorial's stage to 1, wait a level-specific delay, add the help
		// component and log the screen. Boss tutorials wait longest (3.5 or 5 scaled seconds).
		// Levels 18, 23, 29 and 36 reuse HelpSwapPower.
		if (Constants.showHelp && !LevelReader.instance.CheckQuestMode) {
			if (UserProfile.CurrentLevel.ToString ().Equals ("1")) {
				helpMatchPowerCombFlag=false;
				helpLevel = true;
				helpMatch3Stage = 1;
				yield return new WaitForSeconds (TimeDecreaseFactor * 0.3f);
				gameObject.AddComponent<HelpMatch3> ();
				Singleton<FlurryController>.Instance.LogFlurryScreen("Gameplay_Help");
			} else if (UserProfile.CurrentLevel.ToString ().Equals ("2")) {
				helpMatchPowerCombFlag=false;
				helpLevel = true;
				helpMatch8Stage = 1;
				yield return new WaitForSeconds (TimeDecreaseFactor * 0.3f);
				gameObject.AddComponent<HelpMatch8> ();
				Singleton<FlurryController>.Instance.LogFlurryScreen("Gameplay_Help");
			} else if (UserProfile.CurrentLevel.ToString ().Equals ("3")) {
				helpMatchPowerCombFlag=false;
				helpLevel = true;
				helpMatch5Stage = 1;
				yield return new WaitForSeconds (TimeDecreaseFactor * 0.3f);
				gameObject.AddComponent<HelpMatch5> ();
				Singleton<FlurryController>.Instance.LogFlurryScreen("Gameplay_Help");
			} else if (UserProfile.CurrentLevel.ToString ().Equals ("4")) {
				helpMatchPowerCombFlag=false;
				helpLevel = true;
				helpMatchPowerCombStage = 1;
				yield return new WaitForSeconds (TimeDecreaseFactor * 0.3f);
				// The level 4 tutorial is handed two specific blocks, _BlockList[1][3] and
				// _BlockList[2][3], rather than finding them itself. Its board layout must keep
				// usable blocks at those indexes.
				gameObject.AddComponent<HelpMatchPowerComb> ().Start1 (_BlockList [1] [3], _BlockList [2] [3], true);
				Singleton<FlurryController>.Instance.LogFlurryScreen("Gameplay_Help");
			} else if (UserProfile.CurrentLevel.ToString ().Equals ("5")) {
				helpMatchPowerCombFlag=false;
				helpLevel = true;
				helpMatchJellyStage = 1;
				yield return new WaitForSeconds (TimeDecreaseFactor * 0.3f);
				gameObject.AddComponent<HelpMatchJelly> ();
				Singleton<FlurryController>.Instance.LogFlurryScreen("Gameplay_Help");
			}
			else if (UserProfile.CurrentLevel.ToString ().Equals ("7")) {
				helpMatchPowerCombFlag=false;
				helpLevel = true;
				helpMatchOnfireStage = 1;
				yield return new WaitForSeconds (TimeDecreaseFactor * 0.3f);
				gameObject.AddComponent<HelpMatchOnfire> ();
				Singleton<FlurryController>.Instance.LogFlurryScreen("Gameplay_Help");
			} else if (UserProfile.CurrentLevel.ToString ().Equals ("9")) {
				helpMatchPowerCombFlag=false;
				helpLevel = true;
				helpMatchHonyCombStage = 1;
				yield return new WaitForSeconds (TimeDecreaseFactor * 0.3f);
				gameObject.AddComponent<HelpMatchHonyComb> ();
				Singleton<FlurryController>.Instance.LogFlurryScreen("Gameplay_Help");
			}else if (UserProfile.CurrentLevel.ToString ().Equals ("10")) {
				helpMatchPowerCombFlag=false;
				helpLevel = true;
				helpMatchBossStage = 1;
				yield return new WaitForSeconds (TimeDecreaseFactor * 3.5f);
				gameObject.AddComponent<HelpMatchBoss> ();
				Singleton<FlurryController>.Instance.LogFlurryScreen("Gameplay_Help");
			}else if (UserProfile.CurrentLevel.ToString ().Equals ("18")) {
				helpMatchPowerCombFlag=false;
				helpLevel = true;
				helpSwapPowerStage = 1;
				yield return new WaitForSeconds (TimeDecreaseFactor * 0.3f);
				gameObject.AddComponent<HelpSwapPower> ();
				Singleton<FlurryController>.Instance.LogFlurryScreen("Gameplay_Help");
			}else if (UserProfile.CurrentLevel.ToString ().Equals ("20")) {
				helpMatchPowerCombFlag=false;
				helpLevel = true;
				helpGummyRabbitStage=1;
				yield return new WaitForSeconds (TimeDecreaseFactor * 0.3f);
				gameObject.AddComponent<HelpGummyRabbit> ();
				Singleton<FlurryController>.Instance.LogFlurryScreen("Gameplay_Help");
			}else if (UserProfile.CurrentLevel.ToString ().Equals ("23")) {
				helpMatchPowerCombFlag=false;
				helpLevel = true;
				helpSwapPowerStage = 1;
				yield return new WaitForSeconds (TimeDecreaseFactor * 3.3f);
				gameObject.AddComponent<HelpSwapPower> ();
				Singleton<FlurryController>.Instance.LogFlurryScreen("Gameplay_Help");
			}else if (UserProfile.CurrentLevel.ToString ().Equals ("29")) {
				helpMatchPowerCombFlag=false;
				helpLevel = true;
				helpSwapPowerStage = 1;
				yield return new WaitForSeconds (TimeDecreaseFactor * 0.3f);
				gameObject.AddComponent<HelpSwapPower> ();
				Singleton<FlurryController>.Instance.LogFlurryScreen("Gameplay_Help");
			}else if (UserProfile.CurrentLevel.ToString ().Equals ("31")) {
				helpLevel = true;
				helpMatchPowerCombFlag=false;
				helpMatchCatPathStage = 1;
				yield return new WaitForSeconds (TimeDecreaseFactor * 0.3f);
				gameObject.AddComponent<HelpMatchCatPath> ();
				Singleton<FlurryController>.Instance.LogFlurryScreen("Gameplay_Help");
			}else if (UserProfile.CurrentLevel.ToString ().Equals ("33")) {
				helpMatchPowerCombFlag=false;
				helpLevel = true;
				helpSurprisePowerStage = 1;
				yield return new WaitForSeconds (TimeDecreaseFactor * 0.3f);
				gameObject.AddComponent<HelpSurprisePower> ();
				Singleton<FlurryController>.Instance.LogFlurryScreen("Gameplay_Help");
			}else if (UserProfile.CurrentLevel.ToString ().Equals ("36")) {
				helpMatchPowerCombFlag=false;
				helpLevel = true;
				helpSwapPowerStage = 1;
				yield return new WaitForSeconds (TimeDecreaseFactor * 0.3f);
				gameObject.AddComponent<HelpSwapPower> ();
				Singleton<FlurryController>.Instance.LogFlurryScreen("Gameplay_Help");
			}else if (UserProfile.CurrentLevel.ToString ().Equals ("41")) {
				helpMatchPowerCombFlag=false;
				helpLevel = true;
				helpMatchBirdStage = 1;
				yield return new WaitForSeconds (TimeDecreaseFactor * 0.3f);
				gameObject.AddComponent<HelpMatchBird> ();
				Singleton<FlurryController>.Instance.LogFlurryScreen("Gameplay_Help");
			}else if (UserProfile.CurrentLevel.ToString ().Equals ("56")) {
				helpMatchPowerCombFlag=false;
				helpLevel = true;
				helpMatchWrapperStage = 1;
				yield return new WaitForSeconds (TimeDecreaseFactor * 0.3f);
				gameObject.AddComponent<HelpMatchWrapper>();
				Singleton<FlurryController>.Instance.LogFlurryScreen("Gameplay_Help");
			}
			else if (UserProfile.CurrentLevel.ToString ().Equals ("61")) {
				helpMatchPowerCombFlag=false;
				helpLevel = true;
				helpMatchRabbitStage = 1;
				yield return new WaitForSeconds (TimeDecreaseFactor * 1.3f);
				gameObject.AddComponent<HelpMatchRabbit>();
				Singleton<FlurryController>.Instance.LogFlurryScreen("Gameplay_Help");
			}
			else if (UserProfile.CurrentLevel.ToString ().Equals ("81")) {
				helpMatchPowerCombFlag=false;
				helpLevel = true;
				helpMatchJamStage = 1;
				yield return new WaitForSeconds (TimeDecreaseFactor * 0.3f);
				gameObject.AddComponent<HelpMatchJam>();
				Singleton<FlurryController>.Instance.LogFlurryScreen("Gameplay_Help");
			}

			else if (UserProfile.CurrentLevel.ToString ().Equals ("101")) {
				helpMatchPowerCombFlag=false;
				helpLevel = true;
				helpMatchBoss2Stage = 1;
				yield return new WaitForSeconds (TimeDecreaseFactor * 3.5f);
				gameObject.AddComponent<HelpMatchBoss2>();
				Singleton<FlurryController>.Instance.LogFlurryScreen("Gameplay_Help");
			}
			else if (UserProfile.CurrentLevel.ToString ().Equals ("121")) {
				helpMatchPowerCombFlag=false;
				helpLevel = true;
				helpMatchMoldStage = 1;
				yield return new WaitForSeconds (TimeDecreaseFactor * 0.3f);
				gameObject.AddComponent<HelpMatchMold>();
				Singleton<FlurryController>.Instance.LogFlurryScreen("Gameplay_Help");
			}
			else if (UserProfile.CurrentLevel.ToString ().Equals ("161")) {
				helpMatchPowerCombFlag=false;
				helpLevel = true;
				helpMatchBoss3Stage = 1;
				yield return new WaitForSeconds (TimeDecreaseFactor * 5f);
				gameObject.AddComponent<HelpMatchBoss3> ();
				Singleton<FlurryController>.Instance.LogFlurryScreen("Gameplay_Help");
			}
			else if (UserProfile.CurrentLevel.ToString ().Equals ("241")) {
				helpMatchPowerCombFlag=false;
				helpLevel = true;
				helpMatchRokCandyStage=1;
				yield return new WaitForSeconds (TimeDecreaseFactor * 0.3f);
				gameObject.AddComponent<HelpMatchRokCandy> ();
				Singleton<FlurryController>.Instance.LogFlurryScreen("Gameplay_Help");
			}
		}
		else if (Constants.showHelp && LevelReader.instance.CheckQuestMode && PlayerPrefs.GetInt ("CageModeHelpshow", 0) == 0)
		{
			PlayerPrefs.SetInt ("CageModeHelpshow", 1);

			helpLevel = true;
			helpMatchFairyModeStage=1;
			yield return new WaitForSeconds (TimeDecreaseFactor * 2.0f);
			yield return new WaitUntil (()=>fairymodeStartAnimComp==true);
			gameObject.AddComponent<HelpMatchFairyMode> ();
			Singleton<FlurryController>.Instance.LogFlurryScreen ("Cage_Gameplay_Help");
		}
		// On tutorial levels, setup holds until the GamePlay screen is again on top of the
		// StackManager stack, checking once per frame.
		if(helpLevel)
		{
						while (Singleton<StackManager>.Instance.PeekScreen ().name != "GamePlay") {
				yield return null;}
		}

		// The full-board column pass runs on every level, tutorial or not, after the tutorial
		// component has been added.
		yield return StartCoroutine (CheckAllAffectedColumns (true));

		// This branch runs only without a tutorial. The game is unpaused here only when
		// objectives[8] is false.
		if(!helpLevel)
		{
			GamePlayUI.instance.isHelpOnScreen = false;
			if (!isStorystep && !objectives[8]) {
				GamePlayUI.instance.isGamePaused = false;
			}
			bool isPowerSelectedFromBoost = false;
			// If any power is marked used or free, the pre-game boost powers are placed, and that
			// routine takes over re-enabling input. The coroutine is started by name, which lets
			// it be stopped by name elsewhere.
			foreach(PowerDetails pd in GameProcess.instance.powerDetails)
			{
				if(pd.isUsed||pd.isGetFreePower)
				{
					isPowerSelectedFromBoost = true;
				}
			}
			// The same screen-stack wait as above. Boosts are not placed and input is not enabled
			// while another screen covers GamePlay.
			while (Singleton<StackManager>.Instance.PeekScreen ().name != "GamePlay") {
				yield return null;}
			if(isPowerSelectedFromBoost)
			{
				yield return StartCoroutine( "PlaceSelectedBoostPowers");
				
			}else
			{
				// With no boosts to place, input is enabled straight away and the match hint
				// indicator starts.
				Singleton<InputController>.Instance.EnableInput();
				Singleton<InputController>.Instance.EnableInput ();
				MatchIndicator.instance.StartHint ();
				
			}
			
		}
		
		// After a final 1.5 scaled-second delay, tutorial levels are unpaused here. The exception
		// is while helpMatchBoss3Stage is 1, when the level 161 tutorial keeps the game paused
		// itself.
		yield return new WaitForSeconds (1.5f*TimeDecreaseFactor);
		
		if (helpLevel && !isStorystep && helpMatchBoss3Stage != 1) {
			GamePlayUI.instance.isGamePaused = false;
		}
		// Marks loading as complete for every level type, once all earlier waits have finished.
		GamePlayUI.instance.isGameLoadedSuccessfully = true;
		// Background music starts only when the static instance has been assigned.
		if(instance != null)
		{
			onGameplayBgSound();
		}

		// Asks the input handler to run its delete-animator event now that the board is settled.
		GamePlayInput.instance.InvokeDeleteAnimatorEvent ();
		if (GamePlayUI.instance.CatCharacter != null)
		{
            // Any cat path object left from an earlier setup is destroyed before a new one is
            // loaded from Resources. The new object is parented to this object at unit scale and
            // starts inactive. catPathAnimation then repeats every 15 seconds after a 10-second
            // start.
            if (cat_path != null)
            {
                Destroy(cat_path);
                cat_path = null;
            }
            cat_path = (GameObject)Instantiate(Resources.Load("GamePlay/cat_path_demo"));
			cat_path.transform.SetParent(transform);
			cat_path.transform.localScale = Vector3.one;
			cat_path.SetActive(false);
            InvokeRepeating("catPathAnimation", 10f, 15f);
		}
		// The honey idol animation is started by name and runs on its own, so setup does not wait
		// for it.
		StartCoroutine ("HoneyIdolAnimation");
	}

}
