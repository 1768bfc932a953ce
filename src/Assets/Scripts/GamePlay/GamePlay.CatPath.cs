/*
 * Handles the per-board goal path and a few special-candy effects on the block grid. After a move,
 * AfterMovesCompleteForGoal walks the current board's list in NewGoalPathBlockList and slides
 * candies forward into empty path blocks. For the tag-"32" candy it drives CatAnimationController
 * walks and waits on catMoveAnim, which the Invoke-scheduled CatMoveComplete clears.
 * AfterCatPathMoveComplete and BlockShakeHintForCatPath re-invoke themselves while
 * MatchIndicator.instance.GoalPathHintRunning stays true. Each board's rows start at (CurrentBoard
 * - 1) * 9 in _BlockList, and the path list is indexed by CurrentBoard - 1. UpgradeSelectedBlocks
 * grows selectedBlocks by rays of NONE/EMPTY cells, and WobbleToyanimation recolours the
 * neighbours of the given blocks.
 */
using System;
using System.Linq;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public partial class GamePlay : MonoBehaviour
{

	/// <summary>
	/// For each source block, collects its four orthogonal neighbours plus its four diagonal
	/// adjacents. Each neighbour that passes the filter gets a particle flying from the source, and
	/// after a pause it is recoloured to the source's colour index. The sources are then marked
	/// matched, and the board update and the column check run one after the other, each awaited.
	/// Candy tags must be numeric strings, because int.Parse is evaluated before the "37"/"38"
	/// comparisons.
	/// </summary>
	IEnumerator WobbleToyanimation (List<BlockManager> WobbleToyBlk)
	{
		// Waiting zero seconds still yields, so none of the effect work runs inside the caller's
		// StartCoroutine call.
		yield return new WaitForSeconds (TimeDecreaseFactor * 0f);

		
		foreach (BlockManager blk in WobbleToyBlk) {
			// GetAdjacentBlocks returns a fresh list, so appending the diagonal adjacents here
			// changes no shared state.
			List <BlockManager> WToyBlk=GetAdjacentBlocks(blk);
			if(blk._LeftUpperAdjacentBlock!=null)
				WToyBlk.Add(blk._LeftUpperAdjacentBlock);
			if(blk._RightUpperAdjacentBlock!=null)
				WToyBlk.Add(blk._RightUpperAdjacentBlock);
			if(blk._LeftDownAdjacentBlock!=null)
				WToyBlk.Add(blk._LeftDownAdjacentBlock);
			if(blk._RightDownAdjacentBlock!=null)
				WToyBlk.Add(blk._RightDownAdjacentBlock);

			foreach(BlockManager block in WToyBlk)
			{
				// The filter needs a block type of 42 to 51 and a candy whose seventh name
				// character differs from the source candy's. That character is the digit later
				// passed to changeCandyColor, so a neighbour already in the source's colour is
				// skipped. The same test is repeated in the second pass, and the two must stay
				// identical.
				if (block._Block != null && block._BlockType > 41 && block._BlockType < 52 && block._Candy != null && block._Candy.name.Substring (6, 1) != blk._Candy.name.Substring (6, 1)) {
					if (int.Parse (block._Candy.tag) < 4 || block._Candy.tag == "37" || block._Candy.tag == "38") {
						int i = int.Parse (blk._Candy.name.Substring (6, 1));
						// The start point sits 0.9 below the source candy on z, and the particle
						// is placed a further 0.011 below that.
						Vector3 pos = new Vector3 (blk._Candy.transform.position.x, blk._Candy.transform.position.y, blk._Candy.transform.position.z - 0.9f);

						Transform anim = ParticleSpawner.ParticlePool.Spawn ("rainbow_blast_dots_" + i);
						anim.transform.position = new Vector3 (pos.x, pos.y, pos.z - 0.011f);
						// Start and end share the particle's z, so the flight differs only in x
						// and y.
						anim.gameObject.AddComponent<SlerpTest12> ().startAnimation (anim.transform.position, new Vector3 (block._Candy.transform.position.x, block._Candy.transform.position.y, anim.transform.position.z));

						// The punch starts after 0.07 and lasts 1.5, both scaled by
						// TimeDecreaseFactor, so it overlaps the 0.5 wait below.
						iTween.PunchScale (anim.gameObject, iTween.Hash ("x", 1.5f, "y", 1.5f, "delay", TimeDecreaseFactor * 0.07f, "time", TimeDecreaseFactor * 1.5f));
					}
				}
			}
			// This pause runs once per source block, so n sources take at least n * 0.5 *
			// TimeDecreaseFactor seconds before the matching step.
			yield return new WaitForSeconds (TimeDecreaseFactor * 0.5f);
			foreach(BlockManager block in WToyBlk)
			{
				// Re-checks after the pause, so a neighbour whose block or candy changed in the
				// meantime is left alone.
				if (block._Block != null && block._BlockType > 41 && block._BlockType < 52 && block._Candy != null && block._Candy.name.Substring (6, 1) != blk._Candy.name.Substring (6, 1)) {
					if (int.Parse (block._Candy.tag) < 4 || block._Candy.tag == "37" || block._Candy.tag == "38") {
						int i = int.Parse (blk._Candy.name.Substring (6, 1));
						// For tag "3", the child "soda idle" is swapped for the prefab matching
						// colour index i. The copy is renamed back to "soda idle" so that a later
						// Find by the same name locates it again. The child is expected to exist.
						if (block._Candy.tag == "3") {
							Destroy (block._Candy.transform.Find ("soda idle").gameObject);
							GameObject sodaitem = (GameObject)Instantiate (Resources.Load ("GamePlay/soda idle_" + i + ""));
							sodaitem.name = "soda idle";
							sodaitem.transform.SetParent (block._Candy.transform);
							sodaitem.transform.localPosition = new Vector3 (0f, 0f, -0.01f);
							sodaitem.transform.localScale = Vector3.one;
							sodaitem.gameObject.SetActive (true);

						}
						changeCandyColor (block._Candy, i, false);
					}
				}
			}

		}
		// Adds the source blocks themselves to the matched set only after every neighbour has been
		// recoloured.
		addToMatchedBlock (WobbleToyBlk, false, 2, false);
		yield return StartCoroutine (UpdateMatchBlocks (0, false, 0, 0, false, true, false));
		yield return StartCoroutine (CheckAllAffectedColumns (false));
	}

	/// <summary>
	/// Checks in the order right, left, row + 1, row - 1, and skips cells outside the whole grid.
	/// For example, the block at (0,0) yields only (0,1) and (1,0).
	/// </summary>
	List<BlockManager> GetAdjacentBlocks(BlockManager block)
	{
		List <BlockManager> allConnectedBlocks=new List<BlockManager>();
		GetBlockAtIndex(block._RowID,block._ColumnID+1,ref allConnectedBlocks);
		GetBlockAtIndex(block._RowID,block._ColumnID-1,ref allConnectedBlocks);

		GetBlockAtIndex(block._RowID+1,block._ColumnID,ref allConnectedBlocks);
		GetBlockAtIndex(block._RowID-1,block._ColumnID,ref allConnectedBlocks);
		return allConnectedBlocks;
	}

	/// <summary>
	/// Bounds are taken against the full TotalRowCount × TotalColumnCount grid, not the current
	/// board's rows.
	/// </summary>
	void GetBlockAtIndex(int rowID,int colID,ref List<BlockManager> allConnectedBlocks)
	{
		if (rowID >= 0 && rowID < TotalRowCount && colID >= 0 && colID < TotalColumnCount) {
			allConnectedBlocks.Add(_BlockList[rowID][colID]);
		}
	}


    /// <summary>
    /// The start blocks are every EdgeBlocks entry in edgeMode, or else the first and last of
    /// selectedBlocks, which must then be non-empty (one entry is used twice). Each start block
    /// inside the playable border casts eight rays. A ray is kept only if every cell on it is NONE
    /// or EMPTY, and any other block type discards the whole ray. Kept cells go into emtyEdgeBlock
    /// without duplicates and are appended to selectedBlocks, where duplicates can occur.
    /// </summary>
    public void UpgradeSelectedBlocks(bool edgeMode = false)
    {
        List<BlockManager> prspectiveBlockList = new List<BlockManager>();

        List<BlockManager> currentEdgeBlockList = new List<BlockManager>();
        if (edgeMode)
        {
            currentEdgeBlockList.AddRange(EdgeBlocks);
        }
        else
        {
            currentEdgeBlockList.Add(selectedBlocks[0]);
            currentEdgeBlockList.Add(selectedBlocks[selectedBlocks.Count - 1]);
        }

        foreach (BlockManager block in currentEdgeBlockList)
        {
            // Only strictly interior blocks cast rays. With board 2, TotalRowCount 10 and
            // CurrentAddedSpaceRow 1, the row must satisfy 9 < row < 17, giving rows 10 to 16. The
            // column must lie strictly between 0 and TotalColumnCount - CurrentAddedSpaceColumn -
            // 1.
            if (block._RowID > (GamePlayUI.instance.CurrentBoard - 1) * 9 && block._RowID<(TotalRowCount - CurrentAddedSpaceRow - 1)+(GamePlayUI.instance.CurrentBoard - 1) * 9 &&
                block._ColumnID > 0 && block._ColumnID < TotalColumnCount - CurrentAddedSpaceColumn - 1)
            {
                List<BlockManager> currentDirBlockList = new List<BlockManager>();
                // The left ray is scanned from column 0 inward to the block, so it survives only
                // when the whole stretch between the border and the block is open.
                for (int i = 0; i < block._ColumnID; i++)
                {
                    currentDirBlockList.Add(_BlockList[block._RowID][i]);
                    if (_BlockList[block._RowID][i]._BlockType != (int)BlockType.NONE && _BlockList[block._RowID][i]._BlockType != (int)BlockType.EMPTY)
                    {
                        currentDirBlockList.Clear();
                        break;
                    }
                }
                prspectiveBlockList.AddRange(currentDirBlockList);
                currentDirBlockList.Clear();

                // The right ray starts at the last column of the full grid, which ignores
                // CurrentAddedSpaceColumn, unlike the interior test above.
                for (int i = TotalColumnCount - 1; i > block._ColumnID; i--)
                {
                    currentDirBlockList.Add(_BlockList[block._RowID][i]);
                    if (_BlockList[block._RowID][i]._BlockType != (int)BlockType.NONE && _BlockList[block._RowID][i]._BlockType != (int)BlockType.EMPTY)
                    {
                        currentDirBlockList.Clear();
                        break;
                    }
                }
                prspectiveBlockList.AddRange(currentDirBlockList);
                currentDirBlockList.Clear();

                // This vertical ray runs from the board's first row down to the row just before
                // the block.
                for (int i = (GamePlayUI.instance.CurrentBoard - 1) * 9; i < block._RowID; i++)
                {
                    currentDirBlockList.Add(_BlockList[i][block._ColumnID]);
                    if (_BlockList[i][block._ColumnID]._BlockType != (int)BlockType.NONE && _BlockList[i][block._ColumnID]._BlockType != (int)BlockType.EMPTY)
                    {
                        currentDirBlockList.Clear();
                        break;
                    }
                }
                prspectiveBlockList.AddRange(currentDirBlockList);
                currentDirBlockList.Clear();

                // This vertical ray runs from the board's last playable row back to the row after
                // the block.
                for (int i = (TotalRowCount - CurrentAddedSpaceRow - 1) + (GamePlayUI.instance.CurrentBoard - 1) * 9; i > block._RowID; i--)
                {
                    currentDirBlockList.Add(_BlockList[i][block._ColumnID]);
                    if (_BlockList[i][block._ColumnID]._BlockType != (int)BlockType.NONE && _BlockList[i][block._ColumnID]._BlockType != (int)BlockType.EMPTY)
                    {
                        currentDirBlockList.Clear();
                        break;
                    }
                }
                prspectiveBlockList.AddRange(currentDirBlockList);
                currentDirBlockList.Clear();


                //diagonals
                int j = block._ColumnID - 1;
                // Unlike the straight rays, the diagonals step outward from the block. Cells are
                // added only while the column stays on the grid, but the row keeps advancing to
                // the board limit.
                int k = block._RowID + 1;
                // The limit is one past the last row used by the straight ray that scans from the
                // board's last playable row.
                while (k < TotalRowCount - CurrentAddedSpaceRow + (GamePlayUI.instance.CurrentBoard - 1) * 9)
                {
                    if (k >= 0 && j >= 0)
                    {
                        currentDirBlockList.Add(_BlockList[k][j]);
                        if (_BlockList[k][j]._BlockType != (int)BlockType.NONE && _BlockList[k][j]._BlockType != (int)BlockType.EMPTY)
                        {
                            currentDirBlockList.Clear();
                            break;
                        }
                    }
                    k++;
                    j--;
                }
                prspectiveBlockList.AddRange(currentDirBlockList);
                currentDirBlockList.Clear();

                j = block._ColumnID + 1;
                k = block._RowID + 1;
                while (k < TotalRowCount - CurrentAddedSpaceRow + (GamePlayUI.instance.CurrentBoard - 1) * 9)
                {
                    if (k >= 0 && j < TotalColumnCount)
                    {
                        currentDirBlockList.Add(_BlockList[k][j]);
                        if (_BlockList[k][j]._BlockType != (int)BlockType.NONE && _BlockList[k][j]._BlockType != (int)BlockType.EMPTY)
                        {
                            currentDirBlockList.Clear();
                            break;
                        }
                    }
                    k++;
                    j++;
                }
                prspectiveBlockList.AddRange(currentDirBlockList);
                currentDirBlockList.Clear();

                j = block._ColumnID - 1;
                k = block._RowID - 1;
                // The upward diagonals stop at the board's first row, (CurrentBoard - 1) * 9. The
                // k >= 0 test additionally keeps the index non-negative.
                while (k >= (GamePlayUI.instance.CurrentBoard - 1) * 9)
                {
                    if (k >= 0 && j >= 0)
                    {
                        currentDirBlockList.Add(_BlockList[k][j]);
                        if (_BlockList[k][j]._BlockType != (int)BlockType.NONE && _BlockList[k][j]._BlockType != (int)BlockType.EMPTY)
                        {
                            currentDirBlockList.Clear();
                            break;
                        }
                    }
                    k--;
                    j--;
                }
                prspectiveBlockList.AddRange(currentDirBlockList);
                currentDirBlockList.Clear();

                j = block._ColumnID + 1;
                k = block._RowID - 1;
                while (k >= (GamePlayUI.instance.CurrentBoard - 1) * 9)
                {
                    if (k >= 0 && j < TotalColumnCount)
                    {
                        currentDirBlockList.Add(_BlockList[k][j]);
                        if (_BlockList[k][j]._BlockType != (int)BlockType.NONE && _BlockList[k][j]._BlockType != (int)BlockType.EMPTY)
                        {
                            currentDirBlockList.Clear();
                            break;
                        }
                    }
                    k--;
                    j++;
                }
                 prspectiveBlockList.AddRange(currentDirBlockList);
                currentDirBlockList.Clear();
            }
        }

        // The Contains check keeps emtyEdgeBlock free of duplicates even when several rays or edge
        // blocks reach the same cell.
        foreach (BlockManager bl in prspectiveBlockList)
        {
            if (!emtyEdgeBlock.Contains(bl))
            {
                emtyEdgeBlock.Add(bl);
            }
        }

        // Everything is appended, so a cell reached by two rays appears twice in selectedBlocks.
        selectedBlocks.AddRange(prspectiveBlockList);
    }

	/// <summary>
	/// Chooses whether to show the path hint on entry [1], the block after entry [0]. For type 46,
	/// a stick between [0] and [1] gives the hint with the break count of each breakable stick
	/// joining exactly those two blocks (in either order). With no stick, the hint appears only
	/// when the candy is tagged "8". Types outside 41 to 47 get the hint with -1, and the remaining
	/// types get none.
	/// </summary>
	public void AfterCatPathMoveComplete ()
	{
		if (NewGoalPathBlockList [GamePlayUI.instance.CurrentBoard - 1].Count > 1) {
			int nextblockType = NewGoalPathBlockList [GamePlayUI.instance.CurrentBoard - 1] [1]._BlockType;
			bool moveHint = false;
			if (nextblockType == 46) {
				if (MatchIndicator.instance.StickInbetween (NewGoalPathBlockList [GamePlayUI.instance.CurrentBoard - 1] [0], NewGoalPathBlockList [GamePlayUI.instance.CurrentBoard - 1] [1])) {
					foreach (StickManager aStik in groupOfStick) {
						if (aStik._Breakable) {
							if (aStik._FirstBlock == NewGoalPathBlockList [GamePlayUI.instance.CurrentBoard - 1] [0] && aStik._SecondBlock == NewGoalPathBlockList [GamePlayUI.instance.CurrentBoard - 1] [1] ||
							    aStik._SecondBlock == NewGoalPathBlockList [GamePlayUI.instance.CurrentBoard - 1] [0] && aStik._FirstBlock == NewGoalPathBlockList [GamePlayUI.instance.CurrentBoard - 1] [1]) {
								moveHint = true;
								CatAnimationController.instance.EnableHintAnimationForGoalPath (NewGoalPathBlockList [GamePlayUI.instance.CurrentBoard - 1] [1], aStik._BreakCount);
							}
						}
					}
				} else {
					BlockManager b = NewGoalPathBlockList [GamePlayUI.instance.CurrentBoard - 1] [1];
					if (b._Candy != null) {
						if (b._Candy.tag == "8") {
							moveHint = true;
							CatAnimationController.instance.EnableHintAnimationForGoalPath (NewGoalPathBlockList [GamePlayUI.instance.CurrentBoard - 1] [1], -1);
						}
					}
				}
			} else if (nextblockType < 41 || nextblockType > 47) {
				moveHint = true;
				CatAnimationController.instance.EnableHintAnimationForGoalPath (NewGoalPathBlockList [GamePlayUI.instance.CurrentBoard - 1] [1], -1);
			}

			// Nested ternary: true when TotalBoard is at most 1 or CurrentBoard >= TotalBoard.
			// With TotalBoard 3 it is false on board 2 and true on board 3.
			bool isLastBoard = GamePlayUI.instance.TotalBoard > 1 ? GamePlayUI.instance.CurrentBoard < GamePlayUI.instance.TotalBoard ? false : true : true;
			bool stickInpath = false;
			// On the last board the final entry is left out, so a path of 5 scans indices 1 to 3.
			// stickInpath is set by the first type-47 entry that has no candy.
			for (int i = 1; i < NewGoalPathBlockList [GamePlayUI.instance.CurrentBoard - 1].Count - (isLastBoard ? 1 : 0); i++) {
				BlockManager b = NewGoalPathBlockList [GamePlayUI.instance.CurrentBoard - 1] [i];
				if (b._BlockType == 47 && b._Candy == null) {
					stickInpath = true;
					break;
				}
			}
		// Re-schedules itself only if a hint was shown, after 4 or 7 × TimeDecreaseFactor seconds
		// depending on stickInpath; otherwise the repetition stops here.
		if (MatchIndicator.instance.GoalPathHintRunning && moveHint)
				Invoke ("AfterCatPathMoveComplete", TimeDecreaseFactor * (stickInpath ? 4f : 7f));
		}
	}

	/// <summary>
	/// If entry [1] is outside types 41 to 47, shakes the unbroken run of entries from [1] that are
	/// also outside that range, stopping at the first entry inside it. Entries without a _Block are
	/// skipped.
	/// </summary>
	public void BlockShakeHintForCatPath ()
	{
		List<BlockManager> blocksToShake = new List<BlockManager> ();
		// This check guards the board index before the list is touched.
		if (NewGoalPathBlockList.Count > GamePlayUI.instance.CurrentBoard - 1) {
			if (NewGoalPathBlockList [GamePlayUI.instance.CurrentBoard - 1].Count > 1) {
				BlockManager firstBlock = NewGoalPathBlockList [GamePlayUI.instance.CurrentBoard - 1] [1];
				if (firstBlock._BlockType < 41 || firstBlock._BlockType > 47) {
					for (int i = 1; i < NewGoalPathBlockList [GamePlayUI.instance.CurrentBoard - 1].Count; i++) {
						BlockManager blk = NewGoalPathBlockList [GamePlayUI.instance.CurrentBoard - 1] [i];
						if (blk._BlockType < 41 || blk._BlockType > 47) {
							blocksToShake.Add (blk);
						} else {
							break;
						}
					}

					if (blocksToShake.Count > 0) {
						foreach (BlockManager bl in blocksToShake) {
							if (bl._Block != null)
								AnimateBloc (bl);
						}
					}
				}
				// Repeats while the hint runs, whether or not anything shook. Random.Range with
				// ints excludes the upper bound, so the delay is 3, 4 or 5 × TimeDecreaseFactor.
				if (MatchIndicator.instance.GoalPathHintRunning)
					Invoke ("BlockShakeHintForCatPath", TimeDecreaseFactor * UnityEngine.Random.Range (3, 6));
			}
		}
	}


	/// <summary>
	/// Tweens a value from 0 to 1 linearly over TimeDecreaseFactor seconds. Each update samples
	/// CatAnimationController's rotation and scale curves at that value and applies them to the
	/// block's "root" child (z rotation, x/y scale). The final pose is whatever the curves give at
	/// 1.
	/// </summary>
	void AnimateBloc (BlockManager b)
	{
		iTween.ValueTo (b._Block.gameObject, iTween.Hash ("from", 0f, "to", 1f, "time", TimeDecreaseFactor * 1f, "easetype", "linear", "onupdate", (System.Action<object>)((newVal) => {
			float rot = CatAnimationController.instance.Rotationcurve.Evaluate ((float)newVal);
			float scale = CatAnimationController.instance.Scalecurve.Evaluate ((float)newVal);
			b._Block.Find ("root").localScale = new Vector3 (scale, scale, 1);
			b._Block.Find ("root").localEulerAngles = new Vector3 (0, 0, rot);
		})));
	}

	/// <summary>
	/// Waits one frame, then needs at least two drag-matched blocks with a tag-"35" candy in the
	/// first.
	/// </summary>
	IEnumerator AfterMovesCompleteForStrawberry ()
	{
		yield return 0;
        if (StrawberryFlag && DragMatchBlocksList != null)
        {
            if (DragMatchBlocksList.Count > 1 && DragMatchBlocksList[0]._Candy != null)
            {
                if (DragMatchBlocksList[0]._Candy.tag == "35")
                {
                    // The flag is cleared before the awaited swipe, so a call arriving while the
                    // swipe runs finds it false and does nothing.
                    StrawberryFlag = false;
                    yield return StartCoroutine(SwipeStrawberry(DragMatchBlocksList[0], DragMatchBlocksList[DragMatchBlocksList.Count - 1], "7"));
                }
            }
        }
	}

	/// <summary>
	/// Runs in two passes over the current board's path. The first pass counts candies that could
	/// slide, and it does not stop at a broken link. The second pass performs the slides for each
	/// empty entry. Afterwards the method trims leading empty entries and checks for path
	/// completion.
	/// </summary>
	IEnumerator AfterMovesCompleteForGoal ()
	{
		int Count = 0;
		// NotMoveCandy becomes the first index i > 0 whose link to i - 1 is not both path-typed
		// (42 to 47 or 49) or has a stick between. It stays 0 when every link is open.
		int NotMoveCandy = 0;
		if (ReachGoalEnabled && NewGoalPathBlockList != null)
            if (NewGoalPathBlockList.Count >= GamePlayUI.instance.CurrentBoard && NewGoalPathBlockList[GamePlayUI.instance.CurrentBoard - 1] != null) {
                if (NewGoalPathBlockList[GamePlayUI.instance.CurrentBoard - 1].Count > 0) {
			        for (int i = 0; i < NewGoalPathBlockList[GamePlayUI.instance.CurrentBoard - 1].Count; i++) {
				        if (NewGoalPathBlockList[GamePlayUI.instance.CurrentBoard - 1][i]._Candy == null) {
					        catMoveAnim = false;
					        for (int j = i - 1; j >= 0; j--) {
						        // A link counts as open when both ends have type 42 to 47 or 49
						        // and no stick lies between them. In this pass every open link
						        // with a candy behind an empty entry adds to Count.
						        if (NewGoalPathBlockList[GamePlayUI.instance.CurrentBoard - 1][j]._BlockType <= 47 && NewGoalPathBlockList[GamePlayUI.instance.CurrentBoard - 1][j]._BlockType >= 42 || NewGoalPathBlockList[GamePlayUI.instance.CurrentBoard - 1][j]._BlockType == 49) {
							        if (NewGoalPathBlockList[GamePlayUI.instance.CurrentBoard - 1][j + 1]._BlockType <= 47 && NewGoalPathBlockList[GamePlayUI.instance.CurrentBoard - 1][j + 1]._BlockType >= 42 || NewGoalPathBlockList[GamePlayUI.instance.CurrentBoard - 1][j + 1]._BlockType == 49) {
								        if (!MatchIndicator.instance.StickInbetween(NewGoalPathBlockList[GamePlayUI.instance.CurrentBoard - 1][j], NewGoalPathBlockList[GamePlayUI.instance.CurrentBoard - 1][j + 1])) {
									        GameObject candyToMove = NewGoalPathBlockList[GamePlayUI.instance.CurrentBoard - 1][j]._Candy;
									        if (candyToMove)
										        Count++;
								        }
							        }
						        }
					        }
				        }

				        if (NotMoveCandy == 0 && i > 0) {
					        if ((NewGoalPathBlockList[GamePlayUI.instance.CurrentBoard - 1][i]._BlockType <= 47 && NewGoalPathBlockList[GamePlayUI.instance.CurrentBoard - 1][i]._BlockType >= 42 || NewGoalPathBlockList[GamePlayUI.instance.CurrentBoard - 1][i]._BlockType == 49) &&
					            (NewGoalPathBlockList[GamePlayUI.instance.CurrentBoard - 1][i - 1]._BlockType <= 47 && NewGoalPathBlockList[GamePlayUI.instance.CurrentBoard - 1][i - 1]._BlockType >= 42 || NewGoalPathBlockList[GamePlayUI.instance.CurrentBoard - 1][i - 1]._BlockType == 49)) {
						        if (MatchIndicator.instance.StickInbetween(NewGoalPathBlockList[GamePlayUI.instance.CurrentBoard - 1][i], NewGoalPathBlockList[GamePlayUI.instance.CurrentBoard - 1][i - 1]))
							        NotMoveCandy = i;
					        } else {
						        NotMoveCandy = i;
					        }
				        }
			        }
                }
            }

		// On a non-final board of a multi-goal level, Count is forced to 5 when at most one path
		// entry would be left unmoved. For example, a path of 4 with Count 3 gives 4 - 3 = 1, so
		// Count becomes 5. Any Count above 3 selects the fast timings below.
		if (ReachGoalEnabled && MultiGoalEnable && GamePlayUI.instance.CurrentBoard < GamePlayUI.instance.TotalBoard && NewGoalPathBlockList[GamePlayUI.instance.CurrentBoard - 1].Count - Count <= 1)
			Count = 5;

		if (ReachGoalEnabled && NewGoalPathBlockList != null)
            if (NewGoalPathBlockList.Count >= GamePlayUI.instance.CurrentBoard && NewGoalPathBlockList[GamePlayUI.instance.CurrentBoard - 1] != null) { 
                if (NewGoalPathBlockList[GamePlayUI.instance.CurrentBoard - 1].Count > 0) {
			        for (int i = 0; i < NewGoalPathBlockList[GamePlayUI.instance.CurrentBoard - 1].Count; i++) {
				        if (NewGoalPathBlockList[GamePlayUI.instance.CurrentBoard - 1][i]._Candy == null) {
					        catMoveAnim = false;
					        for (int j = i - 1; j >= 0; j--) {

						        // In this pass the backward walk from each empty entry stops at
						        // the first link that is not open, so only the unbroken run before
						        // the gap slides.
						        if (NewGoalPathBlockList[GamePlayUI.instance.CurrentBoard - 1][j]._BlockType <= 47 && NewGoalPathBlockList[GamePlayUI.instance.CurrentBoard - 1][j]._BlockType >= 42 || NewGoalPathBlockList[GamePlayUI.instance.CurrentBoard - 1][j]._BlockType == 49) {
							        if (NewGoalPathBlockList[GamePlayUI.instance.CurrentBoard - 1][j + 1]._BlockType <= 47 && NewGoalPathBlockList[GamePlayUI.instance.CurrentBoard - 1][j + 1]._BlockType >= 42 || NewGoalPathBlockList[GamePlayUI.instance.CurrentBoard - 1][j + 1]._BlockType == 49) {

								        if (!MatchIndicator.instance.StickInbetween(NewGoalPathBlockList[GamePlayUI.instance.CurrentBoard - 1][j], NewGoalPathBlockList[GamePlayUI.instance.CurrentBoard - 1][j + 1])) {

									        GameObject startBlockCandy = null;
									        startBlockCandy = NewGoalPathBlockList[GamePlayUI.instance.CurrentBoard - 1][j]._Candy;

									        // In fast mode the cat's skeleton plays at 1.2×, and
									        // CatMoveComplete later resets it to 1.
									        if (Count > 3)
										        CatAnimationController.instance.skeletonAnimation.timeScale = 1.2f;

									        if (startBlockCandy) {
										        // Slides are allowed only for empty entries at or
										        // before the first blocked link, or anywhere when no
										        // link is blocked.
										        if (NotMoveCandy >= i || NotMoveCandy == 0) {
											        catMoveAnim = true;
											        // For the tag-"32" candy, the walk direction code is
											        // picked by which neighbour of block j is block j +
											        // 1: down 4, up 2, left 6, right 0. The code is also
											        // stored in catmovesideFlag.
											        if (NewGoalPathBlockList[GamePlayUI.instance.CurrentBoard - 1][j]._Candy.tag == "32") {
												        if (NewGoalPathBlockList[GamePlayUI.instance.CurrentBoard - 1][j]._DownAdjacentBlock == NewGoalPathBlockList[GamePlayUI.instance.CurrentBoard - 1][j + 1]) {
													        yield return StartCoroutine(CatAnimationController.instance.CatWalk(4, -1, Count));
													        catmovesideFlag = 4;
												        } else if (NewGoalPathBlockList[GamePlayUI.instance.CurrentBoard - 1][j]._UpAdjacentBlock == NewGoalPathBlockList[GamePlayUI.instance.CurrentBoard - 1][j + 1]) {
													        yield return StartCoroutine(CatAnimationController.instance.CatWalk(2, -1, Count));
													        catmovesideFlag = 2;
												        } else if (NewGoalPathBlockList[GamePlayUI.instance.CurrentBoard - 1][j]._LeftAdjacentBlock == NewGoalPathBlockList[GamePlayUI.instance.CurrentBoard - 1][j + 1]) {
													        yield return StartCoroutine(CatAnimationController.instance.CatWalk(6, -1, Count));
													        catmovesideFlag = 6;
												        } else if (NewGoalPathBlockList[GamePlayUI.instance.CurrentBoard - 1][j]._RightAdjacentBlock == NewGoalPathBlockList[GamePlayUI.instance.CurrentBoard - 1][j + 1]) {
													        yield return StartCoroutine(CatAnimationController.instance.CatWalk(0, -1, Count));
													        catmovesideFlag = 0;
												        }

												        if (NewGoalPathBlockList[GamePlayUI.instance.CurrentBoard - 1][j]._Block.Find("goalpath") != null) {
													        NewGoalPathBlockList[GamePlayUI.instance.CurrentBoard - 1][j]._Block.Find("goalpath").gameObject.GetComponent<GoalPathEffect>().StartAnimation();
													        NewGoalPathBlockList[GamePlayUI.instance.CurrentBoard - 1][j]._Block.Find("goalpath/goalpatthFlash").gameObject.GetComponent<OnBoxFlashEffect>().StartAnimation();
												        }
											        }

											        Vector3 target = new Vector3(NewGoalPathBlockList[GamePlayUI.instance.CurrentBoard - 1][j + 1]._Block.position.x, NewGoalPathBlockList[GamePlayUI.instance.CurrentBoard - 1][j + 1]._Block.position.y, -1.2f);
											        // The candy moves in 0.25 or 0.5 ×
											        // TimeDecreaseFactor seconds. The z of -1.2 is not
											        // passed to iTween, so only x and y change.
											        iTween.MoveTo(startBlockCandy, iTween.Hash("x", target.x, "y", target.y, "time", Count > 3 ? TimeDecreaseFactor * 0.25f : TimeDecreaseFactor * 0.5f, "easeType", iTween.EaseType.linear));

											        // CatMoveComplete fires slightly before the 0.25/0.5
											        // tween ends, at 0.2 or 0.45, and it is what clears
											        // catMoveAnim for the wait loop below.
											        if (NewGoalPathBlockList[GamePlayUI.instance.CurrentBoard - 1][j]._Candy.tag == "32")
												        Invoke("CatMoveComplete", TimeDecreaseFactor * (Count > 3 ? 0.2f : 0.45f));
											        // The swipe is started without being awaited, so
											        // successive slides along the run overlap.
											        StartCoroutine(SwipeGoalPath(NewGoalPathBlockList[GamePlayUI.instance.CurrentBoard - 1][j], NewGoalPathBlockList[GamePlayUI.instance.CurrentBoard - 1][j + 1], "7"));

										        }
									        }

								        } else {
									        break;
								        }
							        } else {
								        break;
							        }
						        } else {
							        break;
						        }
					        }

					        // Blocks this coroutine frame by frame until catMoveAnim is cleared,
					        // so that each empty entry's slides finish before the next entry is
					        // handled.
					        while (catMoveAnim)
						        yield return 0;
				        }
			        }

			        // catBlock is the first path entry holding a tag-"32" candy. In the same loop,
			        // every candy-holding type-47 entry is turned into type 46.
			        BlockManager catBlock = null;
			        foreach (var itemBlock in NewGoalPathBlockList[GamePlayUI.instance.CurrentBoard - 1]) {
				        if (itemBlock._Candy != null) {
					        if (itemBlock._Candy.tag == "32") {
						        if (catBlock == null)
							        catBlock = itemBlock;
					        }
				        }

				        if (itemBlock._Candy != null) {
					        if (itemBlock._BlockType == 47)
                                itemBlock._BlockType = 46;
				        }
				        // Later entries that are catBlock's left or right neighbour trigger an
				        // awaited sideways walk, code 2 for left and 1 for right.
				        if (catBlock != null) {
					        if (catBlock._LeftAdjacentBlock == itemBlock) {
						        yield return StartCoroutine(CatAnimationController.instance.CatWalk(-1, 2, 0));
					        } else if (catBlock._RightAdjacentBlock == itemBlock) {
						        yield return StartCoroutine(CatAnimationController.instance.CatWalk(-1, 1, 0));
					        }
				        }
			        }

			        // Starts a non-awaited walk with no direction whenever the tag-"32" candy has
			        // not reached the last path entry.
			        if (catBlock != null && catBlock != NewGoalPathBlockList[GamePlayUI.instance.CurrentBoard - 1][NewGoalPathBlockList[GamePlayUI.instance.CurrentBoard - 1].Count - 1])
				        StartCoroutine(CatAnimationController.instance.CatWalk(-1, -1, 0));

			        // Iterates over a copy so that Remove on the live list does not shift the
			        // loop. Leading empty entries are dropped until the tag-"32" entry is reached.
			        // For example, [empty, empty, cat, x, goal] becomes [cat, x, goal], and 5 - 2
			        // = 3 triggers CatOneObjectiveLeft.
			        List<BlockManager> listToRemove = new List<BlockManager>(NewGoalPathBlockList[GamePlayUI.instance.CurrentBoard - 1]);

			        for (int i = 0; i < listToRemove.Count; ++i) {
				        if (listToRemove[i]._Candy == null) {
					        NewGoalPathBlockList[GamePlayUI.instance.CurrentBoard - 1].Remove(listToRemove[i]);
				        } else if (listToRemove[i]._Candy.tag == "32") {
						//cat is near to you.
					        if (listToRemove.Count - i == 3) {
						             CatAnimationController.instance.CatOneObjectiveLeft();
					        }
					        // With at least one entry after it, the new first entry's "goalpath"
					        // sprite is set from the direction to entry [1]. Left and right share
					        // "h_start" and differ only in FlipX.
					        if (listToRemove.Count - i > 1) {
						    if (NewGoalPathBlockList[GamePlayUI.instance.CurrentBoard - 1][0]._DownAdjacentBlock == NewGoalPathBlockList[GamePlayUI.instance.CurrentBoard - 1][1]) {
						        Transform hintObj = NewGoalPathBlockList[GamePlayUI.instance.CurrentBoard - 1][0]._Block.transform.Find("goalpath");
						        hintObj.GetComponent<tk2dSprite>().SetSprite("v_start");
						    } else if (NewGoalPathBlockList[GamePlayUI.instance.CurrentBoard - 1][0]._UpAdjacentBlock == NewGoalPathBlockList[GamePlayUI.instance.CurrentBoard - 1][1]) {
						        Transform hintObj = NewGoalPathBlockList[GamePlayUI.instance.CurrentBoard - 1][0]._Block.transform.Find("goalpath");
						        hintObj.GetComponent<tk2dSprite>().SetSprite("v_end");
						    } else if (NewGoalPathBlockList[GamePlayUI.instance.CurrentBoard - 1][0]._LeftAdjacentBlock == NewGoalPathBlockList[GamePlayUI.instance.CurrentBoard - 1][1]) {
						        Transform hintObj = NewGoalPathBlockList[GamePlayUI.instance.CurrentBoard - 1][0]._Block.transform.Find("goalpath");
						        hintObj.GetComponent<tk2dSprite>().SetSprite("h_start");
						        hintObj.GetComponent<tk2dSprite>().FlipX = true;
						    } else if (NewGoalPathBlockList[GamePlayUI.instance.CurrentBoard - 1][0]._RightAdjacentBlock == NewGoalPathBlockList[GamePlayUI.instance.CurrentBoard - 1][1]) {
						        Transform hintObj = NewGoalPathBlockList[GamePlayUI.instance.CurrentBoard - 1][0]._Block.transform.Find("goalpath");
						        hintObj.GetComponent<tk2dSprite>().SetSprite("h_start");
						        hintObj.GetComponent<tk2dSprite>().FlipX = false;
						    }
					        }
					        break;
				        }
			        }

			        // On a non-final multi-goal board the path is finished once a single entry
			        // remains. Otherwise it is finished at two entries, which adds 15000 score,
			        // bumps goalCounter and starts the eating animation without awaiting it. In
			        // both cases the list is cleared only after the awaited DestroyGoalPath.
			        if (ReachGoalEnabled) {
				        if (MultiGoalEnable && GamePlayUI.instance.CurrentBoard < GamePlayUI.instance.TotalBoard) {
					        if (NewGoalPathBlockList[GamePlayUI.instance.CurrentBoard - 1].Count == 1) {
						        yield return StartCoroutine(DestroyGoalPath(NewGoalPathBlockList[GamePlayUI.instance.CurrentBoard - 1][0], true));
						        NewGoalPathBlockList[GamePlayUI.instance.CurrentBoard - 1].Clear();
					        }

				        } else {
					        if (NewGoalPathBlockList[GamePlayUI.instance.CurrentBoard - 1].Count == 2) {
						        goalCounter++;
						        AddScore(15000, Vector3.zero, "-1", 0);
						        StartCoroutine(CatAnimationController.instance.CatEatingFish());
						        yield return StartCoroutine(DestroyGoalPath(NewGoalPathBlockList[GamePlayUI.instance.CurrentBoard - 1][0], false));
						        NewGoalPathBlockList[GamePlayUI.instance.CurrentBoard - 1].Clear();
					        }
				        }
			        }
		        }
            }
	}

	/// <summary>
	/// Undoes the fast-mode 1.2× skeleton speed and releases the catMoveAnim wait loop in
	/// AfterMovesCompleteForGoal.
	/// </summary>
	void CatMoveComplete ()
	{
		CatAnimationController.instance.skeletonAnimation.timeScale = 1f;
		catMoveAnim = false;
	}
}
