/*
 * Grows or shrinks the level editor's stacked multi-board by adding or deleting nine-row blocks of
 * editor tiles, then scrolls the block and candy containers so the selected board shows.
 * OnTotalboardChange compares the current row count NoOfRows with the target NoOfRowsForMultiBoard
 * and calls either GenerateNewBoard or RemoveBoard. Both set NoOfRows to the target, so the next
 * change is measured from the new size. GenerateNewBoard uses the shared cursor
 * BlockPosition_X/BlockPosition_Y and the stick and goal-path lists to dress each new tile, and
 * leaves the cursor at -7, 1.2 when done.
 */
using System.Collections.Generic;
using UnityEngine;
using System;
using UnityEngine.EventSystems;
public partial class GameEditor : MonoBehaviour
{
    #region Private methods  

    /// <summary>  
    /// Event Handler when small change for Multi Board   
    /// </summary>
    private void OnTotalboardChange()
    {
        LastBoardValue = MultiBoardValue;

        // Containers go back to the origin first because new tiles get world positions and are
        // then parented with SetParent, which keeps world position, so local and world coordinates
        // must match.
        BlockContainer.transform.localPosition = new Vector3(0, 0, 0);
        CandyContainer.transform.localPosition = new Vector3(0, 0, 0);

        if (NoOfRows.TryParseInt(9) < NoOfRowsForMultiBoard.TryParseInt(9))
        {
            GenerateNewBoard();
            // Each board is nine rows at 0.7 spacing, so 6.3 units per board; showing board 3
            // raises the containers by 12.6.
            BlockContainer.transform.localPosition = new Vector3(0, 6.3F * (CurrentDisplayBoard - 1), 0);
            CandyContainer.transform.localPosition = new Vector3(0, 6.3F * (CurrentDisplayBoard - 1), 0);
        }
        else
        {
            RemoveBoard();
            // Clamps the shown board to the new count, e.g. viewing board 3 when the count drops
            // to 2 moves the view to board 2.
            CurrentDisplayBoard = CurrentDisplayBoard < MultiBoardValue ? CurrentDisplayBoard : MultiBoardValue;
            BlockContainer.transform.localPosition = new Vector3(0, 6.3F * (CurrentDisplayBoard - 1), 0);
            CandyContainer.transform.localPosition = new Vector3(0, 6.3F * (CurrentDisplayBoard - 1), 0);
        }

        if (MultiBoardValue == 1)
        {
            MultiboardEnabled = false;
        }
    }

