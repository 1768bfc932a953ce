/*
 * Adds diagonal stripe behaviour and background dimming to the board controller. effectColumn
 * either nudges a block sideways and back with iTween, or handles a frozen block by downgrading it
 * and possibly queuing it as a match. getRightLines, getLeftLines and getCrossLines take a source
 * block, spawn a pooled stripe_blast particle once per diagonal, and walk the _BlockList grid
 * outward in both directions. Each walk calls checkForPrincess on every cell until it returns
 * true, then parks the particle's mask at that cell. Shared state is the RightWithRays and
 * LeftWithRays lists, which limit particles to one per diagonal, and the shownBlackBg flag, which
 * makes the first BlackBgAnim or BlackBgAnimForSurprise call the only one that dims the screen.
 */
using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;

public partial class GamePlay : MonoBehaviour
{
    /// <summary>
    /// Nudges g sideways and back, or, when doFroze is true, works on the block b instead and
    /// ignores g. When No is 0 the block moves left by movepos and OnTransitionComplete4 brings it
    /// back right. Any other No moves it right and OnTransitionComplete3 brings it back left. When
    /// fromStart is true there is no movement: an inactive block is only activated and its
    /// launchAnim trigger fired.
    /// </summary>
    void effectColumn(GameObject g, int No, bool doFroze = false, BlockManager b = null, bool doSuger = false, bool fromStart = false)
    {
        if (!doFroze)
        {

            iTween it = null;
            // Looks for an iTween already on g, so a block that is mid-animation is not given a
            // second, overlapping move.
            if (g != null && g.GetComponent<iTween>())
            {
                it = g.GetComponent<iTween>();

            }
            // Blocks whose tag is "26" or "35" are never nudged, and neither is a null g.
            if (it == null && g != null && g.tag != "26" && g.tag != "35")
            {

                if (No == 0)
                {
                    if (g != null)
                    {
                        if (fromStart)
                        {
                            if (!g.activeSelf)
                            {
                                g.SetActive(true);
                                g.GetComponent<Animator>().SetTrigger("launchAnim");
                            }
                        }
                        else
                        {

                            // The outward move and the punch scale start together and use
                            // different lengths: TimeDecreaseFactor times animTime, and
                            // TimeDecreaseFactor times scaleTime. Both callbacks are found by name
                            // on this.gameObject, so renaming OnTransitionComplete4 or
                            // resetTransforms silently stops them.
                            iTween.MoveTo(g, iTween.Hash("isLocal", true, "x", g.transform.localPosition.x - movepos, "time", TimeDecreaseFactor * animTime, "easetype", easeString1, "oncomplete", "OnTransitionComplete4", "oncompletetarget", this.gameObject, "oncompleteparams", g));
                            iTween.PunchScale(g, iTween.Hash("isLocal", true, "x", 0.8f, "y", 0.8f, "time", TimeDecreaseFactor * scaleTime, "easeType", "linear", "oncompletetarget", this.gameObject, "oncomplete", "resetTransforms", "oncompleteparams", g));

                        }
                    }
                }
                else
                {

                    if (g != null)
                    {
                        if (fromStart)
                        {
                            if (!g.activeSelf)
                            {
                                g.SetActive(true);
                                g.GetComponent<Animator>().SetTrigger("launchAnim");
                            }
                            g.SetActive(true);
                        }
                        else
                        {
                            // Mirror of the left nudge: moves right by movepos and hands the
                            // return trip to OnTransitionComplete3.
                            iTween.MoveTo(g, iTween.Hash("isLocal", true, "x", g.transform.localPosition.x + movepos, "time", TimeDecreaseFactor * animTime, "easetype", easeString1, "oncomplete", "OnTransitionComplete3", "oncompletetarget", this.gameObject, "oncompleteparams", g));
                            iTween.PunchScale(g, iTween.Hash("isLocal", true, "x", 0.8f, "y", 0.8f, "time", TimeDecreaseFactor * scaleTime, "easeType", "linear", "oncompletetarget", this.gameObject, "oncomplete", "resetTransforms", "oncompleteparams", g));
                        }
                    }
                }
            }
        }
        else
        {
            // In the frozen path, b is dereferenced with no null check, so callers must pass it
            // whenever doFroze is true. The list holds either zero blocks or just b.
            List<BlockManager> l = new List<BlockManager>();
            // b is queued only when _BlockType is 43 through 51; the bounds are exclusive, so 42
            // and 52 do not qualify.
            if (b._BlockType > 41 && b._BlockType < 52)
            {
                // A block with no candy passes the tag test through the ": true" branch. A block
                // with a candy passes only if its numeric tag is below 9 or is one of the listed
                // values. A block already in downgradedBlocks is never queued twice. The tag must
                // parse as an integer, or int.Parse throws.
                if ((b._Candy != null ? int.Parse(b._Candy.tag) < 9 || int.Parse(b._Candy.tag) == 14 || int.Parse(b._Candy.tag) == 17 || int.Parse(b._Candy.tag) == 20 || int.Parse(b._Candy.tag) == 21 || int.Parse(b._Candy.tag) == 37 || int.Parse(b._Candy.tag) == 38 : true) && !downgradedBlocks.Contains(b))
                {
                    l.Add(b);
                }
            }
            // The downgradedBlocks test above runs before this downgrade call.
            // DowngradeBlockEnergy runs whether or not b was queued, and addToMatchedBlock is then
            // called even with an empty list.
            DowngradeBlockEnergy(b, false, false);
            addToMatchedBlock(l, false, 2);
        }
    }
    /// <summary>
    /// iTween oncomplete target for a rightward nudge. It moves the block back left by the same
    /// movepos. The return uses animTime minus 0.1 and easeString2, so it is shorter than the
    /// outward move. Example: with animTime 0.3 and TimeDecreaseFactor 1, the return takes 0.2.
    /// </summary>
    void OnTransitionComplete3(GameObject g)
    {
        if (g != null)
        {
            iTween.MoveTo(g, iTween.Hash("isLocal", true, "x", g.transform.localPosition.x - movepos, "time", TimeDecreaseFactor * (animTime - 0.1f), "easetype", easeString2));
        }
    }
    /// <summary>
    /// Return trip for a leftward nudge. It moves right by movepos with the same shortened timing
    /// as OnTransitionComplete3.
    /// </summary>
    void OnTransitionComplete4(GameObject g)
    {
        if (g != null)
        {
            iTween.MoveTo(g, iTween.Hash("isLocal", true, "x", g.transform.localPosition.x + movepos, "time", TimeDecreaseFactor * (animTime - 0.1f), "easetype", easeString2));
        }
    }

