/*
 * Refills the board after candies are removed. CheckAllAffectedColumns is the coroutine entry
 * point. It first detaches removed sticks from their blocks and runs any objective-specific
 * follow-up. Then, when any column is marked affected, it settles every column, marked ones first.
 * ColumnHaveUpdate predicts whether a column would change, UpdateThisColumn moves candies into
 * empty rows and hands the rows left over to AddNewCandy, and CheckHard_SoftSpace records trap
 * cells in FruitTrapList once per rabbit level. Cells that received candy collect in
 * affectedBlock, which decides whether the coroutine ends in a match re-check or in side filling;
 * the two clip helpers play sound effects when sound is enabled.
 */
using UnityEngine;
using UnityEngine.UI;
using System;
using System.Collections;
using System.Collections.Generic;
using LannoLin.Controllers;

public partial class GamePlay : MonoBehaviour
{

	/// <summary>
	/// Slides the candy in b into the empty cell moveToThis. The animation target keeps the candy's
	/// own z, so only x and y change. The caller resumes after a third of BlockMoveTime scaled by
	/// TimeDecreaseFactor, a wait that is set apart from the animation length of BlockMoveTime
	/// minus 0.1.
	/// </summary>
	IEnumerator moveBlocked(BlockManager b, BlockManager moveToThis){
		
		Vector3 pos = new Vector3 (moveToThis._Block.localPosition.x, moveToThis._Block.localPosition.y, b._Candy.transform.localPosition.z);
		StartCoroutine(b._Candy.GetComponent<CandyEffect>().FallingAnimation(pos, 0, BlockMoveTime - 0.1f));

		// The candy reference and matchedBlock membership change at once, not when the animation
		// ends, so any code run afterwards already sees moveToThis as filled and b as the emptied,
		// matched cell.
		moveToThis._Candy = b._Candy;
		b._Candy = null;
		matchedBlock.Add (b);
		matchedBlock.Remove (moveToThis);

		yield return new WaitForSeconds (GamePlay.TimeDecreaseFactor * (BlockMoveTime / 3f));
	}

