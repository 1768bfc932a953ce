/*
 * Runs the follow-up work after a player move settles, as one coroutine on the partial GamePlay
 * class that reads and writes many shared fields. It restores block visuals and, in quest mode,
 * scrolls the board to follow the ghost and fills the stick indicator. It then resets per-move
 * counters and scores downgraded six-layer blocks. For a counted move it also updates the move
 * counter, decides win or loss, and schedules top spawns, infection, boss attacks and
 * moving-object spawns. Finally it may advance to the next board, then either finishes the level
 * or re-enables input and starts hints and tutorials.
 */
using System;
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using LannoLin.Controllers;
using LannoLin;

public partial class GamePlay : MonoBehaviour
{
	/// <summary>
	/// countMove marks a move that consumes the move counter and drives the per-move schedules;
	/// affected alone only triggers the rainbow pruning and the satisfaction block. Callers must
	/// yield on this coroutine, because it waits on several nested coroutines before input is
	/// restored near the end.
	/// </summary>
	public IEnumerator afterMove (bool countMove = false, bool affected = true)
	{
		// Every usable block gets its root shown and its rotation reset. Comparing a value with
		// Mathf.Clamp of itself is a range test: 45 clamps to 45 and passes, while 52 clamps to 51
		// and fails. So only candies on types 42–51 or 91–93 are re-shown.
		foreach (BlockManager block in totalUsebleBlockList) {
			if (block._Block != null) {
				block._Block.Find ("root").gameObject.SetActive (true);
				block._Block.Find ("root").eulerAngles = new Vector3 (0f, 0f, 0f);
			}
			if (block._Block != null) {
				if (block._BlockType == Mathf.Clamp (block._BlockType, 42, 51) || block._BlockType == Mathf.Clamp (block._BlockType, 91, 93)) {
					if ((GameObject)block._Candy != null) {
						block._Candy.SetActive (true);
					}
				}
			}
		}
		if (LevelReader.instance.CheckQuestMode) {
			if (LevelReader.instance.CheckQuestMode) {
				// The cage-mode step finishes before the ghost position is read below, since it
				// may move the ghost.
				yield return StartCoroutine ("CageModeAfterMove");
			}
			// Rows added as spacing for the cage are excluded, so ActualBoardRow is the last real
			// playable row plus one.
			ActualBoardRow = TotalRowCount - LevelReader.instance.CurrentAddedSpaceRowForCage;
			StartBlockGhost = GetGhost.ghost;
			// The ghost is advanced to whatever GetEndBlockOfGhost reports, and all scrolling
			// below is measured from that block's row.
			BlockManager EndBlock = GetEndBlockOfGhost (GetGhost.ghost);
			if (EndBlock != GetGhost.ghost) {
				GetGhost.ghost = EndBlock;
			}
			// The stick indicator fills by the rows the ghost advanced. On the first call,
			// CheckStick makes the baseline TotalRowCount - 1. After that, the previous ghost row
			// is the baseline. For example, a ghost moving from row 20 to row 17 fills 3.
			if (GetGhost.ghost._RowID != ActualBoardRow - 1) {
				if (CheckStick) {
					CheckStick = false;
					StickBarFillTemp = GetGhost.ghost._RowID;
					StickBarFill = TotalRowCount - 1;
				} else {
					StickBarFill = StickBarFillTemp;
					StickBarFillTemp = GetGhost.ghost._RowID;
				}
				yield return StartCoroutine (OnStickIndicatorFill (StickBarFill - StickBarFillTemp));
			}
			// LastRowView is how many rows the view should have scrolled, capped so the view never
			// passes the last real row. For example, with ActualBoardRow 30, ghost row 10, a row
			// difference of 3 and 15 rows shown, it starts at 17 and is reduced by t2 = 2 to 15.
			if (ActualBoardRow - GetGhost.ghost._RowID - Constants.RowDiffrenceOfGhost > 0) {
				LastRowView = ActualBoardRow - GetGhost.ghost._RowID - Constants.RowDiffrenceOfGhost;
				int t2 = LastRowView + Constants.HowManyRowShowOfGhost - ActualBoardRow;
				if (t2 > 0) {
					LastRowView = LastRowView - t2;
				}
				// i is the lowest row index that newly enters view: HigherBoundry minus the rows
				// scrolled since last time, minus one extra row when positive. Rows from
				// HigherBoundry down to i are activated before the tween reveals them.
				int i = TakeBoundry.HigherBoundry - (LastRowView - LastStatus);
				if (i > 0) {
					i--;
				}
				for (int row = TakeBoundry.HigherBoundry; row >= i; row--) {
					for (int column = 0; column < TotalColumnCount; column++) {
						if (_BlockList [row] [column]._Block != null) {
							_BlockList [row] [column]._Block.gameObject.SetActive (true);
							_BlockList [row] [column]._Block.transform.Find ("root").gameObject.SetActive (true);
							// Candies whose block type is in BlockCandyNoDisplay stay hidden even
							// when their block is shown.
							if ((GameObject)_BlockList [row] [column]._Candy != null && !BlockCandyNoDisplay.Contains (_BlockList [row] [column]._BlockType)) {
								_BlockList [row] [column]._Candy.SetActive (true);
							}
						}
					}
				}
				// LastStatus 0 means nothing has scrolled yet, so the whole LastRowView is applied
				// to both boundaries and the board offset. Distance is ObjectBaseScale per row and
				// the iTween speed is SpeedIncreaseFactor per row. The tween duration therefore
				// stays the same however many rows move. removeBlockAnim runs on completion.
				if (LastStatus == 0) {
					LastStatus = LastRowView;
					TakeBoundry.LowerBoundry -= LastStatus;
					TakeBoundry.HigherBoundry -= LastStatus;
					Vector3 temp = GamePlayUI.instance.GamePlayRootPanel.transform.Find ("Board").gameObject.transform.localPosition;
					Vector3 temp1 = new Vector3 (temp.x, temp.y - ObjectBaseScale * LastStatus, temp.z);
					Ghost.transform.Find ("fairy_diamondStick/trail").gameObject.SetActive (false);
					if (LastStatus != 0) {
						iTween.MoveTo (GamePlayUI.instance.GamePlayRootPanel.transform.Find ("Board").gameObject, iTween.Hash ("y", temp1.y, "easetype", iTween.EaseType.linear, "oncompletetarget", gameObject, "oncomplete", "removeBlockAnim", "islocal", true, "speed", SpeedIncreaseFactor * LastStatus));
						MatchIndicator.instance.initPossibleMoveChecker ();
					}
				} else {
					// On later scrolls only the difference from the previous LastRowView is
					// applied. LastStatus is updated afterwards so the next call measures from
					// here.
					TakeBoundry.LowerBoundry -= LastRowView - LastStatus;
					TakeBoundry.HigherBoundry -= LastRowView - LastStatus;
					Vector3 temp = GamePlayUI.instance.GamePlayRootPanel.transform.Find ("Board").gameObject.transform.localPosition;
					Vector3 temp1 = new Vector3 (temp.x, temp.y - ObjectBaseScale * (LastRowView - LastStatus), temp.z);
					Ghost.transform.Find ("fairy_diamondStick/trail").gameObject.SetActive (false);
					// A zero difference starts no tween and no possible-move check.
					if (LastRowView - LastStatus != 0) {
						iTween.MoveTo (GamePlayUI.instance.GamePlayRootPanel.transform.Find ("Board").gameObject, iTween.Hash ("y", temp1.y, "easetype", iTween.EaseType.linear, "oncompletetarget", gameObject, "oncomplete", "removeBlockAnim", "islocal", true, "speed", SpeedIncreaseFactor * (LastRowView - LastStatus)));
						MatchIndicator.instance.initPossibleMoveChecker ();
					}
					LastStatus = LastRowView;
				}
			}
			// The row window used elsewhere (Departure to Boarding) follows the scrolled
			// boundaries. The alternative uses 9-row board offsets.
			if (LevelReader.instance.CheckQuestMode) {
				Departure = TakeBoundry.HigherBoundry;
				Boarding = TakeBoundry.LowerBoundry;
			} else {
				Departure = (GamePlayUI.instance.CurrentBoard - 1) * 9;
				Boarding = TotalRowCount + (GamePlayUI.instance.CurrentBoard - 1) * 9;
			}
		}
		// These counters gather per-move sound and effect totals. They are zeroed before the
		// checks below, so each move starts from zero.
		OneLayer = 0;
		TwoLayer = 0;
		ThreeLayer = 0;
		PopCornChocolateCount = 0;
		PopCornCount = 0;
		CollectCandySoundCount = 0;
		HitCandySoundCount = 0;
		WallNutFull = 0;
		WallNutHalf = 0;
		WireCandyBreak = 0;
		MoldJellySoundFlag = true;
		MultiColorStickBreak = 0;
		CageBreakSound = 0;
		WoodenTopCount = 0;
		WoodenBreakCount = 0;
		ParachuteCollectSound = 0;
		ParachuteCollect1Sound = 0;
		ParachuteCollect2Sound = 0;
		generateBunchCandyNo.Clear ();
		isBoardChanged = false;
		BossThrowCrystlePowerFlag = false;
		PowerMultiplier = 1;
		fishCollectCombo = 1;
		boss_hit_splash_z = -7.5f;
		// When fire does not change the board, it is handled here. Otherwise it is handled after
		// any board change further down. onFireClick runs only when fewer than two edge-match
		// blocks exist.
		if (!onfirechangesboardFlag) {
			if (EdgeMatchBlocks.Count < 2) {
				yield return StartCoroutine ("onFireClick", false);
			}
			onFireBarFill (-1, null);
		}
		doneFromTopForMove.Clear ();
		Bombcount = 0;
		BombcountAnim = 0;
		int helpMatchPowerCombShow = -1;
		totalbossAttackBlock = 0;
		List<BlockManager> helpMatchPowerCombcount = new List<BlockManager> ();
		// One pass does three jobs: it counts bomb candies (tag "3" on types 42–51), gathers
		// tutorial candidates, and counts blocks whose type is a boss-attack type.
		foreach (BlockManager block in totalBlockList) {
			if ((GameObject)block._Candy != null && block._Candy.tag == "3" && block._BlockType > 41 && block._BlockType < 52) {
				Bombcount++;
			}
			// Candidates are gathered only outside quest mode, on levels 5–10, while the tutorial
			// flag is set and no help is shown, and while either tutorial's PlayerPrefs counter is
			// still zero.
			if (!LevelReader.instance.CheckQuestMode && UserProfile.CurrentLevel > 4 && UserProfile.CurrentLevel < 11 && helpMatchPowerCombFlag && !GamePlayUI.instance.isHelpOnScreen) {
				if (PlayerPrefs.GetInt ("helpMatchPowerCombWithoutRainbowCount", 0) < 1 || PlayerPrefs.GetInt ("helpMatchPowerCombWithRainbowCount", 0) < 1) {
					if ((GameObject)block._Candy != null && block._BlockType > 41 && block._BlockType < 52) {
						// && binds tighter than ||. The rainbow-counter condition therefore
						// applies only to tag "4". Tags "1", "2", "37", "38" and "3" are added
						// whenever the outer checks pass.
						if (block._Candy.tag == "1" || block._Candy.tag == "2" || block._Candy.tag == "37" || block._Candy.tag == "38" || block._Candy.tag == "3" || block._Candy.tag == "4" && PlayerPrefs.GetInt ("helpMatchPowerCombWithRainbowCount", 0) < 1) {
							helpMatchPowerCombcount.Add (block);
						}
					}
				}
			}
			if (bossAttackBlockType.Contains (block._BlockType)) {
				totalbossAttackBlock++;
			}
		}
		// A block can appear several times in sixLayerDowngraded. Each distinct block scores count
		// squared times 1000, so a block listed 3 times adds 9000. tempLayer stops a block from
		// being scored twice, and the list is emptied so nothing carries into the next move.
		if (sixLayerDowngraded.Count > 0)
		{
			List<BlockManager> tempLayer=new List<BlockManager> ();
			foreach (BlockManager block in sixLayerDowngraded) {
				if (!tempLayer.Contains (block)) {
					int count = 0;
					tempLayer.Add (block);
					foreach (BlockManager gass in sixLayerDowngraded) {
						if (block == gass) {
							count++;
						}
					}
					AddScore (count * count * 1000, new Vector3 (), "-1");
				}
			}
			sixLayerDowngraded.Clear ();
		}
		// Every entry still non-null under Unity's comparison is removed from rainbowList. A
		// separate list is used so rainbowList is not changed while it is being enumerated.
		if (affected || countMove) {
			List<GameObject> rainbowList1 = new List<GameObject> ();
			foreach (GameObject rainbow in rainbowList) {
				if (rainbow != null) {
					rainbowList1.Add (rainbow);
				}
			}
			foreach (GameObject rainbow in rainbowList1) {
				rainbowList.Remove (rainbow);
			}
			rainbowList1.Clear ();
		}
		// askedOnce is set once the level-complete path runs, so counted work stops after
		// completion. checkColumns is raised before the moving-object scan, and objects are moved
		// only after that scan finishes.
		if (countMove && !askedOnce) {
			checkColumns = true;
			yield return StartCoroutine (checkForMovingObject ());
			yield return StartCoroutine (MoveMovingObject ());
			// The move counter is skipped while a power is in use. The whole block is skipped when
			// totalMoves is -1.
			if (GamePlayUI.instance.totalMoves != -1)
                  {
				if (!GamePlayUI.instance.isPowerInUse)
					reduceMoveCounter ();
				if (GamePlayUI.instance.moveCount <= 0) {
					// A true objective entry blocks completion. Indices 0–2 are always tested, 3–8
					// and 10 only when the array is long enough, and index 9 is never tested. All
					// false means the level is complete. Any true entry means game over.
					if (!objectives [0] && !objectives [1] && !objectives [2] && (objectives.Length > 3 ? !objectives [3] : true) && (objectives.Length > 4 ? !objectives [4] : true) && (objectives.Length > 5 ? !objectives [5] : true) && (objectives.Length > 6 ? !objectives [6] : true) && (objectives.Length > 7 ? !objectives [7] : true) && (objectives.Length > 8 ? !objectives [8] : true) && (objectives.Length > 10 ? !objectives [10] : true)) {
						gameComplete = true;
						powercombinationFlagGameComplete = true;
						GamePlayUI.instance.ClosePausedScreen ();
					} else {
						gameOver = true;
						if (FairyAnimationController.instance != null) {
							FairyAnimationController.instance.FairySadAnimation (0);
						}
						if (RabbitAnimationController.instance != null) {
							RabbitAnimationController.instance.RabbitLevelFail (0);
						}
						if (CatAnimationController.instance != null) {
							CatAnimationController.instance.CatLevelFail (0);
						}
						// If a boss is mid thunder-shock hit, its fail animation waits 2 ×
						// TimeDecreaseFactor seconds. Only the first boss controller found is
						// used.
						if (Boss1AnimationController.instance != null) {
							if (Boss1AnimationController.instance.skeletonAnimation.state.ToString ().Equals ("Boss_Blue_Hit_By_Thunder_Shock")) {
								yield return new WaitForSeconds (TimeDecreaseFactor * 2);
							}
							Boss1AnimationController.instance.Boss1LevelFail ();
						} else if (Boss2AnimationController.instance != null) {
							if (Boss2AnimationController.instance.skeletonAnimation.state.ToString ().Equals ("Boss_Orange_Hit_By_Thunder_Shock")) {
								yield return new WaitForSeconds (TimeDecreaseFactor * 2);
							}
							Boss2AnimationController.instance.Boss2LevelFail ();
						} else if (Boss3AnimationController.instance != null) {
							if (Boss3AnimationController.instance.skeletonAnimation.state.ToString ().Equals ("Boss_Pink_Hit_By_Thunder_Shock")) {
								yield return new WaitForSeconds (TimeDecreaseFactor * 2);
							}
							Boss3AnimationController.instance.Boss3LevelFail ();
						}
					}
				}
			}
			// The top-spawn schedules are dropped only when every topCounts entry is zero and
			// nothing is queued to fall.
			if (topCounts.Count > 0) {
				bool flagToResetTopCounts = true;
				for (int i = 0; i < topCounts.Count; i++) {
					if (topCounts [i] != 0) {
						flagToResetTopCounts = false;
						break;
					}
				}
				if (flagToResetTopCounts && fromTopIdToFall.Count == 0) {
					topNo.Clear ();
					topCounts.Clear ();
					topInterval.Clear ();
				} else 
				{
					// newCandyCounter is moves used plus one. For example, totalMoves 20 with
					// moveCount 14 gives 7.
					newCandyCounter = GamePlayUI.instance.totalMoves - GamePlayUI.instance.moveCount + 1;
					for (int i2 = 0; i2 < topCounts.Count; i2++) {
						List<int> tempTopInterval = new List<int> ();
						bool tempInterval = false;
						// An interval string longer than two characters is a slash list, and its
						// first entry is the interval currently in force. For example, "3/5/4"
						// with counter 6 is due (6 % 3 == 0) and becomes "5/4". A single "12" is
						// parsed as one value.
						if (topInterval [i2].ToString ().Length > (2)) {
							tempTopInterval = topInterval [i2].Split ('/').Select (int.Parse).ToArray ().ToList ();
							tempInterval = true;
						} else {
							tempTopInterval.Add (int.Parse (topInterval [i2]));
						}
						// An index already queued is not added again.
						if (newCandyCounter % tempTopInterval [0] == 0 && !fromTopIdToFall.Contains (i2)) {
							if (adddealy) {
								adddealy = false;
							}
							if (tempInterval) {
								topInterval [i2] = topInterval [i2].Remove (0, tempTopInterval [0].ToString ().Length + 1);
							}
							fromTopIdToFall.Add (i2);
						}
					}
				}
			}
			if (infect && InfectedBlocks.Count > 0) {
				yield return StartCoroutine (InfectBlocks ());
			}
			// BossDizzinessFlag steps 1 → 2 → 0, and reaching 0 ends the boss's dizziness. Boss3
			// sets 3 instead, which clears to 0 one move later. Attacks below only start at 0.
			if (bossAttackInterval != 0) {
				if (BossDizzinessFlag == 1) {
					BossDizzinessFlag++;
				} else if (BossDizzinessFlag == 2) {
					BossDizzinessFlag = 0;
					if (Boss1AnimationController.instance != null) {
						Boss1AnimationController.instance.Boss1DizzinessEnd ();
					} else if (Boss2AnimationController.instance != null) {
						Boss2AnimationController.instance.Boss2DizzinessEnd ();
					} else if (Boss3AnimationController.instance != null) {
						BossDizzinessFlag = 3;
						Boss3AnimationController.instance.Boss3DizzinessEnd ();
					}
				} else if (BossDizzinessFlag == 3) {
					BossDizzinessFlag = 0;
				}
				// The more-than-half test uses integer division: with 25 usable blocks the limit
				// is 12, so 13 or more attack blocks count.
				bool moreThenHalf = totalbossAttackBlock > (totalUsebleBlockList.Count / 2);
				// An attack is due when moves used is a multiple of bossAttackInterval, or when
				// any boss tutorial is at stage 2. The first two tutorials add a one-unit wait
				// first.
				if ((GamePlayUI.instance.totalMoves - GamePlayUI.instance.moveCount) % bossAttackInterval == 0 || (Constants.showHelp && helpMatchBossStage == 2) || (Constants.showHelp && helpMatchBoss2Stage == 2) || (Constants.showHelp && helpMatchBoss3Stage == 2)) {
					if (BossDizzinessFlag == 0 && !gameComplete) {
						bool attack = true;
						if ((Constants.showHelp && helpMatchBossStage == 2) || (Constants.showHelp && helpMatchBoss2Stage == 2)) {
							yield return new WaitForSeconds (TimeDecreaseFactor * 1f);
						}
						// While attack blocks exceed half the board, due attacks alternate. A
						// skipped attack sets bossAttackAvailableMoreThenHalf so the next one goes
						// through, and that one clears it again.
						if (moreThenHalf) {
							if (!bossAttackAvailableMoreThenHalf) {
								attack = false;
								bossAttackAvailableMoreThenHalf = true;
							} else {
								bossAttackAvailableMoreThenHalf = false;
							}
						}
						if (attack) {
							if (Boss1AnimationController.instance != null) {
								Boss1AnimationController.instance.BoosPowerThrow (true);
							} else if (Boss2AnimationController.instance != null) {
								Boss2AnimationController.instance.BoosPowerThrow (true);
							} else if (Boss3AnimationController.instance != null) {
								Boss3AnimationController.instance.BoosPowerThrow (true);
							}
							yield return StartCoroutine (selectRandomBlock ());
						}
					}
				} else if ((GamePlayUI.instance.totalMoves - GamePlayUI.instance.moveCount) % bossAttackInterval == bossAttackInterval - 1) {
					if (BossDizzinessFlag == 0 || BossDizzinessFlag == 3) {
						if (!gameComplete) {
							bool attack = true;
							if (moreThenHalf) {
								if (!bossAttackAvailableMoreThenHalf) {
									attack = false;
								}
							}
							if (attack) {
								if (Boss1AnimationController.instance != null) {
									Boss1AnimationController.instance.BoosPowerThrow (false);
								} else if (Boss2AnimationController.instance != null) {
									Boss2AnimationController.instance.BoosPowerThrow (false);
								} else if (Boss3AnimationController.instance != null) {
									Boss3AnimationController.instance.BoosPowerThrow (false);
								}
							}
						}
					}
				}
			}
			// This flag is shared by the top and bottom schedules. At most one extra add-move
			// spawn happens per move, and the top list gets first chance.
			bool addedFromAddMove = false;
			// The topMovingObj lists are parallel, indexed together by schedule. Interval strings
			// are consumed the same way as the top-spawn intervals, counted against moves used.
			if (topMovingObjId.Count > 0) {
				// This local shadows the field of the same name used above, so the indices
				// gathered here never touch the top-fall queue.
				List<int> fromTopIdToFall = new List<int> ();
				for (int i = 0; i < topMovingObjId.Count; i++) {
					List<int> tempTopInterval = new List<int> ();
					bool tempInterval = false;
					if (topMovingObjInterval [i].Length > (2)) {
						tempTopInterval = topMovingObjInterval [i].Split ('/').Select (int.Parse).ToArray ().ToList ();
						tempInterval = true;
					} else {
						tempTopInterval.Add (int.Parse (topMovingObjInterval [i]));
					}
					if ((GamePlayUI.instance.totalMoves - GamePlayUI.instance.moveCount) % tempTopInterval [0] == 0) {
						if (tempInterval) {
							topMovingObjInterval [i] = topMovingObjInterval [i].Remove (0, tempTopInterval [0].ToString ().Length + 1);
						}
						fromTopIdToFall.Add (i);
					} else if (movingUpObjectList.Count == 0 && movingDownObjectList.Count == 0 && !addedFromAddMove) {
						if (topMovingObjAddMove [i] != 0) {
							if (topMovingObjAddCounter [i] == 0) {
								addedFromAddMove = true;
								fromTopIdToFall.Add (i);
								topMovingObjAddCounter [i] = topMovingObjAddMove [i];
							} else {
								topMovingObjAddCounter [i]--;
							}
						}
					} else {
						topMovingObjAddCounter [i] = topMovingObjAddMove [i];
					}
				}
				// Candidates are plain candies (tag "0", types 42–51) in entry columns, grouped by
				// row from the top row down. Each due schedule takes a random candy from the
				// topmost remaining row and turns it into moving-object type id + 1. An empty row
				// group is dropped. When no candidates remain, the spawn and its count decrement
				// are both skipped.
				if (fromTopIdToFall.Count > 0) {
					List<List<BlockManager>> tempvar = new List<List<BlockManager>> ();
					for (int row = 0; row < TotalRowCount; row++) {
						List<BlockManager> list = new List<BlockManager> ();
						for (int column = 0; column < TotalColumnCount; column++) {
							if (_BlockList [row] [column]._BlockType > 2 && topMovingObjEntryColumn.Contains (column.ToString ())) {
								BlockManager topBlock = _BlockList [row] [column];
								if ((GameObject)topBlock._Candy != null && topBlock._Candy.tag == "0" && topBlock._BlockType > 41 && topBlock._BlockType < 52) {
									list.Add (topBlock);
								}
							}
						}
						if (list.Count > 0) {
							tempvar.Add (list);
						}
					}
					List<int> movingObjectDone = new List<int> ();
					foreach (int index in fromTopIdToFall) {
						if (tempvar.Count > 0) {
							List<BlockManager> movingNeighbourCandy = tempvar [0];
							ShuffleGenericList<BlockManager> (movingNeighbourCandy);
							topMovingObjCount [index]--;
							if (topMovingObjCount [index] == 0) {
								movingObjectDone.Add (topMovingObjId [index]);
							}
							// Hints stop and input is disabled before the object is generated.
							MatchIndicator.instance.StopHint ();
							Singleton<InputController>.Instance.DisableInput ();
							GenerateMovingObj (movingNeighbourCandy [0]._Candy, topMovingObjId [index] + 1, true);
							if (!affectedBlockTemp.Contains (movingNeighbourCandy [0])) {
								affectedBlockTemp.Add (movingNeighbourCandy [0]);
							}
							movingNeighbourCandy.RemoveAt (0);
							if (movingNeighbourCandy.Count == 0) {
								tempvar.RemoveAt (0);
							}
						}
					}
					// Finished schedules are removed by looking up their id. Each removal shifts
					// later indices, so the lookup keeps every parallel list aligned.
					foreach (int removeFromFromTopList in movingObjectDone) {
						int index = topMovingObjId.IndexOf (removeFromFromTopList);
						topMovingObjId.RemoveAt (index);
						topMovingObjCount.RemoveAt (index);
						topMovingObjInterval.RemoveAt (index);
						topMovingObjAddMove.RemoveAt (index);
						topMovingObjAddCounter.RemoveAt (index);
					}
				}
			}
			// This mirrors the top schedule for objects entering from the bottom. Rows are scanned
			// from the bottom up, and the extra true argument marks the bottom entry.
			if (bottomMovingObjId.Count > 0) {
				List<int> fromTopIdToFall = new List<int> ();
				for (int i = 0; i < bottomMovingObjId.Count; i++) {
					List<int> tempTopInterval = new List<int> ();
					bool tempInterval = false;
					if (bottomMovingObjInterval [i].Length > (2)) {
						tempTopInterval = bottomMovingObjInterval [i].Split ('/').Select (int.Parse).ToArray ().ToList ();
						tempInterval = true;
					} else {
						tempTopInterval.Add (int.Parse (bottomMovingObjInterval [i]));
					}
					if ((GamePlayUI.instance.totalMoves - GamePlayUI.instance.moveCount) % tempTopInterval [0] == 0) { 
						if (tempInterval) {
							bottomMovingObjInterval [i] = bottomMovingObjInterval [i].Remove (0, tempTopInterval [0].ToString ().Length + 1);
						}
						fromTopIdToFall.Add (i);
					} else if (movingUpObjectList.Count == 0 && movingDownObjectList.Count == 0 && !addedFromAddMove) {
						if (bottomMovingObjAddMove [i] != 0) {
							if (bottomMovingObjAddCounter [i] == 0) {
								addedFromAddMove = true;
								fromTopIdToFall.Add (i);
								bottomMovingObjAddCounter [i] = bottomMovingObjAddMove [i];
							} else {
								bottomMovingObjAddCounter [i]--;
							}
						}
					} else {
						bottomMovingObjAddCounter [i] = bottomMovingObjAddMove [i];
					}
				}
				if (fromTopIdToFall.Count > 0) {
					List<List<BlockManager>> tempvar = new List<List<BlockManager>> ();
					for (int row = TotalRowCount - 1; row >= 0; row--) {
						List<BlockManager> list = new List<BlockManager> ();
						for (int column = 0; column < TotalColumnCount; column++) {
							if (_BlockList [row] [column]._BlockType > 2 && bottomMovingObjEntryColumn.Contains (column.ToString ())) {
								BlockManager topBlock = _BlockList [row] [column];
								if ((GameObject)topBlock._Candy != null && topBlock._Candy.tag == "0" && topBlock._BlockType > 41 && topBlock._BlockType < 52) {
									list.Add (topBlock);
								}
							}
						}
						if (list.Count > 0) {
							tempvar.Add (list);
						}
					}
					List<int> movingObjectDone = new List<int> ();
					foreach (int index in fromTopIdToFall) {
						if (tempvar.Count > 0) {
							List<BlockManager> movingNeighbourCandy = tempvar [0];
							ShuffleGenericList<BlockManager> (movingNeighbourCandy);
							bottomMovingObjCount [index]--;
							if (bottomMovingObjCount [index] == 0) {
								movingObjectDone.Add (bottomMovingObjId [index]);
							}
							MatchIndicator.instance.StopHint ();
							Singleton<InputController>.Instance.DisableInput ();
							GenerateMovingObj (movingNeighbourCandy [0]._Candy, bottomMovingObjId [index] + 1, true, true);
							if (!affectedBlockTemp.Contains (movingNeighbourCandy [0])) {
								affectedBlockTemp.Add (movingNeighbourCandy [0]);
							}
							movingNeighbourCandy.RemoveAt (0);
							if (movingNeighbourCandy.Count == 0) {
								tempvar.RemoveAt (0);
							}
						}
					}
					foreach (int removeFromFromTopList in movingObjectDone) {
						int index = bottomMovingObjId.IndexOf (removeFromFromTopList);
						bottomMovingObjId.RemoveAt (index);
						bottomMovingObjCount.RemoveAt (index);
						bottomMovingObjInterval.RemoveAt (index);
						bottomMovingObjAddMove.RemoveAt (index);
						bottomMovingObjAddCounter.RemoveAt (index);
					}
				}
			}
			// The satisfaction popup needs more than 2 matches, no "no possible move" clone under
			// this object, and no boss attack. With any tag "13" candy present, the lowest tier
			// needs 4 matches instead of 3. Above 5 it shows tier 2, and above 7 tier 3.
			if (matches > 2 && !transform.Find ("noPossibleMove_en(Clone)") && !transform.Find ("noPossibleMove(Clone)") && !bossAttacked) {
				int visited = 2;
				if (matches > 2) {
					visited = totalUsebleBlockList.FindIndex (o => o._Candy != null && o._Candy.tag == "13") == -1 ? 2 : 3;
				}
				if (matches > 7) {
					StartCoroutine (showSatisfaction (3));
				} else if (matches > 5) {
					StartCoroutine (showSatisfaction (2));
				} else if (matches > visited) {
					StartCoroutine (showSatisfaction (1));
				}
			}
			// matches resets only on counted or affected moves.
			matches = 0;
		}
		// The next board is allowed only if no remaining target for any active order or objective
		// is found in the current board's rows. Each board is 9 rows further down, so board 2
		// scans rows 9 to TotalRowCount + 8.
		bool changeBoardFlag = false;
		if (!LevelReader.instance.CheckQuestMode && GamePlayUI.instance.TotalBoard > 1 && !gameComplete) {
			changeBoardFlag = true;
			for (int row = ((GamePlayUI.instance.CurrentBoard - 1) * 9); row < TotalRowCount + ((GamePlayUI.instance.CurrentBoard - 1) * 9); row++) {
				for (int column = 0; column < TotalColumnCount; column++) {
					for (int i = 0; i < orderNo.Count; i++) {
						if (orderNo [i] == 30 && objBCounter >= 0) {
							BlockManager needToSearch = _BlockList [row] [column];
							if (needToSearch != null && needToSearch._Candy != null && needToSearch._Candy.tag == "21") {
								changeBoardFlag = false;
							}
						}
						if (orderNo [i] == 42 || orderNo [i] == 54) {
							if (collectibleCounter >= 0) {
								BlockManager needToSearch = _BlockList [row] [column];
								if(needToSearch != null && needToSearch._Candy != null){
									if (needToSearch._Candy.tag == "31" || needToSearch._Candy.tag == "34") {
										changeBoardFlag = false;
									}
								}
							}
						}
						if (orderNo [i] == 52 && strawberryCounter >= 0) {
							BlockManager needToSearch = _BlockList [row] [column];
							if (needToSearch != null && needToSearch._Candy != null && needToSearch._Candy.tag == "35") {
								changeBoardFlag = false;
							}
						}
						if (orderNo [i] == 43 && totalJam >= 0) {
							BlockManager needToSearch = _BlockList [row] [column];
							if (needToSearch != null) {
								if (needToSearch._BlockType == 46 || needToSearch._BlockType == 47) {
									// A jam block type (46 or 47) without a JamObj child under its
									// root still counts as unfinished.
									Transform jams = needToSearch._Block.gameObject.transform.Find ("root");
									if (jams.Find ("JamObj") == null) {
										changeBoardFlag = false;
									}
								}
							}
						}
						if (orderNo [i] == 34 && sixLayerCounter >= 0) {
							BlockManager needToSearch = _BlockList [row] [column];
							if (needToSearch != null) {
								if (needToSearch._BlockType == 15 || needToSearch._BlockType == 16 || needToSearch._BlockType == 17 || needToSearch._BlockType == 33 || needToSearch._BlockType == 34 || needToSearch._BlockType == 35) {
									changeBoardFlag = false;
								}
							}
						}
						if (orderNo [i] == 21 && ObjectBreakCounter >= 0) {
							BlockManager needToSearch = _BlockList [row] [column];
							if (needToSearch != null && needToSearch._Candy != null && needToSearch._Candy.tag == "8") {
								changeBoardFlag = false;
							}
						}
						if ((orderNo [i] == 22) && colorBlastCounter >= 0) {
							BlockManager needToSearch = _BlockList [row] [column];
							if (needToSearch != null && needToSearch._Candy != null && needToSearch._Candy.tag == "13") {
								changeBoardFlag = false;
							}
						}
						if ((orderNo [i] == 44) && goalCounter >= 0) {
							BlockManager needToSearch = _BlockList [row] [column];
							// A goal candy blocks the board change only while the current board's
							// goal path has more than one block.
							if (needToSearch != null && needToSearch._Candy != null && needToSearch._Candy.tag == "32" && NewGoalPathBlockList [GamePlayUI.instance.CurrentBoard - 1].Count > 1) {	
								changeBoardFlag = false;
							}
						}
					}
					if (ingCounter > 0 && objectives [5]) {
						BlockManager needToSearch = _BlockList [row] [column];
						if (needToSearch != null && needToSearch._Candy != null && needToSearch._Candy.tag == "16") {
							changeBoardFlag = false;
						}
					}

					if (jellyCounter > 0 && objectives [1]) {
						BlockManager needToSearch = _BlockList [row] [column];
						if (needToSearch != null) {
							if (needToSearch._BlockType == 9 || needToSearch._BlockType == 10 || needToSearch._BlockType == 12 || needToSearch._BlockType == 13 || needToSearch._BlockType == 27 || needToSearch._BlockType == 28 || needToSearch._BlockType == 30 || needToSearch._BlockType == 31 || needToSearch._BlockType == 39 || needToSearch._BlockType == 40 || needToSearch._BlockType == 42 || needToSearch._BlockType == 43 || needToSearch._BlockType == 44 || needToSearch._BlockType == 45) {
								changeBoardFlag = false;
							}
						}
					}
					if (stoneCounter > 0 && objectives [3]) {
						BlockManager needToSearch = _BlockList [row] [column];
						if (needToSearch != null) {
							if (needToSearch._BlockType == 9 || needToSearch._BlockType == 10 || needToSearch._BlockType == 11 || needToSearch._BlockType == 12 || needToSearch._BlockType == 13 || needToSearch._BlockType == 14 || needToSearch._BlockType == 27 || needToSearch._BlockType == 28 || needToSearch._BlockType == 29 || needToSearch._BlockType == 30 || needToSearch._BlockType == 31 || needToSearch._BlockType == 32) {
								changeBoardFlag = false;
							}
						}
					}
					if (princessCounter > 0 && objectives [4]) {
						BlockManager needToSearch = _BlockList [row] [column];
						if (needToSearch != null && needToSearch._Block != null) {
							Transform princesss = needToSearch._Block.gameObject.transform.Find ("princess");
							if (princesss != null) {
								changeBoardFlag = false;
							}
						}
					}
				}
			}
		}
		// changeBoardFlagCall makes changeBoard start once, and the game is paused before it runs.
		if (changeBoardFlag && GamePlayUI.instance.CurrentBoard < GamePlayUI.instance.TotalBoard && !changeBoardFlagCall) {
			GamePlayUI.instance.isGamePaused = true;
			changeBoardFlagCall = true;
			yield return StartCoroutine ("changeBoard");
		}
		if (onfirechangesboardFlag) {
			if (EdgeMatchBlocks.Count < 2) {
				yield return StartCoroutine ("onFireClick", false);
			}
			onFireBarFill (-1, null);
		}
		// Completion is handled once. Cage mode reports the remaining moves and the ghost's block
		// to the UI, and any other mode starts SugerCrush.
		if (gameComplete && !askedOnce) {
			gameOver = false;
			askedOnce = true;
			Singleton<InputController>.Instance.DisableInput ();
			if (GamePlayUI.instance.IsCageMode) {
				GamePlayUI.instance.CageModeMoveCount = GamePlayUI.instance.moveCount;
				BlockManager ghostEnd = GetGhost.ghost;
				GamePlayUI.instance.CallCageModeLevelComplete (ghostEnd, true);
			} else {
				StartCoroutine ("SugerCrush");
			}
		} else {
			// Pending boost powers are placed once at least five plain candies (types 42–47, tag
			// "0") are on the board. Otherwise they wait for a later move.
			if (shouldCallBoostPowers) {
				int normalCandyCounts = 0;
				foreach (BlockManager block in totalUsebleBlockList) {
					if (block != null && block._Candy != null && block._BlockType > 41 && block._BlockType < 48 && block._Candy.tag == "0") {
						normalCandyCounts++;
					}
				}
				if (normalCandyCounts >= 5) {
					shouldCallBoostPowers = false;
					yield return StartCoroutine ("PlaceSelectedBoostPowers");
				}
			}
			// The tutorial needs at least two candidates, help enabled, a running game and more
			// than one move left. The rainbow variant is tried first (level above 4, one of the
			// pair tagged "4"), then the plain variant (level above 2). Each is shown once,
			// tracked by its PlayerPrefs counter.
			if (helpMatchPowerCombcount.Count > 1 && helpMatchPowerCombFlag && !gameComplete && !powercombinationFlagGameComplete && !gameOver && Constants.showHelp && GamePlayUI.instance.moveCount > 1) {
				bool demo = false;
				if (PlayerPrefs.GetInt ("helpMatchPowerCombWithRainbowCount", 0) < 1) {
					foreach (BlockManager ab in helpMatchPowerCombcount) {
						// FindIndex returns the first candidate adjacent to ab, and that block
						// becomes ab's partner in the demonstrated combination.
						helpMatchPowerCombShow = helpMatchPowerCombcount.FindIndex (o => o._AllAdjacentBlocks.Contains (ab));
						if (helpMatchPowerCombShow != -1 && UserProfile.CurrentLevel > 4) {
							if (ab._Candy.tag == "4" || helpMatchPowerCombcount [helpMatchPowerCombShow]._Candy.tag == "4") {
								if (handParentAnim.instance != null) {
									handParentAnim.instance.StartCoroutine ("RemoveHandAnim", 0f);
								}
								demo = true;
								PlayerPrefs.SetInt ("helpMatchPowerCombWithRainbowCount", PlayerPrefs.GetInt ("helpMatchPowerCombWithRainbowCount", 0) + 1);
								helpMatchPowerCombFlag = false;
								GamePlayUI.instance.isHelpOnScreen = true;
								Singleton<InputController>.Instance.DisableInputForDelay (0.5f);
								helpMatchPowerCombStage = 1;
								helpLevel = true;
								gameObject.AddComponent<HelpMatchPowerComb> ().Start1 (ab, helpMatchPowerCombcount [helpMatchPowerCombShow], false);
								break;
							}
						}
					}
				}
				if (!demo && PlayerPrefs.GetInt ("helpMatchPowerCombWithoutRainbowCount", 0) < 1) {
					foreach (BlockManager ab in helpMatchPowerCombcount) {
						helpMatchPowerCombShow = helpMatchPowerCombcount.FindIndex (o => o._AllAdjacentBlocks.Contains (ab));
						if (helpMatchPowerCombShow != -1 && UserProfile.CurrentLevel > 2) {
							if (handParentAnim.instance != null) {
								handParentAnim.instance.StartCoroutine ("RemoveHandAnim", 0f);
							}
							PlayerPrefs.SetInt ("helpMatchPowerCombWithoutRainbowCount", PlayerPrefs.GetInt ("helpMatchPowerCombWithoutRainbowCount", 0) + 1);
							helpMatchPowerCombFlag = false;
							GamePlayUI.instance.isHelpOnScreen = true;
							Singleton<InputController>.Instance.DisableInputForDelay (0.5f);
							helpMatchPowerCombStage = 1;
							helpLevel = true;
							gameObject.AddComponent<HelpMatchPowerComb> ().Start1 (ab, helpMatchPowerCombcount [helpMatchPowerCombShow], false);
							break;
						}
					}
				}
			}
			// Input stays disabled while BoostPowersCallFirstTime is set.
			if (!BoostPowersCallFirstTime) {
				Singleton<InputController>.Instance.EnableInput ();
				Singleton<InputController>.Instance.EnableInput ();
			}
			isDoneAfterMoveCalled = false;
			MatchIndicator.instance.StartHint ();
			// moveCount counts remaining moves. With totalMoves 20, onObjHigh starts repeating
			// every 5 seconds once 10 or fewer remain. ObjHighFlag prevents a second schedule.
			if (!ObjHighFlag && GamePlayUI.instance.totalMoves / 2 >= GamePlayUI.instance.moveCount) {
				ObjHighFlag = true;
				InvokeRepeating ("onObjHigh", .1f, 5);
			}
			// The rabbit's row-left animation plays when any ingredient sits directly above an
			// exit block. Each ingredient checked before the first exit match clears
			// RabbitRowLeftFlag.
			if (ingList.Count > 0) {
				foreach (GameObject a in ingList) {
					BlockManager block = GetBlockFromCandy (a)._DownAdjacentBlock;
					if (block != null && ingExit.Contains (block)) {
						RabbitAnimationController.instance.RabbitRowLeft ();
						break;
					}
					RabbitAnimationController.instance.RabbitRowLeftFlag = false;
				}
			}
		}
		// The entire-line list is cleared at the end of every call, whatever path was taken.
		GetEntireLineBlockList.Clear ();
	}
}
