/*
 * Plays the ripple animations that sweep across the candy grid. A row sweep and a column sweep are
 * each a coroutine that walks outward from a source block one step per short wait. For every
 * neighbour they reach at a fixed offset, they bounce its candy with iTween, reveal it with a
 * launch animation, or downgrade the block. callWaveOnStart sets the shared row range Departure
 * and Boarding, then fires eight staggered pairs of sweeps for the level-start reveal.
 * getVerticalLine spawns a pooled stripe blast for a column, clips it with mask objects and starts
 * a column sweep one column away. effectRow and the two OnTransitionComplete callbacks form a
 * two-leg move, out by movepos and back.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using LannoLin;
using LannoLin.Controllers;
using DG.Tweening;

public partial class GamePlay : MonoBehaviour
{
    #region "Method: Coroutine rowWaveEffect()"
    /// <summary>
    /// Show Rippling effect
    /// Row Based Candy Landings
    /// </summary>
    IEnumerator rowWaveEffect(BlockManager b, int No, float delay, bool doFroze = false, bool doSuger = false, bool fromStart = false)
    {
        // The start delay and every step wait are multiplied by TimeDecreaseFactor, so that one
        // factor speeds up or slows the whole ripple.
        yield return new WaitForSeconds(TimeDecreaseFactor * delay);
        float newDelay = 0f;
        int up = 0, down = 0;
        GameObject can = null;
        BlockManager block = null;
        // With doSuger each step waits 0.07 instead of 0.02 of scaled time, giving the slower
        // level-start pace.
        if (doSuger)
            newDelay = 0.05f;

        // The counter i runs over the rows Departure to Boarding - 1 only as a step count, and
        // columns are taken from i - Departure. Example outside quest mode on board 2 (Departure
        // 9) with source column 4: i 9 gives up 4, i 10 gives up 3 and down 5, and i 11 gives up 2
        // and down 6.
        for (int i = Departure; i < Boarding; i++)
        {
            yield return new WaitForSeconds(TimeDecreaseFactor * (newDelay + 0.02f));
            // up walks left from the source column, one column per step.
            up = b._ColumnID - (i - Departure);
            // Handles the row at index _RowID + No while it stays inside the range, passing
            // direction 0 to effectRow.
            if (b._RowID != Boarding - 1 && b._RowID + No < Boarding && up >= 0)
            {
                block = _BlockList[b._RowID + No][up];
                // Blocks that pass hasWaveCandy get their candy animated; with fromStart only the
                // root is revealed afterwards, because effectRow has already activated the candy.
                if (hasWaveCandy(block))
                {
                    can = block._Candy;
                    effectRow(can, 0, doFroze, block, doSuger, fromStart);
                    if (fromStart)
                        launchBlock(block, false);
                }
                else
                {
                    // Other blocks have their candy, if displayable, and their root revealed at
                    // once. In the frozen case can may still hold an earlier candy or null, which
                    // does not matter because the doFroze branch of effectRow works only on the
                    // block.
                    if (fromStart)
                        launchBlock(block, true);
                    if (doFroze)
                        effectRow(can, 0, doFroze, block);
                }
            }
            // Mirror of the step above for the row at _RowID - No, bounded by Departure and using
            // direction 1.
            if (b._RowID != Departure && b._RowID - No >= Departure && up >= 0)
            {
                block = _BlockList[b._RowID - No][up];
                if (hasWaveCandy(block))
                {
                    can = block._Candy;
                    effectRow(can, 1, doFroze, block, doSuger, fromStart);
                    if (fromStart)
                        launchBlock(block, false);
                }
                else
                {
                    if (fromStart)
                        launchBlock(block, true);
                    if (doFroze)
                        effectRow(can, 1, doFroze, block);
                }
            }
            // On the first step down stays 0 and only the source column is handled, so that column
            // is not visited twice.
            if (i != Departure)
            {
                // down walks right: i minus the board's first row, (CurrentBoard - 1) * 9, gives
                // the step count.
                down = b._ColumnID + (i - (GamePlayUI.instance.CurrentBoard - 1) * 9);
                // Same handling as the left side, for the right-hand column, bounded by the last
                // column.
                if (b._RowID != Boarding - 1 && b._RowID + No < Boarding && down <= TotalColumnCount - 1)
                {
                    block = _BlockList[b._RowID + No][down];
                    if (hasWaveCandy(block))
                    {
                        can = block._Candy;
                        effectRow(can, 0, doFroze, block, doSuger, fromStart);
                        if (fromStart)
                            launchBlock(block, false);
                    }
                    else
                    {
                        if (fromStart)
                            launchBlock(block, true);
                        if (doFroze)
                            effectRow(can, 0, doFroze, block);
                    }
                }
                if (b._RowID != Departure && b._RowID - No >= Departure && down <= TotalColumnCount - 1)
                {
                    block = _BlockList[b._RowID - No][down];
                    if (hasWaveCandy(block))
                    {
                        can = block._Candy;
                        effectRow(can, 1, doFroze, block, doSuger, fromStart);
                        if (fromStart)
                            launchBlock(block, false);
                    }
                    else
                    {
                        if (fromStart)
                            launchBlock(block, true);
                        if (doFroze)
                            effectRow(can, 1, doFroze, block);
                    }
                }
            }
            // Stops early once both ends have reached the grid edges; otherwise the loop ends with
            // Boarding.
            if (down >= TotalColumnCount - 1 && up <= 0)
                break;
        }
    }
    #endregion

    #region "Method: Coroutine columnWaveEffect()"
    /// <summary>
    /// Show Rippling effect
    /// Column Based Candy Landings
    /// </summary>
    IEnumerator columnWaveEffect(BlockManager b, int No, float delay, bool doFroze = false, bool doSuger = false, bool fromStart = false)
    {
        // Same timing as rowWaveEffect: a scaled start delay, then 0.02 of scaled time per step,
        // or 0.07 with doSuger.
        yield return new WaitForSeconds(TimeDecreaseFactor * delay);
        float newDelay = 0f;
        int up = 0, down = 0;
        GameObject can = null;
        BlockManager block = null;
        if (doSuger)
            newDelay = 0.05f;

        // Here i is a plain distance: up and down are the rows i before and after the source row,
        // bounded by Departure and Boarding - 1, and the touched columns are _ColumnID + No and
        // _ColumnID - No. Example: source row 12 and i 2 give rows 10 and 14.
        for (int i = 0; i < TotalColumnCount; i++)
        {
            yield return new WaitForSeconds(TimeDecreaseFactor * (newDelay + 0.02f));
            up = b._RowID - i;
            // The column at index + No gets direction 1 in effectColumn and the column at index -
            // No gets 0, the reverse of how rowWaveEffect numbers its two rows.
            if (b._ColumnID != TotalColumnCount - 1 && b._ColumnID + No < TotalColumnCount && up >= Departure)
            {
                block = _BlockList[up][b._ColumnID + No];
                if (hasWaveCandy(block))
                {
                    can = block._Candy;
                    effectColumn(can, 1, doFroze, block, doSuger, fromStart);
                    if (fromStart)
                        launchBlock(block, false);
                }
                else
                {
                    if (fromStart)
                        launchBlock(block, true);
                    if (doFroze)
                        effectColumn(can, 1, doFroze, block);
                }
            }
            if (b._ColumnID != 0 && b._ColumnID - No >= 0 && up >= Departure)
            {
                block = _BlockList[up][b._ColumnID - No];
                if (hasWaveCandy(block))
                {
                    can = block._Candy;
                    effectColumn(can, 0, doFroze, block, doSuger, fromStart);
                    if (fromStart)
                        launchBlock(block, false);
                }
                else
                {
                    if (fromStart)
                        launchBlock(block, true);
                    if (doFroze)
                        effectColumn(can, 0, doFroze, block);
                }
            }
            // At i 0, up already equals the source row, so the downward side starts at 1 to avoid
            // handling that row twice.
            if (i != 0)
            {
                down = b._RowID + i;
                if (b._ColumnID != TotalColumnCount - 1 && b._ColumnID + No < TotalColumnCount && down <= Boarding - 1)
                {
                    block = _BlockList[down][b._ColumnID + No];
                    if (hasWaveCandy(block))
                    {
                        can = block._Candy;
                        effectColumn(can, 1, doFroze, block, doSuger, fromStart);
                        if (fromStart)
                            launchBlock(block, false);
                    }
                    else
                    {
                        if (fromStart)
                            launchBlock(block, true);
                        if (doFroze)
                            effectColumn(can, 1, doFroze, block);
                    }
                }
                if (b._ColumnID != 0 && b._ColumnID - No >= 0 && down <= Boarding - 1)
                {
                    block = _BlockList[down][b._ColumnID - No];
                    if (hasWaveCandy(block))
                    {
                        can = block._Candy;
                        effectColumn(can, 0, doFroze, block, doSuger, fromStart);
                        if (fromStart)
                            launchBlock(block, false);
                    }
                    else
                    {
                        if (fromStart)
                            launchBlock(block, true);
                        if (doFroze)
                            effectColumn(can, 0, doFroze, block);
                    }
                }
            }
            // Ends once both rows have reached Departure and Boarding - 1.
            if (down >= Boarding - 1 && up <= Departure)
                break;
        }
    }
    #endregion

    #region "Methods: wave helpers"
    //Blocks whose candy takes part in the wave animation
    bool hasWaveCandy(BlockManager block)
    {
        // Mathf.Clamp(x, lo, hi) == x acts as a range test: true for block types 42 to 51 or 91 to
        // 93, and only when a candy is attached.
        return block._Candy != null && (block._BlockType == Mathf.Clamp(block._BlockType, 42, 51) || block._BlockType == Mathf.Clamp(block._BlockType, 91, 93));
    }

    //Shows the block root (and optionally its candy) with the launch animation
    void launchBlock(BlockManager block, bool withCandy)
    {
        // The candy is shown only when asked for and when its block type is not listed in
        // BlockCandyNoDisplay.
        if (withCandy && block._Candy != null && !BlockCandyNoDisplay.Contains(block._BlockType))
        {
            block._Candy.SetActive(true);
            block._Candy.GetComponent<Animator>().SetTrigger("launchAnim");
        }
        Transform root = block._Block.Find("root");
        // The root's launch animation fires only when the root is first shown; an already active
        // root is left alone, so overlapping waves do not replay it.
        if (!root.gameObject.activeSelf)
        {
            root.gameObject.SetActive(true);
            root.GetComponent<Animator>().SetTrigger("launchAnim");
        }
    }
    #endregion

    #region "Method: getVerticalLine()"
	/// <summary>
	/// Gets the v line.
	/// </summary>
	/// <param name="b">B.</param>
	/// <param name="MatchFoundBlocks">Match found blocks.</param>
	void getVerticalLine(BlockManager b, List<BlockManager> MatchFoundBlocks) {
        int candyNo = 0;
        Transform Blast = null;
		// colsWithRays makes the blast appear once per column. A repeat call for the same column
		// leaves Blast null and candyNo 0, so masks and splashes are skipped, but the mask scan
		// and the wave still run.
		if(!colsWithRays.Contains(b._ColumnID)){
			colsWithRays.Add(b._ColumnID);
			if(b._Candy != null) {
				// The colour number is the single character at index 6 of the candy name; the name
				// must have a digit there or int.Parse throws.
				candyNo = int.Parse(b._Candy.name.Substring(6, 1));
                Blast = ParticleSpawner.ParticlePool.Spawn("stripe_blast_"+candyNo);
				// Masks are reset to 15 units above and below the blast and hidden, because a
				// pooled blast may still carry positions from an earlier use.
				if(Blast.Find("TopMask")){
						Blast.Find("TopMask").localPosition = new Vector3(0f, 15f, -1.8f);
						Blast.Find("BottomMask").localPosition = new Vector3(0f, -15f, -1.8f);
                        Blast.Find("TopMask").gameObject.SetActive(false);
                        Blast.Find("BottomMask").gameObject.SetActive(false);
                    } 
			} else { //Random Animal Animations
				// Without a candy, a colour is picked at random from ColorComb.
				candyNo = GameProcess.instance.ColorComb[Random.Range(0,GameProcess.instance.ColorComb.Count)];
                //Activate animation
                Blast = ParticleSpawner.ParticlePool.Spawn("stripe_blast_"+candyNo);
				if(Blast.Find("TopMask")){
						Blast.Find("TopMask").localPosition = new Vector3(0f, 15f, -1.8f);
						Blast.Find("BottomMask").localPosition = new Vector3(0f, -15f, -1.8f);
                        Blast.Find("TopMask").gameObject.SetActive(false);
                        Blast.Find("BottomMask").gameObject.SetActive(false);
                    }
			}
			// The block's x and y are scaled by aspectDiff, and the blast sits 0.55 in front of
			// the block.
			Blast.position = new Vector3(b._Block.position.x * aspectDiff, b._Block.position.y * aspectDiff, b._Block.position.z - 0.55f);
			Blast.localRotation = Quaternion.Euler(new Vector3(0f, 0f, 0f));
            Blast.Find("stripe_parent").Find("Candy_5_Stripe_Up").localRotation = Quaternion.Euler(new Vector3(0f, 0f, 0f));

            StartCoroutine(BlackBgAnim());
		}
		// Scan bounds: quest mode uses TakeBoundry; otherwise the scan uses the current board's
		// rows, starting at (CurrentBoard - 1) * 9 and spanning TotalRowCount rows.
		if(LevelReader.instance.CheckQuestMode){
			// Walks toward lower row indices from the source row. The first block for which
			// checkForPrincess returns true stops the scan, and if a blast exists TopMask is moved
			// there and raised half an ObjectBaseScale, clipping the stripe at that block.
			for (int j = b._RowID; j >= TakeBoundry.HigherBoundry; --j){
				if(checkForPrincess(_BlockList[j][b._ColumnID], MatchFoundBlocks, "V", 0)){
					if(Blast != null && Blast.Find("TopMask") != null){
							Blast.Find("TopMask").gameObject.SetActive(true);
							Blast.Find("TopMask").position = _BlockList[j][b._ColumnID]._Block.position;
							Blast.Find("TopMask").localPosition = new Vector3(Blast.Find("TopMask").localPosition.x, Blast.Find("TopMask").localPosition.y + ObjectBaseScale / 2, -1.8f);
                        }
					break;
				}
			}
			// Same scan toward higher row indices with direction 1, placing BottomMask half an
			// ObjectBaseScale below the stopping block.
			for (int j = b._RowID; j < TakeBoundry.LowerBoundry; ++j){
				if(checkForPrincess(_BlockList[j][b._ColumnID], MatchFoundBlocks, "V", 1)){
					if(Blast != null && Blast.Find("BottomMask") != null){
						Blast.Find("BottomMask").gameObject.SetActive(true);
						Blast.Find("BottomMask").position = _BlockList[j][b._ColumnID]._Block.position;
						Blast.Find("BottomMask").localPosition = new Vector3(Blast.Find("BottomMask").localPosition.x, Blast.Find("BottomMask").localPosition.y - ObjectBaseScale / 2, -1.8f);
                        }
					break;
				}
			}
		} else {
			for (int j = b._RowID; j >= (GamePlayUI.instance.CurrentBoard - 1) * 9; --j) {
				if(checkForPrincess(_BlockList[j][b._ColumnID], MatchFoundBlocks, "V", 0)){
					if(Blast != null && Blast.Find("TopMask") != null){
							Blast.Find("TopMask").gameObject.SetActive(true);
							Blast.Find("TopMask").position = _BlockList[j][b._ColumnID]._Block.position;
							Blast.Find("TopMask").localPosition = new Vector3(Blast.Find("TopMask").localPosition.x, Blast.Find("TopMask").localPosition.y + ObjectBaseScale / 2, -1.8f);
                        }
					break;
				}
			}
			for (int j = b._RowID; j < TotalRowCount + (GamePlayUI.instance.CurrentBoard - 1) * 9; ++j) {
				if(checkForPrincess(_BlockList[j][b._ColumnID], MatchFoundBlocks, "V", 1)){
					if(Blast != null && Blast.Find("BottomMask") != null){
						Blast.Find("BottomMask").gameObject.SetActive(true);
						Blast.Find("BottomMask").position = _BlockList[j][b._ColumnID]._Block.position;
						Blast.Find("BottomMask").localPosition = new Vector3(Blast.Find("BottomMask").localPosition.x, Blast.Find("BottomMask").localPosition.y - ObjectBaseScale / 2, -1.8f);
                        }
					break;
				}
			}
		}

        // Splashes need a colour number, so they start only when candyNo was set above.
        if (candyNo > 0)
            StartCoroutine(callSmallSplahAnim(MatchFoundBlocks, candyNo));
		// The column sweep uses offset 1, so it ripples the columns next to the stripe, reading
		// Departure and Boarding as they were last set.
		StartCoroutine(columnWaveEffect(b, 1, 0.0f));
	}
    #endregion

    #region "Method: Coroutine callSmallSplahAnim()"
    //Small Particle Splashes at random blocks of the match
    IEnumerator callSmallSplahAnim(List<BlockManager> MatchFoundBlocks, int candyNo = 1) {
        // Waits 0.3 of scaled time so the splashes follow the blast.
        yield return new WaitForSeconds(TimeDecreaseFactor * 0.3f);

        Transform BallonBlast;

        BallonBlast = ParticleSpawner.ParticlePool.Spawn("small_splash_"+candyNo);
        // Each splash is parented to a random matched block and shifted up to half a unit in x.
        // Integer Random.Range excludes its upper bound, so the index is valid for a non-empty
        // list.
        BallonBlast.SetParent(MatchFoundBlocks[UnityEngine.Random.Range(0, MatchFoundBlocks.Count)]._Block);
        if (BallonBlast != null) {
            BallonBlast.transform.localPosition = new Vector3(UnityEngine.Random.Range(-0.5f, 0.5f), 0f, -0.02f);
        }

        // Lists of three or more blocks get two extra splashes, three in total.
        if(MatchFoundBlocks.Count > 2)
        {
            BallonBlast = ParticleSpawner.ParticlePool.Spawn("small_splash_" + candyNo);
            BallonBlast.SetParent(MatchFoundBlocks[UnityEngine.Random.Range(0, MatchFoundBlocks.Count)]._Block);
            if (BallonBlast != null)
            {
                BallonBlast.transform.localPosition = new Vector3(UnityEngine.Random.Range(-0.5f, 0.5f), 0f, -0.02f);
            }

            BallonBlast = ParticleSpawner.ParticlePool.Spawn("small_splash_" + candyNo);
            BallonBlast.SetParent(MatchFoundBlocks[UnityEngine.Random.Range(0, MatchFoundBlocks.Count)]._Block);
            if (BallonBlast != null)
            {
                BallonBlast.transform.localPosition = new Vector3(UnityEngine.Random.Range(-0.5f, 0.5f), 0f, -0.02f);
            }
        }
    }
    #endregion

    #region "Method: void callWaveOnStart(...)"
    public void callWaveOnStart(BlockManager b1)
    {
        // Departure and Boarding are fields read at every step of both sweeps, so they are set
        // before any sweep starts.
        if (LevelReader.instance.CheckQuestMode)
        {
            Departure = TakeBoundry.HigherBoundry;
            Boarding = TakeBoundry.LowerBoundry;
        }
        else
        {
            // Example: board 2 gives rows from 9 up to, but not including, TotalRowCount + 9.
            Departure = (GamePlayUI.instance.CurrentBoard - 1) * 9;
            Boarding = TotalRowCount + (GamePlayUI.instance.CurrentBoard - 1) * 9;
        }
        // Eight rings at offsets 1 to 8 start 0.07 apart, each made of a column sweep and a row
        // sweep. doSuger sets the slower pace and fromStart reveals hidden candies and roots; ring
        // 4, for example, starts after 0.21 times TimeDecreaseFactor.
        StartCoroutine(columnWaveEffect(b1, 1, 0.0f, false, true, true));
        StartCoroutine(rowWaveEffect(b1, 1, 0.0f, false, true, true));
        StartCoroutine(columnWaveEffect(b1, 2, 0.07f, false, true, true));
		StartCoroutine(rowWaveEffect(b1, 2, 0.07f, false, true, true));
		StartCoroutine(columnWaveEffect(b1, 3, 0.14f, false, true, true));
		StartCoroutine(rowWaveEffect(b1, 3, 0.14f, false, true, true));
		StartCoroutine(columnWaveEffect(b1, 4, 0.21f, false, true, true));
		StartCoroutine(rowWaveEffect(b1, 4, 0.21f, false, true, true));
		StartCoroutine(columnWaveEffect(b1, 5, 0.28f, false, true, true));
		StartCoroutine(rowWaveEffect(b1, 5, 0.28f, false, true, true));
		StartCoroutine(columnWaveEffect(b1, 6, 0.35f, false, true, true));
		StartCoroutine(rowWaveEffect(b1, 6, 0.35f, false, true, true));
		StartCoroutine(columnWaveEffect(b1, 7, 0.42f, false, true, true));
		StartCoroutine(rowWaveEffect(b1, 7, 0.42f, false, true, true));
		StartCoroutine(columnWaveEffect(b1, 8, 0.49f, false, true, true));
		StartCoroutine(rowWaveEffect(b1, 8, 0.49f, false, true, true));

		// The start sound plays only with sound on, outside quest mode and when no help screen is
		// up.
		if(AudioManager.isSoundEnabled && !LevelReader.instance.CheckQuestMode && !GamePlayUI.instance.isHelpOnScreen){ 
			PlayClipWithoutDelay(GamePlaySounds.instance.LevelstartCandyAnimation);
		}
    }
    #endregion

    #region "Method: void effectRow(...)"
    void effectRow(GameObject g, int No, bool doFroze = false, BlockManager b = null, bool doSuger = false, bool fromStart = false)
    {
        // Without doFroze the candy is animated; with it the block is downgraded instead and g is
        // not used.
        if (!doFroze)
        {
            iTween itl = null;
            if (null != g && g.GetComponent<iTween>() != null)
                itl = g.GetComponent<iTween>();
            // Skips a missing candy, a candy that still has an iTween on it (a bounce already
            // running), and candies tagged 26 or 35.
            if (itl == null && g != null && g.tag != "26" && g.tag != "35"){
                if (No == 0) {
					if(null != g) {
						// At level start a hidden candy is shown with its launch animation instead
						// of bouncing.
						if(fromStart){
							if(!g.activeSelf){
								g.SetActive(true);
								g.GetComponent<Animator>().SetTrigger("launchAnim");
							}
						} else {
				            // Direction 0 first moves the candy down by movepos, and
				            // OnTransitionComplete2 brings it back up. Meanwhile PunchScale pulses
				            // it, and resetTransforms runs when the pulse ends.
				            iTween.MoveTo(g, iTween.Hash("isLocal", true, "y", g.transform.localPosition.y - movepos, "time", animTime,
				                "easetype", easeString1, "oncomplete", "OnTransitionComplete2", "oncompletetarget", this.gameObject, "oncompleteparams", g));
				            iTween.PunchScale(g, iTween.Hash("isLocal", true, "x", 0.8f, "y", 0.8f, "time", TimeDecreaseFactor * scaleTime,
				                "easeType", "linear", "oncompletetarget", this.gameObject, "oncomplete", "resetTransforms", "oncompleteparams", g));
						}
                    }
                }else {
					if(null != g) {
						if(fromStart){
							if(!g.activeSelf){
								g.SetActive(true);
								g.GetComponent<Animator>().SetTrigger("launchAnim");
							}
						} else {
							// Direction 1 is the mirror: up by movepos first, then
							// OnTransitionComplete1 moves it back down.
							iTween.MoveTo(g, iTween.Hash("isLocal", true, "y", g.transform.localPosition.y + movepos, 
				                "time", TimeDecreaseFactor * animTime, "easetype",
				                easeString1, "oncomplete", "OnTransitionComplete1", "oncompletetarget", this.gameObject, "oncompleteparams", g));
				            iTween.PunchScale(g, iTween.Hash("isLocal", true, "x", 0.8f, "y", 0.8f, "time", TimeDecreaseFactor * scaleTime,
				                "easeType", "linear", "oncompletetarget", this.gameObject, "oncomplete", "resetTransforms", "oncompleteparams", g));
						}
                    }
                }
            }
        } else {
            List<BlockManager> MatchFoundBlocks = new List<BlockManager>();
            // Only types 42 to 51 can join the match list. They join when the candy tag, parsed as
            // an integer, is below 9 or one of 14, 17, 20, 21, 37 or 38, or when there is no
            // candy, and only if the block was not already downgraded.
            if (b._BlockType > 41 && b._BlockType < 52) {
				if ((b._Candy != null ? (int.Parse (b._Candy.tag) < 9 || int.Parse (b._Candy.tag) == 14 || int.Parse (b._Candy.tag) == 17 || int.Parse (b._Candy.tag) == 20
				|| int.Parse (b._Candy.tag) == 21 || int.Parse (b._Candy.tag) == 37 || int.Parse (b._Candy.tag) == 38):true) && !downgradedBlocks.Contains (b)) {
		                MatchFoundBlocks.Add(b);
				}
            }
            // The block is downgraded whatever the checks gave; the list, empty or holding this
            // block, is then passed to addToMatchedBlock.
            DowngradeBlockEnergy(b);
            addToMatchedBlock(MatchFoundBlocks, false, 2);
        }
    }
    #endregion

    #region "Methods: void OnTransitionComplete1(...)/void OnTransitionComplete2(...)"
    //Animation Event Propogation
    void OnTransitionComplete1(GameObject g) {
		// Second leg of the bounce: moves back down by movepos over animTime - 0.1 of scaled time
		// with easeString2, returning to the height before the first leg.
		if(null != g) {
			iTween.MoveTo(g, iTween.Hash("isLocal", true, "y", g.transform.localPosition.y - movepos, 
		        "time", TimeDecreaseFactor * (animTime - 0.1f), "easetype", easeString2));
		}
    }

    /// <summary>
    /// Mirror of OnTransitionComplete1 for direction 0: moves the candy back up by movepos.
    /// </summary>
    void OnTransitionComplete2(GameObject g) {
		if(null != g) {
			iTween.MoveTo(g, iTween.Hash("isLocal", true, "y", g.transform.localPosition.y + movepos, 
		        "time", TimeDecreaseFactor * (animTime - 0.1f), "easetype", easeString2));
		}
    }
    #endregion
}
