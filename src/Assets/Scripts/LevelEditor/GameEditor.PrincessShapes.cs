/*
 * Paints multi-cell "princess" shapes onto the level editor's block grid and clears them again.
 * CustomPrincess turns each entry's origin (princessX, princessY) and shape id (princessRow) into
 * grid cells, and checkAndAdd drops cells past the grid edge. The cells go into the parallel lists
 * princessBlockRowList and princessBlockColList. The setBirdVisually coroutine builds those lists,
 * then gives each in-range grid block the sprite slice for its cell, mirrored when flipShape is
 * set. resetVisualBird walks the same lists to restore the blocks and then empties them, which
 * readies the lists for the next setBirdVisually; fileExists is a separate check under
 * Application.persistentDataPath.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public partial class GameEditor : MonoBehaviour
{
	/// <summary>
	/// Joins the relative path onto Application.persistentDataPath with a forward slash and asks
	/// System.IO.File.Exists, so "levels/1.txt" is checked as persistentDataPath + "/levels/1.txt";
	/// a directory with that name yields false.
	/// </summary>
	private bool fileExists(string path)
	{
		string filePath = Application.persistentDataPath + "/" + path;
		return System.IO.File.Exists(filePath) ? true : false;
	}

    /// <summary>
    /// Records cell (row, col) in the i-th inner list of both parallel lists, keeping them
    /// index-aligned so entry j of each describes one cell. Cells at or past the grid's row or
    /// column count are dropped without notice. Negative coordinates are not checked. NoOfRows and
    /// NoOfColumns are parsed on every call, so a non-numeric value throws FormatException.
    /// </summary>
    private void checkAndAdd(int row, int col, int i, List<List<int>> blockRowList, List<List<int>> blockColList)
    {
        if (row < int.Parse(NoOfRows) && col < int.Parse(NoOfColumns))
        {
            blockRowList[i].Add(row);
            blockColList[i].Add(col);
        }
    }

    /// <summary>
    /// Expands entry i into the cells of shape shapeId. Every offset is zero or positive, so the
    /// anchor is the top-left of the shape's bounding box. The order of the checkAndAdd calls
    /// matters: setBirdVisually gives the j-th added cell sprite slice j+1, so reordering calls
    /// inside a shape changes which slice lands on which cell. An unknown shapeId adds nothing.
    /// </summary>
    private void CustomPrincess(int shapeId, int i, List<List<int>> princessBlockRowList, List<List<int>> princessBlockColList)
    {
        // princessX supplies the row and princessY the column, matching checkAndAdd's (row, col)
        // order.
        int x = int.Parse(princessX[i]);
        int y = int.Parse(princessY[i]);
        // A 2x2 block filled row by row: (x,y), (x,y+1), (x+1,y), (x+1,y+1) take slices 1 to 4.
        if (shapeId == 1)//oval shape
        {
            for (int m = 0; m < 2; m++)
            {
                for (int n = 0; n < 2; n++)
                {
                    checkAndAdd(x + m, y + n, i, princessBlockRowList, princessBlockColList);
                }
            }
        }
        else if (shapeId == 2)//bombshape
        {
            // Plus sign of five cells centred on (x+1, y+1); slices run top, left, centre, right,
            // bottom.
            checkAndAdd(x, y + 1, i, princessBlockRowList, princessBlockColList);
            checkAndAdd(x + 1, y, i, princessBlockRowList, princessBlockColList);
            checkAndAdd(x + 1, y + 1, i, princessBlockRowList, princessBlockColList);
            checkAndAdd(x + 1, y + 2, i, princessBlockRowList, princessBlockColList);
            checkAndAdd(x + 2, y + 1, i, princessBlockRowList, princessBlockColList);
        }
        else if (shapeId == 3)//Fat Bird
        {
            // Three rows of 1, 3 and 5 cells, each centred on column y+2, nine cells in all.
            checkAndAdd(x + 0, y + 2, i, princessBlockRowList, princessBlockColList);

            checkAndAdd(x + 1, y + 1, i, princessBlockRowList, princessBlockColList);
            checkAndAdd(x + 1, y + 2, i, princessBlockRowList, princessBlockColList);
            checkAndAdd(x + 1, y + 3, i, princessBlockRowList, princessBlockColList);

            checkAndAdd(x + 2, y + 0, i, princessBlockRowList, princessBlockColList);
            checkAndAdd(x + 2, y + 1, i, princessBlockRowList, princessBlockColList);
            checkAndAdd(x + 2, y + 2, i, princessBlockRowList, princessBlockColList);
            checkAndAdd(x + 2, y + 3, i, princessBlockRowList, princessBlockColList);
            checkAndAdd(x + 2, y + 4, i, princessBlockRowList, princessBlockColList);
        }
        else if (shapeId == 4)//ltbar
        {
            // A single row of three cells.
            for (int m = 0; m < 3; m++)
            {
                checkAndAdd(x + 0, y + m, i, princessBlockRowList, princessBlockColList);
            }
        }
        else if (shapeId == 5)//utbar
        {
            // A single column of three cells, which is why its flip table in setBirdVisually keeps
            // the slice order unchanged.
            for (int m = 0; m < 3; m++)
            {
                checkAndAdd(x + m, y + 0, i, princessBlockRowList, princessBlockColList);
            }
        }
        else if (shapeId == 6)//ltrect
        {
            // Two rows by three columns, six cells.
            for (int m = 0; m < 2; m++)
            {
                for (int n = 0; n < 3; n++)
                {
                    checkAndAdd(x + m, y + n, i, princessBlockRowList, princessBlockColList);
                }
            }
        }
        else if (shapeId == 7)//utrect
        {
            // Three rows by two columns, six cells.
            for (int m = 0; m < 3; m++)
            {
                for (int n = 0; n < 2; n++)
                {
                    checkAndAdd(x + m, y + n, i, princessBlockRowList, princessBlockColList);
                }
            }
        }
        else if (shapeId == 8)// twice Harmanimani
        {
            // Six cells: column y+1 in the top and bottom rows, both columns in the two middle
            // rows.
            checkAndAdd(x + 0, y + 1, i, princessBlockRowList, princessBlockColList);
            checkAndAdd(x + 1, y + 0, i, princessBlockRowList, princessBlockColList);
            checkAndAdd(x + 1, y + 1, i, princessBlockRowList, princessBlockColList);

            checkAndAdd(x + 2, y + 0, i, princessBlockRowList, princessBlockColList);
            checkAndAdd(x + 2, y + 1, i, princessBlockRowList, princessBlockColList);

            checkAndAdd(x + 3, y + 1, i, princessBlockRowList, princessBlockColList);
        }
        else if (shapeId == 9)//giant bird
        {
            // Nine cells: a full five-cell row at x+1 crossed by column y+2 running from row x to
            // row x+4.
            checkAndAdd(x + 0, y + 2, i, princessBlockRowList, princessBlockColList);

            checkAndAdd(x + 1, y + 0, i, princessBlockRowList, princessBlockColList);
            checkAndAdd(x + 1, y + 1, i, princessBlockRowList, princessBlockColList);
            checkAndAdd(x + 1, y + 2, i, princessBlockRowList, princessBlockColList);
            checkAndAdd(x + 1, y + 3, i, princessBlockRowList, princessBlockColList);
            checkAndAdd(x + 1, y + 4, i, princessBlockRowList, princessBlockColList);

            checkAndAdd(x + 2, y + 2, i, princessBlockRowList, princessBlockColList);

            checkAndAdd(x + 3, y + 2, i, princessBlockRowList, princessBlockColList);

            checkAndAdd(x + 4, y + 2, i, princessBlockRowList, princessBlockColList);
        }
        else if (shapeId == 10)// harmanimani square
        {
            // The two end cells of row x above a full four-cell row at x+1, six cells.
            checkAndAdd(x + 0, y + 0, i, princessBlockRowList, princessBlockColList);
            checkAndAdd(x + 0, y + 3, i, princessBlockRowList, princessBlockColList);

            for (int m = 0; m < 4; m++)
            {
                checkAndAdd(x + 1, y + m, i, princessBlockRowList, princessBlockColList);
            }
        }
        else if (shapeId == 11)// cube
        {
            // Three cells of a 2x2 block, leaving out the top-right.
            checkAndAdd(x + 0, y + 0, i, princessBlockRowList, princessBlockColList);
            checkAndAdd(x + 1, y + 0, i, princessBlockRowList, princessBlockColList);
            checkAndAdd(x + 1, y + 1, i, princessBlockRowList, princessBlockColList);
        }
        else if (shapeId == 12)// Back Pain
        {
            // Three cells of a 2x2 block, leaving out the top-left.
            checkAndAdd(x + 0, y + 1, i, princessBlockRowList, princessBlockColList);
            checkAndAdd(x + 1, y + 0, i, princessBlockRowList, princessBlockColList);
            checkAndAdd(x + 1, y + 1, i, princessBlockRowList, princessBlockColList);
        }
        else if (shapeId == 13)// Cleoptra
        {
            // Fourteen cells in five rows of 2, 4, 2, 4 and 2.
            checkAndAdd(x + 0, y + 1, i, princessBlockRowList, princessBlockColList);
            checkAndAdd(x + 0, y + 2, i, princessBlockRowList, princessBlockColList);

            checkAndAdd(x + 1, y + 0, i, princessBlockRowList, princessBlockColList);
            checkAndAdd(x + 1, y + 1, i, princessBlockRowList, princessBlockColList);
            checkAndAdd(x + 1, y + 2, i, princessBlockRowList, princessBlockColList);
            checkAndAdd(x + 1, y + 3, i, princessBlockRowList, princessBlockColList);

            checkAndAdd(x + 2, y + 1, i, princessBlockRowList, princessBlockColList);
            checkAndAdd(x + 2, y + 2, i, princessBlockRowList, princessBlockColList);

            checkAndAdd(x + 3, y + 0, i, princessBlockRowList, princessBlockColList);
            checkAndAdd(x + 3, y + 1, i, princessBlockRowList, princessBlockColList);
            checkAndAdd(x + 3, y + 2, i, princessBlockRowList, princessBlockColList);
            checkAndAdd(x + 3, y + 3, i, princessBlockRowList, princessBlockColList);

            checkAndAdd(x + 4, y + 1, i, princessBlockRowList, princessBlockColList);
            checkAndAdd(x + 4, y + 2, i, princessBlockRowList, princessBlockColList);
        }
        else if (shapeId == 14)//Cactus Bush
        {
            // A 3x5 block, slices 1 to 15, followed by three cells under columns y+1 to y+3,
            // slices 16 to 18.
            for (int m = 0; m < 3; m++)
            {
                for (int n = 0; n < 5; n++)
                {
                    checkAndAdd(x + m, y + n, i, princessBlockRowList, princessBlockColList);
                }
            }
            checkAndAdd(x + 3, y + 1, i, princessBlockRowList, princessBlockColList);
            checkAndAdd(x + 3, y + 2, i, princessBlockRowList, princessBlockColList);
            checkAndAdd(x + 3, y + 3, i, princessBlockRowList, princessBlockColList);
        }
        else if (shapeId == 15)//owl
        {
            // Six cells: column y+1 in rows x to x+3, widened to three cells in row x+2.
            checkAndAdd(x + 0, y + 1, i, princessBlockRowList, princessBlockColList);
            checkAndAdd(x + 1, y + 1, i, princessBlockRowList, princessBlockColList);

            checkAndAdd(x + 2, y + 0, i, princessBlockRowList, princessBlockColList);
            checkAndAdd(x + 2, y + 1, i, princessBlockRowList, princessBlockColList);
            checkAndAdd(x + 2, y + 2, i, princessBlockRowList, princessBlockColList);

            checkAndAdd(x + 3, y + 1, i, princessBlockRowList, princessBlockColList);

        }
        else if (shapeId == 16)//L Shape
        {
            // The bottom-right cell is added before the bottom-left, so slice 2 is bottom-right
            // and slice 3 bottom-left.
            checkAndAdd(x + 0, y + 1, i, princessBlockRowList, princessBlockColList);
            checkAndAdd(x + 1, y + 1, i, princessBlockRowList, princessBlockColList);
            checkAndAdd(x + 1, y + 0, i, princessBlockRowList, princessBlockColList);
        }
        else if (shapeId == 17)// Reverse L Shape
        {
            checkAndAdd(x + 0, y + 0, i, princessBlockRowList, princessBlockColList);
            checkAndAdd(x + 1, y + 0, i, princessBlockRowList, princessBlockColList);
            checkAndAdd(x + 1, y + 1, i, princessBlockRowList, princessBlockColList);
        }
        else if (shapeId == 18)// Triple Reverse L Shape
        {
            // Six cells: column y in four rows, plus column y+1 in the two middle rows.
            checkAndAdd(x + 0, y + 0, i, princessBlockRowList, princessBlockColList);
            checkAndAdd(x + 1, y + 0, i, princessBlockRowList, princessBlockColList);
            checkAndAdd(x + 1, y + 1, i, princessBlockRowList, princessBlockColList);
            checkAndAdd(x + 2, y + 0, i, princessBlockRowList, princessBlockColList);
            checkAndAdd(x + 2, y + 1, i, princessBlockRowList, princessBlockColList);
            checkAndAdd(x + 3, y + 0, i, princessBlockRowList, princessBlockColList);
        }
        else if (shapeId == 19)// dumbell Vertical
        {
            // Two cells stacked vertically.
            for (int m = 0; m < 2; m++)
            {
                checkAndAdd(x + m, y + 0, i, princessBlockRowList, princessBlockColList);
            }
        }
        else if (shapeId == 20)// 3x3 square
        {
            // A full 3x3 block.
            for (int m = 0; m < 3; m++)
            {
                for (int n = 0; n < 3; n++)
                {
                    checkAndAdd(x + m, y + n, i, princessBlockRowList, princessBlockColList);
                }
            }
        }
        else if (shapeId == 21)// L Shape
        {
            // Three cells: the top row pair plus the cell below its right end.
            checkAndAdd(x + 0, y + 0, i, princessBlockRowList, princessBlockColList);
            checkAndAdd(x + 0, y + 1, i, princessBlockRowList, princessBlockColList);
            checkAndAdd(x + 1, y + 1, i, princessBlockRowList, princessBlockColList);
        }
        else if (shapeId == 22)// Legs and Beyond
        {
            // Twelve cells in four rows of 2, 4, 4 and 2.
            checkAndAdd(x + 0, y + 1, i, princessBlockRowList, princessBlockColList);
            checkAndAdd(x + 0, y + 2, i, princessBlockRowList, princessBlockColList);

            checkAndAdd(x + 1, y + 0, i, princessBlockRowList, princessBlockColList);
            checkAndAdd(x + 1, y + 1, i, princessBlockRowList, princessBlockColList);
            checkAndAdd(x + 1, y + 2, i, princessBlockRowList, princessBlockColList);
            checkAndAdd(x + 1, y + 3, i, princessBlockRowList, princessBlockColList);

            checkAndAdd(x + 2, y + 0, i, princessBlockRowList, princessBlockColList);
            checkAndAdd(x + 2, y + 1, i, princessBlockRowList, princessBlockColList);
            checkAndAdd(x + 2, y + 2, i, princessBlockRowList, princessBlockColList);
            checkAndAdd(x + 2, y + 3, i, princessBlockRowList, princessBlockColList);

            checkAndAdd(x + 3, y + 1, i, princessBlockRowList, princessBlockColList);
            checkAndAdd(x + 3, y + 2, i, princessBlockRowList, princessBlockColList);
        }
    }

    /// <summary>
    /// Coroutine that builds the cell lists for all entries and then paints each cell whose row
    /// lies on the chosen board. The spawned princess prefab is used to resolve the sprite slice,
    /// which is then copied onto the grid block.
    /// </summary>
    private IEnumerator setBirdVisually(int BlockToCheck)
    {
        // Yielding 0 makes Unity resume the coroutine on the next frame, so painting starts one
        // frame after StartCoroutine.
        yield return 0;
        // The lists are appended to, not cleared, so they must be empty on entry, as
        // resetVisualBird leaves them; otherwise index i still points at the earlier inner lists
        // and their cells gain duplicates.
        for (int i = 0; i < princessX.Count; i++)
        {
            princessBlockRowList.Add(new List<int>());
            princessBlockColList.Add(new List<int>());
        }
        for (int i = 0; i < princessX.Count; i++)
        {
            // princessRow[i] is parsed as the shape id; princessY and princessRow must be at least
            // as long as princessX.
            CustomPrincess(int.Parse(princessRow[i]), i, princessBlockRowList, princessBlockColList);
        }
        // flipShape's count drives this loop, and it indexes princessRow and the cell lists by the
        // same i, so it must not be longer than princessX.
        for (int i = 0; i < flipShape.Count; i++)
        {
            // For a mirrored shape, cell j is drawn with slice flipList[j+1]; element 0 is unused.
            // Each table holds one more entry than its shape has cells and swaps the slices of
            // cells that trade places across the vertical axis. For shape 1, top-left cell j = 0
            // gets slice 2 and top-right j = 1 gets slice 1.
            List<int> flipList = new List<int>();
            if (flipShape[i])
            {
                if (int.Parse(princessRow[i]) == 1)
                {
                    flipList = new List<int>(new int[] { 0, 2, 1, 4, 3 });
                }
                else if (int.Parse(princessRow[i]) == 2)
                {
                    flipList = new List<int>(new int[] { 0, 1, 4, 3, 2, 5 });
                }
                else if (int.Parse(princessRow[i]) == 3)
                {
                    flipList = new List<int>(new int[] { 0, 1, 4, 3, 2, 9, 8, 7, 6, 5 });
                }
                else if (int.Parse(princessRow[i]) == 4)
                {
                    // One row, so mirroring reverses it: cell 0 gets slice 3 and cell 2 gets slice
                    // 1.
                    flipList = new List<int>(new int[] { 0, 3, 2, 1 });
                }
                else if (int.Parse(princessRow[i]) == 5)
                {
                    // One column, so the identity table keeps every slice and the mirroring comes
                    // from FlipX alone.
                    flipList = new List<int>(new int[] { 0, 1, 2, 3 });
                }
                else if (int.Parse(princessRow[i]) == 6)
                {
                    flipList = new List<int>(new int[] { 0, 3, 2, 1, 6, 5, 4 });
                }
                else if (int.Parse(princessRow[i]) == 7)
                {
                    flipList = new List<int>(new int[] { 0, 2, 1, 4, 3, 6, 5 });
                }
                else if (int.Parse(princessRow[i]) == 8)
                {
                    // Writing false clears the flag in the shared flipShape list itself, so this
                    // shape is drawn unmirrored and reads as unflipped afterwards. Shapes 8, 11,
                    // 12, 16 to 18 and 20 to 22 are all handled this way.
                    flipShape[i] = false;
                }
                else if (int.Parse(princessRow[i]) == 9)
                {
                    flipList = new List<int>(new int[] { 0, 1, 6, 5, 4, 3, 2, 7, 8, 9 });
                }
                else if (int.Parse(princessRow[i]) == 10)
                {
                    flipList = new List<int>(new int[] { 0, 2, 1, 6, 5, 4, 3 });
                }
                else if (int.Parse(princessRow[i]) == 11)
                {
                    flipShape[i] = false;
                }
                else if (int.Parse(princessRow[i]) == 12)
                {
                    flipShape[i] = false;
                }
                else if (int.Parse(princessRow[i]) == 13)
                {
                    flipList = new List<int>(new int[] { 0, 2, 1, 6, 5, 4, 3, 8, 7, 12, 11, 10, 9, 14, 13 });
                }
                else if (int.Parse(princessRow[i]) == 14)
                {
                    // Rows of 5, 5, 5 and 3 cells are reversed one by one: cells 0 to 4 get slices
                    // 5 to 1, and the last three get 18, 17, 16.
                    flipList = new List<int>(new int[] { 0, 5, 4, 3, 2, 1, 10, 9, 8, 7, 6, 15, 14, 13, 12, 11, 18, 17, 16 });
                }
                else if (int.Parse(princessRow[i]) == 15)
                {
                    flipList = new List<int>(new int[] { 0, 1, 2, 5, 4, 3, 6 });
                }
                else if (int.Parse(princessRow[i]) == 16)
                {
                    flipShape[i] = false;
                }
                else if (int.Parse(princessRow[i]) == 17)
                {
                    flipShape[i] = false;
                }
                else if (int.Parse(princessRow[i]) == 18)
                {
                    flipShape[i] = false;
                }
                else if (int.Parse(princessRow[i]) == 19)
                {
                    flipList = new List<int>(new int[] { 0, 1, 2 });
                }
                else if (int.Parse(princessRow[i]) == 20)
                {
                    flipShape[i] = false;
                }
                else if (int.Parse(princessRow[i]) == 21)
                {
                    flipShape[i] = false;
                }
                else if (int.Parse(princessRow[i]) == 22)
                {
                    flipShape[i] = false;
                }
            }
            for (int j = 0; j < princessBlockRowList[i].Count; j++)
            {
                int stRange = 0;
                int enRange = 0;
                // Boards are stacked nine rows apart. With 0, all boards are painted, e.g.
                // MultiBoardValue 3 gives rows 0 to 26. With k of 1 or more, only rows 9k-9 to
                // 9k-1 are painted, e.g. k = 2 gives rows 9 to 17.
                if (BlockToCheck == 0)
                {
                    stRange = 0;
                    enRange = ((MultiBoardValue * 9) - 1);
                }
                else
                {
                    stRange = ((BlockToCheck * 9) - 9);
                    enRange = stRange + 8;
                }
                // Only the row is range-checked; a cell on any column passes.
                if (princessBlockRowList[i][j] >= stRange && princessBlockRowList[i][j] <= enRange)
                {
                    // The container asset is loaded again for every in-range cell; if the load
                    // yields null, the cell is skipped without painting.
                    PrincessPrefabContainer ppc = (PrincessPrefabContainer)Resources.Load("Scriptables/PrincessPrefabContainer");
                    if (ppc != null)
                    {
                        // The prefab named "princess" plus the shape id is used as a carrier. Its
                        // sprite is set to the wanted slice so that Collection and spriteId can be
                        // copied onto the grid block, and it is destroyed right after.
                        GameObject go = ppc.SpawnPrefab("princess" + princessRow[i]);
                        if (flipShape[i])
                        {
                            // Slice names are the 1-based cell index as text; the mirrored path
                            // looks the name up through flipList.
                            go.GetComponent<tk2dSprite>().SetSprite(flipList[j + 1].ToString());//slice
                            go.GetComponent<tk2dSprite>().FlipX = true;
                        }
                        else
                        {
                            go.GetComponent<tk2dSprite>().SetSprite((j + 1).ToString());//slice
                        }
                        GameObject ObjectToSet;
                        // Blocks are named Block_row_col. Once gridGenerated is set they are
                        // looked up under InnerGridContainer, otherwise under BlockContainer.
                        if (gridGenerated)
                        {
                            ObjectToSet = InnerGridContainer.transform.Find("Block_" + princessBlockRowList[i][j].ToString() + "_" + princessBlockColList[i][j].ToString()).gameObject;
                        }
                        else
                        {
                            ObjectToSet = BlockContainer.transform.Find("Block_" + princessBlockRowList[i][j].ToString() + "_" + princessBlockColList[i][j].ToString()).gameObject;
                        }
                        if (ObjectToSet != null)
                        {
                            // Colour is set to opaque white, replacing any earlier tint on the
                            // block.
                            ObjectToSet.transform.GetComponent<tk2dSprite>().color = new Color(1, 1, 1, 1);
                            tk2dSprite tempsprite = (tk2dSprite)go.GetComponent<tk2dSprite>();
                            ObjectToSet.transform.GetComponent<tk2dSprite>().Collection = tempsprite.Collection;
                            ObjectToSet.transform.GetComponent<tk2dSprite>().spriteId = tempsprite.spriteId;
                            // FlipX is set in both branches, because the block may still be
                            // mirrored from an earlier paint.
                            if (flipShape[i])
                            {
                                ObjectToSet.transform.GetComponent<tk2dSprite>().FlipX = true;
                            }
                            else
                            {
                                ObjectToSet.transform.GetComponent<tk2dSprite>().FlipX = false;
                            }
                        }
                        // Unity's Destroy removes the carrier at the end of the frame, after its
                        // sprite data has been copied.
                        Destroy(go);
                    }
                    ppc = null;
                }
            }
        }
    }

    /// <summary>
    /// Undoes setBirdVisually for one board with the same range rule. A value of 0 covers every
    /// board, while k covers rows 9k-9 to 9k-1. Each recorded cell in range gets the "window"
    /// sprite from baseCollection, opaque white and no mirroring. Afterwards both lists are
    /// replaced, so cells outside the range are forgotten too.
    /// </summary>
    private void resetVisualBird(int BoardToCheck)
    {
        for (int i = 0; i < flipShape.Count; i++)
        {
            // Everything is skipped while the lists are empty, e.g. before any setBirdVisually
            // run; otherwise the lists are indexed up to flipShape's count.
            if (princessBlockRowList.Count > 0 && princessBlockRowList[i] != null)
                for (int j = 0; j < princessBlockRowList[i].Count; j++)
                {
                    int stRange = 0;
                    int enRange = 0;
                    if (BoardToCheck == 0)
                    {
                        stRange = 0;
                        enRange = ((MultiBoardValue * 9) - 1);
                    }
                    else
                    {
                        stRange = ((BoardToCheck * 9) - 9);
                        enRange = stRange + 8;
                    }
                    if (princessBlockRowList[i][j] >= stRange && princessBlockRowList[i][j] <= enRange)
                    {
                        // With gridGenerated set, the block under InnerGridContainer is reset as
                        // well as the one under BlockContainer; otherwise only the BlockContainer
                        // block is.
                        if (gridGenerated)
                        {
                            GameObject ObjectToSet = InnerGridContainer.transform.Find("Block_" + princessBlockRowList[i][j].ToString() + "_" + princessBlockColList[i][j].ToString()).gameObject;
                            ObjectToSet.transform.GetComponent<tk2dSprite>().color = new Color(1, 1, 1, 1);
                            ObjectToSet.transform.GetComponent<tk2dSprite>().Collection = baseCollection;
                            ObjectToSet.transform.GetComponent<tk2dSprite>().SetSprite("window");
                            ObjectToSet.transform.GetComponent<tk2dSprite>().FlipX = false;
                        }
                        GameObject ObjectToSet1 = BlockContainer.transform.Find("Block_" + princessBlockRowList[i][j].ToString() + "_" + princessBlockColList[i][j].ToString()).gameObject;
                        ObjectToSet1.transform.GetComponent<tk2dSprite>().color = new Color(1, 1, 1, 1);
                        ObjectToSet1.transform.GetComponent<tk2dSprite>().Collection = baseCollection;
                        ObjectToSet1.transform.GetComponent<tk2dSprite>().SetSprite("window");
                        ObjectToSet1.transform.GetComponent<tk2dSprite>().FlipX = false;
                    }
                }
        }
        // Leaving both lists empty is what setBirdVisually needs before it appends one inner list
        // per entry.
        princessBlockRowList = new List<List<int>>();
        princessBlockColList = new List<List<int>>();
    }
}
