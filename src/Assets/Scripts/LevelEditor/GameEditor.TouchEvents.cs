/*
 * Handles the level editor's tap input by casting each screen tap as a ray into the scene: first
 * against a palette layer to pick a brush, then against the board layer to apply it. The picked
 * tag and sprite id are kept in class fields, so a later tap on the board paints with them. Board
 * objects are told apart by name prefix. Blocks and candies are repainted or get a jam or edge
 * overlay toggled, goal blocks extend or unwind the goal path on show, and stick blocks add, swap
 * or remove sticks between neighbouring cells. Edge, goal-path and stick edits are also written
 * into class-level lists (EdgeBlocks, Goalpath and six parallel stick lists), which must stay in
 * step with what the board shows.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public partial class GameEditor : MonoBehaviour
{

    /// <summary>
    /// Takes a screen position. Both raycasts below run on every call, so a single ray that crosses
    /// a palette item and a board cell selects a brush and applies it in the same tap.
    /// </summary>
    void OnTouchDownEvent(Vector2 pos)
    {

        // ray and hit are fields, so the second Raycast overwrites what the first stored in hit.
        // Nothing after it reads the palette hit again.
        ray = Camera.main.ScreenPointToRay(pos);

        //调出游戏方块属性
        if (Physics.Raycast(ray, out hit, 50f, defLayer))
        {
            // A palette item is known by a name starting with Z. Its tag serves as the brush's
            // type code, and its sprite id is read from the first child, so a palette object needs
            // a tk2dSprite child at index 0.
            if (hit.transform.name.StartsWith("Z"))
            {
                // These fields persist between calls and gate only the block and candy branches
                // below: taps there are ignored while the tag is null or the sprite id is
                // negative. The label shows the raw tag.
                selectedObjectTag = hit.transform.tag;
                SelectedObjectText.text = hit.transform.tag;
                selectedObjectSpriteID = hit.transform.GetChild(0).GetComponent<tk2dSprite>().spriteId;
            }
        }
        // Board objects sit on layer and are dispatched by name prefix; an object whose name
        // matches no prefix is left alone.
        if (Physics.Raycast(ray, out hit, 50f, layer))
        {
            //布置游戏方块
            if (hit.transform.name.StartsWith("Block_"))
            {
                if (selectedObjectTag != null && selectedObjectSpriteID >= 0)
                {
                    // Tags 49 and 50 do not repaint the block. Instead they toggle its Block_Jam
                    // overlay child, so tapping twice with the same brush hides it again.
                    if (selectedObjectTag == "49" || selectedObjectTag == "50")
                    {
                        if (hit.transform.Find("Block_Jam").GetComponent<Renderer>().enabled)
                        {
                            hit.transform.Find("Block_Jam").GetComponent<Renderer>().enabled = false;
                        }
                        else
                        {
                            hit.transform.Find("Block_Jam").GetComponent<Renderer>().enabled = true;
                        }
                        // The tag is written even when the overlay has just been hidden, so a
                        // hidden overlay still carries the last jam tag used on it.
                        hit.transform.Find("Block_Jam").tag = selectedObjectTag;
                    }
                    else if (selectedObjectTag == "51")
                    {
                        // Tag 51 toggles the Edge overlay and keeps EdgeBlocks matching which
                        // blocks show it.
                        if (hit.transform.Find("Edge").GetComponent<Renderer>().enabled)
                        {
                            hit.transform.Find("Edge").GetComponent<Renderer>().enabled = false;
                            // The key is the second and third underscore parts of the name, e.g.
                            // Block_3_4 gives 3_4, so block names need at least three parts.
                            string edgeTag = hit.transform.name.Split('_')[1] + "_" + hit.transform.name.Split('_')[2];
                            // Checking Contains before Remove here and before Add below keeps each
                            // key in the list at most once.
                            if (EdgeBlocks != null && EdgeBlocks.Contains(edgeTag))
                            {
                                EdgeBlocks.Remove(edgeTag);

                            }
                            // Hiding the edge also blanks its number, so a hidden edge leaves no
                            // stale label behind.
                            hit.transform.Find("Edge/txt_Edge").GetComponent<Renderer>().enabled = false;
                            hit.transform.Find("Edge/txt_Edge").GetComponent<TextMesh>().text = string.Empty;
                        }
                        else
                        {
                            hit.transform.Find("Edge").GetComponent<Renderer>().enabled = true;
                            string edgeTag = hit.transform.name.Split('_')[1] + "_" + hit.transform.name.Split('_')[2];
                            if (EdgeBlocks != null && !EdgeBlocks.Contains(edgeTag))
                            {
                                EdgeBlocks.Add(edgeTag);
                            }

                            hit.transform.Find("Edge/txt_Edge").GetComponent<Renderer>().enabled = true;
                            // The label is the list size right after the add, which is the order
                            // in which edges were placed: with two edges already listed, the third
                            // shows 3. Removing an edge clears only the tapped block's label, so
                            // other labels keep their numbers.
                            hit.transform.Find("Edge/txt_Edge").GetComponent<TextMesh>().text = EdgeBlocks.Count + string.Empty;

                        }
                        // As with the jam overlay, the Edge child is tagged whether it was just
                        // shown or hidden.
                        hit.transform.Find("Edge").tag = selectedObjectTag;
                    }
                    else
                    {
                        // Any other tag repaints the block itself: an opaque white tint so the
                        // sprite is drawn unaltered, the picked sprite id, and the tag as its
                        // type.
                        hit.transform.GetComponent<tk2dSprite>().color = new Color(1f, 1f, 1f, 1f);
                        hit.transform.GetComponent<tk2dSprite>().spriteId = selectedObjectSpriteID;
                        hit.transform.tag = selectedObjectTag;
                        // Tag 47 keeps its tag on the block but makes the sprite fully
                        // transparent, so the type is stored without being drawn.
                        if (selectedObjectTag == "47")
                        {
                            hit.transform.GetComponent<tk2dSprite>().color = new Color(0, 0, 0, 0);
                        }
                    }
                }
            }
            else if (hit.transform.name.StartsWith("Candy_"))
            {
                // Candies are painted the same way as blocks, under the same selection check; here
                // tag 0 is the one drawn fully transparent.
                if (selectedObjectTag != null && selectedObjectSpriteID >= 0)
                {
                    hit.transform.GetComponent<tk2dSprite>().color = new Color(1f, 1f, 1f, 1f);
                    hit.transform.GetComponent<tk2dSprite>().spriteId = selectedObjectSpriteID;
                    hit.transform.tag = selectedObjectTag;
                    if (selectedObjectTag == "0")
                    {
                        hit.transform.GetComponent<tk2dSprite>().color = new Color(0, 0, 0, 0);
                    }
                }
            }
            //布置goal路线
            else if (hit.transform.name.StartsWith("GoalBlock_"))
            {
                // Goal cells switch between the window and Path sprites. Tapping a window cell
                // appends it to the goal path currently shown.
                if (hit.transform.GetComponent<tk2dSprite>().CurrentSprite.name == "window")
                {
                    if (hit.transform.name.Split('_').Length >= 2)
                    {
                        // Uses the same row_col key as edges. CurrentDisplayBoardGoalPath is
                        // 1-based, so path 1 is Goalpath[0]. The checks skip the add when that
                        // list is missing or already holds the key.
                        string goalBlockTag = hit.transform.name.Split('_')[1] + "_" + hit.transform.name.Split('_')[2];
                        if (Goalpath != null && Goalpath.Count >= CurrentDisplayBoardGoalPath && Goalpath[CurrentDisplayBoardGoalPath - 1] != null && !Goalpath[CurrentDisplayBoardGoalPath - 1].Contains(goalBlockTag))
                        {
                            Goalpath[CurrentDisplayBoardGoalPath - 1].Add(goalBlockTag);
                            // The label shows the step number, e.g. the third cell added to a path
                            // shows 3.
                            hit.transform.Find("txt_path").GetComponent<TextMesh>().text = Goalpath[CurrentDisplayBoardGoalPath - 1].Count + string.Empty;
                        }
                    }
                    // The sprite becomes Path even when the add was skipped.
                    hit.transform.GetComponent<tk2dSprite>().SetSprite("Path");
                }
                else
                {
                    // A cell already showing Path is undone only if it is the last entry of the
                    // current path, so a path unwinds from its end and a tap on an earlier cell
                    // does nothing.
                    if (hit.transform.name.Split('_').Length >= 2)
                    {
                        string goalBlockTag = hit.transform.name.Split('_')[1] + "_" + hit.transform.name.Split('_')[2];
                        if (Goalpath != null && Goalpath.Count >= CurrentDisplayBoardGoalPath && Goalpath[CurrentDisplayBoardGoalPath - 1] != null && Goalpath[CurrentDisplayBoardGoalPath - 1].Contains(goalBlockTag) && goalBlockTag == Goalpath[CurrentDisplayBoardGoalPath - 1][Goalpath[CurrentDisplayBoardGoalPath - 1].Count - 1])
                        {
                            hit.transform.GetComponent<tk2dSprite>().SetSprite("window");
                            // Remove takes the first match, which is the last entry here because
                            // the add branch never stores a key twice.
                            Goalpath[CurrentDisplayBoardGoalPath - 1].Remove(goalBlockTag);
                            hit.transform.Find("txt_path").GetComponent<TextMesh>().text = string.Empty;
                        }
                    }
                }
            }
            else if (hit.transform.name.StartsWith("StickBlock_"))
            {
                // Stick blocks are named StickBlock_row_col. int.Parse throws a FormatException if
                // those parts are not numbers.
                int row = int.Parse(hit.transform.name.Split('_')[1]);
                int col = int.Parse(hit.transform.name.Split('_')[2]);
                // The four mode flags are checked one after another, not as alternatives, so every
                // flag that is set acts on the same tap. stickH links this cell to the next row,
                // (row, col) to (row+1, col).
                if (breakH)
                {
                    // Integer remainder: the stick is skipped when row+1 is a multiple of 9. For
                    // example, row 8 gives 9 % 9 = 0, so that row gets no stick to a row below it.
                    // CeilToInt only converts the int back and does not change its value.
                    if (Mathf.CeilToInt((row + 1) % 9) != 0)
                    {
                        // In breakable mode, tapping a cell that already shows a breakable stick
                        // toggles that stick off.
                        if (hit.transform.Find("stickH").gameObject.activeInHierarchy && hit.transform.Find("stickH").GetComponent<tk2dSprite>().CurrentSprite.name.Contains("stickBreakable"))
                        {
                            // One stick is one index across six parallel lists (both ends' rows
                            // and columns, the breakable flag and the break count), stored as
                            // strings and compared after int.Parse. Removing at the same index in
                            // all six keeps them aligned, and break stops after the first match.
                            for (int i = 0; i < stickBlock1RowId.Count; i++)
                            {
                                if (int.Parse(stickBlock1RowId[i]) == row && int.Parse(stickBlock2RowId[i]) == row + 1 && int.Parse(stickBlock1ColId[i]) == col && int.Parse(stickBlock2ColId[i]) == col)
                                {
                                    stickBlock1RowId.RemoveAt(i);
                                    stickBlock2RowId.RemoveAt(i);
                                    stickBlock1ColId.RemoveAt(i);
                                    stickBlock2ColId.RemoveAt(i);
                                    isStickBreakable.RemoveAt(i);
                                    stickBreakCount.RemoveAt(i);
                                    // The overlay is hidden only when a matching entry is found,
                                    // so a shown stick with no entry stays visible.
                                    hit.transform.Find("stickH").gameObject.SetActive(false);
                                    break;
                                }
                            }
                        }
                        else
                        {
                            // A non-breakable stick in the same place is dropped first, so the
                            // pair ends up with a single entry: the breakable one added next.
                            if (hit.transform.Find("stickH").gameObject.activeInHierarchy && hit.transform.Find("stickH").GetComponent<tk2dSprite>().CurrentSprite.name == "stick")
                            {


                                for (int i = 0; i < stickBlock1RowId.Count; i++)
                                {
                                    if (int.Parse(stickBlock1RowId[i]) == row && int.Parse(stickBlock2RowId[i]) == row + 1 && int.Parse(stickBlock1ColId[i]) == col && int.Parse(stickBlock2ColId[i]) == col)
                                    {
                                        stickBlock1RowId.RemoveAt(i);
                                        stickBlock2RowId.RemoveAt(i);
                                        stickBlock1ColId.RemoveAt(i);
                                        stickBlock2ColId.RemoveAt(i);
                                        isStickBreakable.RemoveAt(i);
                                        stickBreakCount.RemoveAt(i);
                                        hit.transform.Find("stickH").gameObject.SetActive(false);
                                        break;
                                    }
                                }
                            }
                            // The new entry is appended to all six lists together. The count comes
                            // from breakCountForStick at the moment of the tap.
                            stickBlock1RowId.Add(string.Concat(row, string.Empty));
                            stickBlock2RowId.Add(string.Concat(row + 1, string.Empty));
                            stickBlock1ColId.Add(string.Concat(col, string.Empty));
                            stickBlock2ColId.Add(string.Concat(col, string.Empty));
                            isStickBreakable.Add(true);
                            stickBreakCount.Add(string.Concat(breakCountForStick, string.Empty));
                            hit.transform.Find("stickH").gameObject.SetActive(true);
                            // Counts 1 and 2 have their own sprites. Any other value, such as 0 or
                            // 3, uses the plain stickBreakable sprite, while the list still stores
                            // the real count.
                            if (breakCountForStick == 1)
                            {
                                hit.transform.Find("stickH").GetComponent<tk2dSprite>().SetSprite("stickBreakable1");
                            }
                            else if (breakCountForStick == 2)
                            {
                                hit.transform.Find("stickH").GetComponent<tk2dSprite>().SetSprite("stickBreakable2");
                            }
                            else
                            {
                                hit.transform.Find("stickH").GetComponent<tk2dSprite>().SetSprite("stickBreakable");
                            }

                        }
                    }
                }
                // Same steps for stickV, which links (row, col) to (row, col+1).
                if (breakV)
                {
                    // Columns are skipped the same way: col 8 gives 9 % 9 = 0, so that column gets
                    // no stick to its right.
                    if (Mathf.CeilToInt((col + 1) % 9) != 0)
                    {
                        if (hit.transform.Find("stickV").gameObject.activeInHierarchy && hit.transform.Find("stickV").GetComponent<tk2dSprite>().CurrentSprite.name.Contains("stickBreakable"))
                        {
                            for (int i = 0; i < stickBlock1RowId.Count; i++)
                            {
                                // A match needs equal rows and columns col and col+1, so a stickH
                                // entry from this cell never matches here.
                                if (int.Parse(stickBlock1RowId[i]) == row && int.Parse(stickBlock2RowId[i]) == row && int.Parse(stickBlock1ColId[i]) == col && int.Parse(stickBlock2ColId[i]) == col + 1)
                                {
                                    stickBlock1RowId.RemoveAt(i);
                                    stickBlock2RowId.RemoveAt(i);
                                    stickBlock1ColId.RemoveAt(i);
                                    stickBlock2ColId.RemoveAt(i);
                                    isStickBreakable.RemoveAt(i);
                                    stickBreakCount.RemoveAt(i);
                                    hit.transform.Find("stickV").gameObject.SetActive(false);
                                    break;
                                }
                            }
                        }
                        else
                        {
                            // As with stickH, an existing non-breakable entry is removed before
                            // the breakable one is added.
                            if (hit.transform.Find("stickV").gameObject.activeInHierarchy && hit.transform.Find("stickV").GetComponent<tk2dSprite>().CurrentSprite.name == "stick")
                            {
                                for (int i = 0; i < stickBlock1RowId.Count; i++)
                                {
                                    if (int.Parse(stickBlock1RowId[i]) == row && int.Parse(stickBlock2RowId[i]) == row && int.Parse(stickBlock1ColId[i]) == col && int.Parse(stickBlock2ColId[i]) == col + 1)
                                    {
                                        stickBlock1RowId.RemoveAt(i);
                                        stickBlock2RowId.RemoveAt(i);
                                        stickBlock1ColId.RemoveAt(i);
                                        stickBlock2ColId.RemoveAt(i);
                                        isStickBreakable.RemoveAt(i);
                                        stickBreakCount.RemoveAt(i);
                                        hit.transform.Find("stickV").gameObject.SetActive(false);
                                        break;
                                    }
                                }
                            }
                            stickBlock1RowId.Add(string.Concat(row, string.Empty));
                            stickBlock2RowId.Add(string.Concat(row, string.Empty));
                            stickBlock1ColId.Add(string.Concat(col, string.Empty));
                            stickBlock2ColId.Add(string.Concat(col + 1, string.Empty));
                            isStickBreakable.Add(true);
                            stickBreakCount.Add(string.Concat(breakCountForStick, string.Empty));
                            hit.transform.Find("stickV").gameObject.SetActive(true);
                            if (breakCountForStick == 1)
                            {
                                hit.transform.Find("stickV").GetComponent<tk2dSprite>().SetSprite("stickBreakable1");
                            }
                            else if (breakCountForStick == 2)
                            {
                                hit.transform.Find("stickV").GetComponent<tk2dSprite>().SetSprite("stickBreakable2");
                            }
                            else
                            {
                                hit.transform.Find("stickV").GetComponent<tk2dSprite>().SetSprite("stickBreakable");
                            }

                        }
                    }
                }
                // Non-breakable mode mirrors breakable mode: a shown plain stick toggles off, and
                // a shown breakable one is replaced.
                if (NonbreakH)
                {
                    if (Mathf.CeilToInt((row + 1) % 9) != 0)
                    {
                        if (hit.transform.Find("stickH").gameObject.activeInHierarchy && hit.transform.Find("stickH").GetComponent<tk2dSprite>().CurrentSprite.name == "stick")
                        {
                            for (int i = 0; i < stickBlock1RowId.Count; i++)
                            {
                                if (int.Parse(stickBlock1RowId[i]) == row && int.Parse(stickBlock2RowId[i]) == row + 1 && int.Parse(stickBlock1ColId[i]) == col && int.Parse(stickBlock2ColId[i]) == col)
                                {
                                    stickBlock1RowId.RemoveAt(i);
                                    stickBlock2RowId.RemoveAt(i);
                                    stickBlock1ColId.RemoveAt(i);
                                    stickBlock2ColId.RemoveAt(i);
                                    isStickBreakable.RemoveAt(i);
                                    stickBreakCount.RemoveAt(i);
                                    hit.transform.Find("stickH").gameObject.SetActive(false);
                                    break;
                                }
                            }
                        }
                        else
                        {
                            // Replacing a breakable stick removes its whole entry, break count
                            // included.
                            if (hit.transform.Find("stickH").gameObject.activeInHierarchy && hit.transform.Find("stickH").GetComponent<tk2dSprite>().CurrentSprite.name.Contains("stickBreakable"))
                            {


                                for (int i = 0; i < stickBlock1RowId.Count; i++)
                                {
                                    if (int.Parse(stickBlock1RowId[i]) == row && int.Parse(stickBlock2RowId[i]) == row + 1 && int.Parse(stickBlock1ColId[i]) == col && int.Parse(stickBlock2ColId[i]) == col)
                                    {
                                        stickBlock1RowId.RemoveAt(i);
                                        stickBlock2RowId.RemoveAt(i);
                                        stickBlock1ColId.RemoveAt(i);
                                        stickBlock2ColId.RemoveAt(i);
                                        isStickBreakable.RemoveAt(i);
                                        stickBreakCount.RemoveAt(i);
                                        hit.transform.Find("stickH").gameObject.SetActive(false);
                                        break;
                                    }
                                }
                            }
                            stickBlock1RowId.Add(string.Concat(row, string.Empty));
                            stickBlock2RowId.Add(string.Concat(row + 1, string.Empty));
                            stickBlock1ColId.Add(string.Concat(col, string.Empty));
                            stickBlock2ColId.Add(string.Concat(col, string.Empty));
                            // Non-breakable sticks store false and a count of "0", so all six
                            // lists grow together and stay the same length.
                            isStickBreakable.Add(false);
                            stickBreakCount.Add("0");
                           
                            hit.transform.Find("stickH").gameObject.SetActive(true);
                            hit.transform.Find("stickH").GetComponent<tk2dSprite>().SetSprite("stick");

                        }
                    }
                }
                // Non-breakable vertical sticks follow the same rules as stickH above, but pair
                // col with col+1 in the same row.
                if (NonbreakV)
                {
                    if (Mathf.CeilToInt((col + 1) % 9) != 0)
                    {
                        if (hit.transform.Find("stickV").gameObject.activeInHierarchy && hit.transform.Find("stickV").GetComponent<tk2dSprite>().CurrentSprite.name == "stick")
                        {
                            for (int i = 0; i < stickBlock1RowId.Count; i++)
                            {
                                if (int.Parse(stickBlock1RowId[i]) == row && int.Parse(stickBlock2RowId[i]) == row && int.Parse(stickBlock1ColId[i]) == col && int.Parse(stickBlock2ColId[i]) == col + 1)
                                {
                                    stickBlock1RowId.RemoveAt(i);
                                    stickBlock2RowId.RemoveAt(i);
                                    stickBlock1ColId.RemoveAt(i);
                                    stickBlock2ColId.RemoveAt(i);
                                    isStickBreakable.RemoveAt(i);
                                    stickBreakCount.RemoveAt(i);
                                    hit.transform.Find("stickV").gameObject.SetActive(false);
                                    break;
                                }
                            }
                        }
                        else
                        {
                            // The breakable entry for this pair is removed before the plain stick
                            // is appended, so the pair is never listed twice.
                            if (hit.transform.Find("stickV").gameObject.activeInHierarchy && hit.transform.Find("stickV").GetComponent<tk2dSprite>().CurrentSprite.name.Contains("stickBreakable"))
                            {
                                for (int i = 0; i < stickBlock1RowId.Count; i++)
                                {
                                    if (int.Parse(stickBlock1RowId[i]) == row && int.Parse(stickBlock2RowId[i]) == row && int.Parse(stickBlock1ColId[i]) == col && int.Parse(stickBlock2ColId[i]) == col + 1)
                                    {
                                        stickBlock1RowId.RemoveAt(i);
                                        stickBlock2RowId.RemoveAt(i);
                                        stickBlock1ColId.RemoveAt(i);
                                        stickBlock2ColId.RemoveAt(i);
                                        isStickBreakable.RemoveAt(i);
                                        stickBreakCount.RemoveAt(i);
                                        hit.transform.Find("stickV").gameObject.SetActive(false);
                                        break;
                                    }
                                }
                            }

                            stickBlock1RowId.Add(string.Concat(row, string.Empty));
                            stickBlock2RowId.Add(string.Concat(row, string.Empty));
                            stickBlock1ColId.Add(string.Concat(col, string.Empty));
                            stickBlock2ColId.Add(string.Concat(col + 1, string.Empty));
                            isStickBreakable.Add(false);
                            stickBreakCount.Add("0");
                            hit.transform.Find("stickV").gameObject.SetActive(true);
                            hit.transform.Find("stickV").GetComponent<tk2dSprite>().SetSprite("stick");
                        }
                    }
                }
            }
        }
    }

    /// <summary>
    /// Receives drag input as a DragInfo. With an empty body, a drag changes neither the selection
    /// nor the board, so every edit comes through OnTouchDownEvent.
    /// </summary>
    void OnDraggingEvent(DragInfo info)
    {

    }
	
	
}