		/// <summary>
		/// Settles the board after removals in a fixed order: stick cleanup, objective follow-ups,
		/// trap slides, column updates, waits, then either a match re-check or side fill.
		/// finishMove is only passed through to checkForSideFill.
		/// </summary>
		public IEnumerator CheckAllAffectedColumns(bool finishMove = true)
		{
			if(afterRemoveGroupOfStick.Count > 0){
				foreach (StickManager s in afterRemoveGroupOfStick) {
					string[] firstBlock = new string[2];
					string[] secondBlock = new string[2];
					// Each block name is split on '_' and its first two parts are parsed with
					// int.Parse, so a name with fewer than two parts, or with parts that are not
					// integers, throws here.
					firstBlock = s._FirstBlock._Block.name.Split('_');
					secondBlock = s._SecondBlock._Block.name.Split('_');
					// Equal first parts mean side-by-side blocks. The one with the smaller second
					// part loses its right stick and the other loses its left. For example, names
					// 3_2 and 3_5 clear _RightStick on the first block and _LeftStick on the
					// second.
					if(firstBlock[0] == secondBlock[0]){
						if(int.Parse(firstBlock[1]) < int.Parse(secondBlock[1])){
							s._FirstBlock._RightStick = false;
							s._SecondBlock._LeftStick = false;
						}
						else{
							s._FirstBlock._LeftStick = false;
							s._SecondBlock._RightStick = false;
						}
					} 
					else if(firstBlock[1] == secondBlock[1]){
						if(int.Parse(firstBlock[0]) > int.Parse(secondBlock[0])){
							s._FirstBlock._TopStick = false;
							s._SecondBlock._BottomStick = false;
						}
						else{
							s._FirstBlock._BottomStick = false;
							s._SecondBlock._TopStick = false;
						}
					}

					// Removing the stick from groupOfStick matters because both column scans treat
					// a block of any vertical stick still in that list as held in place.
					groupOfStick.Remove(s);
				}
				// Clearing the list ensures these sticks are not processed again on the next call.
				afterRemoveGroupOfStick.Clear();
			}
			// Objective follow-ups are started by coroutine name and awaited before any candy
			// moves. The Gumball and Cat checks are independent, so only the coroutine for the
			// current objective runs.
			if (GamePlayUI.instance.thisLevelObjective == ObjectiveMode.Gumball) {
				yield return StartCoroutine ("AfterMovesCompleteForStrawberry");
			}
			if (GamePlayUI.instance.thisLevelObjective == ObjectiveMode.Cat) {
				yield return StartCoroutine ("AfterMovesCompleteForGoal");
			}

			bool delayed = false;

			if (affectedColumns.Count > 0) {

				for (int affected_col_index = 0; affected_col_index < affectedColumns.Count; affected_col_index++) {
					if (ColumnHaveUpdate (affectedColumns [affected_col_index])) {
						columnWithUpdate.Add (affectedColumns [affected_col_index]);
					}
				}
                // A single short pause, taken at most once, happens when any marked column would
                // change or when haveMatch is already set, even if no column would change. Taking
                // it sets delayed, which adds a longer wait after all columns are updated.
                for (int i = 0; i < affectedColumns.Count; i++) {
                    if (ColumnHaveUpdate (affectedColumns[i]) || haveMatch) {
                        delayed = true;
                        yield return new WaitForSeconds (GamePlay.TimeDecreaseFactor * .25f);
                        break;
                    }
                }
				
				// Trap pass. A tag 16 candy on a block of type 42 to 51, sitting directly above a
				// trap cell, slides diagonally into an emptied type-47 cell below it; the right
				// side is tried before the left. Mathf.Clamp(x, a, b) == x is how this file writes
				// a <= x <= b.
				foreach (BlockManager blk in FruitTrapList) {
					BlockManager tar = blk._UpAdjacentBlock;
					if (tar != null && tar._BlockType == Mathf.Clamp (tar._BlockType, 42, 51) && tar._Candy != null
					    && tar._Candy.tag == "16") {
						// The target must be in matchedBlock and hold no candy. moveBlocked then
						// swaps the target out of matchedBlock, so a later trap in the same loop
						// cannot choose it again.
						if (matchedBlock.Contains (tar._RightDownAdjacentBlock) && tar._RightDownAdjacentBlock._BlockType == 47 && tar._RightDownAdjacentBlock._Candy == null) {
							yield return StartCoroutine (moveBlocked (tar, tar._RightDownAdjacentBlock));
						} else if (matchedBlock.Contains (tar._LeftDownAdjacentBlock) && tar._LeftDownAdjacentBlock._BlockType == 47 && tar._LeftDownAdjacentBlock._Candy == null) {
							yield return StartCoroutine (moveBlocked (tar, tar._LeftDownAdjacentBlock));
						}
					}
				}
				// Marked columns are updated before the rest, so their candies start moving first.
				for (int i = 0; i < affectedColumns.Count; i++) {
					UpdateThisColumn (affectedColumns [i]);
				}

				// IsRabbitLevel works as a once-only latch. The first settle on a Rabbit level
				// scans columns 0 to TotalColumnCount - CurrentAddedSpaceColumn - 1 for trap
				// cells. Because this runs after the trap pass above, traps found here are first
				// used on a later call.
				if (IsRabbitLevel == 0 && GamePlayUI.instance.thisLevelObjective == ObjectiveMode.Rabbit) {
					IsRabbitLevel = 1;
					for (int i = 0; i < TotalColumnCount - CurrentAddedSpaceColumn; i++) {
						CheckHard_SoftSpace (i);
					}
				}
				
				// Every unmarked column is also updated, so once any column is marked the refill
				// covers the whole board. For example, with 7 columns and affectedColumns {2, 3},
				// remaining becomes {0, 1, 4, 5, 6}.
				List<int> remaining = new List<int> ();
				
				for (int i = 0; i < TotalColumnCount; i++) {
					if (!affectedColumns.Contains (i)) {
						remaining.Add (i);
					}
				}
				
				for (int i = 0; i < remaining.Count; i++) {
					UpdateThisColumn (remaining [i]);
				}
			
				affectedColumns.Clear ();
			
            }

			// The closing wait depends on the mode. With BlockMoveTime 0.4 and TimeDecreaseFactor
			// 1, quest mode waits 0.2 seconds and other modes wait 0.8 seconds.
			if(delayed){
				if (LevelReader.instance.CheckQuestMode) {
					yield return new WaitForSeconds (GamePlay.TimeDecreaseFactor * (BlockMoveTime / 2));
				} else {
					yield return new WaitForSeconds (GamePlay.TimeDecreaseFactor * (BlockMoveTime * 2));
				}
			}

           // affectedBlock holds cells that received a falling candy; if there are any, they are
           // checked for matches first. The count is read again afterwards, so side fill runs only
           // if the list is empty at that point.
           if(affectedBlock.Count > 0){
				           yield return StartCoroutine (CheckMatchingAutoUpdatedBlocks (false));
           }
		   if(affectedBlock.Count == 0){
			   yield return StartCoroutine(checkForSideFill(finishMove));
		   }
		}