    /// <summary>
    /// Method to Generate Super GameBoard
    /// </summary>
    private void GenerateNewBoard()
    {
        // Integer division maps rows to a board index, e.g. 9 existing rows gives index 0, which
        // the loop raises to 1 at row 9.
        int GoalPathObjIndex = (NoOfRows.TryParseInt(9) - 1) / 9;
        // Moves the cursor below the existing rows so new rows continue the grid, e.g. 9 rows
        // lowers it by 6.3.
        BlockPosition_Y = BlockPosition_Y - NoOfRows.TryParseInt(9) * 0.7F;
        for (int i = NoOfRows.TryParseInt(9); i < NoOfRowsForMultiBoard.TryParseInt(9); i++)
        {
            // Each ninth row starts a new board, so goal-path lookups switch to that board's list.
            if (i > 8 && i % 9 == 0)
            {
                GoalPathObjIndex++;
            }
            for (int j = 0; j < int.Parse(NoOfColumns); j++)
            {
                #region  Calculating rows and Columns

                Block = (GameObject)Instantiate(Resources.Load("Prefabs/Block_Editor"));
                Block.tag = "46";
                Block.transform.position = new Vector3(BlockPosition_X, BlockPosition_Y, 0);
                Block.name = "Block_" + i + "_" + j;
                Block.transform.SetParent(BlockContainer.transform);
                // Takes the sprite collection from the first created block if none is set yet.
                if (baseCollection == null)
                {
                    baseCollection = Block.GetComponent<tk2dSprite>().Collection;
                }

                Candy = (GameObject)Instantiate(Resources.Load("Prefabs/Candy_Editor"));
                Candy.tag = "0";
                Candy.transform.position = new Vector3(BlockPosition_X, BlockPosition_Y, -1);
                Candy.name = "Candy_" + i + "_" + j;
                Candy.transform.SetParent(CandyContainer.transform);
                // Finds every stick whose first row equals this row; the parallel lists
                // stickBlock1/2 RowId/ColId and isStickBreakable share one index per stick.
                if (stickBlock1RowId != null && stickBlock1RowId.Count > 0)
                {
                    List<int> stickBlock1RowIdIndex = new List<int>();
                    int z = 0;
                    foreach (var stick in stickBlock1RowId)
                    {
                        if (int.Parse(stick) == i)
                        {
                            stickBlock1RowIdIndex.Add(z);
                        }
                        z++;
                    }

                    if (stickBlock1RowIdIndex != null && stickBlock1RowIdIndex.Count > 0)
                    {
                        foreach (int v in stickBlock1RowIdIndex)
                        {
                            if (v != -1 && int.Parse(stickBlock1ColId[v]) == j)
                            {
                                // A second row greater than the first shows stickH; otherwise a
                                // greater second column shows stickV, and a stick matching neither
                                // shows nothing.
                                if (int.Parse(stickBlock2RowId[v]) > int.Parse(stickBlock1RowId[v]))
                                {
                                    Block.transform.Find("stickH").gameObject.SetActive(true);
                                    if (isStickBreakable[v])
                                    {
                                        Block.transform.Find("stickH").GetComponent<tk2dSprite>().SetSprite("stickBreakable");
                                    }
                                    else
                                    {
                                        Block.transform.Find("stickH").GetComponent<tk2dSprite>().SetSprite("stick");
                                    }
                                }
                                else if (int.Parse(stickBlock2ColId[v]) > int.Parse(stickBlock1ColId[v]))
                                {
                                    Block.transform.Find("stickV").gameObject.SetActive(true);
                                    if (isStickBreakable[v])
                                    {
                                        Block.transform.Find("stickV").GetComponent<tk2dSprite>().SetSprite("stickBreakable");
                                    }
                                    else
                                    {
                                        Block.transform.Find("stickV").GetComponent<tk2dSprite>().SetSprite("stick");
                                    }
                                }
                            }
                        }
                    }
                }

                // Goal-path markers are set only when Goalpath has a non-empty list for this
                // board; otherwise the prefab's default is kept.
                if (Goalpath != null && Goalpath.Count >= GoalPathObjIndex + 1 && Goalpath[GoalPathObjIndex] != null && Goalpath[GoalPathObjIndex].Count > 0)
                {
                    // Entries are "row_col" strings with the absolute row, e.g. "10_3" marks row
                    // 10, column 3.
                    int resultIndex = Goalpath[GoalPathObjIndex].FindIndex(o => o.Split('_')[0] == i.ToString() && o.Split('_')[1] == j.ToString());
                    if (resultIndex != -1)
                    {
                        Block.transform.Find("goalPath").gameObject.SetActive(true);
                    }
                    else
                    {
                        Block.transform.Find("goalPath").gameObject.SetActive(false);
                    }
                }

                BlockPosition_X = BlockPosition_X + 0.7f;
                #endregion
            }
            // Each row starts again at x = -7 and moves down by 0.7, matching the 0.7 column step.
            BlockPosition_X = -7f;
            BlockPosition_Y = BlockPosition_Y - 0.7f;
        }

        // Resets the shared cursor to its top-left start for the next build.
        BlockPosition_X = -7f;
        BlockPosition_Y = 1.2f;

        // Records the grown size, so a later call starts from these rows.
        NoOfRows = NoOfRowsForMultiBoard;
        CurrentAddedColumn = int.Parse(NoOfColumns);
        CurrentAddedRow = int.Parse(NoOfRows);
        CurrentAddedSpaceColumn = 0;
        CurrentAddedSpaceRow = 0;
    }

    /// <summary>
    /// Method to remove board
    /// </summary>
    private void RemoveBoard()
    {
        // Walks from the last row down to the first row past the target, destroying only the tiles
        // that Find locates, so rows that were never created are skipped.
        for (int i = NoOfRows.TryParseInt(9) - 1; i >= NoOfRowsForMultiBoard.TryParseInt(9); i--)
        {
            for (int j = 0; j < int.Parse(NoOfColumns); j++)
            {
                if (BlockContainer.transform.Find("Block_" + i + "_" + j))
                {
                    Destroy(BlockContainer.transform.Find("Block_" + i + "_" + j).gameObject);
                }
                if (CandyContainer.transform.Find("Candy_" + i + "_" + j))
                {
                    Destroy(CandyContainer.transform.Find("Candy_" + i + "_" + j).gameObject);
                }
            }
        }
        // Records the reduced size so the display clamp and later growth use it.
        NoOfRows = NoOfRowsForMultiBoard;
        CurrentAddedColumn = int.Parse(NoOfColumns);
        CurrentAddedRow = int.Parse(NoOfRows);
    }
    #endregion
}
