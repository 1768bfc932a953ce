/*
 * Draws the level editor's stick and goal-path windows with Unity's immediate-mode GUI, lets the
 * user page through boards of nine rows, and copies the edited data back onto the main block grid.
 * Sticks live in six parallel lists (two block row and column ids, a breakable flag and a break
 * count) read by the same index. Goal paths live in Goalpath, one list of "row_col" strings per
 * board. Each window builds temporary tiles under InnerGridContainer on its first draw and
 * rebuilds them whenever the shown board changes. On Menu it pushes its data to the Block_row_col
 * objects in BlockContainer through UpdateSticks or UpdateGoalPath.
 */
using System.Collections.Generic;
using System;
using System.Linq;
using UnityEngine;
using UnityEngine.SceneManagement;
using System.IO;

public partial class GameEditor : MonoBehaviour
{
    /// <summary>
    /// Draws an editable row for each of the first 50 stick entries, so every parallel stick list
    /// must hold at least 50 items or the indexing throws. Each id field accepts at most two
    /// characters. The count field is only drawn while that row's Breakable toggle is on, and its
    /// stored text is left untouched while the toggle is off.
    /// </summary>
    void stickLines()
    {
        for (int i = 0; i < 50; i++)
        {
            GUI.Label(new Rect(0, (i * 20), 100, 20), "Block1 :   RowId ");
            stickBlock1RowId[i] = GUI.TextField(new Rect(100, (i * 20), 20, 20), stickBlock1RowId[i], 2);
            GUI.Label(new Rect(130, (i * 20), 100, 20), "ColId ");
            stickBlock1ColId[i] = GUI.TextField(new Rect(165, (i * 20), 20, 20), stickBlock1ColId[i], 2);
            GUI.Label(new Rect(200, (i * 20), 100, 20), "Block2 :   RowId ");
            stickBlock2RowId[i] = GUI.TextField(new Rect(300, (i * 20), 20, 20), stickBlock2RowId[i], 2);
            GUI.Label(new Rect(330, (i * 20), 100, 20), "ColId ");
            stickBlock2ColId[i] = GUI.TextField(new Rect(365, (i * 20), 20, 20), stickBlock2ColId[i], 2);
            var isBreakable = GUI.Toggle(new Rect(390, (i * 20), 100, 20), isStickBreakable[i], "Breakable");
            isStickBreakable[i] = isBreakable;
            if (isBreakable)
            {
                GUI.Label(new Rect(480, (i * 20), 100, 20), "Count ");
                stickBreakCount[i] = GUI.TextField(new Rect(520, (i * 20), 20, 20), stickBreakCount[i], 2);
            }
        }
    }