		/// <summary>
		/// A dry run of the top-down scan that reports whether any candy would fall into an empty
		/// row. It only writes local variables. It always scans from row Boarding-1 up to row 0,
		/// whatever the generation direction, and its quest and non-quest tag lists differ from
		/// those in UpdateThisColumn, so the prediction and the real update can disagree.
		/// </summary>
		bool ColumnHaveUpdate (int ColumnID)
		{
			bool Result = false;
			
			List<int> TopEmpty = new List<int> ();
			
			bool IspresentIninThePrincessBlockList = false;
			bool IspresentInNewGoalPathBlockList = false;
			bool canGenerateFairy = false;
			bool IspresentInStickGroup = false;

            BlockManager block;

            // An empty cell in row 0 whose type is 39 to 51 or 91 to 93 counts as an update at
            // once, without scanning the column.
            if (_BlockList[0][ColumnID]._Candy == null) {
                if((_BlockList[0][ColumnID]._BlockType > 38 && _BlockList[0][ColumnID]._BlockType < 52)
                    || _BlockList[0][ColumnID]._BlockType == Mathf.Clamp(_BlockList[0][ColumnID]._BlockType, 91, 93)) {
                    return true;
                }
            }
			
			// TopEmpty is a queue of empty rows, in the order they were scanned. A movable candy
			// takes TopEmpty[0] and queues its own row in its place. For example, with Boarding 5,
			// an empty row 4 and a movable candy on type 45 in row 3: TopEmpty becomes [4], then
			// row 3 sets Result and TopEmpty becomes [3].
			for (int rowID = Boarding-1; rowID >= 0; rowID--)
			{
				block = _BlockList [rowID] [ColumnID];
				IspresentIninThePrincessBlockList = false;
				IspresentInNewGoalPathBlockList = false;
				canGenerateFairy = false;
				IspresentInStickGroup = false;

				// Only vertical sticks (_Direction 0) hold a block, and only the pair member with
				// the greater world y. A held block with a candy neither moves nor lets candies
				// pass it. A held empty block discards the rows queued before it and queues only
				// itself.
				if(isStickUsed){
					foreach(StickManager s in groupOfStick){
						if(s._Direction == 0){
							if(s._FirstBlock._Block.position.y > s._SecondBlock._Block.position.y){
								if(block == s._FirstBlock){
									IspresentInStickGroup = true;
								}
							}else{
								if(block == s._SecondBlock){
									IspresentInStickGroup = true;
								}
							}
						}
					}
				}

				// fillPrincess chooses which princess collection is checked. A block in any of its
				// lists is passed over: it does not move, does not block and is not queued as
				// empty, unless it is also held by a stick.
				if (!fillPrincess) {
					bool forCheckPrincess = false;
					foreach (List<BlockManager> b in princessBlocks) {
						if (b.Contains (_BlockList [block._RowID] [ColumnID])) {
							forCheckPrincess = true;
							break;
						}
					}
					if (block._RowID < Boarding && forCheckPrincess) {
						IspresentIninThePrincessBlockList = true;
					}
				} else {
					bool forCheckPrincess = false;
					foreach (List<BlockManager> b in princessBlocksList) {
						if (b.Contains (_BlockList [block._RowID] [ColumnID])) {
							forCheckPrincess = true;
							break;
						}
					}
					if (block._RowID < Boarding && forCheckPrincess) {
						IspresentIninThePrincessBlockList = true;
					}
				}

				// Goal-path membership is checked only in the list for the current board (index
				// CurrentBoard - 1), and only when the outer list has that many entries. A block
				// found there is passed over like a princess block.
				if (!IspresentInStickGroup && NewGoalPathBlockList != null && NewGoalPathBlockList.Count >= GamePlayUI.instance.CurrentBoard) {
					if (NewGoalPathBlockList [GamePlayUI.instance.CurrentBoard - 1].Contains (block)) {
						IspresentInNewGoalPathBlockList = true;
					}
				}

				// A cell with a candy, or of type 1, 2 or 21 to 38, is treated as a mover or a
				// blocker; any other cell is a candidate empty row.
				if(block._Candy != null || block._BlockType == 1 || block._BlockType == 2 || block._BlockType == Mathf.Clamp(block._BlockType, 21, 38)){
										
					// The two modes differ only in tags. Quest mode keeps tag 8 candies from
					// moving and counts them as blockers, while other modes keep tag 40 candies
					// from moving instead.
					if(LevelReader.instance.CheckQuestMode){
                        if (((block._BlockType > 41 && block._BlockType < 52)||block._BlockType == Mathf.Clamp(block._BlockType,91,93))
								&& block._Candy.tag != "32"
								&& block._Candy.tag != "8"
								&& block._Candy.tag != "23"
								&& block._Candy.tag != "15"
								&& block._Candy.tag != "36"
								&& block._Candy.tag != "26"
								&& block._Candy.tag != "21"
								&& block._Candy.tag != "18"
								&& block._Candy.tag != "45"
								&& !IspresentIninThePrincessBlockList
								&& !IspresentInNewGoalPathBlockList
								&& !canGenerateFairy
								&& !IspresentInStickGroup
								&& TopEmpty.Count > 0) {
								// Filling the first queued row frees this row, so it joins the
								// queue and candies further along can fall into it.
								Result = true;
								TopEmpty.RemoveAt (0);
								TopEmpty.Add (rowID);
						} else if (block._BlockType == Mathf.Clamp (block._BlockType, 1, 41) ||
								block._BlockType == Mathf.Clamp(block._BlockType,91,93) ||
								IspresentInStickGroup ||
								block._Candy.tag == "32"
								|| block._Candy.tag == "8"
								|| block._Candy.tag == "23"
								|| block._Candy.tag == "15"
								|| block._Candy.tag == "36"
								|| block._Candy.tag == "40"
								|| block._Candy.tag == "30"
								|| block._Candy.tag == "21"
								|| block._Candy.tag == "18"
								|| block._Candy.tag == "45"){
									// A blocker clears the queue so that no candy beyond it can
									// reach the rows before it. A princess or goal-path cell
									// leaves the queue intact unless it is held by a stick.
									if ((!IspresentIninThePrincessBlockList && !IspresentInNewGoalPathBlockList && !canGenerateFairy)|| IspresentInStickGroup) {
										TopEmpty.Clear ();
									}
						}
					} else {
                        if (((block._BlockType > 41 && block._BlockType < 52)||block._BlockType == Mathf.Clamp(block._BlockType,91,93))
								&& block._Candy.tag != "32"
								&& block._Candy.tag != "23"
								&& block._Candy.tag != "15"
								&& block._Candy.tag != "36"
								&& block._Candy.tag != "40"
								&& block._Candy.tag != "26"
								&& block._Candy.tag != "21"
								&& block._Candy.tag != "18"
								&& block._Candy.tag != "45"
								&& !IspresentIninThePrincessBlockList
								&& !IspresentInNewGoalPathBlockList
								&& !canGenerateFairy
								&& !IspresentInStickGroup
								&& TopEmpty.Count > 0) {
								Result = true;
								TopEmpty.RemoveAt (0);
								TopEmpty.Add (rowID);
						} else if (block._BlockType == Mathf.Clamp (block._BlockType, 1, 41) ||
								block._BlockType == Mathf.Clamp(block._BlockType,91,93) ||
								IspresentInStickGroup ||
								block._Candy.tag == "32"
								|| block._Candy.tag == "23"
								|| block._Candy.tag == "15"
								|| block._Candy.tag == "36"
								|| block._Candy.tag == "40"
								|| block._Candy.tag == "30"
								|| block._Candy.tag == "21"
								|| block._Candy.tag == "18"
								|| block._Candy.tag == "45"){
									if ((!IspresentIninThePrincessBlockList && !IspresentInNewGoalPathBlockList && !canGenerateFairy)|| IspresentInStickGroup) {
										TopEmpty.Clear ();
									}
						}
					}
				} else if (block._BlockType > 0
					    && !IspresentIninThePrincessBlockList
					    && !IspresentInNewGoalPathBlockList
					    && !canGenerateFairy) {
													
					// In this branch the cell has no candy, so the tag test always passes. A cell
					// of type 0 or below is never queued.
					if (block._Candy == null || block._Candy.tag != "26") {
						if (IspresentInStickGroup) {
							TopEmpty.Clear ();
							TopEmpty.Add (rowID);
						} else {
							TopEmpty.Add (rowID);
						}
					}
				}
			}

			return Result;
		}