    /// <summary>
    /// Clears along the "/" diagonal through b, walking up-right and then down-left. Hits are
    /// collected into MatchFoundBlocks by checkForPrincess. At most one particle per diagonal is
    /// spawned across calls, because b is recorded in RightWithRays.
    /// </summary>
    void getRightLines(BlockManager b, List<BlockManager> MatchFoundBlocks)
    {
        int x = 0;
        Transform m = null;
        // The test reduces to o.col + o.row == b.col + b.row, meaning an earlier source sits on
        // the same "/" diagonal. Example: b at row 4, col 2 (sum 6) is skipped if RightWithRays
        // holds row 5, col 1. When skipped, m stays null and x stays 0. The walks below still run,
        // but no mask is moved and no splash starts.
        if (!RightWithRays.Exists(o => o._ColumnID == b._ColumnID + (b._RowID - o._RowID)))
        {
            RightWithRays.Add(b);
            if (b._Candy != null)
            {
                // The colour index is the single character at position 6 of the candy's name,
                // parsed as an integer. The name must be at least 7 characters long with a digit
                // there, or Substring or int.Parse throws.
                x = int.Parse(b._Candy.name.Substring(6, 1));
                m = ParticleSpawner.ParticlePool.Spawn("stripe_blast_" + x);
                // Pooled instances can come back with masks left over from an earlier blast. The
                // masks are therefore hidden and pushed out to y ±15 until a walk places them.
                // Only TopMask is tested; BottomMask is used under the same condition.
                if ((bool)m.Find("TopMask"))
                {
                    m.Find("TopMask").gameObject.SetActive(false);
                    m.Find("BottomMask").gameObject.SetActive(false);
                    m.Find("TopMask").localPosition = new Vector3(0, 15, -1.8f);
                    m.Find("BottomMask").localPosition = new Vector3(0, -15, -1.8f);
                }
            }
            else
            {
                // With no candy on b, the colour is picked at random from
                // GameProcess.instance.ColorComb, which must not be empty.
                x = GameProcess.instance.ColorComb[UnityEngine.Random.Range(0, GameProcess.instance.ColorComb.Count)];
                m = ParticleSpawner.ParticlePool.Spawn("stripe_blast_" + x);
                if ((bool)m.Find("TopMask"))
                {
                    m.Find("TopMask").gameObject.SetActive(false);
                    m.Find("BottomMask").gameObject.SetActive(false);
                    m.Find("TopMask").localPosition = new Vector3(0, 15, -1.8f);
                    m.Find("BottomMask").localPosition = new Vector3(0, -15, -1.8f);
                }

            }
            // The particle's x and y are the block's world position scaled by aspectDiff, and z is
            // pulled 0.55 toward negative z.
            m.transform.position = new Vector3(b._Block.transform.position.x * aspectDiff, b._Block.transform.position.y * aspectDiff, b._Block.transform.position.z - 0.55f);
            // The parent is turned -45 degrees to lie along "/". The inner stripe child is turned
            // +45 degrees, so the two rotations cancel for that child.
            m.transform.localRotation = Quaternion.Euler(new Vector3(0, 0, -45));
            m.transform.Find("stripe_parent/Candy_5_Stripe_Up").localRotation = Quaternion.Euler(new Vector3(0, 0, 45));
            StartCoroutine(BlackBgAnim());
        }
        // The walks use two row ranges. Quest mode takes TakeBoundry.HigherBoundry to
        // TakeBoundry.LowerBoundry. Otherwise the range comes from CurrentBoard: rows from
        // (CurrentBoard − 1) × 9 up to, but not including, TotalRowCount + (CurrentBoard − 1) × 9.
        // Example: CurrentBoard 2 gives rows 9 to 8 + TotalRowCount.
        if (LevelReader.instance.CheckQuestMode)
        {
            int bcol = 0, brow = 0;
            bcol = b._ColumnID;
            brow = b._RowID;
            // Walks up-right starting on b's own cell, with _BlockList indexed as [row][col].
            // Example: from row 4, col 2 with HigherBoundry 0 and 9 columns, it visits (4,2),
            // (3,3), (2,4), (1,5) and (0,6). A true result from checkForPrincess ends the walk at
            // that cell.
            while (bcol < TotalColumnCount && brow >= TakeBoundry.HigherBoundry)
            {
                if (checkForPrincess(_BlockList[brow][bcol], MatchFoundBlocks, "/", 0))
                {
                    if (m != null && m.Find("TopMask") != null)
                    {
                        m.Find("TopMask").gameObject.SetActive(true);
                        // The top mask is snapped to the stopping cell's world position and then
                        // raised by half of ObjectBaseScale, so its edge lines up with that cell's
                        // top.
                        m.Find("TopMask").position = _BlockList[brow][bcol]._Block.position;
                        m.Find("TopMask").localPosition = new Vector3(m.Find("TopMask").localPosition.x, m.Find("TopMask").localPosition.y + ObjectBaseScale / 2, -1.8f);
                    }
                    break;
                }

                bcol += 1;
                brow -= 1;
            }
            bcol = 0;
            brow = 0;
            bcol = b._ColumnID;
            brow = b._RowID;
            // Walks down-left from b's own cell, so b is passed to checkForPrincess by both walks.
            // The direction argument 1 marks this lower half; the upper half passes 0.
            while (bcol >= 0 && brow < TakeBoundry.LowerBoundry)
            {
                if (checkForPrincess(_BlockList[brow][bcol], MatchFoundBlocks, "/", 1))
                {
                    if (m != null && m.Find("BottomMask") != null)
                    {
                        m.Find("BottomMask").gameObject.SetActive(true);
                        m.Find("BottomMask").position = _BlockList[brow][bcol]._Block.position;
                        // The bottom mask is lowered by half of ObjectBaseScale from the stopping
                        // cell, mirroring the top mask.
                        m.Find("BottomMask").localPosition = new Vector3(m.Find("BottomMask").localPosition.x, m.Find("BottomMask").localPosition.y - ObjectBaseScale / 2, -1.8f);
                    }
                    break;
                }
                bcol -= 1;
                brow += 1;
            }
        }
        else
        {
            int bcol = 0, brow = 0;
            bcol = b._ColumnID;
            brow = b._RowID;
            // The non-quest lower row bound is inclusive. With CurrentBoard 1 it is row 0.
            while (bcol < TotalColumnCount && brow >= (GamePlayUI.instance.CurrentBoard - 1) * 9)
            {
                if (checkForPrincess(_BlockList[brow][bcol], MatchFoundBlocks, "/", 0))
                {
                    if (m != null && m.Find("TopMask") != null)
                    {
                        m.Find("TopMask").gameObject.SetActive(true);
                        m.Find("TopMask").position = _BlockList[brow][bcol]._Block.position;
                        m.Find("TopMask").localPosition = new Vector3(m.Find("TopMask").localPosition.x, m.Find("TopMask").localPosition.y + ObjectBaseScale / 2, -1.8f);
                    }
                    break;
                }

                bcol += 1;
                brow -= 1;
            }
            bcol = 0;
            brow = 0;
            bcol = b._ColumnID;
            brow = b._RowID;
            // The upper row bound here is exclusive. With CurrentBoard 1 the walk stops before row
            // TotalRowCount.
            while (bcol >= 0 && brow < TotalRowCount + (GamePlayUI.instance.CurrentBoard - 1) * 9)
            {
                if (checkForPrincess(_BlockList[brow][bcol], MatchFoundBlocks, "/", 1))
                {
                    if (m != null && m.Find("BottomMask") != null)
                    {
                        m.Find("BottomMask").gameObject.SetActive(true);
                        m.Find("BottomMask").position = _BlockList[brow][bcol]._Block.position;
                        m.Find("BottomMask").localPosition = new Vector3(m.Find("BottomMask").localPosition.x, m.Find("BottomMask").localPosition.y - ObjectBaseScale / 2, -1.8f);
                    }
                    break;
                }
                bcol -= 1;
                brow += 1;
            }
        }
        // A splash starts only when this call spawned a particle with a colour above 0. A skipped
        // diagonal, a name digit of 0, or a ColorComb entry of 0 all leave x at 0.
        if (x > 0)
        {
            StartCoroutine(callSmallSplahAnim(MatchFoundBlocks, x));
        }
    }
    /// <summary>
    /// Counterpart of getRightLines for the "\" diagonal. It walks up-left, then down-right, and
    /// records sources in LeftWithRays.
    /// </summary>
    void getLeftLines(BlockManager b, List<BlockManager> MatchFoundBlocks)
    {
        int x = 0;
        Transform m = null;
        // The test reduces to o.col − o.row == b.col − b.row, meaning the same "\" diagonal.
        // Example: b at row 4, col 2 (difference −2) is skipped if LeftWithRays holds row 3, col
        // 1.
        if (!LeftWithRays.Exists(o => o._ColumnID == b._ColumnID - (b._RowID - o._RowID)))
        {
            LeftWithRays.Add(b);
            if (b._Candy != null)
            {
                x = int.Parse(b._Candy.name.Substring(6, 1));
                m = ParticleSpawner.ParticlePool.Spawn("stripe_blast_" + x);
                if ((bool)m.Find("TopMask"))
                {
                    m.Find("TopMask").localPosition = new Vector3(0, 15, -1.8f);
                    m.Find("BottomMask").localPosition = new Vector3(0, -15, -1.8f);
                    m.Find("TopMask").gameObject.SetActive(false);
                    m.Find("BottomMask").gameObject.SetActive(false);
                }

            }
            else
            {
                x = GameProcess.instance.ColorComb[UnityEngine.Random.Range(0, GameProcess.instance.ColorComb.Count)];
                m = ParticleSpawner.ParticlePool.Spawn("stripe_blast_" + x);
                if ((bool)m.Find("TopMask"))
                {
                    m.Find("TopMask").localPosition = new Vector3(0, 15, -1.8f);
                    m.Find("BottomMask").localPosition = new Vector3(0, -15, -1.8f);
                    m.Find("TopMask").gameObject.SetActive(false);
                    m.Find("BottomMask").gameObject.SetActive(false);
                }

            }
            m.transform.position = new Vector3(b._Block.transform.position.x * aspectDiff, b._Block.transform.position.y * aspectDiff, b._Block.transform.position.z - 0.55f);
            // Parent at +45 degrees, child at −45 degrees: the mirror image of the "/" particle.
            m.transform.localRotation = Quaternion.Euler(new Vector3(0, 0, 45));
            m.transform.Find("stripe_parent/Candy_5_Stripe_Up").localRotation = Quaternion.Euler(new Vector3(0, 0, -45));
            StartCoroutine(BlackBgAnim());
        }
        if (LevelReader.instance.CheckQuestMode)
        {
            int bcol = 0, brow = 0;
            bcol = b._ColumnID;
            brow = b._RowID;
            // Moves diagonally up and left; the walk ends at column 0 or the top row bound,
            // whichever comes first.
            while (bcol >= 0 && brow >= TakeBoundry.HigherBoundry)
            {
                if (checkForPrincess(_BlockList[brow][bcol], MatchFoundBlocks, "\\", 0))
                {
                    if (m != null && m.Find("TopMask") != null)
                    {
                        m.Find("TopMask").gameObject.SetActive(true);
                        m.Find("TopMask").position = _BlockList[brow][bcol]._Block.position;
                        m.Find("TopMask").localPosition = new Vector3(m.Find("TopMask").localPosition.x, m.Find("TopMask").localPosition.y + ObjectBaseScale / 2, -1.8f);
                    }
                    break;
                }

                bcol -= 1;
                brow -= 1;
            }
            bcol = 0;
            brow = 0;
            bcol = b._ColumnID;
            brow = b._RowID;
            // Moves diagonally down and right; the walk ends at TotalColumnCount or the lower row
            // bound.
            while (bcol < TotalColumnCount && brow < TakeBoundry.LowerBoundry)
            {
                if (checkForPrincess(_BlockList[brow][bcol], MatchFoundBlocks, "\\", 1))
                {
                    if (m != null && m.Find("BottomMask") != null)
                    {
                        m.Find("BottomMask").gameObject.SetActive(true);
                        m.Find("BottomMask").position = _BlockList[brow][bcol]._Block.position;
                        m.Find("BottomMask").localPosition = new Vector3(m.Find("BottomMask").localPosition.x, m.Find("BottomMask").localPosition.y - ObjectBaseScale / 2, -1.8f);
                    }
                    break;
                }
                bcol += 1;
                brow += 1;
            }
        }
        else
        {
            int bcol = 0, brow = 0;
            bcol = b._ColumnID;
            brow = b._RowID;
            while (bcol >= 0 && brow >= (GamePlayUI.instance.CurrentBoard - 1) * 9)
            {
                if (checkForPrincess(_BlockList[brow][bcol], MatchFoundBlocks, "\\", 0))
                {
                    if (m != null && m.Find("TopMask") != null)
                    {
                        m.Find("TopMask").gameObject.SetActive(true);
                        m.Find("TopMask").position = _BlockList[brow][bcol]._Block.position;
                        m.Find("TopMask").localPosition = new Vector3(m.Find("TopMask").localPosition.x, m.Find("TopMask").localPosition.y + ObjectBaseScale / 2, -1.8f);
                    }
                    break;
                }

                bcol -= 1;
                brow -= 1;
            }
            bcol = 0;
            brow = 0;
            bcol = b._ColumnID;
            brow = b._RowID;
            while (bcol < TotalColumnCount && brow < TotalRowCount + (GamePlayUI.instance.CurrentBoard - 1) * 9)
            {
                if (checkForPrincess(_BlockList[brow][bcol], MatchFoundBlocks, "\\", 1))
                {
                    if (m != null && m.Find("BottomMask") != null)
                    {
                        m.Find("BottomMask").gameObject.SetActive(true);
                        m.Find("BottomMask").position = _BlockList[brow][bcol]._Block.position;
                        m.Find("BottomMask").localPosition = new Vector3(m.Find("BottomMask").localPosition.x, m.Find("BottomMask").localPosition.y - ObjectBaseScale / 2, -1.8f);
                    }
                    break;
                }
                bcol += 1;
                brow += 1;
            }
        }
        if (x > 0)
        {
            StartCoroutine(callSmallSplahAnim(MatchFoundBlocks, x));

        }
    }

