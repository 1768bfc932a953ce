/*
 * Collects the blocks hit by a square blast around one block and unlinks any sticks attached to
 * them. GetSquareMatrix first fills two shared field lists by walking outward from the centre in
 * four directions: one walk uses the StoneJam helpers, the other the plain helpers. It then builds
 * its own square of candidates, using plain row and column bounds in quest mode and paths that
 * stop behind princess blocks otherwise. Only candidates that the walks also found survive. The
 * jam subset goes to SpreadJam when the centre is a jam block. Survivors with a listed candy tag
 * are dropped, and sticks collected by downgradStick are unflagged on both ends and removed from
 * groupOfStick before the list is returned.
 */
using UnityEngine;
using System.Collections.Generic;
using DG.Tweening;
using System;
using System.Linq;
using Facebook.Unity;

public partial class GamePlay : MonoBehaviour
{
    /// <summary>
    /// Public but hidden in the Inspector. When it is true and groupOfStick is not empty,
    /// GetSquareMatrix clears checkedForAdding at the start of each blast.
    /// </summary>
    [HideInInspector]
    public bool isStickUsed = false;

    /// <summary>
    /// 棋盘是否交换完成
    /// </summary>
    bool isBoardChanged = false;






    /// <summary>
    /// Returns the blocks that a MatrixSize blast centred on b affects. Only sizes 3 and 5 build a
    /// square; any other size leaves the candidates holding at most b itself. isBlastParticle
    /// starts the wave coroutines and, for size 3, the shake. destroySelf decides whether b, when
    /// it has a candy, is tagged and added directly. Side effects: shared element lists are rebuilt
    /// and cleared, SpreadJam may start, and stick flags and groupOfStick may change.
    /// </summary>
    List<BlockManager> GetSquareMatrix(BlockManager b, int MatrixSize, bool isBlastParticle = true, bool destroySelf = true)
    {
        // GetEntireLineBlockList is a shared field, so it is emptied here and no entries from an
        // earlier blast remain in it during this call.
        GetEntireLineBlockList.Clear();

        // checkedForAdding is reset only while a stick is in use and at least one stick exists;
        // otherwise its contents are left as they were.
        if (isStickUsed && groupOfStick.Count > 0)
            checkedForAdding.Clear();

        // Square candidates. The result is filtered down from this list, so a block that is never
        // added here can never be returned.
        List<BlockManager> MatchFoundBlocks = new List<BlockManager>();

        // Cells already visited in this call. In the size-5 branches and the size-3 quest branch
        // it keeps a cell reached by two routes from being offered to AddToListIfValid twice. For
        // example, a corner can be reached through the row above and through the column beside.
        List<BlockManager> prefinal = new List<BlockManager>();

        // Reach of the directional walks: 3 for a 5x5 blast, 2 for a 3x3 one, and 3 for any other
        // size, since only an exact 3 overrides it. The plain walks below reuse the same value.
        int StoneJamSpreadSize = 3;
        if (MatrixSize == 3)
        {
            StoneJamSpreadSize = 2;
        }

        // Both fields are replaced, not cleared, before being passed by ref to the walk helpers,
        // which append into them. They are emptied again after filtering, so they only carry data
        // during this call.
        AllElementList = new List<BlockManager>();
        StoneJamAllElementList = new List<BlockManager>();

        // These walks gather the blocks that jam may spread to from b. The bottom helper, shown
        // below, adds nothing when b's candy tag or block type is on a no-spread list.
        StoneJamGetBottomSideElements(b, ref StoneJamAllElementList, StoneJamSpreadSize);
        StoneJamGetTopSideElements(b, ref StoneJamAllElementList, StoneJamSpreadSize);
        StoneJamGetRightSideElements(b, ref StoneJamAllElementList, StoneJamSpreadSize);
        StoneJamGetLeftSideElements(b, ref StoneJamAllElementList, StoneJamSpreadSize);

        // The plain walks build the second mask. A square candidate missing from AllElementList is
        // discarded at the filtering step, so these walks bound the outer shape of the blast.
        GetBottomSideElements(b, ref AllElementList, StoneJamSpreadSize);
        GetTopSideElements(b, ref AllElementList, StoneJamSpreadSize);
        GetRightSideElements(b, ref AllElementList, StoneJamSpreadSize);
        GetLeftSideElements(b, ref AllElementList, StoneJamSpreadSize);

        // For a null b nothing is added to MatchFoundBlocks, so the filtering below yields an
        // empty result.
        if (b != null)
        {
            // The centre is tagged "0" and added straight to the candidates, bypassing
            // AddToListIfValid. A centre with no candy is not added here. Because "0" is not among
            // the removal tags below, a centre tagged here passes the final tag filter.
            if (destroySelf && b._Candy != null)
            {
                b._Candy.tag = "0";
                if (!MatchFoundBlocks.Contains(b))
                    MatchFoundBlocks.Add(b);
            }
            // Fourteen coroutines are started: a column wave and a row wave for each step from 1
            // to 7. The third argument grows by 0.05 per step, from 1 to 1.3. They are only
            // started here, and nothing below waits for them.
            if (isBlastParticle)
            {

                StartCoroutine(columnWaveEffect(b, 1, 1f, false, false, false));
                StartCoroutine(rowWaveEffect(b, 1, 1f, false, false, false));

                StartCoroutine(columnWaveEffect(b, 2, 1.05f, false, false, false));
                StartCoroutine(rowWaveEffect(b, 2, 1.05f, false, false, false));

                StartCoroutine(columnWaveEffect(b, 3, 1.1f, false, false, false));
                StartCoroutine(rowWaveEffect(b, 3, 1.1f, false, false, false));

                StartCoroutine(columnWaveEffect(b, 4, 1.15f, false, false, false));
                StartCoroutine(rowWaveEffect(b, 4, 1.15f, false, false, false));

                StartCoroutine(columnWaveEffect(b, 5, 1.2f, false, false, false));
                StartCoroutine(rowWaveEffect(b, 5, 1.2f, false, false, false));

                StartCoroutine(columnWaveEffect(b, 6, 1.25f, false, false, false));
                StartCoroutine(rowWaveEffect(b, 6, 1.25f, false, false, false));

                StartCoroutine(columnWaveEffect(b, 7, 1.3f, false, false, false));
                StartCoroutine(rowWaveEffect(b, 7, 1.3f, false, false, false));
            }
            if (MatrixSize == 5)
            {
                // The shake is skipped while isBoardChanged is true. Unlike the 3x3 branch, it
                // does not depend on isBlastParticle.
                if (!isBoardChanged)
                    iTween.ShakePosition(GamePlayUI.instance.gameObject, iTween.Hash("x", 0.02f, "y", 0.02f, "speed", SpeedIncreaseFactor * 0.1f, "easeType", iTween.EaseType.easeOutCirc));
                // Quest mode takes the full square clipped to the boundary rows and the board
                // columns, with no princess-block checks. Outside quest mode, cells are reached by
                // paths that stop behind princess blocks.
                if (LevelReader.instance.CheckQuestMode)
                {
                    // Example: a centre at row 5, column 0 scans rows 3 to 7 and columns -2 to 2.
                    // The negative columns are skipped, leaving at most 15 cells, or fewer if the
                    // boundary rows cut some off.
                    for (int row = b._RowID - 2; row <= b._RowID + 2; row++)
                    {
                        // Rows outside the range HigherBoundry to LowerBoundry - 1 inclusive are
                        // skipped, so in quest mode these boundaries, not TotalRowCount, limit the
                        // rows.
                        if (row > TakeBoundry.LowerBoundry - 1)
                            continue;
                        if (row < TakeBoundry.HigherBoundry)
                            continue;
                        for (int col = b._ColumnID - 2; col <= b._ColumnID + 2; col++)
                        {
                            // Columns are checked against the board width before _BlockList is
                            // indexed. Rows are only tested for being negative here, because their
                            // upper end was already limited by LowerBoundry.
                            if (row < 0 || col < 0 || col >= TotalColumnCount)
                                continue;

                            if (!prefinal.Contains(_BlockList[row][col]))
                            {
                                prefinal.Add(_BlockList[row][col]);
                                AddToListIfValid(_BlockList[row][col], MatchFoundBlocks);
                            }
                        }
                    }

                }
                else
                {
                    // The centre cell is offered to AddToListIfValid even when destroySelf is
                    // false, so destroySelf alone does not keep it out of this branch's
                    // candidates.
                    if (!prefinal.Contains(_BlockList[b._RowID][b._ColumnID]))
                    {
                        prefinal.Add(_BlockList[b._RowID][b._ColumnID]);
                        AddToListIfValid(_BlockList[b._RowID][b._ColumnID], MatchFoundBlocks);
                    }

                    // Upward arm. All four arms follow the same pattern: a cell further out is
                    // reached only if every cell on the path between it and the centre is not a
                    // princess block. A princess block itself is still offered; it only blocks
                    // what lies beyond it.
                    if (b._RowID - 1 >= 0)
                    {
                        if (!isPrincessBlock(_BlockList[b._RowID - 1][b._ColumnID]))
                        {
                            // Example: with (r-1,c) clear, (r-1,c-1) is always offered when it
                            // exists. (r-1,c-2) is offered only if (r-1,c-1) is not a princess
                            // block and column c-2 exists.
                            if (b._ColumnID - 1 >= 0)
                            {
                                if (!isPrincessBlock(_BlockList[b._RowID - 1][b._ColumnID - 1]))
                                {
                                    if (b._ColumnID - 2 >= 0)
                                    {
                                        if (!prefinal.Contains(_BlockList[b._RowID - 1][b._ColumnID - 2]))
                                        {
                                            prefinal.Add(_BlockList[b._RowID - 1][b._ColumnID - 2]);
                                            AddToListIfValid(_BlockList[b._RowID - 1][b._ColumnID - 2], MatchFoundBlocks);
                                        }
                                    }
                                }

                                // (r-1,c-1) is offered whether or not it is a princess block; the
                                // check above only decides whether the reach continues to column
                                // c-2.
                                if (!prefinal.Contains(_BlockList[b._RowID - 1][b._ColumnID - 1]))
                                {
                                    prefinal.Add(_BlockList[b._RowID - 1][b._ColumnID - 1]);
                                    AddToListIfValid(_BlockList[b._RowID - 1][b._ColumnID - 1], MatchFoundBlocks);
                                }
                            }
                            if (b._ColumnID + 1 < TotalColumnCount)
                            {
                                if (!isPrincessBlock(_BlockList[b._RowID - 1][b._ColumnID + 1]))
                                {
                                    if (b._ColumnID + 2 < TotalColumnCount)
                                    {
                                        if (!prefinal.Contains(_BlockList[b._RowID - 1][b._ColumnID + 2]))
                                        {
                                            prefinal.Add(_BlockList[b._RowID - 1][b._ColumnID + 2]);
                                            AddToListIfValid(_BlockList[b._RowID - 1][b._ColumnID + 2], MatchFoundBlocks);
                                        }
                                    }
                                }

                                if (!prefinal.Contains(_BlockList[b._RowID - 1][b._ColumnID + 1]))
                                {
                                    prefinal.Add(_BlockList[b._RowID - 1][b._ColumnID + 1]);
                                    AddToListIfValid(_BlockList[b._RowID - 1][b._ColumnID + 1], MatchFoundBlocks);
                                }
                            }

                            // The row two above is reached only through a clear (r-1,c). Its side
                            // cells need (r-2,c) to be clear, and the outer corners also need
                            // (r-2,c±1) clear. A princess block at (r-2,c) therefore keeps the
                            // four cells beside it out of this arm, though the side arms may still
                            // reach them.
                            if (b._RowID - 2 >= 0)
                            {
                                if (!isPrincessBlock(_BlockList[b._RowID - 2][b._ColumnID]))
                                {
                                    if (b._ColumnID - 1 >= 0)
                                    {
                                        if (!isPrincessBlock(_BlockList[b._RowID - 2][b._ColumnID - 1]))
                                        {
                                            if (b._ColumnID - 2 >= 0)
                                            {
                                                if (!prefinal.Contains(_BlockList[b._RowID - 2][b._ColumnID - 2]))
                                                {
                                                    prefinal.Add(_BlockList[b._RowID - 2][b._ColumnID - 2]);
                                                    AddToListIfValid(_BlockList[b._RowID - 2][b._ColumnID - 2], MatchFoundBlocks);
                                                }
                                            }
                                        }
                                        if (!prefinal.Contains(_BlockList[b._RowID - 2][b._ColumnID - 1]))
                                        {
                                            prefinal.Add(_BlockList[b._RowID - 2][b._ColumnID - 1]);
                                            AddToListIfValid(_BlockList[b._RowID - 2][b._ColumnID - 1], MatchFoundBlocks);
                                        }
                                    }
                                    if (b._ColumnID + 1 < TotalColumnCount)
                                    {
                                        if (!isPrincessBlock(_BlockList[b._RowID - 2][b._ColumnID + 1]))
                                        {
                                            if (b._ColumnID + 2 < TotalColumnCount)
                                            {
                                                if (!prefinal.Contains(_BlockList[b._RowID - 2][b._ColumnID + 2]))
                                                {
                                                    prefinal.Add(_BlockList[b._RowID - 2][b._ColumnID + 2]);
                                                    AddToListIfValid(_BlockList[b._RowID - 2][b._ColumnID + 2], MatchFoundBlocks);
                                                }
                                            }
                                        }
                                        if (!prefinal.Contains(_BlockList[b._RowID - 2][b._ColumnID + 1]))
                                        {
                                            prefinal.Add(_BlockList[b._RowID - 2][b._ColumnID + 1]);
                                            AddToListIfValid(_BlockList[b._RowID - 2][b._ColumnID + 1], MatchFoundBlocks);
                                        }
                                    }
                                }

                                // (r-2,c) itself is offered whenever (r-1,c) is clear, even if it
                                // is a princess block.
                                if (!prefinal.Contains(_BlockList[b._RowID - 2][b._ColumnID]))
                                {
                                    prefinal.Add(_BlockList[b._RowID - 2][b._ColumnID]);
                                    AddToListIfValid(_BlockList[b._RowID - 2][b._ColumnID], MatchFoundBlocks);
                                }
                            }
                        }

                        // The cell directly above is offered even when it is the princess block
                        // that stopped the rest of this arm.
                        if (!prefinal.Contains(_BlockList[b._RowID - 1][b._ColumnID]))
                        {
                            prefinal.Add(_BlockList[b._RowID - 1][b._ColumnID]);
                            AddToListIfValid(_BlockList[b._RowID - 1][b._ColumnID], MatchFoundBlocks);
                        }
                    }
                    // Rows below the centre are bounded by TotalRowCount plus 9 per board after
                    // the first, not by the quest boundaries. For example, TotalRowCount 9 on
                    // CurrentBoard 2 allows rows up to 17.
                    if (b._RowID + 1 < TotalRowCount + (GamePlayUI.instance.CurrentBoard - 1) * 9)
                    {
                        if (!isPrincessBlock(_BlockList[b._RowID + 1][b._ColumnID]))
                        {
                            if (b._ColumnID - 1 >= 0)
                            {
                                if (!isPrincessBlock(_BlockList[b._RowID + 1][b._ColumnID - 1]))
                                {
                                    if (b._ColumnID - 2 >= 0)
                                    {
                                        if (!prefinal.Contains(_BlockList[b._RowID + 1][b._ColumnID - 2]))
                                        {
                                            prefinal.Add(_BlockList[b._RowID + 1][b._ColumnID - 2]);
                                            AddToListIfValid(_BlockList[b._RowID + 1][b._ColumnID - 2], MatchFoundBlocks);
                                        }
                                    }
                                }

                                if (!prefinal.Contains(_BlockList[b._RowID + 1][b._ColumnID - 1]))
                                {
                                    prefinal.Add(_BlockList[b._RowID + 1][b._ColumnID - 1]);
                                    AddToListIfValid(_BlockList[b._RowID + 1][b._ColumnID - 1], MatchFoundBlocks);
                                }
                            }
                            if (b._ColumnID + 1 < TotalColumnCount)
                            {
                                if (!isPrincessBlock(_BlockList[b._RowID + 1][b._ColumnID + 1]))
                                {
                                    if (b._ColumnID + 2 < TotalColumnCount)
                                    {
                                        if (!prefinal.Contains(_BlockList[b._RowID + 1][b._ColumnID + 2]))
                                        {
                                            prefinal.Add(_BlockList[b._RowID + 1][b._ColumnID + 2]);
                                            AddToListIfValid(_BlockList[b._RowID + 1][b._ColumnID + 2], MatchFoundBlocks);
                                        }
                                    }
                                }

                                if (!prefinal.Contains(_BlockList[b._RowID + 1][b._ColumnID + 1]))
                                {
                                    prefinal.Add(_BlockList[b._RowID + 1][b._ColumnID + 1]);
                                    AddToListIfValid(_BlockList[b._RowID + 1][b._ColumnID + 1], MatchFoundBlocks);
                                }
                            }

                            if (b._RowID + 2 < TotalRowCount + (GamePlayUI.instance.CurrentBoard - 1) * 9)
                            {
                                if (!isPrincessBlock(_BlockList[b._RowID + 2][b._ColumnID]))
                                {
                                    if (b._ColumnID - 1 >= 0)
                                    {
                                        if (!isPrincessBlock(_BlockList[b._RowID + 2][b._ColumnID - 1]))
                                        {
                                            if (b._ColumnID - 2 >= 0)
                                            {
                                                if (!prefinal.Contains(_BlockList[b._RowID + 2][b._ColumnID - 2]))
                                                {
                                                    prefinal.Add(_BlockList[b._RowID + 2][b._ColumnID - 2]);
                                                    AddToListIfValid(_BlockList[b._RowID + 2][b._ColumnID - 2], MatchFoundBlocks);
                                                }
                                            }
                                        }
                                        if (!prefinal.Contains(_BlockList[b._RowID + 2][b._ColumnID - 1]))
                                        {
                                            prefinal.Add(_BlockList[b._RowID + 2][b._ColumnID - 1]);
                                            AddToListIfValid(_BlockList[b._RowID + 2][b._ColumnID - 1], MatchFoundBlocks);
                                        }
                                    }
                                    if (b._ColumnID + 1 < TotalColumnCount)
                                    {
                                        if (!isPrincessBlock(_BlockList[b._RowID + 2][b._ColumnID + 1]))
                                        {
                                            if (b._ColumnID + 2 < TotalColumnCount)
                                            {
                                                if (!prefinal.Contains(_BlockList[b._RowID + 2][b._ColumnID + 2]))
                                                {
                                                    prefinal.Add(_BlockList[b._RowID + 2][b._ColumnID + 2]);
                                                    AddToListIfValid(_BlockList[b._RowID + 2][b._ColumnID + 2], MatchFoundBlocks);
                                                }
                                            }
                                        }
                                        if (!prefinal.Contains(_BlockList[b._RowID + 2][b._ColumnID + 1]))
                                        {
                                            prefinal.Add(_BlockList[b._RowID + 2][b._ColumnID + 1]);
                                            AddToListIfValid(_BlockList[b._RowID + 2][b._ColumnID + 1], MatchFoundBlocks);
                                        }
                                    }
                                }

                                if (!prefinal.Contains(_BlockList[b._RowID + 2][b._ColumnID]))
                                {
                                    prefinal.Add(_BlockList[b._RowID + 2][b._ColumnID]);
                                    AddToListIfValid(_BlockList[b._RowID + 2][b._ColumnID], MatchFoundBlocks);
                                }
                            }
                        }
                        if (!prefinal.Contains(_BlockList[b._RowID + 1][b._ColumnID]))
                        {
                            prefinal.Add(_BlockList[b._RowID + 1][b._ColumnID]);
                            AddToListIfValid(_BlockList[b._RowID + 1][b._ColumnID], MatchFoundBlocks);
                        }
                    }

                    // The left arm applies the same chain rule sideways. It walks columns c-1 and
                    // c-2 and the cells one and two rows above and below them. Corners such as
                    // (r-2,c-2) can be reached here or by the upward arm, and prefinal stops the
                    // second route from adding them again.
                    if (b._ColumnID - 1 >= 0)
                    {
                        if (!isPrincessBlock(_BlockList[b._RowID][b._ColumnID - 1]))
                        {
                            if (b._RowID - 1 >= 0)
                            {
                                if (!isPrincessBlock(_BlockList[b._RowID - 1][b._ColumnID - 1]))
                                {
                                    if (b._RowID - 2 >= 0)
                                    {
                                        if (!prefinal.Contains(_BlockList[b._RowID - 2][b._ColumnID - 1]))
                                        {
                                            prefinal.Add(_BlockList[b._RowID - 2][b._ColumnID - 1]);
                                            AddToListIfValid(_BlockList[b._RowID - 2][b._ColumnID - 1], MatchFoundBlocks);
                                        }
                                    }
                                }

                                if (!prefinal.Contains(_BlockList[b._RowID - 1][b._ColumnID - 1]))
                                {
                                    prefinal.Add(_BlockList[b._RowID - 1][b._ColumnID - 1]);
                                    AddToListIfValid(_BlockList[b._RowID - 1][b._ColumnID - 1], MatchFoundBlocks);
                                }
                            }
                            if (b._RowID + 1 < TotalRowCount + (GamePlayUI.instance.CurrentBoard - 1) * 9)
                            {
                                if (!isPrincessBlock(_BlockList[b._RowID + 1][b._ColumnID - 1]))
                                {
                                    if (b._RowID + 2 < TotalRowCount + (GamePlayUI.instance.CurrentBoard - 1) * 9)
                                    {
                                        if (!prefinal.Contains(_BlockList[b._RowID + 2][b._ColumnID - 1]))
                                        {
                                            prefinal.Add(_BlockList[b._RowID + 2][b._ColumnID - 1]);
                                            AddToListIfValid(_BlockList[b._RowID + 2][b._ColumnID - 1], MatchFoundBlocks);
                                        }
                                    }
                                }

                                if (!prefinal.Contains(_BlockList[b._RowID + 1][b._ColumnID - 1]))
                                {
                                    prefinal.Add(_BlockList[b._RowID + 1][b._ColumnID - 1]);
                                    AddToListIfValid(_BlockList[b._RowID + 1][b._ColumnID - 1], MatchFoundBlocks);
                                }
                            }

                            // Column c-2 is reached only through a clear (r,c-1). Its off-row
                            // cells need (r,c-2) clear, and the outer corners also need (r±1,c-2)
                            // clear.
                            if (b._ColumnID - 2 >= 0)
                            {
                                if (!isPrincessBlock(_BlockList[b._RowID][b._ColumnID - 2]))
                                {
                                    if (b._RowID - 1 >= 0)
                                    {
                                        if (!isPrincessBlock(_BlockList[b._RowID - 1][b._ColumnID - 2]))
                                        {
                                            if (b._RowID - 2 >= 0)
                                            {
                                                if (!prefinal.Contains(_BlockList[b._RowID - 2][b._ColumnID - 2]))
                                                {
                                                    prefinal.Add(_BlockList[b._RowID - 2][b._ColumnID - 2]);
                                                    AddToListIfValid(_BlockList[b._RowID - 2][b._ColumnID - 2], MatchFoundBlocks);
                                                }
                                            }
                                        }
                                        if (!prefinal.Contains(_BlockList[b._RowID - 1][b._ColumnID - 2]))
                                        {
                                            prefinal.Add(_BlockList[b._RowID - 1][b._ColumnID - 2]);
                                            AddToListIfValid(_BlockList[b._RowID - 1][b._ColumnID - 2], MatchFoundBlocks);
                                        }
                                    }
                                    if (b._RowID + 1 < TotalRowCount + (GamePlayUI.instance.CurrentBoard - 1) * 9)
                                    {
                                        if (!isPrincessBlock(_BlockList[b._RowID + 1][b._ColumnID - 2]))
                                        {
                                            if (b._RowID + 2 < TotalRowCount + (GamePlayUI.instance.CurrentBoard - 1) * 9)
                                            {
                                                if (!prefinal.Contains(_BlockList[b._RowID + 2][b._ColumnID - 2]))
                                                {
                                                    prefinal.Add(_BlockList[b._RowID + 2][b._ColumnID - 2]);
                                                    AddToListIfValid(_BlockList[b._RowID + 2][b._ColumnID - 2], MatchFoundBlocks);
                                                }
                                            }
                                        }
                                        if (!prefinal.Contains(_BlockList[b._RowID + 1][b._ColumnID - 2]))
                                        {
                                            prefinal.Add(_BlockList[b._RowID + 1][b._ColumnID - 2]);
                                            AddToListIfValid(_BlockList[b._RowID + 1][b._ColumnID - 2], MatchFoundBlocks);
                                        }
                                    }
                                }
                                if (!prefinal.Contains(_BlockList[b._RowID][b._ColumnID - 2]))
                                {
                                    prefinal.Add(_BlockList[b._RowID][b._ColumnID - 2]);
                                    AddToListIfValid(_BlockList[b._RowID][b._ColumnID - 2], MatchFoundBlocks);
                                }
                            }
                        }
                        if (!prefinal.Contains(_BlockList[b._RowID][b._ColumnID - 1]))
                        {
                            prefinal.Add(_BlockList[b._RowID][b._ColumnID - 1]);
                            AddToListIfValid(_BlockList[b._RowID][b._ColumnID - 1], MatchFoundBlocks);
                        }
                    }
                    // The right arm mirrors the left one, using columns c+1 and c+2 against
                    // TotalColumnCount.
                    if (b._ColumnID + 1 < TotalColumnCount)
                    {
                        if (!isPrincessBlock(_BlockList[b._RowID][b._ColumnID + 1]))
                        {
                            if (b._RowID - 1 >= 0)
                            {
                                if (!isPrincessBlock(_BlockList[b._RowID - 1][b._ColumnID + 1]))
                                {
                                    if (b._RowID - 2 >= 0)
                                    {
                                        if (!prefinal.Contains(_BlockList[b._RowID - 2][b._ColumnID + 1]))
                                        {
                                            prefinal.Add(_BlockList[b._RowID - 2][b._ColumnID + 1]);
                                            AddToListIfValid(_BlockList[b._RowID - 2][b._ColumnID + 1], MatchFoundBlocks);
                                        }
                                    }
                                }

                                if (!prefinal.Contains(_BlockList[b._RowID - 1][b._ColumnID + 1]))
                                {
                                    prefinal.Add(_BlockList[b._RowID - 1][b._ColumnID + 1]);
                                    AddToListIfValid(_BlockList[b._RowID - 1][b._ColumnID + 1], MatchFoundBlocks);
                                }
                            }
                            if (b._RowID + 1 < TotalRowCount + (GamePlayUI.instance.CurrentBoard - 1) * 9)
                            {
                                if (!isPrincessBlock(_BlockList[b._RowID + 1][b._ColumnID + 1]))
                                {
                                    if (b._RowID + 2 < TotalRowCount + (GamePlayUI.instance.CurrentBoard - 1) * 9)
                                    {
                                        if (!prefinal.Contains(_BlockList[b._RowID + 2][b._ColumnID + 1]))
                                        {
                                            prefinal.Add(_BlockList[b._RowID + 2][b._ColumnID + 1]);
                                            AddToListIfValid(_BlockList[b._RowID + 2][b._ColumnID + 1], MatchFoundBlocks);
                                        }
                                    }
                                }

                                if (!prefinal.Contains(_BlockList[b._RowID + 1][b._ColumnID + 1]))
                                {
                                    prefinal.Add(_BlockList[b._RowID + 1][b._ColumnID + 1]);
                                    AddToListIfValid(_BlockList[b._RowID + 1][b._ColumnID + 1], MatchFoundBlocks);
                                }
                            }

                            if (b._ColumnID + 2 < TotalColumnCount)
                            {
                                if (!isPrincessBlock(_BlockList[b._RowID][b._ColumnID + 2]))
                                {
                                    if (b._RowID - 1 >= 0)
                                    {
                                        if (!isPrincessBlock(_BlockList[b._RowID - 1][b._ColumnID + 2]))
                                        {
                                            if (b._RowID - 2 >= 0)
                                            {
                                                if (!prefinal.Contains(_BlockList[b._RowID - 2][b._ColumnID + 2]))
                                                {
                                                    prefinal.Add(_BlockList[b._RowID - 2][b._ColumnID + 2]);
                                                    AddToListIfValid(_BlockList[b._RowID - 2][b._ColumnID + 2], MatchFoundBlocks);
                                                }
                                            }
                                        }
                                        if (!prefinal.Contains(_BlockList[b._RowID - 1][b._ColumnID + 2]))
                                        {
                                            prefinal.Add(_BlockList[b._RowID - 1][b._ColumnID + 2]);
                                            AddToListIfValid(_BlockList[b._RowID - 1][b._ColumnID + 2], MatchFoundBlocks);
                                        }
                                    }
                                    if (b._RowID + 1 < TotalRowCount + (GamePlayUI.instance.CurrentBoard - 1) * 9)
                                    {
                                        if (!isPrincessBlock(_BlockList[b._RowID + 1][b._ColumnID + 2]))
                                        {
                                            if (b._RowID + 2 < TotalRowCount + (GamePlayUI.instance.CurrentBoard - 1) * 9)
                                            {
                                                if (!prefinal.Contains(_BlockList[b._RowID + 2][b._ColumnID + 2]))
                                                {
                                                    prefinal.Add(_BlockList[b._RowID + 2][b._ColumnID + 2]);
                                                    AddToListIfValid(_BlockList[b._RowID + 2][b._ColumnID + 2], MatchFoundBlocks);
                                                }
                                            }
                                        }
                                        if (!prefinal.Contains(_BlockList[b._RowID + 1][b._ColumnID + 2]))
                                        {
                                            prefinal.Add(_BlockList[b._RowID + 1][b._ColumnID + 2]);
                                            AddToListIfValid(_BlockList[b._RowID + 1][b._ColumnID + 2], MatchFoundBlocks);
                                        }
                                    }
                                }
                                if (!prefinal.Contains(_BlockList[b._RowID][b._ColumnID + 2]))
                                {
                                    prefinal.Add(_BlockList[b._RowID][b._ColumnID + 2]);
                                    AddToListIfValid(_BlockList[b._RowID][b._ColumnID + 2], MatchFoundBlocks);
                                }
                            }
                        }
                        if (!prefinal.Contains(_BlockList[b._RowID][b._ColumnID + 1]))
                        {
                            prefinal.Add(_BlockList[b._RowID][b._ColumnID + 1]);
                            AddToListIfValid(_BlockList[b._RowID][b._ColumnID + 1], MatchFoundBlocks);
                        }
                    }


                }
            }
            else if (MatrixSize == 3)
            {
                // For a 3x3 blast the shake depends on isBlastParticle instead of on
                // isBoardChanged.
                if (isBlastParticle)
                    iTween.ShakePosition(GamePlayUI.instance.gameObject, iTween.Hash("x", 0.02f, "y", 0.02f, "speed", SpeedIncreaseFactor * 0.1f, "easeType", iTween.EaseType.easeOutCirc));

                // Same split as the 5x5 case, reduced to one ring: rows and columns from -1 to +1
                // around the centre.
                if (LevelReader.instance.CheckQuestMode)
                {
                    // Same boundary rules as the 5x5 quest loop. A centre in the top-left corner
                    // keeps at most 4 cells, since row -1 and column -1 are skipped.
                    for (int row = b._RowID - 1; row <= b._RowID + 1; row++)
                    {
                        if (row > TakeBoundry.LowerBoundry - 1)
                            continue;
                        if (row < TakeBoundry.HigherBoundry)
                            continue;
                        for (int col = b._ColumnID - 1; col <= b._ColumnID + 1; col++)
                        {
                            if (row < 0 || col < 0 || col >= TotalColumnCount)
                                continue;
                            if (!prefinal.Contains(_BlockList[row][col]))
                            {
                                prefinal.Add(_BlockList[row][col]);
                                AddToListIfValid(_BlockList[row][col], MatchFoundBlocks);
                            }
                        }
                    }
                }
                else
                {
                    // This branch does not use prefinal, so each cell is handed to
                    // AddToListIfValid on every route that reaches it. A diagonal can be offered
                    // once from a vertical arm and again from a horizontal arm.
                    AddToListIfValid(_BlockList[b._RowID][b._ColumnID], MatchFoundBlocks);

                    // The four orthogonal neighbours are offered whenever they are on the board. A
                    // diagonal needs at least one of the two orthogonal neighbours beside it to be
                    // free of a princess block. Example: if (r-1,c) is a princess block but
                    // (r,c-1) is clear, (r-1,c-1) is still reached through the left arm.
                    if (b._RowID - 1 >= 0)
                    {
                        if (!isPrincessBlock(_BlockList[b._RowID - 1][b._ColumnID]))
                        {
                            if (b._ColumnID - 1 >= 0)
                            {
                                AddToListIfValid(_BlockList[b._RowID - 1][b._ColumnID - 1], MatchFoundBlocks);
                            }
                            if (b._ColumnID + 1 < TotalColumnCount)
                            {
                                AddToListIfValid(_BlockList[b._RowID - 1][b._ColumnID + 1], MatchFoundBlocks);
                            }
                        }

                        // As in the 5x5 case, this neighbour is offered whether or not it is a
                        // princess block; the test above only gates the diagonals reached through
                        // it.
                        AddToListIfValid(_BlockList[b._RowID - 1][b._ColumnID], MatchFoundBlocks);
                    }
                    if (b._RowID + 1 < TotalRowCount + (GamePlayUI.instance.CurrentBoard - 1) * 9)
                    {
                        if (!isPrincessBlock(_BlockList[b._RowID + 1][b._ColumnID]))
                        {
                            if (b._ColumnID - 1 >= 0)
                            {
                                AddToListIfValid(_BlockList[b._RowID + 1][b._ColumnID - 1], MatchFoundBlocks);
                            }
                            if (b._ColumnID + 1 < TotalColumnCount)
                            {
                                AddToListIfValid(_BlockList[b._RowID + 1][b._ColumnID + 1], MatchFoundBlocks);
                            }
                        }

                        AddToListIfValid(_BlockList[b._RowID + 1][b._ColumnID], MatchFoundBlocks);
                    }

                    if (b._ColumnID - 1 >= 0)
                    {
                        if (!isPrincessBlock(_BlockList[b._RowID][b._ColumnID - 1]))
                        {
                            if (b._RowID - 1 >= 0)
                            {
                                AddToListIfValid(_BlockList[b._RowID - 1][b._ColumnID - 1], MatchFoundBlocks);
                            }
                            if (b._RowID + 1 < TotalRowCount + (GamePlayUI.instance.CurrentBoard - 1) * 9)
                            {
                                AddToListIfValid(_BlockList[b._RowID + 1][b._ColumnID - 1], MatchFoundBlocks);
                            }
                        }

                        AddToListIfValid(_BlockList[b._RowID][b._ColumnID - 1], MatchFoundBlocks);
                    }
                    if (b._ColumnID + 1 < TotalColumnCount)
                    {
                        if (!isPrincessBlock(_BlockList[b._RowID][b._ColumnID + 1]))
                        {
                            if (b._RowID - 1 >= 0)
                            {
                                AddToListIfValid(_BlockList[b._RowID - 1][b._ColumnID + 1], MatchFoundBlocks);
                            }
                            if (b._RowID + 1 < TotalRowCount + (GamePlayUI.instance.CurrentBoard - 1) * 9)
                            {
                                AddToListIfValid(_BlockList[b._RowID + 1][b._ColumnID + 1], MatchFoundBlocks);
                            }
                        }

                        AddToListIfValid(_BlockList[b._RowID][b._ColumnID + 1], MatchFoundBlocks);
                    }
                }
            }
        }

        List<BlockManager> Newelements = new List<BlockManager>();
        List<BlockManager> finalSpreadJamElements = new List<BlockManager>();
        List<BlockManager> JamSpreadElements = new List<BlockManager>();
        // Newelements keeps the square candidates that the plain walks also found, in
        // AllElementList order. For example, if the square holds A, B, C and the walks found B, C,
        // D, Newelements is B, C.
        Newelements = AllElementList.FindAll(o => MatchFoundBlocks.Contains(o)).ToList();
        finalSpreadJamElements = StoneJamAllElementList.FindAll(o => MatchFoundBlocks.Contains(o)).ToList();
        // JamSpreadElements is the intersection of all three sets: cells in the square, on a plain
        // walk and on a jam walk, in the order the jam walks found them.
        JamSpreadElements = finalSpreadJamElements.FindAll(o => Newelements.Contains(o)).ToList();

        // b is checked again because the filtering above also runs for a null b.
        if (b != null)
        {
            // Jam spreading starts only when the centre's block type is 46 or 47 and a child named
            // JamObj exists under the parent of its inner sprite. Transform.Find returns null when
            // no such child exists, and the Unity object test treats that as false.
            if (b._BlockType == 46 || b._BlockType == 47)
            {
                if (b._BlockInnerSprite.gameObject.transform.parent.Find("JamObj"))
                {
                    // SpreadJam receives this same list object, which the loop below extends right
                    // after StartCoroutine returns. Reordering these steps changes what SpreadJam
                    // sees once it resumes after its first yield.
                    StartCoroutine(SpreadJam(JamSpreadElements));
                }
            }
        }

        // After this merge JamSpreadElements holds the same blocks as Newelements, with the
        // jam-spread ones first, since the jam subset already lies inside Newelements.
        foreach (var item in Newelements)
        {
            if (!JamSpreadElements.Contains(item))
                JamSpreadElements.Add(item);
        }

        // The result is built by FindAll below from JamSpreadElements, so clearing these shared
        // fields does not empty it.
        AllElementList.Clear();
        StoneJamAllElementList.Clear();

        // Blocks whose candy carries one of these tags are excluded from the result; blocks with
        // no candy always pass.
        List<string> removecandyTag = new List<string> { "12", "13", "16", "35" };
        List<BlockManager> PassedBlocks = new List<BlockManager>();
        PassedBlocks = JamSpreadElements.FindAll(o => o._Candy == null || (o._Candy != null && !removecandyTag.Contains(o._Candy.tag))).ToList();
        // Filled by downgradStick. Only sticks placed here are unflagged and removed from
        // groupOfStick below.
        List<StickManager> downgradesticks = new List<StickManager>();

        // Each stick whose first or second block is in the result is offered to downgradStick once
        // per matching block, unless downgradedSticks already holds it.
        foreach (BlockManager item in PassedBlocks)
        {
            foreach (StickManager item1 in groupOfStick)
            {
                // Reference comparison: a stick matches only if the result contains the very
                // BlockManager object at one of its ends.
                if (item == item1._FirstBlock || item == item1._SecondBlock)
                {
                    if (!downgradedSticks.Contains(item1))
                        downgradStick(item1, downgradesticks, null);
                }
            }
        }

        // Removing from groupOfStick inside the scan above would invalidate its foreach enumerator
        // and throw; doing the removal here after the scan avoids that.
        if (downgradesticks.Count > 0)
        {
            foreach (StickManager item in downgradesticks)
            {
                string[] firstName = new string[2];
                string[] secondName = new string[2];

                // Block names are split on '_' and their parts are compared. int.Parse throws
                // FormatException if a compared part is not a number.
                firstName = item._FirstBlock._Block.name.Split('_');
                secondName = item._SecondBlock._Block.name.Split('_');

                // Equal first parts are treated as horizontal neighbours. Example: 3_1 and 3_2
                // clear the first block's right flag and the second block's left flag.
                if (firstName[0] == secondName[0])
                {
                    // Compared as integers, so 2 and 10 order numerically rather than as text.
                    if (int.Parse(firstName[1]) < int.Parse(secondName[1]))
                    {
                        item._FirstBlock._RightStick = false;
                        item._SecondBlock._LeftStick = false;
                    }
                    else
                    {
                        item._FirstBlock._LeftStick = false;
                        item._SecondBlock._RightStick = false;
                    }
                }
                else if (firstName[1] == secondName[1])
                {
                    // Equal second parts are treated as vertical neighbours, and the larger first
                    // part loses its top flag. Example: 4_2 and 3_2 clear the first block's top
                    // flag and the second block's bottom flag.
                    if (int.Parse(firstName[0]) > int.Parse(secondName[0]))
                    {
                        item._FirstBlock._TopStick = false;
                        item._SecondBlock._BottomStick = false;
                    }
                    else
                    {
                        item._FirstBlock._BottomStick = false;
                        item._SecondBlock._TopStick = false;
                    }
                }

                // The stick is removed even when neither name part matched and no flags were
                // cleared above.
                groupOfStick.Remove(item);
            }
            downgradesticks.Clear();
        }

        // The returned list is a fresh copy, independent of the cleared fields; it may be empty.
        return PassedBlocks;
    }