		/// <summary>
		/// Adds one column's trap cells to FruitTrapList without duplicates, using two scans over
		/// rows Departure+1 to Boarding-1.
		/// </summary>
		void CheckHard_SoftSpace (int ColumnID)
		{
			int i;
			BlockManager block;
			
			BlockManager SoftBlock = null;
			// The first scan finds the first type-0 cell whose rows below, up to Boarding-1, are
			// all type 0. For example, with Departure 0, Boarding 6 and types 0, 1, 0, 0, 0 for
			// rows 1 to 5: row 1 fails because row 2 is type 1, and row 3 succeeds.
			for (i = Departure + 1; i < Boarding; i++) {
				block = _BlockList [i] [ColumnID];
				
				if (block._BlockType == 0) {
					SoftBlock = block;
					int Below;
					BlockManager bel;
					for (Below = block._RowID + 1; Below < Boarding; Below++) {
						bel = _BlockList [Below] [ColumnID];
						
						if (bel._BlockType != 0) {
							break;
						}
					}
					
					if (Below == Boarding) {
						SoftBlock = block;
						break;
					} else {
						SoftBlock = null;
					}
				}
			}
			
			if (SoftBlock != null) {
				if(!FruitTrapList.Contains(SoftBlock))
					FruitTrapList.Add (SoftBlock);
			}
			
			// The second scan marks type-1 cells whose upper diagonal neighbours are neither type
			// 0 nor type 1. In the first and last columns, only the neighbour on the board side is
			// checked.
			for (i = Departure + 1; i < Boarding; i++) {
				block = _BlockList [i] [ColumnID];
				if (ColumnID == 0) {
					if (block._BlockType == 1
						&& block._RightUpperAdjacentBlock._BlockType != 0
						&& block._RightUpperAdjacentBlock._BlockType != 1) {
						if(!FruitTrapList.Contains(block))
							FruitTrapList.Add (block);
					}
				} else if (ColumnID == TotalColumnCount - 1) {
					if (block._BlockType == 1
						&& block._LeftUpperAdjacentBlock._BlockType != 0
						&& block._LeftUpperAdjacentBlock._BlockType != 1) {
						if(!FruitTrapList.Contains(block))
							FruitTrapList.Add (block);
					}
				}else {
					if (block._BlockType == 1
						&& block._LeftUpperAdjacentBlock._BlockType != 0
						&& block._LeftUpperAdjacentBlock._BlockType != 1
						&& block._RightUpperAdjacentBlock._BlockType != 0
						&& block._RightUpperAdjacentBlock._BlockType != 1) {
						if(!FruitTrapList.Contains(block))
							FruitTrapList.Add (block);
					}
				}
			}
		}

