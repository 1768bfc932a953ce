/*
 * Runs the edge-match blast of the current board: when the selected blocks reach two board edges,
 * the cells between the selection and an edge, or all other cells if those are fewer, are broken
 * along with the selection. The coroutine first sorts the selected blocks by which edges of the
 * current board they touch, picks one case, and collects the side to break into InLineBlocks. It
 * then walks the selection one block at a time, lighting the row or column lines through each
 * block, feeding them to addToMatchedBlock and waiting for UpdateMatchBlocks. Last it clears the
 * lightning, fire and background effects and runs CheckAllAffectedColumns. It shares
 * selectedBlocks, _BlockList, totalBlockList, finalEdgeBlockList and the onfire effect fields with
 * the rest of GamePlay.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;

using UnityEngine;


using UnityEngine.UI;
using UnityEngine.SceneManagement;
using DG.Tweening;
using Firebase.Analytics;
using static DailyBonusManager;
using GameAnalyticsSDK;
using static Extentions.ExtentionMenthods;
using Random = UnityEngine.Random;
public partial class GamePlay : MonoBehaviour
{
    /// <summary>
    /// Needs at least one selected block, since selectedBlocks[0] starts the first bolt's path; the
    /// first part only builds lists, and every wait and effect comes after the case is chosen.
    /// </summary>
    IEnumerator onEdgeMatchBlast()
    {
        List<BlockManager> RowStart = new List<BlockManager>();
        List<BlockManager> RowEnd = new List<BlockManager>();
        List<BlockManager> ColumnStart = new List<BlockManager>();
        List<BlockManager> ColumnEnd = new List<BlockManager>();
        List<BlockManager> RowStartColumnStart = new List<BlockManager>();
        List<BlockManager> RowStartColumnEnd = new List<BlockManager>();
        List<BlockManager> ColumnStartRowEnd = new List<BlockManager>();
        List<BlockManager> RowEndColomnEnd = new List<BlockManager>();
        List<BlockManager> RowStartRowEnd = new List<BlockManager>();
        List<BlockManager> ColumnStartColumnEnd = new List<BlockManager>();
        // Copy of the selection taken before UpgradeSelectedBlocks runs; a selected cell with no
        // candy gets a random stripe only if it is in this copy.
        List<BlockManager> SetLineBlockList = new List<BlockManager>(selectedBlocks);
        List<BlockManager> InLineBlocks = new List<BlockManager>();
        UpgradeSelectedBlocks(false);
        foreach (BlockManager b in selectedBlocks)
        {
            // Each board's rows start at (CurrentBoard - 1) * 9, so on board 2 the top row id is
            // 9; column ids have no such offset.
            if (b._RowID == (GamePlayUI.instance.CurrentBoard - 1) * 9)
            {
                RowStart.Add(b);
            }
            if (b._ColumnID == 0)
            {
                ColumnStart.Add(b);
            }
            // Bottom row id: with TotalRowCount 9, board 2 and no added space rows, 9 - 1 + 9 - 0
            // = 17.
            if (b._RowID == TotalRowCount - 1 + (GamePlayUI.instance.CurrentBoard - 1) * 9 - CurrentAddedSpaceRow)
            {
                RowEnd.Add(b);
            }
            // The right edge is the last column left once CurrentAddedSpaceColumn columns are
            // taken off.
            if (b._ColumnID == TotalColumnCount - 1 - CurrentAddedSpaceColumn)
            {
                ColumnEnd.Add(b);
            }
        }
        // Counts edge pairs that share their end block; the left-and-right case and every corner
        // case below run only while it is under 4, so from 4 on only the top-and-bottom case can
        // still run.
        int allConditionTrueflag = 0;

        // Each pair of touched edges records two end blocks, picked by block name after sorting;
        // the pair counts in the flag when both ends are the same block, a selected block lying on
        // both edges and sorting first in each list.
        if (RowStart.Count > 0 && ColumnStart.Count > 0)
        {
            RowStart.Sort((a, b) => a._Block.name.CompareTo(b._Block.name));
            ColumnStart.Sort((a, b) => a._Block.name.CompareTo(b._Block.name));
            RowStartColumnStart.Add(RowStart[0]);
            RowStartColumnStart.Add(ColumnStart[0]);
            if (RowStart[0]._Block == ColumnStart[0]._Block)
            {
                allConditionTrueflag++;
            }

        }

        if (RowStart.Count > 0 && ColumnEnd.Count > 0)
        {
            RowStart.Sort((a, b) => a._Block.name.CompareTo(b._Block.name));
            ColumnEnd.Sort((a, b) => a._Block.name.CompareTo(b._Block.name));
            RowStartColumnEnd.Add(RowStart[0]);
            RowStartColumnEnd.Add(ColumnEnd[0]);
            if (RowStart[0]._Block == ColumnEnd[0]._Block)
            {
                allConditionTrueflag++;
            }

        }

        // For left and bottom, the left-column end is the last block by name while the bottom-row
        // end is the first.
        if (RowEnd.Count > 0 && ColumnStart.Count > 0)
        {
            RowEnd.Sort((a, b) => a._Block.name.CompareTo(b._Block.name));
            ColumnStart.Sort((a, b) => a._Block.name.CompareTo(b._Block.name));
            ColumnStartRowEnd.Add(RowEnd[0]);
            ColumnStartRowEnd.Add(ColumnStart[ColumnStart.Count - 1]);
            if (RowEnd[0]._Block == ColumnStart[ColumnStart.Count - 1]._Block)
            {
                allConditionTrueflag++;
            }

        }
        // Bottom-right takes the last block by name from both lists.
        if (RowEnd.Count > 0 && ColumnEnd.Count > 0)
        {
            RowEnd.Sort((a, b) => a._Block.name.CompareTo(b._Block.name));
            ColumnEnd.Sort((a, b) => a._Block.name.CompareTo(b._Block.name));
            RowEndColomnEnd.Add(RowEnd[RowEnd.Count - 1]);
            RowEndColomnEnd.Add(ColumnEnd[ColumnEnd.Count - 1]);
            if (RowEnd[RowEnd.Count - 1]._Block == ColumnEnd[ColumnEnd.Count - 1]._Block)
            {
                allConditionTrueflag++;
            }

        }
        // The top-bottom and left-right pairs never start the flag: each adds one only when two
        // corner pairs already counted, so with all four corners and both pairs the flag reaches
        // 6.
        if (RowStart.Count > 0 && RowEnd.Count > 0)
        {
            RowStart.Sort((a, b) => a._Block.name.CompareTo(b._Block.name));
            RowEnd.Sort((a, b) => a._Block.name.CompareTo(b._Block.name));
            RowStartRowEnd.Add(RowStart[0]);
            RowStartRowEnd.Add(RowEnd[0]);
            if (allConditionTrueflag > 1)
            {
                allConditionTrueflag++;
            }

        }
        if (ColumnStart.Count > 0 && ColumnEnd.Count > 0)
        {
            ColumnStart.Sort((a, b) => a._Block.name.CompareTo(b._Block.name));
            ColumnEnd.Sort((a, b) => a._Block.name.CompareTo(b._Block.name));
            ColumnStartColumnEnd.Add(ColumnStart[0]);
            ColumnStartColumnEnd.Add(ColumnEnd[0]);
            if (allConditionTrueflag > 1)
            {
                allConditionTrueflag++;
            }

        }

        List<BlockManager> ProblableRemovingBlockListForRows = new List<BlockManager>();
        List<BlockManager> ProblableRemovingBlockListForColumns = new List<BlockManager>();
        bool blockcheckMaster = false;
        bool RowAnimation = false;
        bool ColomnAnimation = false;
        // One case is chosen in this order: top and bottom touched, then left and right, then the
        // corners top-left, top-right, left-bottom and bottom-right; only the count of two
        // matters, and the pair list is cleared and reused to hold the side to break.
        if (RowStartRowEnd.Count == 2)
        {
            RowAnimation = true;
            RowStartRowEnd.Clear();
            ProblableRemovingBlockListForRows.Clear();
            ProblableRemovingBlockListForColumns.Clear();
            foreach (BlockManager b in selectedBlocks)
            {
                // Top-and-bottom case: for each selected block, the cells to its left in its own
                // row go into both lists, so their intersection is that same set.
                for (int i = 0; i < b._ColumnID; i++)
                {
                    BlockManager block = _BlockList[b._RowID][i];
                    if (!ProblableRemovingBlockListForRows.Contains(block))
                    {
                        ProblableRemovingBlockListForRows.Add(block);
                    }
                    if (!ProblableRemovingBlockListForColumns.Contains(block))
                    {
                        ProblableRemovingBlockListForColumns.Add(block);
                    }
                }

            }

            var IntersectedList = ProblableRemovingBlockListForRows.Intersect(ProblableRemovingBlockListForColumns).ToList();
            List<BlockManager> risky_blocks = new List<BlockManager>();
            // A candidate cell that is not selected and has a neighbour outside both the
            // candidates and the selection is marked risky, once per such neighbour, so a cell can
            // appear here several times.
            foreach (BlockManager item in IntersectedList)
            {
                if (!selectedBlocks.Contains(item))
                {
                    List<BlockManager> adj1 = new List<BlockManager>(item._AdjacentBlocks);
                    foreach (BlockManager adj in adj1)
                    {
                        if (!IntersectedList.Contains(adj) && !selectedBlocks.Contains(adj))
                        {
                            risky_blocks.Add(item);
                        }
                    }
                }

            }
            // checkBlocks gets the candidate list by ref and may change it; the side to break is
            // read from the list after these calls.
            foreach (BlockManager b in risky_blocks)
            {
                checkBlocks(b, ref IntersectedList, selectedBlocks);
            }
            // The side to break is the candidates without the selected blocks.
            foreach (BlockManager b in IntersectedList)
            {
                if (!selectedBlocks.Contains(b))
                {
                    RowStartRowEnd.Add(b);
                }
            }
            // ss2 counts the blocks on the other side: with 60 in totalBlockList, 8 selected and
            // 20 candidates, ss2 is 32, not below 20, so b1 is 2 and the 20 candidates break; with
            // 30 candidates ss2 is 22, so those 22 break instead.
            int ss2 = (totalBlockList.Count - RowStartRowEnd.Count - selectedBlocks.Count);
            int b1 = ss2 < RowStartRowEnd.Count ? 1 : ss2 == RowStartRowEnd.Count ? 3 : 2;
            // On a tie, Random.Range(1, 3) excludes its upper bound and gives 1 or 2, so either
            // side may break.
            b1 = b1 == 3 ? Random.Range(1, 3) : b1;
            if (b1 == 1 || blockcheckMaster)
            {
                // b1 of 1 breaks every block of totalBlockList that is neither a candidate nor
                // selected.
                List<BlockManager> InLineBoth = new List<BlockManager>();
                foreach (BlockManager b in totalBlockList)
                {
                    if ((!RowStartRowEnd.Exists(o => o == b)) && (!selectedBlocks.Exists(o => o == b)))
                    {
                        InLineBoth.Add(b);
                    }
                }
                InLineBlocks.AddRange(InLineBoth);
            }
            else
            {
                InLineBlocks.AddRange(RowStartRowEnd);
            }

            RowStartRowEnd.Clear();
        }

        else if (ColumnStartColumnEnd.Count == 2 && allConditionTrueflag < 4)
        {
            // Left-and-right case: the same steps with the cells above each selected block in its
            // column, from the board's top row down to the row above the block.
            ColomnAnimation = true;
            ColumnStartColumnEnd.Clear();
            ProblableRemovingBlockListForRows.Clear();
            ProblableRemovingBlockListForColumns.Clear();
            foreach (BlockManager b in selectedBlocks)
            {
                for (int i = (GamePlayUI.instance.CurrentBoard - 1) * 9; i < b._RowID; i++)
                {
                    BlockManager block = _BlockList[i][b._ColumnID];
                    if (!ProblableRemovingBlockListForRows.Contains(block))
                    {
                        ProblableRemovingBlockListForRows.Add(block);
                    }
                    if (!ProblableRemovingBlockListForColumns.Contains(block))
                    {
                        ProblableRemovingBlockListForColumns.Add(block);
                    }
                }

            }

            var IntersectedList = ProblableRemovingBlockListForRows.Intersect(ProblableRemovingBlockListForColumns).ToList();
            List<BlockManager> risky_blocks = new List<BlockManager>();
            foreach (BlockManager item in IntersectedList)
            {
                if (!selectedBlocks.Contains(item))
                {
                    List<BlockManager> adj1 = new List<BlockManager>(item._AdjacentBlocks);
                    foreach (BlockManager adj in adj1)
                    {
                        if (!IntersectedList.Contains(adj) && !selectedBlocks.Contains(adj))
                        {
                            risky_blocks.Add(item);
                        }
                    }
                }

            }
            foreach (BlockManager b in risky_blocks)
            {
                checkBlocks(b, ref IntersectedList, selectedBlocks);
            }
            foreach (BlockManager b in IntersectedList)
            {
                if (!selectedBlocks.Contains(b))
                {
                    ColumnStartColumnEnd.Add(b);
                }
            }
            int ss2 = (totalBlockList.Count - ColumnStartColumnEnd.Count - selectedBlocks.Count);
            int b1 = ss2 < ColumnStartColumnEnd.Count ? 1 : ss2 == ColumnStartColumnEnd.Count ? 3 : 2;
            b1 = b1 == 3 ? Random.Range(1, 3) : b1;
            if (b1 == 1 || blockcheckMaster)
            {
                List<BlockManager> InLineBoth = new List<BlockManager>();
                foreach (BlockManager b in totalBlockList)
                {
                    if ((!ColumnStartColumnEnd.Exists(o => o == b)) && (!selectedBlocks.Exists(o => o == b)))
                    {
                        InLineBoth.Add(b);
                    }
                }
                InLineBlocks.AddRange(InLineBoth);
            }
            else
            {
                InLineBlocks.AddRange(ColumnStartColumnEnd);
            }

            ColumnStartColumnEnd.Clear();
        }
        else if (RowStartColumnStart.Count == 2 && allConditionTrueflag < 4)
        {
            ColomnAnimation = true;
            RowAnimation = true;
            RowStartColumnStart.Clear();
            ProblableRemovingBlockListForRows.Clear();
            ProblableRemovingBlockListForColumns.Clear();
            foreach (BlockManager b in selectedBlocks)
            {
                // Corner cases light both rows and columns; for top-left, cells left of each
                // selected block in its row go to one list and cells above it in its column to the
                // other.
                for (int i = 0; i < b._ColumnID; i++)
                {
                    BlockManager block = _BlockList[b._RowID][i];
                    if (!ProblableRemovingBlockListForRows.Contains(block))
                    {
                        ProblableRemovingBlockListForRows.Add(block);
                    }
                }
                for (int i = (GamePlayUI.instance.CurrentBoard - 1) * 9; i < b._RowID; i++)
                {
                    BlockManager block = _BlockList[i][b._ColumnID];
                    if (!ProblableRemovingBlockListForColumns.Contains(block))
                    {
                        ProblableRemovingBlockListForColumns.Add(block);
                    }
                }
            }

            // Here the lists differ, so a cell stays only if it lies left of some selected block
            // in that block's row and above some selected block in that block's column.
            var IntersectedList = ProblableRemovingBlockListForRows.Intersect(ProblableRemovingBlockListForColumns).ToList();
            List<BlockManager> risky_blocks = new List<BlockManager>();
            foreach (BlockManager item in IntersectedList)
            {
                if (!selectedBlocks.Contains(item))
                {
                    List<BlockManager> adj1 = new List<BlockManager>(item._AdjacentBlocks);
                    foreach (BlockManager adj in adj1)
                    {
                        if (!IntersectedList.Contains(adj) && !selectedBlocks.Contains(adj))
                        {
                            risky_blocks.Add(item);
                        }
                    }
                }

            }
            foreach (BlockManager b in risky_blocks)
            {
                checkBlocks(b, ref IntersectedList, selectedBlocks);

            }
            foreach (BlockManager b in IntersectedList)
            {
                if (!selectedBlocks.Contains(b))
                {
                    RowStartColumnStart.Add(b);
                }
            }
            // Only a strictly smaller count picks the other side, so in the corner cases a tie
            // breaks the candidates, with no random pick.
            bool b1 = (totalBlockList.Count - RowStartColumnStart.Count - selectedBlocks.Count) < RowStartColumnStart.Count ? true : false;
            if (b1 || blockcheckMaster)
            {
                List<BlockManager> InLineBoth = new List<BlockManager>();
                foreach (BlockManager b in totalBlockList)
                {
                    if ((!RowStartColumnStart.Exists(o => o == b)) && (!selectedBlocks.Exists(o => o == b)))
                    {
                        InLineBoth.Add(b);
                    }
                }
                InLineBlocks.AddRange(InLineBoth);
            }
            else
            {
                InLineBlocks.AddRange(RowStartColumnStart);
            }

            RowStartColumnStart.Clear();
        }
        else if (RowStartColumnEnd.Count == 2 && allConditionTrueflag < 4)
        {
            ColomnAnimation = true;
            RowAnimation = true;
            RowStartColumnEnd.Clear();
            ProblableRemovingBlockListForRows.Clear();
            ProblableRemovingBlockListForColumns.Clear();
            foreach (BlockManager b in selectedBlocks)
            {
                // Top-right: the row part runs from the selected block's own column to
                // TotalColumnCount, so it includes the block itself; selected blocks are dropped
                // from the side later.
                for (int i = b._ColumnID; i < TotalColumnCount; i++)
                {
                    BlockManager block = _BlockList[b._RowID][i];
                    if (!ProblableRemovingBlockListForRows.Contains(block))
                    {
                        ProblableRemovingBlockListForRows.Add(block);
                    }
                }
                for (int i = (GamePlayUI.instance.CurrentBoard - 1) * 9; i < b._RowID; i++)
                {
                    BlockManager block = _BlockList[i][b._ColumnID];
                    if (!ProblableRemovingBlockListForColumns.Contains(block))
                    {
                        ProblableRemovingBlockListForColumns.Add(block);
                    }
                }
            }

            var IntersectedList = ProblableRemovingBlockListForRows.Intersect(ProblableRemovingBlockListForColumns).ToList();
            List<BlockManager> risky_blocks = new List<BlockManager>();
            foreach (BlockManager item in IntersectedList)
            {
                if (!selectedBlocks.Contains(item))
                {
                    List<BlockManager> adj1 = new List<BlockManager>(item._AdjacentBlocks);
                    foreach (BlockManager adj in adj1)
                    {
                        if (!IntersectedList.Contains(adj) && !selectedBlocks.Contains(adj))
                        {
                            risky_blocks.Add(item);
                        }
                    }
                }

            }
            foreach (BlockManager b in risky_blocks)
            {
                checkBlocks(b, ref IntersectedList, selectedBlocks);

            }
            foreach (BlockManager b in IntersectedList)
            {
                if (!selectedBlocks.Contains(b))
                {
                    RowStartColumnEnd.Add(b);
                }
            }
            bool b1 = (totalBlockList.Count - RowStartColumnEnd.Count - selectedBlocks.Count) < RowStartColumnEnd.Count ? true : false;
            if (b1 || blockcheckMaster)
            {
                List<BlockManager> InLineBoth = new List<BlockManager>();
                foreach (BlockManager b in totalBlockList)
                {
                    if ((!RowStartColumnEnd.Exists(o => o == b)) && (!selectedBlocks.Exists(o => o == b)))
                    {
                        InLineBoth.Add(b);
                    }
                }
                InLineBlocks.AddRange(InLineBoth);
            }
            else
            {
                InLineBlocks.AddRange(RowStartColumnEnd);
            }

            RowStartColumnEnd.Clear();
        }
        else if (ColumnStartRowEnd.Count == 2 && allConditionTrueflag < 4)
        {
            ColomnAnimation = true;
            RowAnimation = true;
            ColumnStartRowEnd.Clear();
            ProblableRemovingBlockListForRows.Clear();
            ProblableRemovingBlockListForColumns.Clear();
            foreach (BlockManager b in selectedBlocks)
            {
                for (int i = 0; i < b._ColumnID; i++)
                {
                    BlockManager block = _BlockList[b._RowID][i];
                    if (!ProblableRemovingBlockListForRows.Contains(block))
                    {
                        ProblableRemovingBlockListForRows.Add(block);
                    }
                }
                // Left-bottom: the column part runs from the selected block's row down to the
                // board's last row, TotalRowCount plus the board's row offset.
                for (int i = b._RowID; i < TotalRowCount + (GamePlayUI.instance.CurrentBoard - 1) * 9; i++)
                {
                    BlockManager block = _BlockList[i][b._ColumnID];
                    if (!ProblableRemovingBlockListForColumns.Contains(block))
                    {
                        ProblableRemovingBlockListForColumns.Add(block);
                    }
                }
            }

            var IntersectedList = ProblableRemovingBlockListForRows.Intersect(ProblableRemovingBlockListForColumns).ToList();
            List<BlockManager> risky_blocks = new List<BlockManager>();
            foreach (BlockManager item in IntersectedList)
            {
                if (!selectedBlocks.Contains(item))
                {
                    List<BlockManager> adj1 = new List<BlockManager>(item._AdjacentBlocks);
                    foreach (BlockManager adj in adj1)
                    {
                        if (!IntersectedList.Contains(adj) && !selectedBlocks.Contains(adj))
                        {
                            risky_blocks.Add(item);
                        }
                    }
                }

            }
            foreach (BlockManager b in risky_blocks)
            {
                checkBlocks(b, ref IntersectedList, selectedBlocks);

            }
            foreach (BlockManager b in IntersectedList)
            {
                if (!selectedBlocks.Contains(b))
                {
                    ColumnStartRowEnd.Add(b);
                }
            }
            bool b1 = (totalBlockList.Count - ColumnStartRowEnd.Count - selectedBlocks.Count) < ColumnStartRowEnd.Count ? true : false;
            if (b1 || blockcheckMaster)
            {
                List<BlockManager> InLineBoth = new List<BlockManager>();
                foreach (BlockManager b in totalBlockList)
                {
                    if ((!ColumnStartRowEnd.Exists(o => o == b)) && (!selectedBlocks.Exists(o => o == b)))
                    {
                        InLineBoth.Add(b);
                    }
                }
                InLineBlocks.AddRange(InLineBoth);
            }
            else
            {
                InLineBlocks.AddRange(ColumnStartRowEnd);
            }

            ColumnStartRowEnd.Clear();
        }
        else if (RowEndColomnEnd.Count == 2 && allConditionTrueflag < 4)
        {
            ColomnAnimation = true;
            RowAnimation = true;
            RowEndColomnEnd.Clear();
            ProblableRemovingBlockListForRows.Clear();
            ProblableRemovingBlockListForColumns.Clear();
            foreach (BlockManager b in selectedBlocks)
            {
                // Bottom-right: cells from each selected block rightwards in its row and downwards
                // in its column.
                for (int i = b._ColumnID; i < TotalColumnCount; i++)
                {
                    BlockManager block = _BlockList[b._RowID][i];
                    if (!ProblableRemovingBlockListForRows.Contains(block))
                    {
                        ProblableRemovingBlockListForRows.Add(block);
                    }
                }
                for (int i = b._RowID; i < TotalRowCount + (GamePlayUI.instance.CurrentBoard - 1) * 9; i++)
                {
                    BlockManager block = _BlockList[i][b._ColumnID];
                    if (!ProblableRemovingBlockListForColumns.Contains(block))
                    {
                        ProblableRemovingBlockListForColumns.Add(block);
                    }
                }
            }

            var IntersectedList = ProblableRemovingBlockListForRows.Intersect(ProblableRemovingBlockListForColumns).ToList();
            List<BlockManager> risky_blocks = new List<BlockManager>();
            foreach (BlockManager item in IntersectedList)
            {
                if (!selectedBlocks.Contains(item))
                {
                    List<BlockManager> adj1 = new List<BlockManager>(item._AdjacentBlocks);
                    foreach (BlockManager adj in adj1)
                    {
                        if (!IntersectedList.Contains(adj) && !selectedBlocks.Contains(adj))
                        {
                            risky_blocks.Add(item);
                        }
                    }
                }

            }
            foreach (BlockManager b in risky_blocks)
            {
                checkBlocks(b, ref IntersectedList, selectedBlocks);

            }
            foreach (BlockManager b in IntersectedList)
            {
                if (!selectedBlocks.Contains(b))
                {
                    RowEndColomnEnd.Add(b);
                }
            }
            bool b1 = (totalBlockList.Count - RowEndColomnEnd.Count - selectedBlocks.Count) < RowEndColomnEnd.Count ? true : false;
            if (b1 || blockcheckMaster)
            {
                List<BlockManager> InLineBoth = new List<BlockManager>();
                foreach (BlockManager b in totalBlockList)
                {
                    if ((!RowEndColomnEnd.Exists(o => o == b)) && (!selectedBlocks.Exists(o => o == b)))
                    {
                        InLineBoth.Add(b);
                    }
                }
                InLineBlocks.AddRange(InLineBoth);
            }
            else
            {
                InLineBlocks.AddRange(RowEndColomnEnd);
            }

            RowEndColomnEnd.Clear();

        }

        // Shows the power sky and fades the black background to alpha 0.7 over 0.3 seconds; both
        // are undone after the loop.
        GamePlayUI.instance.Power_Active_Sky.SetActive(true);
        GamePlayUI.instance.BlackBG.transform.localPosition = new Vector3(0, 0, 0.21f);
        GamePlayUI.instance.BlackBG.FadeInAlpha(0.3f, 0.7f);
        candyStripesBlocks.Clear();
        List<BlockManager> InLine = new List<BlockManager>();
        int OnFire = 0;
        float onfire_area_effectremove = 1;
        // The first bolt is loaded from Resources and kept in the lstScriptForLightning field
        // before CheckEdgeMatchFromRandomBlock runs.
        GameObject lightningThunder = (GameObject)Instantiate(Resources.Load("LightningBoltSplinePrefab"));
        lightningThunder.name = "LightningBoltSplinePrefab";
        lstScriptForLightning = lightningThunder.GetComponent<DigitalRuby.ThunderAndLightning.LightningSplineScript>();
        // Started by name with InLineBlocks and waited on to its end before the second bolt is
        // made.
        yield return StartCoroutine("CheckEdgeMatchFromRandomBlock", InLineBlocks);
        GameObject lightningThunder2 = (GameObject)Instantiate(Resources.Load("LightningBoltSplinePrefab"));
        lightningThunder2.name = "LightningBoltSplinePrefab2";
        DigitalRuby.ThunderAndLightning.LightningSplineScript lstScriptForLightning2 =
                lightningThunder2.GetComponent<DigitalRuby.ThunderAndLightning.LightningSplineScript>();
        lstScriptForLightning2.LightningPath.List.Clear();
        if (lightningThunder != null)
        {
            lstScriptForLightning.LightningPath.List.Clear();
            // The first bolt's path starts at the first selected block.
            lstScriptForLightning.LightningPath.List.Add(selectedBlocks[0]._Block.gameObject);
        }
        List<BlockManager> AnimatedOnFireBlocks = new List<BlockManager>();
        // no1 is 2 to 5, the counted block at which the next onfire_area_blast particle appears;
        // count starts at 1.
        int no1 = UnityEngine.Random.Range(2, 6);
        int count = 1;
        // Candies whose tag is one of these eCandy numbers are kept out of each line's match and
        // downgraded on their own.
        List<string> removeEdgcandyTag = new List<string>() { ((int)eCandy.CandyStripedUD).ToString(), ((int)eCandy.CandyStripedLR).ToString(), ((int)eCandy.CandyColorBurst).ToString(),
            ((int)eCandy.CandyWrapprIngredient).ToString(),((int)eCandy.CandyWrapper).ToString(),((int)eCandy.CandyAnglefish).ToString(),
            ((int)eCandy.CandyColorCane).ToString(),((int)eCandy.CandyWrappedstripeded).ToString()};
        List<BlockManager> InLineBlocksFinal = new List<BlockManager>();

        // Runs the blast one selected block at a time, in selection order, waiting for the board
        // update after each, so the lines open step by step.
        foreach (BlockManager b in selectedBlocks)
        {
            if (OnFire == 0)
            {
                OnFire = 1;
                // The sounds start once, on the first selected block.
                StartCoroutine(PlayClip(GamePlaySounds.instance.OnFirePower, 0f));
                StartCoroutine(PlayClip(GamePlaySounds.instance.SparkLoop, 0f));
            }
            InLine.Add(b);
            if (b._Candy != null)
            {
                // The candy's name must hold a digit at index 6; int.Parse throws on anything else
                // and ends the coroutine.
                int candyno = int.Parse(b._Candy.name.Substring(6, 1));
                SetStripeBetweenCandies(InLine, candyno);
            }
            else if (SetLineBlockList.Contains(b))
            {
                // A selected cell with no candy that is in the copy gets a random value from 1 to
                // 7, since Random.Range excludes 8.
                SetStripeBetweenCandies(InLine, UnityEngine.Random.Range(1, 8));
            }
            // Adds the selected block itself so its own line is lit in the pass below.
            if (!InLineBlocks.Contains(b))
            {
                InLineBlocks.Add(b);
            }
            // Extends the second bolt along finalEdgeBlockList up to this block's index, skipping
            // blocks already on the path.
            int lightningindex = finalEdgeBlockList.IndexOf(b);
            if (lightningindex != -1)
            {
                for (int num = 0; num <= lightningindex; num++)
                {
                    if (!lstScriptForLightning2.LightningPath.List.Contains(finalEdgeBlockList[num]._Block.gameObject))
                    {
                        lstScriptForLightning2.LightningPath.List.Add(finalEdgeBlockList[num]._Block.gameObject);
                    }
                }
            }

            // Holds only the blocks newly lit for this selected block; AnimatedOnFireBlocks keeps
            // each block from being lit and matched twice across the loop.
            InLineBlocksFinal.Clear();
            foreach (BlockManager b1 in InLineBlocks)
            {
                // && binds tighter than ||, so this reads (same row and rows light) or (same
                // column and columns light); top-and-bottom lights only rows, left-and-right only
                // columns, corners both.
                if (b1._RowID == b._RowID && RowAnimation || b1._ColumnID == b._ColumnID && ColomnAnimation)
                {

                    if (!AnimatedOnFireBlocks.Contains(b1))
                    {
                        AnimatedOnFireBlocks.Add(b1);

                        if (b1._Block.transform.Find("BgBox(Clone)/BgBoxFlash") != null)
                        {
                            b1._Block.transform.Find("BgBox(Clone)/BgBoxFlash").gameObject.GetComponent<OnBoxFlashEffect>().StartAnimation();
                        }
                        if (b1._Block.transform.Find("BgBox(Clone)") != null)
                        {
                            b1._Block.transform.Find("BgBox(Clone)").gameObject.GetComponent<OnFireEffect>().StartAnimation(b1);
                        }
                        for (int i = 0; i < b1._Block.transform.childCount; i++)
                        {
                            Transform child = b1._Block.transform.GetChild(i);

                            // Check if child's name contains "Border"
                            if (child.name.Contains("Border"))
                            {
                                child.GetComponent<OnFireEffect>().StartAnimation(null);
                            }
                        }
                        // Only blocks typed above eBlockBound.eFixedBlock count toward the blast
                        // spacing.
                        if (b1._BlockType > (int)eBlockBound.eFixedBlock)
                        {
                            // With no1 = 3 the third counted block gets a blast; if the next roll
                            // is 4, no1 becomes 7 and the next blast falls on the seventh.
                            if (no1 == count && count != 0)
                            {
                                no1 = UnityEngine.Random.Range(2, 6);
                                no1 = no1 + count;
                                Transform effect = ParticleSpawner.ParticlePool.Spawn("onfire_area_blast");
                                effect.position = new Vector3(b1._Block.transform.position.x, b1._Block.transform.position.y, -1.55f);
                            }
                            count++;
                        }
                        lightningindex = finalEdgeBlockList.IndexOf(b1);
                        if (lightningindex != -1)
                        {
                            for (int num = 0; num <= lightningindex; num++)
                            {
                                if (!lstScriptForLightning2.LightningPath.List.Contains(finalEdgeBlockList[num]._Block.gameObject))
                                {
                                    lstScriptForLightning2.LightningPath.List.Add(finalEdgeBlockList[num]._Block.gameObject);
                                }
                            }
                        }

                        InLineBlocksFinal.Add(b1);

                    }




                }
            }
            // Special candies are taken out of the line and go through DowngradeBlockEnergy
            // instead of the plain match.
            InLineBlocksFinal.RemoveAll(o =>
            {
                if (o._Candy != null && removeEdgcandyTag.Contains(o._Candy.tag))
                {
                    DowngradeBlockEnergy(o, false, false, false, null, null);
                    return true;
                }
                return false;
            });
            // Matches the rest of the line, then waits for UpdateMatchBlocks to finish before
            // moving on to the next selected block.
            addToMatchedBlock(InLineBlocksFinal, false, -1, false);
            yield return StartCoroutine(UpdateMatchBlocks(0, false, 0, 0, false, true, true));
            // The second bolt is shown once its path holds more than two blocks.
            if (lstScriptForLightning2.LightningPath.List.Count > 2)

            {
                lstScriptForLightning2.gameObject.SetActive(true);
            }
            if (b._BlockType != (int)eBlockBound.eUnbreakable && b._BlockType != (int)eBlockBound.eClear)
            {
                onfire_area_effectremove++;
            }
        }
        // Waits 0.3 seconds, scaled by TimeDecreaseFactor, before the effects are torn down.
        yield return new WaitForSeconds(TimeDecreaseFactor * 0.3f);
        // Each effect field is set to null after Destroy so a later blast does not reach the
        // destroyed objects.
        Destroy(onfireElectricB);
        onfireElectricB = null;
        Destroy(onfireElectricB1);
        onfireElectricB1 = null;
        Destroy(onfirePowerBlue);
        onfirePowerBlue = null;
        Destroy(onfirePowerBlue1);
        onfirePowerBlue1 = null;
        StripeRemoveAll();
        if (onfirecombined != null)
        {
            // Pooled particles are despawned and put back under the pool root, not destroyed.
            ParticleSpawner.ParticlePool.Despawn(onfirecombined);
            onfirecombined.SetParent(ParticleSpawner.PartiplePoolRoot);
        }
        if (onfirecombined1 != null)
        {
            ParticleSpawner.ParticlePool.Despawn(onfirecombined1);
            onfirecombined1.SetParent(ParticleSpawner.PartiplePoolRoot);
        }
        OnFireAreaBlastSound(1);
        GamePlayUI.instance.Power_Active_Sky.SetActive(false);
        GamePlayUI.instance.BlackBG.FadeOutAlpha(0.3f, 0, false);
        foreach (BlockManager bm in InLineBlocks)
        {
            // Every block in InLineBlocks needs children named onfire_area_effect-1 and
            // onfire_area_effect-2; otherwise Find returns null and this line throws.
            bm._Block.Find("onfire_area_effect-1").gameObject.SetActive(false);
            bm._Block.Find("onfire_area_effect-2").gameObject.SetActive(false);
            if (bm._Block.transform.Find("BgBox(Clone)") != null)
            {
                // Plays the fire animations backwards on each lit block's box and borders.
                bm._Block.transform.Find("BgBox(Clone)").gameObject.GetComponent<OnFireEffect>().RevAnimation();
            }
            for (int i = 0; i < bm._Block.transform.childCount; i++)
            {
                Transform child = bm._Block.transform.GetChild(i);

                // Check if child's name contains "Border"
                if (child.name.Contains("Border"))
                {
                    child.GetComponent<OnFireEffect>().RevAnimation();
                }
            }
        }
        // Both bolts are destroyed here.
        if (lightningThunder != null)
        {
            Destroy(lightningThunder);
        }
        if (lightningThunder2 != null)
        {
            Destroy(lightningThunder2);
        }

        // A last board update, its final argument false unlike the per-block updates, then a check
        // of the affected columns.
        yield return StartCoroutine(UpdateMatchBlocks(0, false, 0, 0, false, true, false));
        yield return StartCoroutine(CheckAllAffectedColumns(true));
    }
}