    /// <summary>
    /// Adds to StoneJamAllElementList the blocks below thisBlock that jam may spread to. A fresh
    /// call gathers one set through StoneJamGetBottomElements. For each found block it then makes
    /// one non-fresh call on that block and calls the bottom-left and bottom-right helpers, so the
    /// recursion here is at most one level deep.
    /// </summary>
    private void StoneJamGetBottomSideElements(BlockManager thisBlock, ref List<BlockManager> StoneJamAllElementList, int _spreadSize, bool isFresh = true)
    {
        // A fresh call with spread 2 passes row + 2; every other call passes row + spread - 1. A
        // fresh call from row 4 therefore passes 6 for either spread 2 or 3. The non-fresh call
        // for a found block at row 5 with spread 3 passes 7.
        int bottomIter = thisBlock._RowID + _spreadSize;
        List<BlockManager> elementsList = new List<BlockManager>();

        // A candy whose tag is on noSpreadJamCandyTag, or a block type on noSpreadJamBlockType,
        // stops this walk: nothing is added and nothing recurses. A block with no candy passes the
        // tag test.
        if (thisBlock._Candy == null || !noSpreadJamCandyTag.Contains(thisBlock._Candy.tag))
        {
            if (!noSpreadJamBlockType.Contains(thisBlock._BlockType))
            {
                if (isFresh && _spreadSize == 2)
                    elementsList = StoneJamGetBottomElements(thisBlock, bottomIter);
                else
                    elementsList = StoneJamGetBottomElements(thisBlock, bottomIter - 1);

                // Contains keeps the shared list free of duplicates and preserves first-found
                // order. That order becomes the order of the jam part of GetSquareMatrix's result.
                foreach (BlockManager item in elementsList)
                {
                    if (!StoneJamAllElementList.Contains(item))
                    {
                        StoneJamAllElementList.Add(item);
                    }
                }

                // Only a fresh call branches out. The diagonal helpers receive the unreduced
                // bottomIter (row + spread), not the value used for the straight walk.
                if (isFresh)
                {
                    foreach (BlockManager item in elementsList)
                    {
                        // isFresh is false here, so the nested call adds its own straight gather
                        // and stops without branching further.
                        StoneJamGetBottomSideElements(item, ref StoneJamAllElementList, _spreadSize, false);
                        StoneJamGetBottomLeftElements(item, ref StoneJamAllElementList, bottomIter);
                        StoneJamGetBottomRightElements(item, ref StoneJamAllElementList, bottomIter);
                    }
                }
            }
        }
    }
}