		/// <summary>
		/// Settles one column. It keeps the same empty-row queue as ColumnHaveUpdate, but it moves
		/// candies with MoveCandyToPosition, records destinations in affectedBlock, fills rows
		/// still queued at the end with AddNewCandy, and collects cut-off empty rows for
		/// EmptyBlockTopStack. TopGenerateCandy takes priority over BottomGenerateCandy; with
		/// neither flag set, nothing changes.
		/// </summary>
		void UpdateThisColumn (int ColumnID)
		{
			List<int> TopEmpty = new List<int> ();
			BlockManager block;
            List<BlockManager> EmptyBlockList = new List<BlockManager>();
			bool IspresentIninThePrincessBlockList = false;
			bool IspresentInNewGoalPathBlockList = false;
			bool canGenerateFairy = false;
			bool IspresentInStickGroup = false;

			if (TopGenerateCandy) {
				
				// The top-generation pass runs from row Boarding-1 to Departure, so queued rows
				// have higher indices than the candies that fill them.
				for (int rowID = Boarding-1; rowID >= Departure; rowID--) {
					block = _BlockList [rowID] [ColumnID];
					IspresentIninThePrincessBlockList = false;
					IspresentInNewGoalPathBlockList = false;
					canGenerateFairy = false;
					IspresentInStickGroup = false;

					if(isStickUsed){
						foreach(StickManager s in groupOfStick){
							if(s._Direction == 0){
								if(s._FirstBlock._Block.position.y > s._SecondBlock._Block.position.y){
									if(block == s._FirstBlock){
										IspresentInStickGroup = true;
									}
								}else{
									if(block == s._SecondBlock){
										IspresentInStickGroup = true;
									}
								}
							}
						}
					}

					if (!fillPrincess) {
						bool forCheckPrincess = false;
						foreach (List<BlockManager> b in princessBlocks) {
							if (b.Contains (_BlockList [block._RowID] [ColumnID])) {
								forCheckPrincess = true;
								break;
							}
						}
						if (block._RowID < Boarding && forCheckPrincess) {
							IspresentIninThePrincessBlockList = true;
						}
					} else {
						bool forCheckPrincess = false;
						foreach (List<BlockManager> b in princessBlocksList) {
							if (b.Contains (_BlockList [block._RowID] [ColumnID])) {
								forCheckPrincess = true;
								break;
							}
						}
						if (block._RowID < Boarding && forCheckPrincess) {
							IspresentIninThePrincessBlockList = true;
						}
					}

					if (!IspresentInStickGroup && NewGoalPathBlockList != null && NewGoalPathBlockList.Count >= GamePlayUI.instance.CurrentBoard) {
						if (NewGoalPathBlockList [GamePlayUI.instance.CurrentBoard - 1].Contains (block)) {
							IspresentInNewGoalPathBlockList = true;
						}
					}

					// Here only types 42 to 51 can move (91 to 93 cannot, unlike in
					// ColumnHaveUpdate), and candies tagged 30 or 40 never move in either mode.
					if(block._Candy != null || block._BlockType == 1 || block._BlockType == 2 || block._BlockType == Mathf.Clamp(block._BlockType, 21, 38)){
                        if ((block._BlockType > 41 && block._BlockType < 52)&&block._Candy.tag!= "32"
							&& block._Candy.tag != "23"
							&& block._Candy.tag != "15"
							&& block._Candy.tag != "36"
							&& block._Candy.tag != "40"
							&& block._Candy.tag != "26"
							&& block._Candy.tag != "30"
							&& block._Candy.tag != "21"
							&& block._Candy.tag != "18"
							&& block._Candy.tag != "45"
							&& !IspresentIninThePrincessBlockList
							&& !IspresentInNewGoalPathBlockList
							&& !canGenerateFairy
							&& !IspresentInStickGroup
							&& TopEmpty.Count > 0) {
							// The candy travels from its own row to the first queued row over
							// BlockMoveTime. The destination is added to affectedBlock only once,
							// and CheckAllAffectedColumns later uses that list to decide on a
							// match re-check.
							MoveCandyToPosition (ColumnID, block._RowID, TopEmpty [0], BlockMoveTime);
							if(!affectedBlock.Contains(_BlockList[TopEmpty [0]][ColumnID])){
								affectedBlock.Add (_BlockList[TopEmpty [0]][ColumnID]);
							}
							TopEmpty.RemoveAt (0);
							TopEmpty.Add (rowID);

                        } else if (block._BlockType == Mathf.Clamp (block._BlockType, 1, 41) ||
                            block._BlockType == Mathf.Clamp(block._BlockType, 91, 93) ||
                            block._BlockType == Mathf.Clamp(block._BlockType, 52, 57) ||
							IspresentInStickGroup ||
							block._Candy.tag == "32"
							|| block._Candy.tag == "23"
							|| block._Candy.tag == "15"
							|| block._Candy.tag == "36"
							|| block._Candy.tag == "40"
							|| block._Candy.tag == "30"
							|| block._Candy.tag == "21"
							|| block._Candy.tag == "18"
							|| block._Candy.tag == "45") {

								// Types 52 to 57 also block here. Rows cut off by a blocker are
								// moved into EmptyBlockList rather than dropped. Whether a blocker
								// flushes depends on whether it holds a candy, on tag 45, and on
								// the princess, goal-path and stick flags.
								if (block._Candy == null) {
									if ((!IspresentIninThePrincessBlockList
										&& !IspresentInNewGoalPathBlockList
										&& !canGenerateFairy) || IspresentInStickGroup
									) {
										foreach (int i in TopEmpty) {
                                            EmptyBlockList.Add(_BlockList[i][ColumnID]);
										}
										TopEmpty.Clear ();
									}
								} else if (((block._BlockType <= 41 || block._BlockType >= 52) && block._Candy != null && block._Candy.tag == "45")
									 || IspresentInStickGroup) {
									foreach (int i in TopEmpty) {
                                        EmptyBlockList.Add(_BlockList[i][ColumnID]);
                                    }
									TopEmpty.Clear ();
								} else if (!IspresentIninThePrincessBlockList
									&& !IspresentInNewGoalPathBlockList 
									&& block._Candy != null && block._Candy.tag != "45") {
									foreach (int i in TopEmpty) {
                                        EmptyBlockList.Add(_BlockList[i][ColumnID]);
                                    }
									TopEmpty.Clear ();
								}
							
						}
					} else if (block._BlockType > 0
						    && !IspresentIninThePrincessBlockList
						    && !IspresentInNewGoalPathBlockList
						    && !canGenerateFairy) {
												
						if (block._Candy == null || block._Candy.tag != "26") {
														
							// The outer condition already rules out the princess, goal-path and
							// fairy flags, so an empty cell of type 48 or above always flushes the
							// queue and is not queued itself.
							if (block._BlockType >= 48) {
								if(!IspresentIninThePrincessBlockList
									&& !IspresentInNewGoalPathBlockList
									&& !canGenerateFairy
									|| IspresentInStickGroup
								){
                                    foreach (int i in TopEmpty) {
                                        EmptyBlockList.Add(_BlockList[i][ColumnID]);
									}
									TopEmpty.Clear ();
								}
							} else if (IspresentInStickGroup) {
                                foreach (int i in TopEmpty) {
                                    EmptyBlockList.Add(_BlockList[i][ColumnID]);
								}
								TopEmpty.Clear ();
								if (NewGoalPathBlockList.Count < GamePlayUI.instance.CurrentBoard || !NewGoalPathBlockList [GamePlayUI.instance.CurrentBoard - 1].Contains (block)) {
									TopEmpty.Add (rowID);
								}
							} else {
								TopEmpty.Add (rowID);
							}
						}
					}
				}
			} else if (BottomGenerateCandy) {
				// The bottom-generation pass runs from TakeBoundry.HigherBoundry up to
				// LowerBoundry, the reverse order, so queued rows have lower indices. A stick
				// holds the member with the smaller y in this pass.
				for (int rowID = TakeBoundry.HigherBoundry; rowID <= TakeBoundry.LowerBoundry; rowID++) {
					block = _BlockList [rowID] [ColumnID];
					IspresentIninThePrincessBlockList = false;
					IspresentInNewGoalPathBlockList = false;
					canGenerateFairy = false;
					IspresentInStickGroup = false;

					if(isStickUsed){
						foreach(StickManager s in groupOfStick){
							if(s._Direction == 0){
								if(s._FirstBlock._Block.position.y < s._SecondBlock._Block.position.y){
									if(block == s._FirstBlock){
										IspresentInStickGroup = true;
									}
								}else{
									if(block == s._SecondBlock){
										IspresentInStickGroup = true;
									}
								}
							}
						}
					}

					if (!fillPrincess) {
						bool forCheckPrincess = false;
						foreach (List<BlockManager> b in princessBlocks) {
							if (b.Contains (_BlockList [block._RowID] [ColumnID])) {
								forCheckPrincess = true;
								break;
							}
						}
						if (block._RowID < Boarding && forCheckPrincess) {
							IspresentIninThePrincessBlockList = true;
						}
					} else {
						bool forCheckPrincess = false;
						foreach (List<BlockManager> b in princessBlocksList) {
							if (b.Contains (_BlockList [block._RowID] [ColumnID])) {
								forCheckPrincess = true;
								break;
							}
						}
						if (block._RowID < Boarding && forCheckPrincess) {
							IspresentIninThePrincessBlockList = true;
						}
					}

					if (!IspresentInStickGroup && NewGoalPathBlockList != null && NewGoalPathBlockList.Count >= GamePlayUI.instance.CurrentBoard) {
						if (NewGoalPathBlockList [GamePlayUI.instance.CurrentBoard - 1].Contains (block)) {
							IspresentInNewGoalPathBlockList = true;
						}
					}

					if(block._Candy != null || block._BlockType == 1 || block._BlockType == 2 || block._BlockType == Mathf.Clamp(block._BlockType, 21, 38)){
						// Differences from the top pass: type 51 cannot move, tag 8 cannot move
						// and counts as a blocker, and only type 48 itself, not every type from 48
						// up, flushes at an empty cell.
						if ((block._BlockType > 41 && block._BlockType < 51)
						    && block._Candy.tag != "32"
						    && block._Candy.tag != "8"
							&& block._Candy.tag != "23"
							&& block._Candy.tag != "15"
							&& block._Candy.tag != "36"
							&& block._Candy.tag != "40"
							&& block._Candy.tag != "26"
							&& block._Candy.tag != "30"
							&& block._Candy.tag != "21"
							&& block._Candy.tag != "18"
							&& block._Candy.tag != "45"
							&& !IspresentIninThePrincessBlockList
							&& !IspresentInNewGoalPathBlockList
							&& !canGenerateFairy
							&& !IspresentInStickGroup
							&& TopEmpty.Count > 0) {
							MoveCandyToPosition (ColumnID, block._RowID, TopEmpty [0], BlockMoveTime);
							if(!affectedBlock.Contains(_BlockList[TopEmpty [0]][ColumnID])){
								affectedBlock.Add (_BlockList[TopEmpty [0]][ColumnID]);
							}
							TopEmpty.RemoveAt (0);
							TopEmpty.Add (rowID);

                        } else if (block._BlockType == Mathf.Clamp(block._BlockType,1,41) ||
                            block._BlockType == Mathf.Clamp(block._BlockType,91,93) ||
                            block._BlockType == Mathf.Clamp(block._BlockType, 52, 57) ||
							IspresentInStickGroup ||
							block._Candy.tag == "32"
							|| block._Candy.tag == "8"
							|| block._Candy.tag == "23"
							|| block._Candy.tag == "15"
							|| block._Candy.tag == "36"
							|| block._Candy.tag == "40"
							|| block._Candy.tag == "30"
							|| block._Candy.tag == "21"
							|| block._Candy.tag == "18"
							|| block._Candy.tag == "45") {

								if (block._Candy == null) {
									if ((!IspresentIninThePrincessBlockList
										&& !IspresentInNewGoalPathBlockList
										&& !canGenerateFairy) || IspresentInStickGroup
									) {
										foreach (int i in TopEmpty) {
                                            EmptyBlockList.Add(_BlockList[i][ColumnID]);
                                        }
										TopEmpty.Clear ();
									}
								} else if (((block._BlockType <= 41 || block._BlockType >= 52) && block._Candy != null && block._Candy.tag == "45")
									 || IspresentInStickGroup) {
									foreach (int i in TopEmpty) {
                                        EmptyBlockList.Add(_BlockList[i][ColumnID]);
                                    }
									TopEmpty.Clear ();
								} else if (!IspresentIninThePrincessBlockList
									&& !IspresentInNewGoalPathBlockList 
									&& block._Candy != null && block._Candy.tag != "45") {
									foreach (int i in TopEmpty) {
                                        EmptyBlockList.Add(_BlockList[i][ColumnID]);
                                    }
									TopEmpty.Clear ();
								}
						}
					} else if (block._BlockType > 0
						    && !IspresentIninThePrincessBlockList
						    && !IspresentInNewGoalPathBlockList
						    && !canGenerateFairy) {
												
						if (block._Candy == null || block._Candy.tag != "26") {
														
							if (block._BlockType == 48) {
								if(!IspresentIninThePrincessBlockList
									&& !IspresentInNewGoalPathBlockList
									&& !canGenerateFairy
									|| IspresentInStickGroup
								){
                                    foreach (int i in TopEmpty) {
                                        EmptyBlockList.Add(_BlockList[i][ColumnID]);
                                    }
									TopEmpty.Clear ();
								}
							} else if (IspresentInStickGroup) {
                                foreach (int i in TopEmpty) {
                                    EmptyBlockList.Add(_BlockList[i][ColumnID]);
								}
								TopEmpty.Clear ();
								if (NewGoalPathBlockList.Count < GamePlayUI.instance.CurrentBoard || !NewGoalPathBlockList [GamePlayUI.instance.CurrentBoard - 1].Contains (block)) {
									TopEmpty.Add (rowID);
								}
							} else {
								TopEmpty.Add (rowID);
							}
						}
					}
				}
			}

			// Rows still queued at the generating end go to AddNewCandy together, in scan order.
			if (TopEmpty.Count > 0) {
				AddNewCandy (ColumnID, TopEmpty);
			}

            // Each cut-off empty cell of type 42 to 51 is added to EmptyBlockTopStack. So is every
            // type 42 to 51 cell within TotalColumnCount / 2 columns on either side, in rows from
            // the cell's own index down to Departure; other rows of its own column are not added.
            // For example, 9 columns gives offsets 1 to 4, which cover a whole row from column 4
            // but only columns 1 to 4 from column 0.
            if (EmptyBlockList.Count > 0)
            {
                for (int i = 0; i < EmptyBlockList.Count; i++)
                {
                    BlockManager block1 = EmptyBlockList[i];

                    if (block1._BlockType > 41 && block1._BlockType < 52)
                    {
                        if (!EmptyBlockTopStack.Contains(block1))
                        {
							EmptyBlockTopStack.Add(block1);
                        }

                        for (int kk = 0; kk < 2; kk++){

                            for (int rwID = block1._RowID; rwID >= Departure; rwID--)
                            {
                                for (int i1 = 1; i1 <= TotalColumnCount / 2; i1++)
                                {

                                    if (block1._ColumnID - i1 >= 0 && _BlockList[rwID][block1._ColumnID - i1]._BlockType > 41 && _BlockList[rwID][block1._ColumnID - i1]._BlockType < 52
                                    && !EmptyBlockTopStack.Contains(_BlockList[rwID][block1._ColumnID - i1]))
                                    {
                                        EmptyBlockTopStack.Add(_BlockList[rwID][block1._ColumnID - i1]);
                                    }
                                    if (block1._ColumnID + i1 < TotalColumnCount && _BlockList[rwID][block1._ColumnID + i1]._BlockType > 41 && _BlockList[rwID][block1._ColumnID + i1]._BlockType < 52
                                    && !EmptyBlockTopStack.Contains(_BlockList[rwID][block1._ColumnID + i1]))
                                    {
                                        EmptyBlockTopStack.Add(_BlockList[rwID][block1._ColumnID + i1]);
                                    }
                                 }

                            }
                      }
                    }
                }
            }

		}
	#region ProccedToMatches

	/// <summary>
	/// Plays a clip once through the transform's audio_playOneShot extension, and only when a clip
	/// is given and AudioManager.isSoundEnabled is true. That check happens before any wait. A
	/// non-zero Delay is scaled by TimeDecreaseFactor, so the method must be run with
	/// StartCoroutine for the clip to play.
	/// </summary>
	public IEnumerator PlayClip (AudioClip CurrentClip, float Delay = 0f)
	{
		if (CurrentClip != null && AudioManager.isSoundEnabled) {
			if (Delay != 0) {
				yield return new WaitForSeconds (GamePlay.TimeDecreaseFactor * Delay);
                this.transform.audio_playOneShot( CurrentClip);
			} else {
                this.transform.audio_playOneShot( CurrentClip);
			}
		}
	}

	/// <summary>
	/// Does the same check and playback as PlayClip with no delay, and can be called directly
	/// without starting a coroutine.
	/// </summary>
	public void PlayClipWithoutDelay(AudioClip CurrentClip){
		if (CurrentClip != null && AudioManager.isSoundEnabled) {
            this.transform.audio_playOneShot( CurrentClip);
		}
	}

	#endregion
}
