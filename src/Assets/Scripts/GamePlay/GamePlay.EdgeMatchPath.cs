/*
 * Finds the chain of blocks that runs along the outer edge of the occupied part of the current
 * board between two edge-match blocks, and draws lightning stripes between matched candies.
 * CheckEdgeMatchFromRandomBlock first runs checkEmptyColumns four times to narrow the row and
 * column bounds, then walks adjacent blocks from EdgeMatchBlocks[0] to EdgeMatchBlocks[1], filling
 * finalEdgeBlockList. SetStripeBetweenCandies records block pairs in candyStripesBlocks and feeds
 * their objects to the lightning path; StripeRemoveAll clears those records.
 */
using Facebook.Unity;
using Firebase.Analytics;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using DG.Tweening;
using DigitalRuby.ThunderAndLightning;

public partial class GamePlay : MonoBehaviour
{
    /// <summary>
    /// Moves valuetocheck one step at a time until some block in totalBlockList with _BlockType
    /// above 2 sits in that column, or in that row when checkrows is set. It then passes the value
    /// to callBack.
    /// </summary>
    IEnumerator checkEmptyColumns(int valuetocheck, bool doIncrease,bool checkrows, Action<int> callBack)
    {
        var BreakLoop = true;
        while (BreakLoop)
        {
            var isColumnEmpty = false;
            if (!checkrows)
            {
                // Despite the variable name, true means a qualifying block exists in this column,
                // so the search stops here.
                isColumnEmpty = totalBlockList.Exists(o => o._ColumnID == valuetocheck && o._BlockType > 2);
            }
            else
            {
                isColumnEmpty = totalBlockList.Exists(o => o._RowID == valuetocheck && o._BlockType > 2);
            }

            if (!isColumnEmpty)
            {
                if (doIncrease)
                {
                    valuetocheck++;
                }
                else
                {
                    valuetocheck--;
                }
            }
            else
            {
                BreakLoop = false;
            }
            // Waits once per step, including the step that finds the block, so every scan spreads
            // over several frames.
            yield return new WaitForSeconds (TimeDecreaseFactor * 0.001f);
        }
        if (callBack != null)
        {
            callBack.Invoke(valuetocheck);
        }
    }

    public IEnumerator CheckEdgeMatchFromRandomBlock(List<BlockManager> TotalRandomBlock)
    {
        finalEdgeBlockList.Clear();
        bool doLoop = true;
        BlockManager blk = EdgeMatchBlocks[0];
        // Each board spans nine rows; on board 2 rowStart is 9, and rowEnd is TotalRowCount + 8.
        int rowStart = (GamePlayUI.instance.CurrentBoard - 1) * 9;
        int rowEnd = TotalRowCount + ((GamePlayUI.instance.CurrentBoard - 1) * 9) - 1;
        int columnStart = 0;
        int columnEnd = TotalColumnCount - 1;

        // Each bound moves inward until it reaches a line that holds a block with type above 2,
        // leaving the tightest box around those blocks.
        yield return StartCoroutine(checkEmptyColumns(columnEnd, false, false, (int obj) =>
        {
            columnEnd = obj;
        }));

        yield return StartCoroutine(checkEmptyColumns(columnStart, true, false, (int obj) =>
        {
            columnStart = obj;
        }));
        
        yield return StartCoroutine(checkEmptyColumns(rowEnd, false, true, (int obj) =>
        {
            rowEnd = obj;
        }));

        yield return StartCoroutine(checkEmptyColumns(rowStart, true, true, (int obj) =>
        {
            rowStart = obj;
        }));


        finalEdgeBlockList.Add(EdgeMatchBlocks[0]);
        // Each pass moves blk to the first adjacent block that is among TotalRandomBlock, lies on
        // the box edge and is not yet listed. The walk ends on reaching EdgeMatchBlocks[1] or when
        // no neighbour qualifies.
        while (doLoop)
        {
            for (int a = 0; a < blk._AdjacentBlocks.Count; a++)
            {
                if (blk._AdjacentBlocks[a] == EdgeMatchBlocks[1])
                {
                    doLoop = false;
                    break;
                }
                if (TotalRandomBlock.Contains(blk._AdjacentBlocks[a]))
                {
                    // A block is on the edge if it sits on the top or bottom row within the column
                    // range, or on the first or last column within the row range.
                    if (((blk._AdjacentBlocks[a]._RowID == rowStart || blk._AdjacentBlocks[a]._RowID == rowEnd) &&
                        (blk._AdjacentBlocks[a]._ColumnID >= columnStart &&
                        blk._AdjacentBlocks[a]._ColumnID <= columnEnd)) ||
                       ((blk._AdjacentBlocks[a]._ColumnID == columnStart || blk._AdjacentBlocks[a]._ColumnID == columnEnd) &&
                       (blk._AdjacentBlocks[a]._RowID >= rowStart && blk._AdjacentBlocks[a]._RowID <= rowEnd)))
                    {
                        if (!finalEdgeBlockList.Contains(blk._AdjacentBlocks[a]))
                        {
                            finalEdgeBlockList.Add(blk._AdjacentBlocks[a]);
                            blk = blk._AdjacentBlocks[a];
                            break;
                        }
                    }
                }
                // Reaching this on the last neighbour means none qualified, because a chosen
                // neighbour breaks out earlier.
                if (a == (blk._AdjacentBlocks.Count - 1))
                {
                    doLoop = false;
                    break;
                }
            }
            yield return new WaitForSeconds(TimeDecreaseFactor * 0.001f);
        }

        // The end block is appended even if the walk stopped without reaching it.
        finalEdgeBlockList.Add(EdgeMatchBlocks[1]);
        yield return null;
    }
    
    private void OnFireAreaBlastSound(int a)
    {
        if(a == 0)
        {
        }else if(a == 1)
        {
            // Only a value of 1 has an effect: it stops this object's AudioSource from looping.
            GetComponent<AudioSource>().loop = false;
        }
    }

    void SetStripeBetweenCandies(List<BlockManager> InLine,int candyNo = 0)
    {
        // The key is ordered as last name, then second-to-last name, so "Z|Y" and "Y|Z" count as
        // different pairs.
        if (InLine != null && InLine.Count > 1 && candyStripesBlocks.FindIndex(o => o == InLine[InLine.Count - 1]._Block.name + "|" + InLine[InLine.Count - 2]._Block.name) == -1)
        {
            candyStripesBlocks.Add(InLine[InLine.Count - 1]._Block.name+"|"+InLine[InLine.Count - 2]._Block.name + "");
            if (lstScriptForLightning != null)
            {
                if (InLine.Count > 2)
                {
                    // With InLine [X, Y, Z], Y and then Z are added to the path.
                    lstScriptForLightning.LightningPath.List.Add(InLine[InLine.Count - 2]._Block.gameObject);
                }                
                if (InLine.Count > 1)
                {
                    lstScriptForLightning.LightningPath.List.Add(InLine[InLine.Count - 1]._Block.gameObject);
                }
                // The lightning object is switched on only after the path holds more than two
                // objects.
                if(lstScriptForLightning.LightningPath.List.Count > 2)
                    lstScriptForLightning.transform.gameObject.SetActive(true);
            }
        }
    }

    void StripeRemoveAll()
    {
        // Only the pair keys are cleared, so pairs can be striped again; the lightning path list
        // keeps its objects.
        candyStripesBlocks.Clear();
    }

    IEnumerator EnableWrapBlastSound()
    {
        // WrapBlastSoundCheck is set one frame later, not within the frame that started this
        // coroutine.
        yield return null;
        WrapBlastSoundCheck = true;
    }
}
