/*
 * Settles candies along one board column after cells empty, for either fall direction.
 * ArrangeThisColumn scans the column from the edge candies move toward back to the edge they come
 * from. It slides each movable candy into the farthest empty cell that no barrier separates from
 * it, and it asks AddNewCandySideFill to create candies for empty cells that stay open to the
 * spawning edge. Empty cells cut off by a barrier go into EmptyBlockTopStackTemp together with
 * matching cells in nearby columns. When nothing moved, it may slide the column's anchor candy
 * diagonally into an empty neighbour and start new arrangement passes for both columns.
 * MoveCandyToPosition carries out the straight moves, both on screen and in the grid references.
 */
using DG.Tweening;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public partial class GamePlay : MonoBehaviour
{
    /// <summary>
    /// Coroutine that rearranges the column of CurrentColumnBlock, with TopGenerateCandy deciding
    /// the direction and BottomGenerateCandy used only when TopGenerateCandy is false.
    /// doFillEmptyBlocks decides whether still-empty open cells get new candies. doCheckNextEmpty
    /// allows the diagonal slide at the end. It yields only inside a diagonal slide, so every other
    /// pass finishes within the frame in which it starts.
    /// </summary>
    IEnumerator ArrangeThisColumn(BlockManager CurrentColumnBlock, bool doFillEmptyBlocks, bool doCheckNextEmpty)
    {
        // Row indices of empty cells found during the scan, in the order found, so index 0 is the
        // empty cell farthest along the fall direction and is the first one a candy takes.
        List<int> EmptyBlocks = new List<int>();
        BlockManager CurrentBlock = null;
        // Empty cells that a barrier cut off from the spawning edge; these get no new candy and
        // are later handed to the sideways-fill list.
        List<BlockManager> EmptyBlockRoot = new List<BlockManager>();
        // Set once any candy moves straight down or up in this pass; a pass that moved something
        // never tries the diagonal slide.
        bool hasMovedIndex = false;
        // Per-cell flags, reset at the start of each row. blocked marks one end of a stick,
        // princess and ringgg mark membership in those block lists, and cone is never set true by
        // the code shown.
        bool blocked = false;
        bool princess = false;
        bool ringgg = false;
        bool cone = false;

        // Candies come from the top, so the scan starts at the lowest row of the current board and
        // climbs to its first row.
        if (TopGenerateCandy)
        {
            // Each board takes nine rows of _BlockList, so the current board's window begins at
            // (CurrentBoard - 1) * 9. For example, CurrentBoard 2 with TotalRowCount 9 makes i run
            // from 17 down to 9.
            for (int i = TotalRowCount - 1 + (GamePlayUI.instance.CurrentBoard - 1) * 9; i >= (GamePlayUI.instance.CurrentBoard - 1) * 9; i--)
            {
                CurrentBlock = _BlockList[i][CurrentColumnBlock._ColumnID];
                blocked = false;
                princess = false;
                ringgg = false;
                cone = false;
                // For a stick with _Direction 0, only the end whose block is higher on screen is
                // marked blocked, so candies cannot pass through that end from above.
                if (isStickUsed)
                {
                    foreach (StickManager stick in groupOfStick)
                    {
                        if (stick._Direction == 0)
                        {
                            if (stick._FirstBlock._Block.position.y > stick._SecondBlock._Block.position.y)
                            {
                                if (CurrentBlock == stick._FirstBlock)
                                {
                                    blocked = true;
                                }
                            }
                            else
                            {
                                if (CurrentBlock == stick._SecondBlock)
                                {
                                    blocked = true;
                                }
                            }
                        }
                    }
                }
                // Princess membership is read from princessBlocks normally and from
                // princessBlocksList while fillPrincess is set; the cell is flagged only when its
                // row lies before the end of the current board's window.
                if (!fillPrincess)
                {
                    bool tempPrincess = false;
                    foreach (var list in princessBlocks)
                        if (list.Contains(_BlockList[CurrentBlock._RowID][CurrentColumnBlock._ColumnID]))
                        {
                            tempPrincess = true;
                            break;
                        }
                    if (CurrentBlock._RowID < TotalRowCount + (GamePlayUI.instance.CurrentBoard - 1) * 9 && tempPrincess)
                    {
                        princess = true;
                    }
                }
                else
                {
                    bool tempPrincess = false;
                    foreach (var list in princessBlocksList)
                        if (list.Contains(_BlockList[CurrentBlock._RowID][CurrentColumnBlock._ColumnID]))
                        {
                            tempPrincess = true;
                            break;
                        }
                    if (CurrentBlock._RowID < TotalRowCount + (GamePlayUI.instance.CurrentBoard - 1) * 9 && tempPrincess)
                    {
                        princess = true;
                    }
                }
                bool tempRingg = false;

                // A cell is flagged ringgg when it is in the current board's entry of
                // NewGoalPathBlockList and is not a stick end. The Count check keeps CurrentBoard
                // - 1 inside the list.
                if (!blocked && NewGoalPathBlockList != null && NewGoalPathBlockList.Count >= GamePlayUI.instance.CurrentBoard && NewGoalPathBlockList[GamePlayUI.instance.CurrentBoard - 1].Contains(CurrentBlock))
                    tempRingg = true;
                if(CurrentBlock._RowID < TotalRowCount + (GamePlayUI.instance.CurrentBoard - 1) * 9 && tempRingg)
                {
                    ringgg = true;
                }
                // tempCone starts false and nothing changes it, so cone stays false here.
                bool tempCone = false;

                if (CurrentBlock._RowID < TotalRowCount + (GamePlayUI.instance.CurrentBoard - 1) * 9 && tempCone)
                {
                    cone = true;
                }

                // Mathf.Clamp(x, a, b) == x is the code's test for a <= x <= b. A cell counts as
                // occupied if it holds a candy or has type 1, 2 or 21 to 38, even when such a
                // typed cell holds no candy.
                if (CurrentBlock._Candy != null || CurrentBlock._BlockType == 1 || CurrentBlock._BlockType == 2 || CurrentBlock._BlockType == Mathf.Clamp(CurrentBlock._BlockType, 21, 38))
                {
                    // if found blocks will all items hold it
                    if (CurrentBlock._BlockType > 41 && CurrentBlock._BlockType < 52 && CurrentBlock._Candy.tag != "15" && CurrentBlock._Candy.tag != "36" && CurrentBlock._Candy.tag != "40" && CurrentBlock._Candy.tag != "18" && CurrentBlock._Candy.tag != "26" && CurrentBlock._Candy.tag != "30" && CurrentBlock._Candy.tag != "32" && CurrentBlock._Candy.tag != "21" && CurrentBlock._Candy.tag != "45" && !blocked && !princess && !ringgg && !cone && EmptyBlocks.Count > 0)
                    {
                        // The candy is moved to EmptyBlocks[0], the farthest open cell, in a third
                        // of the usual move time. The destination is recorded once in
                        // affectedBlock.
                        MoveCandyToPosition(CurrentColumnBlock._ColumnID, CurrentBlock._RowID, EmptyBlocks[0], BlockMoveTime / 3);
                        if (!affectedBlock.Contains(_BlockList[EmptyBlocks[0]][CurrentColumnBlock._ColumnID]))
                        {
                            affectedBlock.Add(_BlockList[EmptyBlocks[0]][CurrentColumnBlock._ColumnID]);
                        }
                        // Worked case: rows 8 and 7 empty and row 6 holding a candy gives
                        // EmptyBlocks [8, 7]. The candy moves to 8, the list becomes [7, 6], and
                        // the next candy found above fills row 7.
                        EmptyBlocks.RemoveAt(0);
                        EmptyBlocks.Add(i);
                        hasMovedIndex = true;
                    }
                    else if((CurrentBlock._BlockType == Mathf.Clamp(CurrentBlock._BlockType, 1, 41) || CurrentBlock._BlockType == Mathf.Clamp(CurrentBlock._BlockType, 91, 93) || CurrentBlock._BlockType == Mathf.Clamp(CurrentBlock._BlockType, 52, 57) || blocked || CurrentBlock._Candy.tag == "15" || CurrentBlock._Candy.tag == "36" || CurrentBlock._Candy.tag == "40" || CurrentBlock._Candy.tag == "18" || CurrentBlock._Candy.tag == "30" || CurrentBlock._Candy.tag == "32" || CurrentBlock._Candy.tag == "21" || CurrentBlock._Candy.tag == "45"))
                    {
                        // Princess or ring cells do not cut the column unless they are also stick
                        // ends. The pending empties then stay open, and a later candy can pass
                        // them and fill them.
                        if ((!princess && !ringgg && !cone) || blocked)
                        {
                            foreach (int BlockID in EmptyBlocks)
                            {
                                EmptyBlockRoot.Add(_BlockList[BlockID][CurrentColumnBlock._ColumnID]);
                            }
                            EmptyBlocks.Clear();
                        }
                    }
                }
                else
                {
                    // if found blocks type is blank & not hold any item
                    if (CurrentBlock._BlockType > 0 && !princess && !ringgg && !cone && (CurrentBlock._Candy != null ? CurrentBlock._Candy.tag != "26" : true))
                    {
                        // In this direction an empty cell of type 48 or higher also works as a
                        // barrier. The empties collected below it are cut off, and the cell itself
                        // is not queued.
                        if (CurrentBlock._BlockType >= 48)
                        {
                            if ((!princess && !ringgg && !cone && (CurrentBlock._Candy != null ? CurrentBlock._Candy.tag != "26" : true)) || blocked)
                            {
                                foreach (int BlockID in EmptyBlocks)
                                {
                                    EmptyBlockRoot.Add(_BlockList[BlockID][CurrentColumnBlock._ColumnID]);
                                }
                                EmptyBlocks.Clear();
                            }
                        }
                        else if (blocked)
                        {
                            // An empty stick end cuts off the empties below it. It is queued as a
                            // new empty cell unless it lies on the current board's goal path, so
                            // only candies from above can fill it.
                            foreach (int BlockID in EmptyBlocks)
                            {
                                EmptyBlockRoot.Add(_BlockList[BlockID][CurrentColumnBlock._ColumnID]);
                            }
                            EmptyBlocks.Clear();
                            // The Count test here guards the index, and any goal-path cell is left
                            // out of the queue.
                            if (NewGoalPathBlockList.Count < GamePlayUI.instance.CurrentBoard || !NewGoalPathBlockList[GamePlayUI.instance.CurrentBoard - 1].Contains(CurrentBlock))
                                EmptyBlocks.Add(i);
                        }
                        else
                        {
                            // store blocks index
                            EmptyBlocks.Add(i);
                        }
                    }
                }
            }

            // create new candy in blank space object of respective column  
            if (doFillEmptyBlocks)
            {
                // The cells still in EmptyBlocks are the ones left open toward the top after the
                // scan, and each gets a freshly created candy when filling is requested.
                foreach (int BlockID in EmptyBlocks)
                {
                    AddNewCandySideFill(_BlockList[BlockID][CurrentColumnBlock._ColumnID]);
                }
            }

            // Only cut-off cells of types 42 to 51 are passed on. Each is added once to
            // EmptyBlockTopStackTemp, along with cells of the same type range that lie in every
            // row from its own up to row 0 and within TotalColumnCount / 2 columns on either side.
            if (EmptyBlockRoot.Count > 0)
            {
                // fill candy side way
                foreach (BlockManager currentBlock in EmptyBlockRoot)
                {
                    if (currentBlock._BlockType > 41 && currentBlock._BlockType < 52)
                    {
                        if (!EmptyBlockTopStackTemp.Contains(currentBlock))
                            EmptyBlockTopStackTemp.Add(currentBlock);
                        for (int RightLeft = 0; RightLeft < 2; RightLeft++)
                        {
                            // RowIndex counts down to 0 over the whole _BlockList, not only the
                            // current board's window.
                            for (int RowIndex = currentBlock._RowID; RowIndex >= 0; RowIndex--)
                            {
                                // For example, with TotalColumnCount 9 the offsets run from 1 to
                                // 4. The bounds checks drop any column below 0 or at
                                // TotalColumnCount and above.
                                for (int index = 1; index <= (TotalColumnCount / 2); index++)
                                {
                                    if (currentBlock._ColumnID - index >= 0 && _BlockList[RowIndex][currentBlock._ColumnID - index]._BlockType > 41 && _BlockList[RowIndex][currentBlock._ColumnID - index]._BlockType < 52 && !EmptyBlockTopStackTemp.Contains(_BlockList[RowIndex][currentBlock._ColumnID - index]))
                                        EmptyBlockTopStackTemp.Add(_BlockList[RowIndex][currentBlock._ColumnID - index]);
                                    if (currentBlock._ColumnID + index < TotalColumnCount && _BlockList[RowIndex][currentBlock._ColumnID + index]._BlockType > 41 && _BlockList[RowIndex][currentBlock._ColumnID + index]._BlockType < 52 && !EmptyBlockTopStackTemp.Contains(_BlockList[RowIndex][currentBlock._ColumnID + index]))
                                        EmptyBlockTopStackTemp.Add(_BlockList[RowIndex][currentBlock._ColumnID + index]);
                                }
                            }
                        }
                    }
                }
            }

            // Runs only when no candy moved straight in this pass and the caller allowed it;
            // recursive calls made after a slide pass false, which stops the same column from
            // sliding twice in a row.
            if (!(hasMovedIndex) && doCheckNextEmpty)
            {
                // The diagonal neighbours below CurrentColumnBlock, on its left and right, are the
                // only places its candy can slide to.
                BlockManager FirstDownAdjacentBlockTemp = CurrentColumnBlock._LeftDownAdjacentBlock;
                BlockManager SecondDownAdjacentBlockTemp = CurrentColumnBlock._RightDownAdjacentBlock;
                bool firstBlockedByStick = false;
                bool secondBlockedByStick = false;
                
                // A neighbour counts as blocked when checkForStickBlock reports a stick between it
                // and CurrentColumnBlock, or when it lies on the current board's goal path.
                if (isStickUsed)
                {
                    firstBlockedByStick = checkForStickBlock(FirstDownAdjacentBlockTemp, CurrentColumnBlock);
                    secondBlockedByStick = checkForStickBlock(SecondDownAdjacentBlockTemp, CurrentColumnBlock);
                }
                if (NewGoalPathBlockList != null && NewGoalPathBlockList.Count >= GamePlayUI.instance.CurrentBoard && NewGoalPathBlockList[GamePlayUI.instance.CurrentBoard - 1].Contains(FirstDownAdjacentBlockTemp))
                    firstBlockedByStick = true;

                if (NewGoalPathBlockList != null && NewGoalPathBlockList.Count >= GamePlayUI.instance.CurrentBoard && NewGoalPathBlockList[GamePlayUI.instance.CurrentBoard - 1].Contains(SecondDownAdjacentBlockTemp))
                    secondBlockedByStick = true;

                // The left neighbour must be empty, of type 42 to 51 and unblocked. The right
                // neighbour is tried only when the left one fails this outer test, not when it
                // passes but later fails the princess or ring test.
                if (FirstDownAdjacentBlockTemp != null && FirstDownAdjacentBlockTemp._Candy == null && FirstDownAdjacentBlockTemp._BlockType > 41 && FirstDownAdjacentBlockTemp._BlockType < 52 && !firstBlockedByStick)
                {
                    // A princess cell can take a sliding candy only while fillPrincess is set.
                    bool contain = false;
                    foreach (List<BlockManager> list in princessBlocks)
                        if (list.Contains(FirstDownAdjacentBlockTemp))
                        {
                            contain = true;
                            break;
                        }
                    bool containRing = false;
                    // This checks CurrentBlock, the last cell the scan visited, which is the top
                    // row of the board's window, and not the neighbour.
                    if (NewGoalPathBlockList != null && NewGoalPathBlockList.Count >= GamePlayUI.instance.CurrentBoard && NewGoalPathBlockList[GamePlayUI.instance.CurrentBoard - 1].Contains(CurrentBlock))
                        containRing = true;

                    bool containCone = false;

                    if (fillPrincess || !contain)
                    {
                        if (!containRing && !containCone)
                        {
                            // The anchor's candy is handed to AddCandyToPosition for the
                            // neighbour's row and column, and then the anchor's own reference is
                            // cleared.
                            AddCandyToPosition(CurrentColumnBlock._Candy, FirstDownAdjacentBlockTemp._RowID, FirstDownAdjacentBlockTemp._ColumnID, false, BlockMoveTime / 3);
                            CurrentColumnBlock._Candy = null;
                            // Once its candy leaves, the anchor's type changes the same way
                            // MoveCandyToPosition changes a source cell: 42 to 44, 43 to 45 and 46
                            // to 47.
                            if (CurrentColumnBlock._BlockType == 42)
                            {
                                CurrentColumnBlock._BlockType = 44;
                            }
                            else if (CurrentColumnBlock._BlockType == 43)
                            {
                                CurrentColumnBlock._BlockType = 45;
                            }
                            else if (CurrentColumnBlock._BlockType == 46)
                            {
                                CurrentColumnBlock._BlockType = 47;
                            }
                            // The emptied anchor column is refilled first without another diagonal
                            // check. After a wait of TimeDecreaseFactor times one third of
                            // BlockMoveTime, the receiving column is arranged with diagonal checks
                            // on, so slides can chain from column to column.
                            StartCoroutine(ArrangeThisColumn(CurrentColumnBlock, true, false));
                            yield return new WaitForSeconds(TimeDecreaseFactor * (BlockMoveTime / 3));
                            StartCoroutine(ArrangeThisColumn(FirstDownAdjacentBlockTemp, true, true));
                        }
                    }
                }
                else
                if (SecondDownAdjacentBlockTemp != null && SecondDownAdjacentBlockTemp._Candy == null && SecondDownAdjacentBlockTemp._BlockType > 41 && SecondDownAdjacentBlockTemp._BlockType < 52 && !secondBlockedByStick)
                {
                    // Same steps as the left slide, applied to the right neighbour below.
                    bool contain = false;
                    foreach (List<BlockManager> list in princessBlocks)
                        if (list.Contains(SecondDownAdjacentBlockTemp))
                        {
                            contain = true;
                            break;
                        }
                    bool containRing = false;
                    if (NewGoalPathBlockList != null && NewGoalPathBlockList.Count >= GamePlayUI.instance.CurrentBoard && NewGoalPathBlockList[GamePlayUI.instance.CurrentBoard - 1].Contains(CurrentBlock))
                        containRing = true;

                    bool containCone = false;

                    if (fillPrincess || !contain)
                    {
                        if (!containRing && !containCone)
                        {
                            AddCandyToPosition(CurrentColumnBlock._Candy, SecondDownAdjacentBlockTemp._RowID, SecondDownAdjacentBlockTemp._ColumnID, false, BlockMoveTime / 3);
                            CurrentColumnBlock._Candy = null;
                            if (CurrentColumnBlock._BlockType == 42)
                            {
                                CurrentColumnBlock._BlockType = 44;
                            }
                            else if (CurrentColumnBlock._BlockType == 43)
                            {
                                CurrentColumnBlock._BlockType = 45;
                            }
                            else if (CurrentColumnBlock._BlockType == 46)
                            {
                                CurrentColumnBlock._BlockType = 47;
                            }
                            StartCoroutine(ArrangeThisColumn(CurrentColumnBlock, true, false));
                            yield return new WaitForSeconds(TimeDecreaseFactor * (BlockMoveTime / 3));
                            StartCoroutine(ArrangeThisColumn(SecondDownAdjacentBlockTemp, true, true));
                        }
                    }
                }
            }
        }
        else if (BottomGenerateCandy)
        {
            // When candies come from the bottom, the scan runs upward by row index from
            // TakeBoundry.HigherBoundry to TakeBoundry.LowerBoundry, and candies move toward lower
            // indices.
            for (int i = TakeBoundry.HigherBoundry; i <= TakeBoundry.LowerBoundry; i++)
            {
                CurrentBlock = _BlockList[i][CurrentColumnBlock._ColumnID];
                blocked = false;
                princess = false;
                ringgg = false;
                cone = false;
                if (isStickUsed)
                {
                    foreach (StickManager stick in groupOfStick)
                    {
                        if (stick._Direction == 0)
                        {
                            // Here the blocked end of a direction-0 stick is the one lower on
                            // screen, the side that candies rising from below reach first.
                            if (stick._FirstBlock._Block.position.y < stick._SecondBlock._Block.position.y)
                            {
                                if (CurrentBlock == stick._FirstBlock)
                                {
                                    blocked = true;
                                }
                            }
                            else
                            {
                                if (CurrentBlock == stick._SecondBlock)
                                {
                                    blocked = true;
                                }
                            }
                        }
                    }
                }
                if (!fillPrincess)
                {
                    bool tempPrincess = false;
                    foreach (var list in princessBlocks)
                        if (list.Contains(_BlockList[CurrentBlock._RowID][CurrentColumnBlock._ColumnID]))
                        {
                            tempPrincess = true;
                            break;
                        }
                    // In this branch Boarding, not the board window formula, bounds which rows can
                    // carry princess and ring flags.
                    if (CurrentBlock._RowID < Boarding && tempPrincess)
                    {
                        princess = true;
                    }
                }
                else
                {
                    bool tempPrincess = false;
                    foreach (var list in princessBlocksList)
                        if (list.Contains(_BlockList[CurrentBlock._RowID][CurrentColumnBlock._ColumnID]))
                        {
                            tempPrincess = true;
                            break;
                        }
                    if (CurrentBlock._RowID < Boarding && tempPrincess)
                    {
                        princess = true;
                    }
                }
                bool tempRingg = false;

                if (!blocked && NewGoalPathBlockList != null && NewGoalPathBlockList.Count >= GamePlayUI.instance.CurrentBoard && NewGoalPathBlockList[GamePlayUI.instance.CurrentBoard - 1].Contains(CurrentBlock))
                    tempRingg = true;
                if (CurrentBlock._RowID < Boarding && tempRingg)
                {
                    ringgg = true;
                }
                bool tempCone = false;

                if (CurrentBlock._RowID < Boarding && tempCone)
                {
                    cone = true;
                }

                // Same occupancy rule as the top branch.
                if (CurrentBlock._Candy != null || CurrentBlock._BlockType == 1 || CurrentBlock._BlockType == 2 || CurrentBlock._BlockType == Mathf.Clamp(CurrentBlock._BlockType, 21, 38))
                {
                    // if found blocks will all items hold it
                    if (CurrentBlock._BlockType > 41 && CurrentBlock._BlockType < 51 && CurrentBlock._Candy.tag != "15" && CurrentBlock._Candy.tag != "36" && CurrentBlock._Candy.tag != "40" && CurrentBlock._Candy.tag != "18" && CurrentBlock._Candy.tag != "26" && CurrentBlock._Candy.tag != "30" && CurrentBlock._Candy.tag != "32" && CurrentBlock._Candy.tag != "8" && CurrentBlock._Candy.tag != "21" && CurrentBlock._Candy.tag != "45" && !blocked && !princess && !ringgg && !cone && EmptyBlocks.Count > 0)
                    {
                        MoveCandyToPosition(CurrentColumnBlock._ColumnID, CurrentBlock._RowID, EmptyBlocks[0], BlockMoveTime / 3);
                        if (!affectedBlock.Contains(_BlockList[EmptyBlocks[0]][CurrentColumnBlock._ColumnID]))
                        {
                            affectedBlock.Add(_BlockList[EmptyBlocks[0]][CurrentColumnBlock._ColumnID]);
                        }
                        EmptyBlocks.RemoveAt(0);
                        EmptyBlocks.Add(i);
                        hasMovedIndex = true;
                    }
                    else if ((CurrentBlock._BlockType == Mathf.Clamp(CurrentBlock._BlockType, 1, 41) || CurrentBlock._BlockType == Mathf.Clamp(CurrentBlock._BlockType, 91, 93) || CurrentBlock._BlockType == Mathf.Clamp(CurrentBlock._BlockType, 52, 57) || blocked || CurrentBlock._Candy.tag == "15" || CurrentBlock._Candy.tag == "36" || CurrentBlock._Candy.tag == "40" || CurrentBlock._Candy.tag == "18" || CurrentBlock._Candy.tag == "30" || CurrentBlock._Candy.tag == "32" || CurrentBlock._Candy.tag == "8" || CurrentBlock._Candy.tag == "21" || CurrentBlock._Candy.tag == "45"))
                    {
                        // As in the top branch, princess and ring cells keep the pending empties
                        // open unless they are stick ends.
                        if ((!princess && !ringgg && !cone) || blocked)
                        {
                            foreach (int BlockID in EmptyBlocks)
                            {
                                EmptyBlockRoot.Add(_BlockList[BlockID][CurrentColumnBlock._ColumnID]);
                            }
                            EmptyBlocks.Clear();
                        }
                    }
                }
                else
                {
                    // if found blocks type is blank & not hold any item
                    if (CurrentBlock._BlockType > 0 && !princess && !ringgg && !cone && (CurrentBlock._Candy != null ? CurrentBlock._Candy.tag != "26" : true))
                    {
                        // In this direction only an empty cell of exactly type 48 cuts off the
                        // empties; higher types fall through to the blocked or queue cases.
                        if (CurrentBlock._BlockType == 48)
                        {
                            if ((!princess && !ringgg && !cone && (CurrentBlock._Candy != null ? CurrentBlock._Candy.tag != "26" : true)) || blocked)
                            {
                                foreach (int BlockID in EmptyBlocks)
                                {
                                    EmptyBlockRoot.Add(_BlockList[BlockID][CurrentColumnBlock._ColumnID]);
                                }
                                EmptyBlocks.Clear();
                            }
                        }
                        else if (blocked)
                        {
                            // An empty stick end cuts off the earlier empties and is queued itself
                            // unless it is on the goal path.
                            foreach (int BlockID in EmptyBlocks)
                            {
                                EmptyBlockRoot.Add(_BlockList[BlockID][CurrentColumnBlock._ColumnID]);
                            }
                            EmptyBlocks.Clear();
                            if (NewGoalPathBlockList.Count < GamePlayUI.instance.CurrentBoard || !NewGoalPathBlockList[GamePlayUI.instance.CurrentBoard - 1].Contains(CurrentBlock))
                                EmptyBlocks.Add(i);
                        }
                        else
                        {
                            // store blocks index
                            EmptyBlocks.Add(i);
                        }
                    }
                }
            }
            // create new candy in blank space object of respective column  
            if (doFillEmptyBlocks)
            {
                // The empties left open toward the bottom edge receive new candies when filling is
                // requested.
                foreach (int BlockID in EmptyBlocks)
                {
                    AddNewCandySideFill(_BlockList[BlockID][CurrentColumnBlock._ColumnID]);
                }
            }

            if (EmptyBlockRoot.Count > 0)
            {
                // fill candy side way
                foreach (BlockManager currentBlock in EmptyBlockRoot)
                {
                    // Cut-off cells of types 42 to 50, and their same-range neighbours in every
                    // row from theirs down to index 0, go into EmptyBlockTopStackTemp without
                    // duplicates.
                    if (currentBlock._BlockType > 41 && currentBlock._BlockType < 51)
                    {
                        if (!EmptyBlockTopStackTemp.Contains(currentBlock))
                            EmptyBlockTopStackTemp.Add(currentBlock);
                        for (int RightLeft = 0; RightLeft < 2; RightLeft++)
                        {
                            for (int RowIndex = currentBlock._RowID; RowIndex >= 0; RowIndex--)
                            {
                                for (int index = 1; index <= (TotalColumnCount / 2); index++)
                                {
                                    if (currentBlock._ColumnID - index >= 0 && _BlockList[RowIndex][currentBlock._ColumnID - index]._BlockType > 41 && _BlockList[RowIndex][currentBlock._ColumnID - index]._BlockType < 51 && !EmptyBlockTopStackTemp.Contains(_BlockList[RowIndex][currentBlock._ColumnID - index]))
                                        EmptyBlockTopStackTemp.Add(_BlockList[RowIndex][currentBlock._ColumnID - index]);
                                    if (currentBlock._ColumnID + index < TotalColumnCount && _BlockList[RowIndex][currentBlock._ColumnID + index]._BlockType > 41 && _BlockList[RowIndex][currentBlock._ColumnID + index]._BlockType < 51 && !EmptyBlockTopStackTemp.Contains(_BlockList[RowIndex][currentBlock._ColumnID + index]))
                                        EmptyBlockTopStackTemp.Add(_BlockList[RowIndex][currentBlock._ColumnID + index]);
                                }
                            }
                        }
                    }
                }
            }

            // The diagonal step here uses the upper neighbours on the left and right, which are
            // the cells a candy rising from below would reach.
            if (!(hasMovedIndex) && doCheckNextEmpty)
            {
                // Neighbours that are null, already filled, outside types 42 to 50, stick-blocked
                // or on the goal path are skipped, with the left one taking priority.
                BlockManager FirstUpperAdjacentBlockTemp = CurrentColumnBlock._LeftUpperAdjacentBlock;
                BlockManager SecondUpperAdjacentBlockTemp = CurrentColumnBlock._RightUpperAdjacentBlock;
                bool firstBlockedByStick = false;
                bool secondBlockedByStick = false;
                if (isStickUsed)
                {
                    firstBlockedByStick = checkForStickBlock(FirstUpperAdjacentBlockTemp, CurrentColumnBlock);
                    secondBlockedByStick = checkForStickBlock(SecondUpperAdjacentBlockTemp, CurrentColumnBlock);
                }
                if (NewGoalPathBlockList != null && NewGoalPathBlockList.Count >= GamePlayUI.instance.CurrentBoard && NewGoalPathBlockList[GamePlayUI.instance.CurrentBoard - 1].Contains(FirstUpperAdjacentBlockTemp))
                    firstBlockedByStick = true;

                if (NewGoalPathBlockList != null && NewGoalPathBlockList.Count >= GamePlayUI.instance.CurrentBoard && NewGoalPathBlockList[GamePlayUI.instance.CurrentBoard - 1].Contains(SecondUpperAdjacentBlockTemp))
                    secondBlockedByStick = true;

                // Only the left upper neighbour is tested first; the right one is considered only
                // when this outer test fails.
                if (FirstUpperAdjacentBlockTemp != null && FirstUpperAdjacentBlockTemp._Candy == null && FirstUpperAdjacentBlockTemp._BlockType > 41 && FirstUpperAdjacentBlockTemp._BlockType < 51 && !firstBlockedByStick)
                {
                    bool contain = false;
                    foreach (List<BlockManager> list in princessBlocks)
                        if (list.Contains(FirstUpperAdjacentBlockTemp))
                        {
                            contain = true;
                            break;
                        }
                    bool containRing = false;
                    if (NewGoalPathBlockList != null && NewGoalPathBlockList.Count >= GamePlayUI.instance.CurrentBoard && NewGoalPathBlockList[GamePlayUI.instance.CurrentBoard - 1].Contains(CurrentBlock))
                        containRing = true;

                    bool containCone = false;

                    if (fillPrincess || !contain)
                    {
                        if (!containRing && !containCone)
                        {
                            // The anchor's candy is moved into the upper neighbour, and the anchor
                            // loses its candy reference and changes type in the same way as in the
                            // top branch.
                            AddCandyToPosition(CurrentColumnBlock._Candy, FirstUpperAdjacentBlockTemp._RowID, FirstUpperAdjacentBlockTemp._ColumnID, false, BlockMoveTime / 3);
                            CurrentColumnBlock._Candy = null;
                            if (CurrentColumnBlock._BlockType == 42)
                            {
                                CurrentColumnBlock._BlockType = 44;
                            }
                            else if (CurrentColumnBlock._BlockType == 43)
                            {
                                CurrentColumnBlock._BlockType = 45;
                            }
                            else if (CurrentColumnBlock._BlockType == 46)
                            {
                                CurrentColumnBlock._BlockType = 47;
                            }
                            // Refills the anchor column, waits one third of BlockMoveTime scaled
                            // by TimeDecreaseFactor, then arranges the receiving column with
                            // diagonal checks allowed.
                            StartCoroutine(ArrangeThisColumn(CurrentColumnBlock, true, false));
                            yield return new WaitForSeconds(TimeDecreaseFactor * (BlockMoveTime / 3));
                            StartCoroutine(ArrangeThisColumn(FirstUpperAdjacentBlockTemp, true, true));
                        }
                    }
                }
                else
                if (SecondUpperAdjacentBlockTemp != null && SecondUpperAdjacentBlockTemp._Candy == null && SecondUpperAdjacentBlockTemp._BlockType > 41 && SecondUpperAdjacentBlockTemp._BlockType < 51 && !secondBlockedByStick)
                {
                    // Same steps as the left upper slide, applied to the right upper neighbour.
                    bool contain = false;
                    foreach (List<BlockManager> list in princessBlocks)
                        if (list.Contains(SecondUpperAdjacentBlockTemp))
                        {
                            contain = true;
                            break;
                        }
                    bool containRing = false;
                    if (NewGoalPathBlockList != null && NewGoalPathBlockList.Count >= GamePlayUI.instance.CurrentBoard && NewGoalPathBlockList[GamePlayUI.instance.CurrentBoard - 1].Contains(CurrentBlock))
                        containRing = true;

                    bool containCone = false;

                    if (fillPrincess || !contain)
                    {
                        if (!containRing && !containCone)
                        {
                            AddCandyToPosition(CurrentColumnBlock._Candy, SecondUpperAdjacentBlockTemp._RowID, SecondUpperAdjacentBlockTemp._ColumnID, false, BlockMoveTime / 3);
                            CurrentColumnBlock._Candy = null;
                            if (CurrentColumnBlock._BlockType == 42)
                            {
                                CurrentColumnBlock._BlockType = 44;
                            }
                            else if (CurrentColumnBlock._BlockType == 43)
                            {
                                CurrentColumnBlock._BlockType = 45;
                            }
                            else if (CurrentColumnBlock._BlockType == 46)
                            {
                                CurrentColumnBlock._BlockType = 47;
                            }
                            StartCoroutine(ArrangeThisColumn(CurrentColumnBlock, true, false));
                            yield return new WaitForSeconds(TimeDecreaseFactor * (BlockMoveTime / 3));
                            StartCoroutine(ArrangeThisColumn(SecondUpperAdjacentBlockTemp, true, true));
                        }
                    }
                }
            }
        }
    }

    /// <summary>
    /// Moves the candy in one column from row CurrentIndex to row EmptyIndex. The grid references
    /// change immediately, while the on-screen move takes time seconds.
    /// </summary>
    void MoveCandyToPosition(int ColumnID, int CurrentIndex, int EmptyIndex, float time)
    {
        float tempValue = 0;
        // The animation is started before the references change, because the candy is read from
        // the source cell, which is cleared two lines later.
        MoveObjectToPosition(_BlockList[CurrentIndex][ColumnID]._Candy, _BlockList[EmptyIndex][ColumnID], time, tempValue, true);
        BlockManager _BlockNew = _BlockList[CurrentIndex][ColumnID];
        // The destination now owns the candy and the source holds null, so later scans see the
        // source as empty.
        _BlockList[EmptyIndex][ColumnID]._Candy = _BlockList[CurrentIndex][ColumnID]._Candy;
        _BlockList[CurrentIndex][ColumnID]._Candy = null;
        // A source cell of type 42, 43 or 46 becomes 44, 45 or 47 after its candy leaves; other
        // types stay as they are.
        if (_BlockList[CurrentIndex][ColumnID]._BlockType == 42)
        {
            _BlockList[CurrentIndex][ColumnID]._BlockType = 44;
        }
        else if (_BlockList[CurrentIndex][ColumnID]._BlockType == 43)
        {
            _BlockList[CurrentIndex][ColumnID]._BlockType = 45;
        }
        else if (_BlockList[CurrentIndex][ColumnID]._BlockType == 46)
        {
            _BlockList[CurrentIndex][ColumnID]._BlockType = 47;
        }
    }
}
