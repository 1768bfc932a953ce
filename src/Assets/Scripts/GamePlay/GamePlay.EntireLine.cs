/*
 * Gathers the blocks that a special-candy activation or swap combination clears, and starts jam
 * spreading along the same lines. GetEntireLineByBlock picks line helpers from Direction and the
 * two swapped tags, and they append into one local list. It then walks the shared SpreadJam lists
 * and starts a SpreadJam coroutine for each jam block along each active line, cutting the line at
 * blocking blocks. Several shared GamePlay fields are read and cleared, so the SpreadJam lists
 * must be filled before the call and are empty after it. The caller gets the gathered blocks,
 * minus those with no candy or an excluded tag.
 */
using System.Collections.Generic;
using DG.Tweening;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;

public partial class GamePlay : MonoBehaviour
{
    #region Swapping Logic

    /// <summary>
    /// Direction picks which helpers run: 1 and 2 use getVerticalLine and getHorizontalLine, 3
    /// pairs them or a diagonal, 4 and 5 repeat one helper on b and its two neighbours, 6 uses
    /// getCrossLines or a pairing, 37 and 38 use getLeftLines and getRightLines, and 7 and 8 repeat
    /// a diagonal on neighbours. Both tags default to 0. They decide the pairing in cases 3 and 6,
    /// and for every Direction they help decide which jam lines spread.
    /// </summary>
    List<BlockManager> GetEntireLineByBlock(BlockManager b,int Direction,int FirstBlockTag=0,int SecondBlockTag=0)
    {
        // Shared working lists are emptied at the start of every call, before any line helper
        // runs.
        AllElementList.Clear();
        StoneJamAllElementList.Clear();
        checkedForAdding.Clear();
        List<BlockManager> GetEntireLineByBlock = new List<BlockManager>();
        // GetEntireLineBlockList is not cleared here, so it keeps every origin block across calls.
        // Because this add comes before the null check, it also receives b when b is null.
        GetEntireLineBlockList.Add(b);

        if (b != null && b._Candy != null)
        {
            // Retagging the origin candy to "0" means the tag filter at the end never drops it,
            // whatever tag it had before.
            b._Candy.tag = "0";
            if (!GetEntireLineByBlock.Contains(b))
            {
                GetEntireLineByBlock.Add(b);
            }

            switch (Direction)
            {
                case 1:
                    getVerticalLine(b, GetEntireLineByBlock);
                    break;
                case 2:
                    getHorizontalLine(b, GetEntireLineByBlock);
                    break;
                case 3:
                        // A tag of 37 or 38 paired with 1 or 2 runs the matching straight helper
                        // together with one diagonal. Any other pair, including the default 0 and
                        // 0, falls back to both straight lines.
                        if (SecondBlockTag == 37 && FirstBlockTag == 1)
                        {
                            getVerticalLine(b, GetEntireLineByBlock);
                            getLeftLines(b, GetEntireLineByBlock);
                        }
                        else if (SecondBlockTag == 37 && FirstBlockTag == 2)
                        {
                            getHorizontalLine(b, GetEntireLineByBlock);
                            getLeftLines(b, GetEntireLineByBlock);
                        }
                        else if (SecondBlockTag == 38 && FirstBlockTag == 1)
                        {
                            getVerticalLine(b, GetEntireLineByBlock);
                            getRightLines(b, GetEntireLineByBlock);
                        }
                        else if (SecondBlockTag == 38 && FirstBlockTag == 2)
                        {
                            getHorizontalLine(b, GetEntireLineByBlock);
                            getRightLines(b, GetEntireLineByBlock);
                        }

                        else
                        {
                            getVerticalLine(b, GetEntireLineByBlock);
                            getHorizontalLine(b, GetEntireLineByBlock);
                        }
                    break;
                case 4:
                    getVerticalLine(b, GetEntireLineByBlock);

                    // Neighbouring columns are added only inside 0..TotalColumnCount-1. For
                    // example, with b in column 0, only b's column and column 1 are gathered.
                    if (b._ColumnID > 0)
                    {
                        GetEntireLineBlockList.Add(_BlockList[b._RowID][b._ColumnID - 1]);
                        getVerticalLine(_BlockList[b._RowID][b._ColumnID - 1], GetEntireLineByBlock);
                    }

                    if (b._ColumnID < TotalColumnCount - 1)
                    {
                        GetEntireLineBlockList.Add(_BlockList[b._RowID][b._ColumnID + 1]);
                        getVerticalLine(_BlockList[b._RowID][b._ColumnID + 1], GetEntireLineByBlock);
                    }
                    break;
                case 5:
                    // _BlockList rows are offset by (CurrentBoard - 1) * 9, so these bounds are
                    // board-relative. On board 2 the first row is 9 and the last is TotalRowCount
                    // + 8, and a block in row 9 gets no row above it.
                    if (b._RowID > (GamePlayUI.instance.CurrentBoard - 1) * 9)
                    {
                        GetEntireLineBlockList.Add(_BlockList[b._RowID - 1][b._ColumnID]);
                        getHorizontalLine(_BlockList[b._RowID - 1][b._ColumnID], GetEntireLineByBlock);
                    }

                    if (b._RowID < TotalRowCount - 1 + (GamePlayUI.instance.CurrentBoard - 1) * 9)
                    {
                        GetEntireLineBlockList.Add(_BlockList[b._RowID + 1][b._ColumnID]);
                        getHorizontalLine(_BlockList[b._RowID + 1][b._ColumnID], GetEntireLineByBlock);
                    }

                    getHorizontalLine(b, GetEntireLineByBlock);
                    break;
                case 6:

                    // Uses the same pairing as case 3 with the roles of the two tags swapped. The
                    // fallback here is getCrossLines instead of both straight lines.
                    if (SecondBlockTag == 1 && FirstBlockTag == 37)
                    {
                        getVerticalLine(b, GetEntireLineByBlock);
                        getLeftLines(b, GetEntireLineByBlock);
                    }
                    else if (SecondBlockTag == 2 && FirstBlockTag == 37)
                    {
                        getHorizontalLine(b, GetEntireLineByBlock);
                        getLeftLines(b, GetEntireLineByBlock);
                    }
                    else if (SecondBlockTag == 1 && FirstBlockTag == 38)
                    {
                        getVerticalLine(b, GetEntireLineByBlock);
                        getRightLines(b, GetEntireLineByBlock);
                    }
                    else if (SecondBlockTag == 2 && FirstBlockTag == 38)
                    {
                        getHorizontalLine(b, GetEntireLineByBlock);
                        getRightLines(b, GetEntireLineByBlock);
                    }

                    else
                    {
                        getCrossLines(b, GetEntireLineByBlock);
                    }
                    break;

                case 37:
                    getLeftLines(b, GetEntireLineByBlock);
                    break;
                case 38:
                    getRightLines(b, GetEntireLineByBlock);
                    break;

                case 7:
                    // Besides b's own diagonal, one neighbour on each side adds a parallel
                    // diagonal. Down is preferred over left and up over right, so getLeftLines
                    // runs at most three times.
                    if (b._DownAdjacentBlock != null)
                    {
                        getLeftLines(b._DownAdjacentBlock, GetEntireLineByBlock);
                    }
                    else if (b._LeftAdjacentBlock != null)
                    {
                        getLeftLines(b._LeftAdjacentBlock, GetEntireLineByBlock);
                    }
                    if (b._UpAdjacentBlock != null)
                    {
                        getLeftLines(b._UpAdjacentBlock, GetEntireLineByBlock);
                    }
                    else if (b._RightAdjacentBlock != null)
                    {
                        getLeftLines(b._RightAdjacentBlock, GetEntireLineByBlock);
                    }
                    getLeftLines(b, GetEntireLineByBlock);

                    break;
                case 8:
                    // Mirrors case 7 for getRightLines, preferring up over left and right over
                    // down.
                    if (b._UpAdjacentBlock != null)
                    {
                        getRightLines(b._UpAdjacentBlock, GetEntireLineByBlock);
                    }
                    else if (b._LeftAdjacentBlock != null)
                    {
                        getRightLines(b._LeftAdjacentBlock, GetEntireLineByBlock);
                    }
                    if (b._RightAdjacentBlock != null)
                    {
                        getRightLines(b._RightAdjacentBlock, GetEntireLineByBlock);
                    }
                    else if (b._DownAdjacentBlock != null)
                    {
                        getRightLines(b._DownAdjacentBlock, GetEntireLineByBlock);
                    }
                    getRightLines(b, GetEntireLineByBlock);
                    break;
            }
        }




        #region "Spred Jam Logic With Effect of Bombs"
        // The first SpreadJamBlockList entry gives the reference row and column, which split each
        // jam block's spread into an up/left half and a down/right half. This runs even when b is
        // null, and the list must hold at least one block or this index throws.
        int SpreadJamRowId = SpreadJamBlockList[0]._RowID;
        int SpreadJamColumnId = SpreadJamBlockList[0]._ColumnID;

        List<int> RemoveIndex = new List<int>();
        // Records the indices whose block type is above 1 and neither 46 nor 47, or whose type is
        // 46 with candy tag 8. Those blocks become barriers that jam does not pass. The type and
        // tag lists are read by the same index as SpreadJamBlockList, so all three must stay
        // aligned.
        for (int i = 0; i < SpreadJamBlockTypeList.Count; i++)
        {

            if ((SpreadJamBlockTypeList[i] != 46 && SpreadJamBlockTypeList[i] > 1 && SpreadJamBlockTypeList[i] != 47)
                 || ((SpreadJamBlockTypeList[i] == 46 && SpreadJamCandyTagList[i] == 8)))
            {
                RemoveIndex.Add(i);
            }


        }
        List<BlockManager> JellyBlockList = new List<BlockManager>();
        foreach (int e in RemoveIndex)
        {
            JellyBlockList.Add(SpreadJamBlockList[e]);
        }
        // Jam sources are blocks of type 46 or 47 whose inner sprite's parent has a child named
        // JamObj. A type 46 block with tag 8 can be both a source and a barrier.
        List<BlockManager> JamBlockList = SpreadJamBlockList.FindAll(o => o._BlockInnerSprite.transform.parent.Find("JamObj") != null && ((o._BlockType == 46 || o._BlockType == 47)));

        foreach (BlockManager jb in JamBlockList)
        {
            // The column spread runs for Direction 1, for a 1 in either tag, or for case 3 with
            // both tags 0 or equal. Directions 4, 5, 7 and 8 reach this branch and the later ones
            // only through their tags.
            if (FirstBlockTag == 1 || SecondBlockTag == 1 || (Direction == 1) || ((Direction == 3 && FirstBlockTag == 0 && SecondBlockTag == 0) || (Direction == 3 && FirstBlockTag == SecondBlockTag)))
            {
                // When jb sits in the reference row, both the upward and the downward halves run.
                if (jb._RowID <= SpreadJamRowId)
                {
                    // Example: jb at row 6, column 3, with a barrier at row 4, column 3. Every
                    // candidate at row 4 or above in column 3 is removed, and then all other
                    // columns are dropped. That leaves rows 5 and 6 of column 3 for jam, if
                    // SpreadJamBlockList holds them.
                    List<BlockManager> SpreadJamBlockListUpside = SpreadJamBlockList.FindAll(o => o._RowID <= jb._RowID);
                    foreach (BlockManager jellyblocks in JellyBlockList.FindAll(o => o._RowID <= jb._RowID))
                        SpreadJamBlockListUpside.RemoveAll(o => o._RowID <= jellyblocks._RowID && o._ColumnID == jellyblocks._ColumnID);
                    SpreadJamBlockListUpside.RemoveAll(o => o._ColumnID != jb._ColumnID);
                    StartCoroutine(SpreadJam(SpreadJamBlockListUpside, null, true));
                    SpreadJamBlockListUpside.Clear();
                }
                if (jb._RowID >= SpreadJamRowId)
                {
                    List<BlockManager> SpreadJamBlockListDownSide = SpreadJamBlockList.FindAll(o => o._RowID >= jb._RowID);
                    foreach (BlockManager jellyblocks in JellyBlockList.FindAll(o => o._RowID >= jb._RowID))
                        SpreadJamBlockListDownSide.RemoveAll(o => o._RowID >= jellyblocks._RowID && o._ColumnID == jellyblocks._ColumnID);
                    SpreadJamBlockListDownSide.RemoveAll(o => o._ColumnID != jb._ColumnID);
                    StartCoroutine(SpreadJam(SpreadJamBlockListDownSide, null, true));
                    SpreadJamBlockListDownSide.Clear();
                }
            }
            if (FirstBlockTag == 2 || SecondBlockTag == 2 || (Direction == 2) || ((Direction == 3 && FirstBlockTag == 0 && SecondBlockTag == 0) || (Direction == 3 && FirstBlockTag == SecondBlockTag)))
            {
                // Applies the same cut along jb's row. Here the first half is columns at or left
                // of jb, trimmed at the nearest barrier in that row, and the second half is
                // columns at or right of jb.
                if (jb._ColumnID <= SpreadJamColumnId)
                {
                    List<BlockManager> SpreadJamBlockListUpside = SpreadJamBlockList.FindAll(o => o._ColumnID <= jb._ColumnID);
                    foreach (BlockManager jellyblocks in JellyBlockList.FindAll(o => o._ColumnID <= jb._ColumnID))
                        SpreadJamBlockListUpside.RemoveAll(o => o._ColumnID <= jellyblocks._ColumnID && o._RowID == jellyblocks._RowID);
                    SpreadJamBlockListUpside.RemoveAll(o => o._RowID != jb._RowID);
                    StartCoroutine(SpreadJam(SpreadJamBlockListUpside, null, true));
                    SpreadJamBlockListUpside.Clear();
                }
                if (jb._ColumnID >= SpreadJamColumnId)
                {
                    List<BlockManager> SpreadJamBlockListDownSide = SpreadJamBlockList.FindAll(o => o._ColumnID >= jb._ColumnID);
                    foreach (BlockManager jellyblocks in JellyBlockList.FindAll(o => o._ColumnID >= jb._ColumnID))
                        SpreadJamBlockListDownSide.RemoveAll(o => o._ColumnID >= jellyblocks._ColumnID && o._RowID == jellyblocks._RowID);
                    SpreadJamBlockListDownSide.RemoveAll(o => o._RowID != jb._RowID);
                    StartCoroutine(SpreadJam(SpreadJamBlockListDownSide, null, true));
                    SpreadJamBlockListDownSide.Clear();
                }
            }


            // For tag 37, above jb it keeps cells where column equals jb's column minus the rows
            // moved up, and below jb column plus the rows moved down. For example, jb at (5,4)
            // keeps (3,2) and (7,6). Barriers cut along the same diagonal, and Direction 6 reaches
            // this only when both tags are 0 or equal.
            if (FirstBlockTag == 37 || SecondBlockTag == 37 ||
                   (Direction == 37) || (Direction == 6 && FirstBlockTag == 0 && SecondBlockTag == 0) ||
                   (Direction == 6 && FirstBlockTag == SecondBlockTag))
            {
                if (jb._RowID <= SpreadJamRowId)
                {
                    List<BlockManager> SpreadJamBlockListUpside = SpreadJamBlockList.FindAll(o => o._RowID <= jb._RowID);
                    foreach (BlockManager jellyblocks in JellyBlockList.FindAll(o => o._RowID <= jb._RowID))
                        SpreadJamBlockListUpside.RemoveAll(o => o._RowID <= jellyblocks._RowID && o._ColumnID == (jellyblocks._ColumnID - (jellyblocks._RowID - o._RowID)));
                    SpreadJamBlockListUpside.RemoveAll(o => o._ColumnID != (jb._ColumnID - (jb._RowID - o._RowID)));
                    StartCoroutine(SpreadJam(SpreadJamBlockListUpside, null, true));
                    SpreadJamBlockListUpside.Clear();
                }
                if (jb._RowID >= SpreadJamRowId)
                {
                    List<BlockManager> SpreadJamBlockListDownSide = SpreadJamBlockList.FindAll(o => o._RowID >= jb._RowID);
                    foreach (BlockManager jellyblocks in JellyBlockList.FindAll(o => o._RowID >= jb._RowID))
                        SpreadJamBlockListDownSide.RemoveAll(o => o._RowID >= jellyblocks._RowID && o._ColumnID == (jellyblocks._ColumnID + (o._RowID - jellyblocks._RowID)));
                    SpreadJamBlockListDownSide.RemoveAll(o => o._ColumnID != (jb._ColumnID + (o._RowID - jb._RowID)));
                    StartCoroutine(SpreadJam(SpreadJamBlockListDownSide, null, true));
                    SpreadJamBlockListDownSide.Clear();
                }
            }

            // Tag 38 uses the other diagonal. For example, jb at (5,4) keeps (3,6) above and (7,2)
            // below, with barriers cut the same way.
            if (FirstBlockTag == 38 || SecondBlockTag == 38 ||
                   (Direction == 38) || (Direction == 6 && FirstBlockTag == 0 && SecondBlockTag == 0) ||
                   (Direction == 6 && FirstBlockTag == SecondBlockTag))
            {
                if (jb._RowID <= SpreadJamRowId)
                {
                    List<BlockManager> SpreadJamBlockListUpside = SpreadJamBlockList.FindAll(o => o._RowID <= jb._RowID);
                    foreach (BlockManager jellyblocks in JellyBlockList.FindAll(o => o._RowID <= jb._RowID))
                        SpreadJamBlockListUpside.RemoveAll(o => o._RowID <= jellyblocks._RowID && o._ColumnID == (jellyblocks._ColumnID + (jellyblocks._RowID - o._RowID)));
                    SpreadJamBlockListUpside.RemoveAll(o => o._ColumnID != (jb._ColumnID + (jb._RowID - o._RowID)));
                    StartCoroutine(SpreadJam(SpreadJamBlockListUpside, null, true));
                    SpreadJamBlockListUpside.Clear();
                }
                if (jb._RowID >= SpreadJamRowId)
                {
                    List<BlockManager> SpreadJamBlockListDownSide = SpreadJamBlockList.FindAll(o => o._RowID >= jb._RowID);
                    foreach (BlockManager jellyblocks in JellyBlockList.FindAll(o => o._RowID >= jb._RowID))
                        SpreadJamBlockListDownSide.RemoveAll(o => o._RowID >= jellyblocks._RowID && o._ColumnID == (jellyblocks._ColumnID - (o._RowID - jellyblocks._RowID)));
                    SpreadJamBlockListDownSide.RemoveAll(o => o._ColumnID != (jb._ColumnID - (o._RowID - jb._RowID)));
                    StartCoroutine(SpreadJam(SpreadJamBlockListDownSide, null, true));
                    SpreadJamBlockListDownSide.Clear();
                }
            }
        }


        // Every SpreadJam list is emptied here, so the caller must refill them before the next
        // call or the first-entry read above throws.
        JellyBlockList.Clear();
        RemoveIndex.Clear();
        JamBlockList.Clear();

        SpreadJamBlockList.Clear();
        SpreadJamCandyTagList.Clear();
        SpreadJamBlockTypeList.Clear();
        #endregion
        // The result is a new list. Gathered blocks without a candy, or with a candy tagged 12,
        // 13, 16 or 35, are dropped, while the retagged origin stays if it had a candy.
        List<string> removecandyTag = new List<string>() { "12", "13", "16", "35" };
        List<BlockManager> F = new List<BlockManager>();
        F = (GetEntireLineByBlock.FindAll(o => o._Candy != null && !removecandyTag.Contains(o._Candy.tag))).ToList();
        return F;
    }
    #endregion
}