    /// <summary>
    /// Fires both diagonals from b in two passes. Each pass has its own dedup list, its own
    /// particle spawn and its own pair of walks. The variables d, z, bcol and brow are shared
    /// between the passes.
    /// </summary>
    void getCrossLines(BlockManager b, List<BlockManager> MatchFoundBlocks)
    {
        int bcol = 0, brow = 0;
        int z = 0;
        Transform d = null;
        // The first pass checks and records RightWithRays. Its walks below pass "\" with +45 and
        // −45 rotations.
        if (!RightWithRays.Exists(o => o._ColumnID == b._ColumnID + (b._RowID - o._RowID)))
        {
            RightWithRays.Add(b);
            if (b._Candy != null)
            {
                z = int.Parse(b._Candy.name.Substring(6, 1));
                d = ParticleSpawner.ParticlePool.Spawn("stripe_blast_" + z);
                if ((bool)d.Find("TopMask"))
                {
                    d.Find("TopMask").localPosition = new Vector3(0, 15, -1.8f);
                    d.Find("BottomMask").localPosition = new Vector3(0, -15, -1.8f);
                    d.Find("TopMask").gameObject.SetActive(false);
                    d.Find("BottomMask").gameObject.SetActive(false);
                }

            }
            else
            {

                z = GameProcess.instance.ColorComb[UnityEngine.Random.Range(0, GameProcess.instance.ColorComb.Count)];
                d = ParticleSpawner.ParticlePool.Spawn("stripe_blast_" + z);
                if ((bool)d.Find("TopMask"))
                {
                    d.Find("TopMask").localPosition = new Vector3(0, 15, -1.8f);
                    d.Find("BottomMask").localPosition = new Vector3(0, -15, -1.8f);
                    d.Find("TopMask").gameObject.SetActive(false);
                    d.Find("BottomMask").gameObject.SetActive(false);
                }

            }
            d.transform.position = new Vector3(b._Block.transform.position.x * aspectDiff, b._Block.transform.position.y * aspectDiff, b._Block.transform.position.z - 0.55f);

            d.transform.localRotation = Quaternion.Euler(new Vector3(0, 0, 45));
            d.transform.Find("stripe_parent/Candy_5_Stripe_Up").localRotation = Quaternion.Euler(new Vector3(0, 0, -45));
            StartCoroutine(BlackBgAnim());
        }

        if (LevelReader.instance.CheckQuestMode)
        {
            bcol = 0;
            brow = 0;
            bcol = b._ColumnID;
            brow = b._RowID;
            // Up-left walk for the first pass, bounded by the same quest or board row limits as
            // the single-direction methods.
            while (bcol >= 0 && brow >= TakeBoundry.HigherBoundry)
            {
                if (checkForPrincess(_BlockList[brow][bcol], MatchFoundBlocks, "\\", 0))
                {
                    if (d != null && d.Find("TopMask") != null)
                    {
                        d.Find("TopMask").gameObject.SetActive(true);
                        d.Find("TopMask").position = _BlockList[brow][bcol]._Block.position;
                        d.Find("TopMask").localPosition = new Vector3(d.Find("TopMask").localPosition.x, d.Find("TopMask").localPosition.y + ObjectBaseScale / 2, -1.8f);
                    }
                    break;
                }

                bcol -= 1;
                brow -= 1;
            }
            bcol = 0;
            brow = 0;
            bcol = b._ColumnID;
            brow = b._RowID;
            // Down-right walk for the first pass.
            while (bcol < TotalColumnCount && brow < TakeBoundry.LowerBoundry)
            {
                if (checkForPrincess(_BlockList[brow][bcol], MatchFoundBlocks, "\\", 1))
                {
                    if (d != null && d.Find("BottomMask") != null)
                    {
                        d.Find("BottomMask").gameObject.SetActive(true);
                        d.Find("BottomMask").position = _BlockList[brow][bcol]._Block.position;
                        d.Find("BottomMask").localPosition = new Vector3(d.Find("BottomMask").localPosition.x, d.Find("BottomMask").localPosition.y - ObjectBaseScale / 2, -1.8f);
                    }
                    break;
                }
                bcol += 1;
                brow += 1;
            }
        }
        else
        {
            bcol = 0;
            brow = 0;
            bcol = b._ColumnID;
            brow = b._RowID;
            while (bcol >= 0 && brow >= (GamePlayUI.instance.CurrentBoard - 1) * 9)
            {
                if (checkForPrincess(_BlockList[brow][bcol], MatchFoundBlocks, "\\", 0))
                {
                    if (d != null && d.Find("TopMask") != null)
                    {
                        d.Find("TopMask").gameObject.SetActive(true);
                        d.Find("TopMask").position = _BlockList[brow][bcol]._Block.position;
                        d.Find("TopMask").localPosition = new Vector3(d.Find("TopMask").localPosition.x, d.Find("TopMask").localPosition.y + ObjectBaseScale / 2, -1.8f);
                    }
                    break;
                }

                bcol -= 1;
                brow -= 1;
            }
            bcol = 0;
            brow = 0;
            bcol = b._ColumnID;
            brow = b._RowID;
            while (bcol < TotalColumnCount && brow < TotalRowCount + (GamePlayUI.instance.CurrentBoard - 1) * 9)
            {
                if (checkForPrincess(_BlockList[brow][bcol], MatchFoundBlocks, "\\", 1))
                {
                    if (d != null && d.Find("BottomMask") != null)
                    {
                        d.Find("BottomMask").gameObject.SetActive(true);
                        d.Find("BottomMask").position = _BlockList[brow][bcol]._Block.position;
                        d.Find("BottomMask").localPosition = new Vector3(d.Find("BottomMask").localPosition.x, d.Find("BottomMask").localPosition.y - ObjectBaseScale / 2, -1.8f);
                    }
                    break;
                }
                bcol += 1;
                brow += 1;
            }
        }
        // The first pass's splash uses z before it is cleared.
        if (z > 0)
        {
            StartCoroutine(callSmallSplahAnim(MatchFoundBlocks, z));
        }
        // z is cleared so the second splash depends only on the second pass. d is not cleared, so
        // when the second dedup check skips, the mask updates in the following walks apply to the
        // first pass's particle.
        z = 0;
        // The second pass checks and records LeftWithRays. Its walks below pass "/" with −45 and
        // +45 rotations.
        if (!LeftWithRays.Exists(o => o._ColumnID == b._ColumnID - (b._RowID - o._RowID)))
        {
            LeftWithRays.Add(b);
            if (b._Candy != null)
            {
                z = int.Parse(b._Candy.name.Substring(6, 1));
                d = ParticleSpawner.ParticlePool.Spawn("stripe_blast_" + z);
                if ((bool)d.Find("TopMask"))
                {
                    d.Find("TopMask").localPosition = new Vector3(0, 15, -1.8f);
                    d.Find("BottomMask").localPosition = new Vector3(0, -15, -1.8f);
                    d.Find("TopMask").gameObject.SetActive(false);
                    d.Find("BottomMask").gameObject.SetActive(false);
                }

            }
            else
            {

                z = GameProcess.instance.ColorComb[UnityEngine.Random.Range(0, GameProcess.instance.ColorComb.Count)];
                d = ParticleSpawner.ParticlePool.Spawn("stripe_blast_" + z);
                if ((bool)d.Find("TopMask"))
                {
                    d.Find("TopMask").localPosition = new Vector3(0, 15, -1.8f);
                    d.Find("BottomMask").localPosition = new Vector3(0, -15, -1.8f);
                    d.Find("TopMask").gameObject.SetActive(false);
                    d.Find("BottomMask").gameObject.SetActive(false);
                }

            }
            d.transform.position = new Vector3(b._Block.transform.position.x * aspectDiff, b._Block.transform.position.y * aspectDiff, b._Block.transform.position.z - 0.55f);
            d.transform.localRotation = Quaternion.Euler(new Vector3(0, 0, -45));
            d.transform.Find("stripe_parent/Candy_5_Stripe_Up").localRotation = Quaternion.Euler(new Vector3(0, 0, 45));
            StartCoroutine(BlackBgAnim());
        }

        if (LevelReader.instance.CheckQuestMode)
        {
            bcol = 0;
            brow = 0;
            bcol = b._ColumnID;
            brow = b._RowID;

            // Up-right walk for the second pass.
            while (bcol < TotalColumnCount && brow >= TakeBoundry.HigherBoundry)
            {
                if (checkForPrincess(_BlockList[brow][bcol], MatchFoundBlocks, "/", 0))
                {
                    if (d != null && d.Find("TopMask") != null)
                    {
                        d.Find("TopMask").gameObject.SetActive(true);
                        d.Find("TopMask").position = _BlockList[brow][bcol]._Block.position;
                        d.Find("TopMask").localPosition = new Vector3(d.Find("TopMask").localPosition.x, d.Find("TopMask").localPosition.y + ObjectBaseScale / 2, -1.8f);
                    }
                    break;
                }

                bcol += 1;
                brow -= 1;
            }
            bcol = 0;
            brow = 0;
            bcol = b._ColumnID;
            brow = b._RowID;
            // Down-left walk for the second pass.
            while (bcol >= 0 && brow < TakeBoundry.LowerBoundry)
            {
                if (checkForPrincess(_BlockList[brow][bcol], MatchFoundBlocks, "/", 1))
                {
                    if (d != null && d.Find("BottomMask") != null)
                    {
                        d.Find("BottomMask").gameObject.SetActive(true);
                        d.Find("BottomMask").position = _BlockList[brow][bcol]._Block.position;
                        d.Find("BottomMask").localPosition = new Vector3(d.Find("BottomMask").localPosition.x, d.Find("BottomMask").localPosition.y - ObjectBaseScale / 2, -1.8f);
                    }
                    break;
                }

                bcol -= 1;
                brow += 1;
            }
        }
        else
        {
            bcol = 0;
            brow = 0;
            bcol = b._ColumnID;
            brow = b._RowID;

            while (bcol < TotalColumnCount && brow >= (GamePlayUI.instance.CurrentBoard - 1) * 9)
            {
                if (checkForPrincess(_BlockList[brow][bcol], MatchFoundBlocks, "/", 0))
                {
                    if (d != null && d.Find("TopMask") != null)
                    {
                        d.Find("TopMask").gameObject.SetActive(true);
                        d.Find("TopMask").position = _BlockList[brow][bcol]._Block.position;
                        d.Find("TopMask").localPosition = new Vector3(d.Find("TopMask").localPosition.x, d.Find("TopMask").localPosition.y + ObjectBaseScale / 2, -1.8f);
                    }
                    break;
                }

                bcol += 1;
                brow -= 1;
            }
            bcol = 0;
            brow = 0;
            bcol = b._ColumnID;
            brow = b._RowID;
            while (bcol >= 0 && brow < TotalRowCount + (GamePlayUI.instance.CurrentBoard - 1) * 9)
            {
                if (checkForPrincess(_BlockList[brow][bcol], MatchFoundBlocks, "/", 1))
                {
                    if (d != null && d.Find("BottomMask") != null)
                    {
                        d.Find("BottomMask").gameObject.SetActive(true);
                        d.Find("BottomMask").position = _BlockList[brow][bcol]._Block.position;
                        d.Find("BottomMask").localPosition = new Vector3(d.Find("BottomMask").localPosition.x, d.Find("BottomMask").localPosition.y - ObjectBaseScale / 2, -1.8f);
                    }
                    break;
                }

                bcol -= 1;
                brow += 1;
            }
        }
        if (z > 0)
        {
            StartCoroutine(callSmallSplahAnim(MatchFoundBlocks, z));
        }
    }
    /// <summary>
    /// Dims the screen briefly for a stripe blast. Because shownBlackBg is set and nothing here
    /// clears it, later calls return at once until the flag is set false again. This file starts
    /// this routine once for each spawned particle, so a cross blast dims only once.
    /// </summary>
    IEnumerator BlackBgAnim()
    {
        if (!shownBlackBg)
        {
            shownBlackBg = true;
            // Puts the overlay at local z 1 before fading it in, then waits 0.4 ×
            // TimeDecreaseFactor seconds before fading it out.
            GamePlayUI.instance.BlackBG.transform.localPosition = new Vector3(0, 0, 1);
            GamePlayUI.instance.BlackBG.FadeInAlpha(0.2f, 0.7f);
            yield return new WaitForSeconds(TimeDecreaseFactor * 0.4f);
            GamePlayUI.instance.BlackBG.FadeOutAlpha(0.3f, 0f);
        }
    }
    /// <summary>
    /// Same body as BlackBgAnim and the same shownBlackBg flag, so whichever of the two runs first
    /// blocks the other.
    /// </summary>
    IEnumerator BlackBgAnimForSurprise()
    {
        if (!shownBlackBg)
        {
            shownBlackBg = true;
            GamePlayUI.instance.BlackBG.transform.localPosition = new Vector3(0, 0, 1);
            GamePlayUI.instance.BlackBG.FadeInAlpha(0.2f, 0.7f);
            yield return new WaitForSeconds(TimeDecreaseFactor * 0.4f);
            GamePlayUI.instance.BlackBG.FadeOutAlpha(0.3f, 0f);
        }
    }
    /// <summary>
    /// Shows Power_Active_Sky with the overlay for a fixed 4.0 × TimeDecreaseFactor seconds (2.5
    /// plus 1.5), then hides the sky and fades the overlay out. It does not check or set
    /// shownBlackBg, so it can overlap the stripe dimming.
    /// </summary>
    IEnumerator BlackBgAnimForButterfly(int mode, string color1 = "0", string color2 = "0")
    {
        GamePlayUI.instance.Power_Active_Sky.SetActive(true);
        // Places the overlay at local z 0.21, nearer than the z 1 used by the stripe dimming.
        GamePlayUI.instance.BlackBG.transform.localPosition = new Vector3(0, 0, .21f);
        GamePlayUI.instance.BlackBG.FadeInAlpha(0.3f, 0.7f);
        yield return new WaitForSeconds(TimeDecreaseFactor * 2.5f);
        yield return new WaitForSeconds(TimeDecreaseFactor * 1.5f);
        GamePlayUI.instance.Power_Active_Sky.SetActive(false);
        GamePlayUI.instance.BlackBG.FadeOutAlpha(0.3f, 0f);

    }
}