    /// <summary>
    /// GUI window function for stick editing, run on every GUI pass. It puts CurrentDisplayBoard
    /// and the idsTxt row labels (0 to 8) back to board one and builds the inner grid once per
    /// opening. It then handles Reset, Menu, board paging and the four drawing-mode toggles.
    /// </summary>
    void StickWindow(int windowID)
    {
        CurrentDisplayBoard = 1;
        for (int i = 0; i < 9; i++)
        {
            idsTxt.transform.Find("R" + i).GetComponent<TextMesh>().text = (i).ToString();
        }
        // stickWindowGenerated keeps the grid from being rebuilt on every pass. Setting
        // stickLastWindow to the same board first stops the paging check below from rebuilding it
        // straight away.
        if (!stickWindowGenerated)
        {
            currentDisplayBoardStick = 1;
            stickLastWindow = 1;
            stickWindowGenerated = true;
            GenerateStickGrid();
        }
        if (GUI.Button(new Rect(150, 285, 80, 20), "Reset"))
        {
            // Reset first wipes the visuals of the current inner tiles: the sprite, the path text
            // and both stick markers.
            foreach (Transform Tile in InnerGridContainer.transform)
            {
                Tile.GetComponent<tk2dSprite>().SetSprite("window");
                Tile.Find("txt_path").GetComponent<TextMesh>().text = string.Empty;
                Tile.Find("stickV").gameObject.SetActive(false);
                Tile.Find("stickH").gameObject.SetActive(false);
            }
            // These are the rows of the shown board, so board 2 gives 9 to 17. The list named
            // indexesToDelete collects the entries that are kept, those whose first-block row lies
            // outside this range. An id that does not parse becomes -1 and is also kept. On board
            // 2, an entry with row 12 is dropped and one with row 3 survives.
            int cellRange_start = currentDisplayBoardStick * 9 - 9;
            int cellRange_end = cellRange_start + 8;
            List<int> indexesToDelete = new List<int>();
            int j = 0;
            foreach (var item in stickBlock1RowId)
            {
                if (ParseStickId(item) < cellRange_start || ParseStickId(item) > cellRange_end)
                {
                    indexesToDelete.Add(j);
                }
                j++;
            }
            // The kept entries are copied out of every parallel list by the same index. This needs
            // those lists to be at least as long as stickBlock1RowId. Only stickBreakCount is
            // length-checked, and a missing count becomes "0".
            List<string> TempblockRow = new List<string>();
            List<string> TempblockRow1 = new List<string>();
            List<string> Tempcolumns = new List<string>();
            List<string> Tempcolumns1 = new List<string>();
            List<bool> TempIsStickbreak = new List<bool>();
            List<string> TempIsStickCount = new List<string>();
            if (indexesToDelete != null && indexesToDelete.Count > 0)
            {
                foreach (var item in indexesToDelete)
                {
                    TempblockRow.Add(stickBlock1RowId[item]);
                    TempblockRow1.Add(stickBlock2RowId[item]);
                    Tempcolumns.Add(stickBlock1ColId[item]);
                    Tempcolumns1.Add(stickBlock2ColId[item]);
                    TempIsStickbreak.Add(isStickBreakable[item]);
                    if (stickBreakCount.Count > item)
                    {
                        TempIsStickCount.Add(stickBreakCount[item]);
                    }
                    else
                    {
                        TempIsStickCount.Add("0");
                    }
                }
            }
            // The lists are cleared and refilled in place, keeping the same list objects, with the
            // survivors packed to the front in their old order.
            stickBlock1RowId.Clear();
            stickBlock2RowId.Clear();
            stickBlock1ColId.Clear();
            stickBlock2ColId.Clear();
            isStickBreakable.Clear();
            stickBreakCount.Clear();
            stickBlock1RowId.AddRange(TempblockRow);
            stickBlock2RowId.AddRange(TempblockRow1);
            stickBlock1ColId.AddRange(Tempcolumns);
            stickBlock2ColId.AddRange(Tempcolumns1);
            isStickBreakable.AddRange(TempIsStickbreak);
            stickBreakCount.AddRange(TempIsStickCount);
        }
        // Order matters on leaving: UpdateSticks copies the stick lists to the main board before
        // ClearInnerGrid runs. Clearing stickWindowGenerated makes the next opening rebuild the
        // grid.
        if (GUI.Button(new Rect(250, 285, 80, 20), "Menu"))
        {
            if (stickWindowGenerated)
            {
                UpdateSticks();
                ClearInnerGrid();
                stickWindowGenerated = false;
            }
            extraScreen = true;
            stickScreen = false;
        }
        // Paging is offered only when multiboard is on with more than one board. The TotalBoards
        // field's return value is not stored, so it only displays the count.
        if (MultiboardEnabled && MultiBoardValue > 1)
        {
            GUI.Label(new Rect(250, 220, 80, 20), "TotalBoards:");
            GUI.TextField(new Rect(330, 220, 20, 20), MultiBoardValue.ToString(), 1);
            // Pre and Next keep the board number between 1 and MultiBoardValue. They relabel the
            // nine row labels with absolute row numbers, so board 3 shows 18 to 26.
            if (GUI.Button(new Rect(220, 250, 40, 20), "Pre"))
            {
                currentDisplayBoardStick--;
                currentDisplayBoardStick = currentDisplayBoardStick <= 1 ? 1 : currentDisplayBoardStick;
                for (int i = 0; i < 9; i++)
                {
                    InnerGridID.transform.Find("R" + i).GetComponent<TextMesh>().text = (i + (currentDisplayBoardStick - 1) * 9).ToString();
                }
            }
            if (GUI.Button(new Rect(310, 250, 40, 20), "Next"))
            {
                currentDisplayBoardStick++;
                currentDisplayBoardStick = currentDisplayBoardStick >= MultiBoardValue ? MultiBoardValue : currentDisplayBoardStick;
                for (int i = 0; i < 9; i++)
                {
                    InnerGridID.transform.Find("R" + i).GetComponent<TextMesh>().text = (i + (currentDisplayBoardStick - 1) * 9).ToString();
                }
            }
            GUIStyle style = new GUIStyle(GUI.skin.textField);
            style.normal.textColor = Color.red;
            GUI.TextField(new Rect(275, 250, 20, 20), (currentDisplayBoardStick).ToString(), 3, style);
            // A board change is found by comparing with the board drawn last, so the grid is
            // destroyed and rebuilt once per change rather than on every pass.
            if (stickLastWindow != currentDisplayBoardStick)
            {
                OnStickBoardChange();
                stickLastWindow = currentDisplayBoardStick;
            }
        }

        // The four toggles act as one choice. GUI.Toggle returns true while its box is checked, so
        // the selected mode's branch runs on each pass and clears the other three flags. Because
        // the flags are only written inside these branches, a mode stays selected until another is
        // picked.
        if (GUI.Toggle(new Rect(0, 5, 100, 20), breakV, "Breakable V"))
        {
            breakV = true;
            breakH = false;
            NonbreakV = false;
            NonbreakH = false;
            // The breakable modes also show the break count. TryParse leaves 0 when the text is
            // not a number, and the check at the end raises any value of 0 or less to 1, so an
            // emptied field reads as 1.
            int.TryParse(GUI.TextField(new Rect(120, 5, 20, 20), breakCountForStick.ToString()), out breakCountForStick);
        }

        if (GUI.Toggle(new Rect(0, 20, 100, 20), breakH, "Breakable H"))
        {
            breakV = false;
            breakH = true;
            NonbreakV = false;
            NonbreakH = false;
            int.TryParse(GUI.TextField(new Rect(120, 20, 20, 20), breakCountForStick.ToString()), out breakCountForStick);
        }

        if (GUI.Toggle(new Rect(0, 35, 110, 20), NonbreakV, "NonBreakable V"))
        {
            breakV = false;
            breakH = false;
            NonbreakV = true;
            NonbreakH = false;
        }

        if (GUI.Toggle(new Rect(0, 50, 110, 20), NonbreakH, "NonBreakable H"))
        {
            breakV = false;
            breakH = false;
            NonbreakV = false;
            NonbreakH = true;
        }

        if (breakCountForStick <= 0)
        {
            breakCountForStick = 1;
        }
    }
    /// <summary>
    /// Copies the stick lists onto the main board. Every Block_row_col in BlockContainer first has
    /// both markers hidden, then gets a marker for each entry whose first block is that cell. A
    /// child must exist for each row and column counted by NoOfRows and NoOfColumns, or Find
    /// returns null and the access throws.
    /// </summary>
    void UpdateSticks()
    {
        for (int i = 0; i < int.Parse(NoOfRows); i++)
        {
            for (int j = 0; j < int.Parse(NoOfColumns); j++)
            {
                GameObject Block = BlockContainer.transform.Find("Block_" + i + "_" + j + "").gameObject;
                Block.transform.Find("stickV").gameObject.SetActive(false);
                Block.transform.Find("stickH").gameObject.SetActive(false);

                if (stickBlock1RowId != null && stickBlock1RowId.Count > 0)
                {
                    // bagIndex gathers the indexes of entries whose first-block row equals this
                    // row; the column is checked afterwards.
                    List<int> bagIndex = new List<int>();

                    int index = 0;
                    foreach (var item in stickBlock1RowId)
                    {
                        if (ParseStickId(item) == i)
                        {
                            bagIndex.Add(index);
                        }
                        index++;
                    }

                    if (bagIndex != null && bagIndex.Count > 0)
                    {
                        foreach (var item in bagIndex)
                        {
                            // Orientation follows the second block. A larger row, as in (3,4) to
                            // (4,4), turns on stickH. A larger column alone, as in (3,4) to (3,5),
                            // turns on stickV. An entry whose second block is neither further down
                            // nor further along draws nothing. Several entries on one cell can
                            // show both markers, and the last one processed sets each marker's
                            // sprite.
                            if (item != -1 && ParseStickId(stickBlock1ColId[item]) == j)
                            {
                                if (ParseStickId(stickBlock2RowId[item]) > ParseStickId(stickBlock1RowId[item]))
                                {
                                    Block.transform.Find("stickH").gameObject.SetActive(true);
                                    // Break counts "1" and "2" pick their own sprites; any other
                                    // count text, such as "3" or "", uses the general breakable
                                    // sprite.
                                    if (isStickBreakable[item])
                                    {
                                        if (stickBreakCount[item] == "1")
                                        {
                                            Block.transform.Find("stickH").GetComponent<tk2dSprite>().SetSprite("stickBreakable1");
                                        }
                                        else if (stickBreakCount[item] == "2")
                                        {
                                            Block.transform.Find("stickH").GetComponent<tk2dSprite>().SetSprite("stickBreakable2");
                                        }
                                        else
                                        {
                                            Block.transform.Find("stickH").GetComponent<tk2dSprite>().SetSprite("stickBreakable");
                                        }
                                    }
                                    else
                                    {
                                        Block.transform.Find("stickH").GetComponent<tk2dSprite>().SetSprite("stick");
                                    }
                                }
                                else if (ParseStickId(stickBlock2ColId[item]) > ParseStickId(stickBlock1ColId[item]))
                                {
                                    Block.transform.Find("stickV").gameObject.SetActive(true);
                                    if (isStickBreakable[item])
                                    {
                                        if (stickBreakCount[item] == "1")
                                        {
                                            Block.transform.Find("stickV").GetComponent<tk2dSprite>().SetSprite("stickBreakable1");
                                        }
                                        else if (stickBreakCount[item] == "2")
                                        {
                                            Block.transform.Find("stickV").GetComponent<tk2dSprite>().SetSprite("stickBreakable2");
                                        }
                                        else
                                        {
                                            Block.transform.Find("stickV").GetComponent<tk2dSprite>().SetSprite("stickBreakable");
                                        }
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
            }
        }
    }

    /// <summary>
    /// Turns a stored id into a number, giving -1 for null, empty or non-numeric text. Since rows
    /// and columns start at 0, -1 never matches a cell, so bad entries are skipped instead of
    /// throwing.
    /// </summary>
    private static int ParseStickId(string value)
    {
        int result;
        return int.TryParse(value, out result) ? result : -1;
    }

    /// <summary>
    /// Shows the goal-path marker on each main-board block listed in its board's path. Then, for
    /// board one, it counts rows and columns whose blocks are all tagged "0" into
    /// CurrentAddedSpaceRow and CurrentAddedSpaceColumn. Finally it repositions the containers and
    /// resets the bird visuals.
    /// </summary>
    void UpdateGoalPath()
    {
        GameObject Block;
        int goalpathindex = 0;
        for (int i = 0; i < int.Parse(NoOfRows); i++)
        {
            // goalpathindex is the board of row i and steps up at rows 9, 18 and so on, so row 20
            // reads Goalpath[2]. Path entries hold absolute rows and are matched against i
            // directly.
            if (i > 8 && i % 9 == 0)
            {
                goalpathindex++;
            }
            for (int j = 0; j < int.Parse(NoOfColumns); j++)
            {
                Block = BlockContainer.transform.Find("Block_" + i + "_" + j + "").gameObject;
                Block.transform.Find("goalPath").gameObject.SetActive(false);

                // When that board has no path list, or an empty one, the marker stays hidden from
                // the step above.
                if (Goalpath != null && Goalpath.Count >= goalpathindex + 1 && Goalpath[goalpathindex] != null && Goalpath[goalpathindex].Count > 0)
                {
                    var cellindex = Goalpath[goalpathindex].FindIndex(o => o.Split('_')[0] == i.ToString() && o.Split('_')[1] == j.ToString());
                    if (cellindex != -1)
                    {
                        Block.transform.Find("goalPath").gameObject.SetActive(true);
                    }
                    else
                    {
                        Block.transform.Find("goalPath").gameObject.SetActive(false);
                    }
                }
            }
        }
        // These steps always leave CurrentDisplayBoard at 1. The scanned range therefore starts at
        // row 0 and ends at NoOfRows, or at row 9 when there is more than one board. Both
        // containers end up at y = 0.
        CurrentDisplayBoard = 1;
        CurrentAddedSpaceColumn = 0;
        CurrentAddedSpaceRow = 0;
        CurrentDisplayBoard--;
        CurrentDisplayBoard = CurrentDisplayBoard <= 1 ? 1 : CurrentDisplayBoard;
        int cellRangestart = MultiboardEnabled ? 9 * (CurrentDisplayBoard - 1) : 0;
        int cellRangeEnd = cellRangestart + int.Parse(NoOfRows);
        if (MultiBoardValue > 1)
        {
            cellRangeEnd = cellRangestart + 9;
        }

        // Counts rows in that range where no block has a tag other than "0".
        for (int i = cellRangestart; i < cellRangeEnd; i++)
        {
            bool FoundEmptyRow = true;
            for (int j = 0; j < int.Parse(NoOfColumns); j++)
            {
                if (BlockContainer.transform.Find("Block_" + i.ToString() + "_" + j.ToString()).tag != "0")
                {
                    FoundEmptyRow = false; // not empty break out of iteration
                    break;
                }
            }
            if (FoundEmptyRow)
            {
                CurrentAddedSpaceRow++;
            }
        }
        // The same count by column; each column is checked only over the rows of the range.
        for (int i = 0; i < int.Parse(NoOfColumns); i++)
        {
            bool FoundEmptyRow = true;
            for (int j = cellRangestart; j < cellRangeEnd; j++)
            {
                if (BlockContainer.transform.Find("Block_" + j.ToString() + "_" + i.ToString()).tag != "0")
                {
                    FoundEmptyRow = false; // not empty break out of iteration
                    break;
                }
            }
            if (FoundEmptyRow)
            {
                CurrentAddedSpaceColumn++;
            }
        }
        BlockContainer.transform.localPosition = new Vector3(0, 6.3f * (CurrentDisplayBoard - 1), 0);
        CandyContainer.transform.localPosition = new Vector3(0, 6.3f * (CurrentDisplayBoard - 1), 0);
        resetVisualBird(0);
        StartCoroutine(setBirdVisually(0));
    }

    /// <summary>
    /// Builds one editor tile per cell of the shown stick board and names each StickBlock_row_col
    /// with its absolute row. With multiboard on and MultiBoardValue above 1, board 2 covers rows 9
    /// to 17. With multiboard off but MultiBoardValue above 1, the range is rows 0 to 8.
    /// </summary>
    void GenerateStickGrid()
    {
        InnerGridID.SetActive(true);
        int cellRangestart = MultiboardEnabled ? 9 * (currentDisplayBoardStick - 1) : 0;
        int cellRangeEnd = cellRangestart + int.Parse(NoOfRows);
        if (MultiBoardValue > 1)
        {
            cellRangeEnd = cellRangestart + 9;
        }
        for (int i = cellRangestart; i < cellRangeEnd; i++)
        {
            for (int j = 0; j < int.Parse(NoOfColumns); j++)
            {
                // Tiles are placed from (1.5, 4.5), 0.7 right per column and 0.7 down per row. The
                // third tile of the second row therefore sits at x = 2.9, y = 3.8.
                Block = (GameObject)Instantiate(Resources.Load("Prefabs/StickBlock_Editor"));
                Block.transform.tag = "46";
                Block.transform.position = new Vector3(InnerBlockPosition_X, InnerBlockPosition_Y, -(0.01f));
                Block.name = "StickBlock_" + i + "_" + j;
                Block.transform.SetParent(InnerGridContainer.transform);
                // The first tile's sprite collection is kept in baseCollection when none is stored
                // yet.
                if (baseCollection == null) { baseCollection = Block.GetComponent<tk2dSprite>().Collection; }
                // The marker rules match UpdateSticks, but int.Parse is used here, so an empty or
                // non-numeric id in the lists throws instead of being skipped.
                if (stickBlock1RowId != null && stickBlock1RowId.Count > 0)
                {
                    List<int> bagIndex = new List<int>();

                    int index = 0;
                    foreach (var item in stickBlock1RowId)
                    {
                        if (int.Parse(item) == i)
                        {
                            bagIndex.Add(index);
                        }
                        index++;
                    }

                    if (bagIndex != null && bagIndex.Count > 0)
                    {
                        foreach (var item in bagIndex)
                        {
                            if (item != -1 && int.Parse(stickBlock1ColId[item]) == j)
                            {
                                if (int.Parse(stickBlock2RowId[item]) > int.Parse(stickBlock1RowId[item]))
                                {
                                    Block.transform.Find("stickH").gameObject.SetActive(true);
                                    if (isStickBreakable[item])
                                    {
                                        if (stickBreakCount[item] == "1")
                                        {
                                            Block.transform.Find("stickH").GetComponent<tk2dSprite>().SetSprite("stickBreakable1");
                                        }
                                        else if (stickBreakCount[item] == "2")
                                        {
                                            Block.transform.Find("stickH").GetComponent<tk2dSprite>().SetSprite("stickBreakable2");
                                        }
                                        else
                                        {
                                            Block.transform.Find("stickH").GetComponent<tk2dSprite>().SetSprite("stickBreakable");
                                        }
                                    }
                                    else
                                    {
                                        Block.transform.Find("stickH").GetComponent<tk2dSprite>().SetSprite("stick");
                                    }
                                }
                                else if (int.Parse(stickBlock2ColId[item]) > int.Parse(stickBlock1ColId[item]))
                                {
                                    Block.transform.Find("stickV").gameObject.SetActive(true);
                                    if (isStickBreakable[item])
                                    {
                                        if (stickBreakCount[item] == "1")
                                        {
                                            Block.transform.Find("stickV").GetComponent<tk2dSprite>().SetSprite("stickBreakable1");
                                        }
                                        else if (stickBreakCount[item] == "2")
                                        {
                                            Block.transform.Find("stickV").GetComponent<tk2dSprite>().SetSprite("stickBreakable2");
                                        }
                                        else
                                        {
                                            Block.transform.Find("stickV").GetComponent<tk2dSprite>().SetSprite("stickBreakable");
                                        }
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
                InnerBlockPosition_X = InnerBlockPosition_X + 0.7f;
            }
            InnerBlockPosition_X = 1.5f;
            InnerBlockPosition_Y = InnerBlockPosition_Y - 0.7f;
        }
        // Restores the start corner for the next build. This relies on the fields holding these
        // values when this build began.
        InnerBlockPosition_X = 1.5f;
        InnerBlockPosition_Y = 4.5f;

    }
    /// <summary>
    /// Called when the shown stick board changes. Destroy defers removal to the end of the frame,
    /// so looping over the children while destroying them is not disturbed. The old tiles remain
    /// beside the new ones until then.
    /// </summary>
    void OnStickBoardChange()
    {
        InnerGridID.SetActive(false);
        foreach (Transform Tile in InnerGridContainer.transform)
        {
            Destroy(Tile.gameObject);
        }
        GenerateStickGrid();
    }
    /// <summary>
    /// GUI window function for goal paths, run every pass, with the same first-build and paging
    /// pattern as the stick window.
    /// </summary>
    void GoalpathWindow(int windowID)
    {
        CurrentDisplayBoard = 1;
        for (int i = 0; i < 9; i++)
        {
            idsTxt.transform.Find("R" + i).GetComponent<TextMesh>().text = (i).ToString();
        }
        if (!goalpathgridGenerated)
        {
            GoalPathlastWinbdow = 1;
            CurrentDisplayBoardGoalPath = 1;

            // On first build Goalpath is sized to one list per board. With 1 list and
            // MultiBoardValue 3, two empty lists are added. With 4 lists and 2 boards, the last
            // two are removed along with their paths.
            if (Goalpath.Count < MultiBoardValue)
            {
                for (int i = MultiBoardValue - Goalpath.Count; i > 0; i--)
                {
                    Goalpath.Add(new List<string>());
                }
            }
            else if (Goalpath.Count > MultiBoardValue)
            {
                for (int i = Goalpath.Count - MultiBoardValue; i > 0; i--)
                {
                    Goalpath.RemoveAt(Goalpath.Count - 1);
                }
            }
            goalpathgridGenerated = true;
            GenerategoalpathGrid();
        }
        // Leaving clears the tiles, then UpdateGoalPath lights the markers on the main board. The
        // remaining lines return the editor to the block screen with its scrolls and containers at
        // their home positions.
        if (GUI.Button(new Rect(140, 285, 80, 20), "Menu"))
        {
            if (goalpathgridGenerated)
            {
                ClearInnerGrid();
                goalpathgridGenerated = false;
                UpdateGoalPath();
            }
            candyScreen = false;
            blockScreen = true;
            stickScreen = false;
            objectiveScreen = false;
            personScreen = false;
            Goalpathwindow = false;
            blockScroll.transform.localPosition = new Vector3(0, 0, 0);
            candyScroll.transform.localPosition = new Vector3(10, 0, 0);
            BlockContainer.transform.localPosition = new Vector3(0, 0, 0);
            CandyContainer.transform.localPosition = new Vector3(0, 0, 0);
            ExtraContainer.transform.localPosition = new Vector3(0, 0, 0);
            layer = 256;
            objectRoot = objectRoot1;
            SelectedObjectText = SelectedObjectText1;
            idsTxt.transform.localPosition = new Vector3(0, 0, 0);
        }

        // GUI.Button is evaluated first, so the button is drawn even when Goalpath lacks a list
        // for this board. Only the shown board's path is cleared, and its tiles go back to the
        // plain sprite with no order number.
        if (GUI.Button(new Rect(50, 285, 80, 20), "ResetPath") && Goalpath != null && Goalpath.Count >= CurrentDisplayBoardGoalPath && Goalpath[CurrentDisplayBoardGoalPath - 1] != null)
        {
            Goalpath[CurrentDisplayBoardGoalPath - 1].Clear();
            foreach (Transform Tile in InnerGridContainer.transform)
            {
                Tile.GetComponent<tk2dSprite>().SetSprite("window");
                Tile.Find("txt_path").GetComponent<TextMesh>().text = string.Empty;
            }
        }
        if (MultiboardEnabled && MultiBoardValue > 1)
        {
            // MultiGoalEnable can only be changed here while paging is offered.
            MultiGoalEnable = GUI.Toggle(new Rect(50, 30, 140, 20), MultiGoalEnable, "MultiGoalEnable");
            GUI.Label(new Rect(250, 220, 80, 20), "TotalBoards:");
            GUI.TextField(new Rect(330, 220, 20, 20), MultiBoardValue.ToString(), 1);
            if (GUI.Button(new Rect(220, 250, 40, 20), "Pre"))
            {
                CurrentDisplayBoardGoalPath--;
                CurrentDisplayBoardGoalPath = CurrentDisplayBoardGoalPath <= 1 ? 1 : CurrentDisplayBoardGoalPath;
                for (int i = 0; i < 9; i++)
                {
                    InnerGridID.transform.Find("R" + i).GetComponent<TextMesh>().text = (i + (CurrentDisplayBoardGoalPath - 1) * 9).ToString();
                }
            }
            if (GUI.Button(new Rect(310, 250, 40, 20), "Next"))
            {
                CurrentDisplayBoardGoalPath++;
                CurrentDisplayBoardGoalPath = CurrentDisplayBoardGoalPath >= MultiBoardValue ? MultiBoardValue : CurrentDisplayBoardGoalPath;
                for (int i = 0; i < 9; i++)
                {
                    InnerGridID.transform.Find("R" + i).GetComponent<TextMesh>().text = (i + (CurrentDisplayBoardGoalPath - 1) * 9).ToString();
                }
            }
            GUIStyle style = new GUIStyle(GUI.skin.textField);
            style.normal.textColor = Color.red;
            GUI.TextField(new Rect(275, 250, 20, 20), (CurrentDisplayBoardGoalPath).ToString(), 3, style);
            // As in the stick window, the tiles are rebuilt once per board change.
            if (GoalPathlastWinbdow != CurrentDisplayBoardGoalPath)
            {
                OnGoalBoardChange();
                GoalPathlastWinbdow = CurrentDisplayBoardGoalPath;
            }
        }

    }
    /// <summary>
    /// Rebuilds the goal-path tiles for a new board, destroying the old ones the same way
    /// OnStickBoardChange does.
    /// </summary>
    void OnGoalBoardChange()
    {
        InnerGridID.SetActive(false);
        foreach (Transform Tile in InnerGridContainer.transform)
        {
            Destroy(Tile.gameObject);
        }
        GenerategoalpathGrid();
    }
    /// <summary>
    /// Builds path tiles named GoalBlock_row_col, over the same row range and layout as
    /// GenerateStickGrid.
    /// </summary>
    void GenerategoalpathGrid()
    {
        InnerGridID.SetActive(true);
        int cellRangestart = MultiboardEnabled ? 9 * (CurrentDisplayBoardGoalPath - 1) : 0;
        int cellRangeEnd = cellRangestart + int.Parse(NoOfRows);
        if (MultiBoardValue > 1)
        {
            cellRangeEnd = cellRangestart + 9;
        }
        for (int i = cellRangestart; i < cellRangeEnd; i++)
        {
            for (int j = 0; j < int.Parse(NoOfColumns); j++)
            {
                Block = (GameObject)Instantiate(Resources.Load("Prefabs/PathBlock_Editor"));
                Block.transform.tag = "46";
                Block.transform.position = new Vector3(InnerBlockPosition_X, InnerBlockPosition_Y, -(0.01f));
                Block.name = "GoalBlock_" + i + "_" + j;
                Block.transform.SetParent(InnerGridContainer.transform);
                if (baseCollection == null) { baseCollection = Block.GetComponent<tk2dSprite>().Collection; }
                // Each tile on the board's path shows the path sprite and its 1-based place in the
                // list. With Goalpath[0] = ["0_2", "1_2"], tile 1_2 is labelled 2. If the list is
                // empty, no sprite is set and the prefab's own sprite stays.
                if (Goalpath != null && Goalpath.Count >= CurrentDisplayBoardGoalPath && Goalpath[CurrentDisplayBoardGoalPath - 1] != null && Goalpath[CurrentDisplayBoardGoalPath - 1].Count > 0)
                {
                    var cellindex = Goalpath[CurrentDisplayBoardGoalPath - 1].FindIndex(o => o.Split('_')[0] == i.ToString() && o.Split('_')[1] == j.ToString());
                    if (cellindex != -1)
                    {
                        Block.transform.GetComponent<tk2dSprite>().SetSprite("Path");
                        Block.transform.Find("txt_path").GetComponent<TextMesh>().text = (cellindex + 1) + string.Empty;
                    }
                    else
                    {
                        Block.transform.GetComponent<tk2dSprite>().SetSprite("window");
                    }
                }

                InnerBlockPosition_X = InnerBlockPosition_X + 0.7f;
            }
            InnerBlockPosition_X = 1.5f;
            InnerBlockPosition_Y = InnerBlockPosition_Y - 0.7f;
        }
        InnerBlockPosition_X = 1.5f;
        InnerBlockPosition_Y = 4.5f;

    }

    /// <summary>
    /// Save writes the level through SaveThisLevel before closing the prompt; Cancel only closes
    /// it.
    /// </summary>
    void AskForContinue(int windowID)
    {
        if (GUI.Button(new Rect(20, 65, 110, 50), "Save"))
        {
            SaveThisLevel();
            saveDialog = false;
        }

        if (GUI.Button(new Rect(230, 65, 60, 50), "Cancel"))
        {
            saveDialog = false;
        }
    }

    /// <summary>
    /// Unlock prompt. The typed code is masked with '*' and limited to 10 characters. Remember Me
    /// is offered only while the code equals UnlockCode.
    /// </summary>
    void UpdateCreator(int windowID)
    {
        GUI.Label(new Rect(10, 40, 300, 20), "Still want to use editor? Enter unlock code to use it!");
        EntertedunlockCode = GUI.PasswordField(new Rect(60, 65, 100, 22), EntertedunlockCode, '*', 10);
        if (EntertedunlockCode == UnlockCode)
        {
            doSavePassword = GUI.Toggle(new Rect(170, 65, 120, 30), doSavePassword, " Remember Me!");
        }
        // This button saves, closes the dialog and loads scene 0, whatever code was typed.
        if (GUI.Button(new Rect(55, 100, 100, 20), "Ok, Thanks."))
        {
            SaveThisLevel();
            saveDialog = false;
            SceneManager.LoadScene(0);
        }
        // Continue works only with the matching code. It marks the creator as updated and loads
        // the level. It then either stores the code in PlayerPrefs under "Password" or deletes
        // that key.
        if (GUI.Button(new Rect(170, 100, 100, 20), "Continue") && EntertedunlockCode == UnlockCode)
        {
            isCreatorUpdated = true;
            LoadLevel();

            //save it for next plays
            if (doSavePassword)
                PlayerPrefs.SetString("Password", EntertedunlockCode);
            else
                PlayerPrefs.DeleteKey("Password");


        }
    }
}
