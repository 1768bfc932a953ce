/*
 * Moves candies diagonally from neighbouring cells into empty cells, running as a coroutine on the
 * GamePlay partial class. For each cell in EmptyBlockTopStack it repeatedly picks a first and
 * second diagonal neighbour, checks whether either may give up its candy, and hands the chosen
 * candy to AddCandyToPosition. It then restarts ArrangeThisColumn on the donor cell and, after a
 * short wait, on the receiving cell. Cells placed in EmptyBlockTopStackTemp while this runs are
 * handled in further rounds until a round adds none. It ends by clearing the stack, marking every
 * column as affected when checkColumns is set, and waiting on CheckMatchingAutoUpdatedBlocks.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public partial class GamePlay : MonoBehaviour
{
	/// <summary>
	/// Must be started with StartCoroutine. The method does not read finishMove itself; it passes
	/// it unchanged to CheckMatchingAutoUpdatedBlocks at the end.
	/// </summary>
	private IEnumerator checkForSideFill(bool finishMove = true)
	{
		// In quest mode the priority list is emptied, so the two priority branches below can never
		// match (Contains on an empty list is false), and neighbour choice always falls through to
		// the alternating branch.
		if (LevelReader.instance.CheckQuestMode)
		{
			candyFillPriority.Clear();
		}
		// Iterates over a snapshot, because a List changed during a foreach makes the enumerator
		// throw, and EmptyBlockTopStack is cleared and refilled later in this method while the
		// coroutine yields in between.
		List<BlockManager> EmptyBlockTopStackUltraTemp = new List<BlockManager>(EmptyBlockTopStack);
		foreach (BlockManager EmptyBlocksColumn in EmptyBlockTopStackUltraTemp)
		{
			// Counts the passes for this cell that reach the alternating branch. With
			// TopGenerateCandy set, odd counts try the left upper neighbour first and even counts
			// try the right upper first. For example, the first fallback pass (1) prefers left and
			// the second (2) prefers right.
			int TurnCount = 0;
			// First is always tried before Second. Both keep their values across passes of the
			// while loop.
			BlockManager FirstUpperAdjacentBlockTemp = null;
			BlockManager SecondUpperAdjacentBlockTemp = null;
			// Keeps filling the same cell. The loop exits only when this cell's _Candy is set or
			// when the final else finds no usable donor and breaks.
			while (EmptyBlocksColumn._Candy == null)
			{
				// Right upper wins priority when its block type lies in 42..51 and its candy tag,
				// parsed as an int, is in candyFillPriority. Clamp returns the value unchanged
				// only inside the range: type 45 gives 45, which passes, while 52 clamps to 51 and
				// fails. int.Parse throws on a non-numeric tag.
				if (EmptyBlocksColumn._RightUpperAdjacentBlock != null && EmptyBlocksColumn._RightUpperAdjacentBlock._BlockType == Mathf.Clamp(EmptyBlocksColumn._RightUpperAdjacentBlock._BlockType, 42, 51) && EmptyBlocksColumn._RightUpperAdjacentBlock._Candy != null && candyFillPriority.Contains(int.Parse(EmptyBlocksColumn._RightUpperAdjacentBlock._Candy.tag)))
				{
					FirstUpperAdjacentBlockTemp = EmptyBlocksColumn._RightUpperAdjacentBlock;
					SecondUpperAdjacentBlockTemp = EmptyBlocksColumn._LeftUpperAdjacentBlock;
					// When the left upper also qualifies and has the smaller tag number, the two
					// swap so left is tried first. For example, right 12 and left 7 gives 12 > 7,
					// so left becomes First. Equal numbers keep right first. Only this test also
					// requires a non-null _Block.
					if (SecondUpperAdjacentBlockTemp != null && SecondUpperAdjacentBlockTemp._Block != null && SecondUpperAdjacentBlockTemp._BlockType == Mathf.Clamp(SecondUpperAdjacentBlockTemp._BlockType, 42, 51) && SecondUpperAdjacentBlockTemp._Candy != null && candyFillPriority.Contains(int.Parse(SecondUpperAdjacentBlockTemp._Candy.tag)) && int.Parse(FirstUpperAdjacentBlockTemp._Candy.tag) > int.Parse(SecondUpperAdjacentBlockTemp._Candy.tag))
					{
						FirstUpperAdjacentBlockTemp = EmptyBlocksColumn._LeftUpperAdjacentBlock;
						SecondUpperAdjacentBlockTemp = EmptyBlocksColumn._RightUpperAdjacentBlock;
					}
				}
				else if (EmptyBlocksColumn._LeftUpperAdjacentBlock != null && EmptyBlocksColumn._LeftUpperAdjacentBlock._BlockType == Mathf.Clamp(EmptyBlocksColumn._LeftUpperAdjacentBlock._BlockType, 42, 51) && EmptyBlocksColumn._LeftUpperAdjacentBlock._Candy != null && candyFillPriority.Contains(int.Parse(EmptyBlocksColumn._LeftUpperAdjacentBlock._Candy.tag)))
				{
					// Only the left upper qualifies by priority, so it goes first and the right
					// upper stays as the fallback.
					FirstUpperAdjacentBlockTemp = EmptyBlocksColumn._LeftUpperAdjacentBlock;
					SecondUpperAdjacentBlockTemp = EmptyBlocksColumn._RightUpperAdjacentBlock;
				}
				else
				{
					// Neither diagonal has a priority candy, so the side order alternates from
					// pass to pass.
					TurnCount++;
					if (TurnCount % 2 == 0)
					{
						// TopGenerateCandy takes precedence over BottomGenerateCandy. With only
						// the bottom flag set, both parities use the downward diagonals, right
						// first. With neither flag set, First and Second keep whatever they held
						// from an earlier pass (null on the first pass).
						if (TopGenerateCandy)
						{
							FirstUpperAdjacentBlockTemp = EmptyBlocksColumn._RightUpperAdjacentBlock;
							SecondUpperAdjacentBlockTemp = EmptyBlocksColumn._LeftUpperAdjacentBlock;
						}
						else if (BottomGenerateCandy)
						{
							FirstUpperAdjacentBlockTemp = EmptyBlocksColumn._RightDownAdjacentBlock;
							SecondUpperAdjacentBlockTemp = EmptyBlocksColumn._LeftDownAdjacentBlock;
						}
					}
					else if (TopGenerateCandy)
					{
						// Odd pass with top generation: left upper first, right upper second.
						FirstUpperAdjacentBlockTemp = EmptyBlocksColumn._LeftUpperAdjacentBlock;
						SecondUpperAdjacentBlockTemp = EmptyBlocksColumn._RightUpperAdjacentBlock;
					}
					else if (BottomGenerateCandy)
					{
						// Odd pass with bottom generation uses the same right-down-first order as
						// the even pass.
						FirstUpperAdjacentBlockTemp = EmptyBlocksColumn._RightDownAdjacentBlock;
						SecondUpperAdjacentBlockTemp = EmptyBlocksColumn._LeftDownAdjacentBlock;
					}
				}
				// Set when the empty cell belongs to any princess block list. Such a cell only
				// receives a candy here when fillPrincess is true.
				bool contain = false;
				foreach (List<BlockManager> PrincessBlockList in princessBlocks)
				{
					if (PrincessBlockList.Contains(EmptyBlocksColumn))
					{
						contain = true;
						break;
					}
				}
				bool containRing = false;
				// The goal path list is indexed by CurrentBoard - 1, so boards count from 1, and
				// the Count check keeps the index within the list. A receiving cell on the current
				// board's path is never filled by this method.
				if (NewGoalPathBlockList != null && NewGoalPathBlockList.Count >= GamePlayUI.instance.CurrentBoard && NewGoalPathBlockList[GamePlayUI.instance.CurrentBoard - 1].Contains(EmptyBlocksColumn))
				{
					containRing = true;
				}
				bool containCone = false;
				bool firstBlockedByStick = false;
				bool secondBlockedByStick = false;
				// While the stick is in use, checkForStickBlock decides separately for each donor
				// whether its diagonal move into this cell is blocked.
				if (isStickUsed)
				{
					firstBlockedByStick = checkForStickBlock(EmptyBlocksColumn, FirstUpperAdjacentBlockTemp);
					secondBlockedByStick = checkForStickBlock(EmptyBlocksColumn, SecondUpperAdjacentBlockTemp);
				}
				// A donor that lies on the current board's goal path is also treated as blocked,
				// through the same flag the stick check uses.
				if (NewGoalPathBlockList != null && NewGoalPathBlockList.Count >= GamePlayUI.instance.CurrentBoard && NewGoalPathBlockList[GamePlayUI.instance.CurrentBoard - 1].Contains(FirstUpperAdjacentBlockTemp))
				{
					firstBlockedByStick = true;
				}
				if (NewGoalPathBlockList != null && NewGoalPathBlockList.Count >= GamePlayUI.instance.CurrentBoard && NewGoalPathBlockList[GamePlayUI.instance.CurrentBoard - 1].Contains(SecondUpperAdjacentBlockTemp))
				{
					secondBlockedByStick = true;
				}
				// Four mutually exclusive branches: quest mode with First, quest mode with Second,
				// non-quest with First, and non-quest with Second. Each requires a donor holding a
				// candy, a block type of 42..51, a tag outside the excluded set, the princess
				// rule, a receiving cell off the goal path, and a donor that is not blocked. Only
				// the quest branches also exclude tag "8".
				if (LevelReader.instance.CheckQuestMode && FirstUpperAdjacentBlockTemp != null && FirstUpperAdjacentBlockTemp._Candy != null && FirstUpperAdjacentBlockTemp._BlockType > 41 && FirstUpperAdjacentBlockTemp._BlockType < 52 && FirstUpperAdjacentBlockTemp._Candy.tag != "32" && FirstUpperAdjacentBlockTemp._Candy.tag != "45" && FirstUpperAdjacentBlockTemp._Candy.tag != "8" && FirstUpperAdjacentBlockTemp._Candy.tag != "23" && FirstUpperAdjacentBlockTemp._Candy.tag != "15" && FirstUpperAdjacentBlockTemp._Candy.tag != "36" && FirstUpperAdjacentBlockTemp._Candy.tag != "40" && FirstUpperAdjacentBlockTemp._Candy.tag != "26" && FirstUpperAdjacentBlockTemp._Candy.tag != "30" && FirstUpperAdjacentBlockTemp._Candy.tag != "27" && FirstUpperAdjacentBlockTemp._Candy.tag != "21" && FirstUpperAdjacentBlockTemp._Candy.tag != "18" && (fillPrincess || !contain) && !containRing && !containCone && !firstBlockedByStick)
				{
					// The move lasts a third of BlockMoveTime, which is the same fraction the wait
					// below uses.
					AddCandyToPosition(FirstUpperAdjacentBlockTemp._Candy, EmptyBlocksColumn._RowID, EmptyBlocksColumn._ColumnID, false, BlockMoveTime / 3f);
					// The donor drops its reference straight after the handoff, so the candy is
					// not held by two cells.
					FirstUpperAdjacentBlockTemp._Candy = null;
					// Once its candy leaves, a donor of type 42 becomes 44, 43 becomes 45 and 46
					// becomes 47. Other types in the 42..51 range stay unchanged.
					if (FirstUpperAdjacentBlockTemp._BlockType == 42)
					{
						FirstUpperAdjacentBlockTemp._BlockType = 44;
					}
					else if (FirstUpperAdjacentBlockTemp._BlockType == 43)
					{
						FirstUpperAdjacentBlockTemp._BlockType = 45;
					}
					else if (FirstUpperAdjacentBlockTemp._BlockType == 46)
					{
						FirstUpperAdjacentBlockTemp._BlockType = 47;
					}
					// The donor cell is rearranged at once. The receiving cell is rearranged only
					// after TimeDecreaseFactor × BlockMoveTime / 3 has passed; for example, 1 ×
					// 0.3 / 3 = 0.1 s. Both calls are started without being awaited.
					StartCoroutine(ArrangeThisColumn(FirstUpperAdjacentBlockTemp, true, false));
					yield return new WaitForSeconds(time: TimeDecreaseFactor * (BlockMoveTime / 3f));
					StartCoroutine(ArrangeThisColumn(EmptyBlocksColumn, true, true));
				}
				else if (LevelReader.instance.CheckQuestMode && SecondUpperAdjacentBlockTemp != null && SecondUpperAdjacentBlockTemp._Candy != null && SecondUpperAdjacentBlockTemp._BlockType > 41 && SecondUpperAdjacentBlockTemp._BlockType < 52 && SecondUpperAdjacentBlockTemp._Candy.tag != "32" && SecondUpperAdjacentBlockTemp._Candy.tag != "45" && SecondUpperAdjacentBlockTemp._Candy.tag != "8" && SecondUpperAdjacentBlockTemp._Candy.tag != "23" && SecondUpperAdjacentBlockTemp._Candy.tag != "15" && SecondUpperAdjacentBlockTemp._Candy.tag != "36" && SecondUpperAdjacentBlockTemp._Candy.tag != "40" && SecondUpperAdjacentBlockTemp._Candy.tag != "26" && SecondUpperAdjacentBlockTemp._Candy.tag != "30" && SecondUpperAdjacentBlockTemp._Candy.tag != "27" && SecondUpperAdjacentBlockTemp._Candy.tag != "21" && SecondUpperAdjacentBlockTemp._Candy.tag != "18" && (fillPrincess || !contain) && !containRing && !containCone && !secondBlockedByStick)
				{
					// Same handoff as the First branch, using the second neighbour.
					AddCandyToPosition(SecondUpperAdjacentBlockTemp._Candy, EmptyBlocksColumn._RowID, EmptyBlocksColumn._ColumnID, false, BlockMoveTime / 3f);
					SecondUpperAdjacentBlockTemp._Candy = null;
					// Same donor type change: 42 to 44, 43 to 45, 46 to 47.
					if (SecondUpperAdjacentBlockTemp._BlockType == 42)
					{
						SecondUpperAdjacentBlockTemp._BlockType = 44;
					}
					else if (SecondUpperAdjacentBlockTemp._BlockType == 43)
					{
						SecondUpperAdjacentBlockTemp._BlockType = 45;
					}
					else if (SecondUpperAdjacentBlockTemp._BlockType == 46)
					{
						SecondUpperAdjacentBlockTemp._BlockType = 47;
					}
					// Donor first, then the receiving cell after the same wait.
					StartCoroutine(ArrangeThisColumn(SecondUpperAdjacentBlockTemp, true, false));
					yield return new WaitForSeconds(time: TimeDecreaseFactor * (BlockMoveTime / 3f));
					StartCoroutine(ArrangeThisColumn(EmptyBlocksColumn, true, true));
				}
				else if (!LevelReader.instance.CheckQuestMode && FirstUpperAdjacentBlockTemp != null && FirstUpperAdjacentBlockTemp._Candy != null && FirstUpperAdjacentBlockTemp._BlockType > 41 && FirstUpperAdjacentBlockTemp._BlockType < 52 && FirstUpperAdjacentBlockTemp._Candy.tag != "32" && FirstUpperAdjacentBlockTemp._Candy.tag != "45" && FirstUpperAdjacentBlockTemp._Candy.tag != "23" && FirstUpperAdjacentBlockTemp._Candy.tag != "15" && FirstUpperAdjacentBlockTemp._Candy.tag != "36" && FirstUpperAdjacentBlockTemp._Candy.tag != "40" && FirstUpperAdjacentBlockTemp._Candy.tag != "26" && FirstUpperAdjacentBlockTemp._Candy.tag != "30" && FirstUpperAdjacentBlockTemp._Candy.tag != "27" && FirstUpperAdjacentBlockTemp._Candy.tag != "21" && FirstUpperAdjacentBlockTemp._Candy.tag != "18" && (fillPrincess || !contain) && !containRing && !containCone && !firstBlockedByStick)
				{
					// Non-quest counterpart of the First branch. Here a candy tagged "8" may move.
					AddCandyToPosition(FirstUpperAdjacentBlockTemp._Candy, EmptyBlocksColumn._RowID, EmptyBlocksColumn._ColumnID, false, BlockMoveTime / 3f);
					FirstUpperAdjacentBlockTemp._Candy = null;
					// Same donor type change as in quest mode.
					if (FirstUpperAdjacentBlockTemp._BlockType == 42)
					{
						FirstUpperAdjacentBlockTemp._BlockType = 44;
					}
					else if (FirstUpperAdjacentBlockTemp._BlockType == 43)
					{
						FirstUpperAdjacentBlockTemp._BlockType = 45;
					}
					else if (FirstUpperAdjacentBlockTemp._BlockType == 46)
					{
						FirstUpperAdjacentBlockTemp._BlockType = 47;
					}
					// Same ordering: donor now, receiving cell after a third of BlockMoveTime
					// scaled by TimeDecreaseFactor.
					StartCoroutine(ArrangeThisColumn(FirstUpperAdjacentBlockTemp, true, false));
					yield return new WaitForSeconds(time: TimeDecreaseFactor * (BlockMoveTime / 3f));
					StartCoroutine(ArrangeThisColumn(EmptyBlocksColumn, true, true));
				}
				else if (!LevelReader.instance.CheckQuestMode && SecondUpperAdjacentBlockTemp != null && SecondUpperAdjacentBlockTemp._Candy != null && SecondUpperAdjacentBlockTemp._BlockType > 41 && SecondUpperAdjacentBlockTemp._BlockType < 52 && SecondUpperAdjacentBlockTemp._Candy.tag != "32" && SecondUpperAdjacentBlockTemp._Candy.tag != "45" && SecondUpperAdjacentBlockTemp._Candy.tag != "23" && SecondUpperAdjacentBlockTemp._Candy.tag != "15" && SecondUpperAdjacentBlockTemp._Candy.tag != "36" && SecondUpperAdjacentBlockTemp._Candy.tag != "40" && SecondUpperAdjacentBlockTemp._Candy.tag != "26" && SecondUpperAdjacentBlockTemp._Candy.tag != "30" && SecondUpperAdjacentBlockTemp._Candy.tag != "27" && SecondUpperAdjacentBlockTemp._Candy.tag != "21" && SecondUpperAdjacentBlockTemp._Candy.tag != "18" && (fillPrincess || !contain) && !containRing && !containCone && !secondBlockedByStick)
				{
					// Non-quest handoff from the second neighbour.
					AddCandyToPosition(SecondUpperAdjacentBlockTemp._Candy, EmptyBlocksColumn._RowID, EmptyBlocksColumn._ColumnID, false, BlockMoveTime / 3f);
					SecondUpperAdjacentBlockTemp._Candy = null;
					if (SecondUpperAdjacentBlockTemp._BlockType == 42)
					{
						SecondUpperAdjacentBlockTemp._BlockType = 44;
					}
					else if (SecondUpperAdjacentBlockTemp._BlockType == 43)
					{
						SecondUpperAdjacentBlockTemp._BlockType = 45;
					}
					else if (SecondUpperAdjacentBlockTemp._BlockType == 46)
					{
						SecondUpperAdjacentBlockTemp._BlockType = 47;
					}
					// Same staggered rearrangement for the second donor.
					StartCoroutine(ArrangeThisColumn(SecondUpperAdjacentBlockTemp, true, false));
					yield return new WaitForSeconds(time: TimeDecreaseFactor * (BlockMoveTime / 3f));
					StartCoroutine(ArrangeThisColumn(EmptyBlocksColumn, true, true));
				}
				else
				{
					// No neighbour can donate, so this cell stays empty and the foreach moves to
					// the next cell. This path has no yield, so the loop could not end without the
					// break.
					break;
				}
			}
		}
		// Each round promotes the cells collected in EmptyBlockTopStackTemp into
		// EmptyBlockTopStack. The rounds stop once a whole round collects no new cells.
		while (EmptyBlockTopStackTemp.Count > 0)
		{
			// Copies the collected cells and then clears the temp list before processing, so that
			// cells added during this round are gathered for the next round instead of being mixed
			// into this one.
			EmptyBlockTopStack.Clear();
			EmptyBlockTopStack.AddRange(EmptyBlockTopStackTemp);
			EmptyBlockTopStackTemp.Clear();
			// A fresh snapshot for the same reason as in the first pass.
			EmptyBlockTopStackUltraTemp = new List<BlockManager>(EmptyBlockTopStack);
			foreach (BlockManager EmptyBlocksColumn in EmptyBlockTopStackUltraTemp)
			{
				// The side order and the chosen neighbours reset for each cell, exactly as in the
				// first pass.
				int TurnCount = 0;
				BlockManager FirstUpperAdjacentBlockTemp = null;
				BlockManager SecondUpperAdjacentBlockTemp = null;
				while (EmptyBlocksColumn._Candy == null)
				{
					// Same priority selection as the first pass: right upper by tag priority,
					// swapping to left when left has the lower tag number.
					if (EmptyBlocksColumn._RightUpperAdjacentBlock != null && EmptyBlocksColumn._RightUpperAdjacentBlock._BlockType == Mathf.Clamp(EmptyBlocksColumn._RightUpperAdjacentBlock._BlockType, 42, 51) && EmptyBlocksColumn._RightUpperAdjacentBlock._Candy != null && candyFillPriority.Contains(int.Parse(EmptyBlocksColumn._RightUpperAdjacentBlock._Candy.tag)))
					{
						FirstUpperAdjacentBlockTemp = EmptyBlocksColumn._RightUpperAdjacentBlock;
						SecondUpperAdjacentBlockTemp = EmptyBlocksColumn._LeftUpperAdjacentBlock;
						if (SecondUpperAdjacentBlockTemp != null && SecondUpperAdjacentBlockTemp._Block != null && SecondUpperAdjacentBlockTemp._BlockType == Mathf.Clamp(SecondUpperAdjacentBlockTemp._BlockType, 42, 51) && SecondUpperAdjacentBlockTemp._Candy != null && candyFillPriority.Contains(int.Parse(SecondUpperAdjacentBlockTemp._Candy.tag)) && int.Parse(FirstUpperAdjacentBlockTemp._Candy.tag) > int.Parse(SecondUpperAdjacentBlockTemp._Candy.tag))
						{
							FirstUpperAdjacentBlockTemp = EmptyBlocksColumn._LeftUpperAdjacentBlock;
							SecondUpperAdjacentBlockTemp = EmptyBlocksColumn._RightUpperAdjacentBlock;
						}
					}
					else if (EmptyBlocksColumn._LeftUpperAdjacentBlock != null && EmptyBlocksColumn._LeftUpperAdjacentBlock._BlockType == Mathf.Clamp(EmptyBlocksColumn._LeftUpperAdjacentBlock._BlockType, 42, 51) && EmptyBlocksColumn._LeftUpperAdjacentBlock._Candy != null && candyFillPriority.Contains(int.Parse(EmptyBlocksColumn._LeftUpperAdjacentBlock._Candy.tag)))
					{
						FirstUpperAdjacentBlockTemp = EmptyBlocksColumn._LeftUpperAdjacentBlock;
						SecondUpperAdjacentBlockTemp = EmptyBlocksColumn._RightUpperAdjacentBlock;
					}
					else
					{
						// Same alternation: with top generation, odd counts prefer left and even
						// counts prefer right.
						TurnCount++;
						if (TurnCount % 2 == 0)
						{
							if (TopGenerateCandy)
							{
								FirstUpperAdjacentBlockTemp = EmptyBlocksColumn._RightUpperAdjacentBlock;
								SecondUpperAdjacentBlockTemp = EmptyBlocksColumn._LeftUpperAdjacentBlock;
							}
							else if (BottomGenerateCandy)
							{
								FirstUpperAdjacentBlockTemp = EmptyBlocksColumn._RightDownAdjacentBlock;
								SecondUpperAdjacentBlockTemp = EmptyBlocksColumn._LeftDownAdjacentBlock;
							}
						}
						else if (TopGenerateCandy)
						{
							FirstUpperAdjacentBlockTemp = EmptyBlocksColumn._LeftUpperAdjacentBlock;
							SecondUpperAdjacentBlockTemp = EmptyBlocksColumn._RightUpperAdjacentBlock;
						}
						else if (BottomGenerateCandy)
						{
							FirstUpperAdjacentBlockTemp = EmptyBlocksColumn._RightDownAdjacentBlock;
							SecondUpperAdjacentBlockTemp = EmptyBlocksColumn._LeftDownAdjacentBlock;
						}
					}
					// Same princess membership test as the first pass.
					bool containPrincess = false;
					foreach (List<BlockManager> PrincessBlockList in princessBlocks)
					{
						if (PrincessBlockList.Contains(EmptyBlocksColumn))
						{
							containPrincess = true;
							break;
						}
					}
					bool containRing = false;
					// Cells on the current board's goal path are excluded here as well, using the
					// same 1-based board index.
					if (NewGoalPathBlockList != null && NewGoalPathBlockList.Count >= GamePlayUI.instance.CurrentBoard && NewGoalPathBlockList[GamePlayUI.instance.CurrentBoard - 1].Contains(EmptyBlocksColumn))
					{
						containRing = true;
					}
					bool containCone = false;
					bool firstBlockedByStick = false;
					bool secondBlockedByStick = false;
					// The stick and goal path checks mark donors as blocked, exactly as in the
					// first pass.
					if (isStickUsed)
					{
						firstBlockedByStick = checkForStickBlock(EmptyBlocksColumn, FirstUpperAdjacentBlockTemp);
						secondBlockedByStick = checkForStickBlock(EmptyBlocksColumn, SecondUpperAdjacentBlockTemp);
					}
					if (NewGoalPathBlockList != null && NewGoalPathBlockList.Count >= GamePlayUI.instance.CurrentBoard && NewGoalPathBlockList[GamePlayUI.instance.CurrentBoard - 1].Contains(FirstUpperAdjacentBlockTemp))
					{
						firstBlockedByStick = true;
					}
					if (NewGoalPathBlockList != null && NewGoalPathBlockList.Count >= GamePlayUI.instance.CurrentBoard && NewGoalPathBlockList[GamePlayUI.instance.CurrentBoard - 1].Contains(SecondUpperAdjacentBlockTemp))
					{
						secondBlockedByStick = true;
					}
					// Same four-way choice, with tag "8" again excluded only in quest mode.
					if (LevelReader.instance.CheckQuestMode && FirstUpperAdjacentBlockTemp != null && FirstUpperAdjacentBlockTemp._Candy != null && FirstUpperAdjacentBlockTemp._BlockType > 41 && FirstUpperAdjacentBlockTemp._BlockType < 52 && FirstUpperAdjacentBlockTemp._Candy.tag != "32" && FirstUpperAdjacentBlockTemp._Candy.tag != "45" && FirstUpperAdjacentBlockTemp._Candy.tag != "8" && FirstUpperAdjacentBlockTemp._Candy.tag != "23" && FirstUpperAdjacentBlockTemp._Candy.tag != "15" && FirstUpperAdjacentBlockTemp._Candy.tag != "36" && FirstUpperAdjacentBlockTemp._Candy.tag != "40" && FirstUpperAdjacentBlockTemp._Candy.tag != "26" && FirstUpperAdjacentBlockTemp._Candy.tag != "30" && FirstUpperAdjacentBlockTemp._Candy.tag != "27" && FirstUpperAdjacentBlockTemp._Candy.tag != "21" && FirstUpperAdjacentBlockTemp._Candy.tag != "18" && (fillPrincess || !containPrincess) && !containRing && !containCone && !firstBlockedByStick)
					{
						// Same handoff, donor clearing and 42/43/46 type change as in the first
						// pass.
						AddCandyToPosition(FirstUpperAdjacentBlockTemp._Candy, EmptyBlocksColumn._RowID, EmptyBlocksColumn._ColumnID, false, BlockMoveTime / 3f);
						FirstUpperAdjacentBlockTemp._Candy = null;
						if (FirstUpperAdjacentBlockTemp._BlockType == 42)
						{
							FirstUpperAdjacentBlockTemp._BlockType = 44;
						}
						else if (FirstUpperAdjacentBlockTemp._BlockType == 43)
						{
							FirstUpperAdjacentBlockTemp._BlockType = 45;
						}
						else if (FirstUpperAdjacentBlockTemp._BlockType == 46)
						{
							FirstUpperAdjacentBlockTemp._BlockType = 47;
						}
						// Donor column first, then the receiving cell after the same wait.
						StartCoroutine(ArrangeThisColumn(FirstUpperAdjacentBlockTemp, true, false));
						yield return new WaitForSeconds(time: TimeDecreaseFactor * (BlockMoveTime / 3f));
						StartCoroutine(ArrangeThisColumn(EmptyBlocksColumn, true, true));
					}
					else if (LevelReader.instance.CheckQuestMode && SecondUpperAdjacentBlockTemp != null && SecondUpperAdjacentBlockTemp._Candy != null && SecondUpperAdjacentBlockTemp._BlockType > 41 && SecondUpperAdjacentBlockTemp._BlockType < 52 && SecondUpperAdjacentBlockTemp._Candy.tag != "32" && SecondUpperAdjacentBlockTemp._Candy.tag != "45" && SecondUpperAdjacentBlockTemp._Candy.tag != "8" && SecondUpperAdjacentBlockTemp._Candy.tag != "23" && SecondUpperAdjacentBlockTemp._Candy.tag != "15" && SecondUpperAdjacentBlockTemp._Candy.tag != "36" && SecondUpperAdjacentBlockTemp._Candy.tag != "40" && SecondUpperAdjacentBlockTemp._Candy.tag != "26" && SecondUpperAdjacentBlockTemp._Candy.tag != "30" && SecondUpperAdjacentBlockTemp._Candy.tag != "27" && SecondUpperAdjacentBlockTemp._Candy.tag != "21" && SecondUpperAdjacentBlockTemp._Candy.tag != "18" && (fillPrincess || !containPrincess) && !containRing && !containCone && !secondBlockedByStick)
					{
						// Second neighbour in quest mode.
						AddCandyToPosition(SecondUpperAdjacentBlockTemp._Candy, EmptyBlocksColumn._RowID, EmptyBlocksColumn._ColumnID, false, BlockMoveTime / 3f);
						SecondUpperAdjacentBlockTemp._Candy = null;
						if (SecondUpperAdjacentBlockTemp._BlockType == 42)
						{
							SecondUpperAdjacentBlockTemp._BlockType = 44;
						}
						else if (SecondUpperAdjacentBlockTemp._BlockType == 43)
						{
							SecondUpperAdjacentBlockTemp._BlockType = 45;
						}
						else if (SecondUpperAdjacentBlockTemp._BlockType == 46)
						{
							SecondUpperAdjacentBlockTemp._BlockType = 47;
						}
						// Same staggered rearrangement.
						StartCoroutine(ArrangeThisColumn(SecondUpperAdjacentBlockTemp, true, false));
						yield return new WaitForSeconds(time: TimeDecreaseFactor * (BlockMoveTime / 3f));
						StartCoroutine(ArrangeThisColumn(EmptyBlocksColumn, true, true));
					}
					else if (!LevelReader.instance.CheckQuestMode && FirstUpperAdjacentBlockTemp != null && FirstUpperAdjacentBlockTemp._Candy != null && FirstUpperAdjacentBlockTemp._BlockType > 41 && FirstUpperAdjacentBlockTemp._BlockType < 52 && FirstUpperAdjacentBlockTemp._Candy.tag != "32" && FirstUpperAdjacentBlockTemp._Candy.tag != "45" && FirstUpperAdjacentBlockTemp._Candy.tag != "23" && FirstUpperAdjacentBlockTemp._Candy.tag != "15" && FirstUpperAdjacentBlockTemp._Candy.tag != "36" && FirstUpperAdjacentBlockTemp._Candy.tag != "40" && FirstUpperAdjacentBlockTemp._Candy.tag != "26" && FirstUpperAdjacentBlockTemp._Candy.tag != "30" && FirstUpperAdjacentBlockTemp._Candy.tag != "27" && FirstUpperAdjacentBlockTemp._Candy.tag != "21" && FirstUpperAdjacentBlockTemp._Candy.tag != "18" && (fillPrincess || !containPrincess) && !containRing && !containCone && !firstBlockedByStick)
					{
						// First neighbour in non-quest mode.
						AddCandyToPosition(FirstUpperAdjacentBlockTemp._Candy, EmptyBlocksColumn._RowID, EmptyBlocksColumn._ColumnID, false, BlockMoveTime / 3f);
						FirstUpperAdjacentBlockTemp._Candy = null;
						if (FirstUpperAdjacentBlockTemp._BlockType == 42)
						{
							FirstUpperAdjacentBlockTemp._BlockType = 44;
						}
						else if (FirstUpperAdjacentBlockTemp._BlockType == 43)
						{
							FirstUpperAdjacentBlockTemp._BlockType = 45;
						}
						else if (FirstUpperAdjacentBlockTemp._BlockType == 46)
						{
							FirstUpperAdjacentBlockTemp._BlockType = 47;
						}
						// Same staggered rearrangement.
						StartCoroutine(ArrangeThisColumn(FirstUpperAdjacentBlockTemp, true, false));
						yield return new WaitForSeconds(time: TimeDecreaseFactor * (BlockMoveTime / 3f));
						StartCoroutine(ArrangeThisColumn(EmptyBlocksColumn, true, true));
					}
					else if (!LevelReader.instance.CheckQuestMode && SecondUpperAdjacentBlockTemp != null && SecondUpperAdjacentBlockTemp._Candy != null && SecondUpperAdjacentBlockTemp._BlockType > 41 && SecondUpperAdjacentBlockTemp._BlockType < 52 && SecondUpperAdjacentBlockTemp._Candy.tag != "32" && SecondUpperAdjacentBlockTemp._Candy.tag != "45" && SecondUpperAdjacentBlockTemp._Candy.tag != "23" && SecondUpperAdjacentBlockTemp._Candy.tag != "15" && SecondUpperAdjacentBlockTemp._Candy.tag != "36" && SecondUpperAdjacentBlockTemp._Candy.tag != "40" && SecondUpperAdjacentBlockTemp._Candy.tag != "26" && SecondUpperAdjacentBlockTemp._Candy.tag != "30" && SecondUpperAdjacentBlockTemp._Candy.tag != "27" && SecondUpperAdjacentBlockTemp._Candy.tag != "21" && SecondUpperAdjacentBlockTemp._Candy.tag != "18" && (fillPrincess || !containPrincess) && !containRing && !containCone && !secondBlockedByStick)
					{
						// Second neighbour in non-quest mode.
						AddCandyToPosition(SecondUpperAdjacentBlockTemp._Candy, EmptyBlocksColumn._RowID, EmptyBlocksColumn._ColumnID, false, BlockMoveTime / 3f);
						SecondUpperAdjacentBlockTemp._Candy = null;
						if (SecondUpperAdjacentBlockTemp._BlockType == 42)
						{
							SecondUpperAdjacentBlockTemp._BlockType = 44;
						}
						else if (SecondUpperAdjacentBlockTemp._BlockType == 43)
						{
							SecondUpperAdjacentBlockTemp._BlockType = 45;
						}
						else if (SecondUpperAdjacentBlockTemp._BlockType == 46)
						{
							SecondUpperAdjacentBlockTemp._BlockType = 47;
						}
						// Same staggered rearrangement.
						StartCoroutine(ArrangeThisColumn(SecondUpperAdjacentBlockTemp, true, false));
						yield return new WaitForSeconds(time: TimeDecreaseFactor * (BlockMoveTime / 3f));
						StartCoroutine(ArrangeThisColumn(EmptyBlocksColumn, true, true));
					}
					else
					{
						// No donor for this cell, so the next cell in the snapshot is tried.
						break;
					}
				}
			}
		}
		// Leaves the stack empty, so the next call starts only from cells added later.
		EmptyBlockTopStack.Clear();
		// checkColumns is one-shot: it is reset here, and every column index from 0 to
		// TotalColumnCount - 1 is added to affectedColumns. For example, 9 columns adds 0 through
		// 8.
		if (checkColumns)
		{
			checkColumns = false;
			for (int i = 0; i < TotalColumnCount; i++)
			{
				affectedColumns.Add(i);
			}
		}
		// Yielding on the started coroutine holds this one until the match check finishes. A
		// caller that yields on checkForSideFill therefore also waits for matching.
		yield return StartCoroutine(CheckMatchingAutoUpdatedBlocks(finishMove));
	}
}
